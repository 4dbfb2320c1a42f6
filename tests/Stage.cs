// A small scene built in this process on the engine stand-in, for the rules that the host's full
// scenes can't hold still long enough to watch.
using System;
using System.Collections.Generic;
using UnityEngine;

static class Stage
{
	public static readonly List<string> Lines = new List<string>();
	static bool listening;

	public static void Start(string scene, Action build)
	{
		Listen();
		Engine.RegisterScene(scene, build);
		Engine.Start(scene);
	}

	/// <summary>Fresh printed lines and a fresh PlayerPrefs file.</summary>
	public static void Listen()
	{
		if (!listening)
			Engine.Printed += Lines.Add;
		listening = true;
		Lines.Clear();
		PlayerPrefs.Open(Host.NewPrefs());
	}

	public static void Run(float seconds)
	{
		for (int i = 0; i < Math.Round(seconds * 60); i++)
			Engine.Frame();
	}

	public static GameObject Box(string tag, Vector3 center, Vector3 size)
	{
		var go = new GameObject(tag) { tag = tag };
		go.transform.position = center;
		go.AddComponent<BoxCollider>().size = size;
		return go;
	}

	/// <summary>Two floors, an audio manager with its music and the menu's puck rules.</summary>
	public static PuckTest MenuPuck()
	{
		Box("FloorOne", new Vector3(0, -1.1f, -50), new Vector3(100, 1, 100));
		Box("FloorTwo", new Vector3(0, -1.1f, 50), new Vector3(100, 1, 100));
		AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
		audio.MusicList.Add(new AudioClip("Music", 1));
		audio.AudioPrefab = Engine.Prefab(new GameObject("AudioPrefab"));
		audio.AudioPrefab.AddComponent<AudioSource>();
		new GameObject("GameplayMenu").AddComponent<GameplayMenu>();
		var puck = new GameObject("Puck") { tag = "Puck" };
		puck.transform.localScale = new Vector3(4, 1, 4);
		puck.AddComponent<Rigidbody>();
		puck.AddComponent<MeshCollider>();
		new GameObject("shaiba").transform.parent = puck.transform;
		PuckTest rules = puck.AddComponent<PuckTest>();
		rules.PrefabPuckHit = Engine.Prefab(new GameObject("Hit")).AddComponent<PuckHitPool>();
		rules.PrefabPuckSpawn = Engine.Prefab(new GameObject("Spawn")).AddComponent<PuckSpawnPool>();
		return rules;
	}
}

/// <summary>The host's own scenes, started in this process (registered again, since a small
/// stage may have taken the Menu's name).</summary>
static class HostScenes
{
	public static void Start(string scene)
	{
		Scenes.Register(new Watch());
		Stage.Listen();
		Engine.Start(scene);
	}
}
