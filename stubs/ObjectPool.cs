// Replacement of the object pool the scripts use (extension methods Spawn, CountSpawned, Recycle):
// a spawned instance is reused after Recycle; CountSpawned counts the live spawns of a prefab.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ObjectPool
{
	static readonly Dictionary<GameObject, List<GameObject>> idle = new Dictionary<GameObject, List<GameObject>>();
	static readonly Dictionary<GameObject, GameObject> live = new Dictionary<GameObject, GameObject>();

	public static GameObject Spawn(this GameObject prefab, Transform parent = null)
	{
		if (!idle.TryGetValue(prefab, out List<GameObject> free))
			idle[prefab] = free = new List<GameObject>();
		free.RemoveAll(g => !g);
		GameObject instance = free.FirstOrDefault();
		if (instance != null)
			free.Remove(instance);
		else
		{
			// Made from an inactive prefab, so the copy wakes only when it is turned on below.
			bool active = prefab.activeSelf;
			prefab.SetActive(false);
			instance = (GameObject)Object.Instantiate(prefab);
			prefab.SetActive(active);
		}
		live[instance] = prefab;
		if (parent != null)
			instance.transform.parent = parent;
		instance.SetActive(true);
		return instance;
	}

	public static T Spawn<T>(this T prefab, Transform parent = null) where T : Component
	{
		return prefab.gameObject.Spawn(parent).GetComponent<T>();
	}

	public static int CountSpawned(this GameObject prefab)
	{
		return live.Count(p => p.Value == prefab && p.Key && p.Key.activeSelf);
	}

	public static int CountSpawned<T>(this T prefab) where T : Component { return prefab.gameObject.CountSpawned(); }

	public static void Recycle(this GameObject instance)
	{
		if (!live.TryGetValue(instance, out GameObject prefab))
		{
			Object.Destroy(instance);
			return;
		}
		live.Remove(instance);
		instance.SetActive(false);
		idle[prefab].Add(instance);
	}

	public static void Recycle<T>(this T instance) where T : Component { instance.gameObject.Recycle(); }
}
