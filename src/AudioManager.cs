/*
 * Plays sound effects and looping music by clip name, creating one audio object per playback and
 * tracking it in instantiatedObjects. The scene's single instance is reached through get.
 * Initialize runs on Awake and after each level load; it registers the sound-toggle handler and
 * restarts a coroutine that, once a second, removes finished objects, recycling pooled collision
 * sounds and destroying the rest. Toggling sound in AppSettings sets the volume of every tracked
 * object to 1 or 0.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class AudioManager : MonoBehaviour {
	
	private static AudioManager _instance;

	public SoundInPool Sound;
	public GameObject AudioPrefab;
	public List<AudioClip> SoundList = new List<AudioClip>();
	public List<AudioClip> MusicList = new List<AudioClip>();
	public List<GameObject> instantiatedObjects = new List<GameObject>();

	/// <summary>
	/// Searches the scene when no instance is cached, so it returns null if no AudioManager exists.
	/// </summary>
	public static AudioManager get {
		get {
			if (!_instance) {
				_instance = FindObjectOfType<AudioManager>();
			}
			return _instance;
		}
	}

	void Awake()
	{
		Initialize();
	}

	public bool PlaySound(Sounds sound)
	{
		return PlaySound(sound.ToString());
	}

	private void Initialize()
	{
		// A second manager destroys its own GameObject, which leaves the first one as the
		// instance.
		if (_instance == null) {
			_instance = this;
		} else if (this != _instance) {
			Destroy(gameObject);
		}

		// Clearing the event before adding to it drops every other subscriber, including handlers
		// from earlier managers.
		AppSettings.OnSoundEnabledValueChanged = null;
		AppSettings.OnSoundEnabledValueChanged += SoundVolumeChanged;

		// On the first run, the list is seeded with scene objects tagged Audio.
		if(instantiatedObjects.Count == 0)
			instantiatedObjects = GameObject.FindGameObjectsWithTag("Audio").ToList();

		// Stopping the coroutine by name first keeps repeated Initialize calls from running two
		// collectors at once.
		StopCoroutine("GarbageCollector");
		StartCoroutine("GarbageCollector");
	}

	public bool PlaySound(string sound)
	{
		// Matches by clip name; for example, Sounds.Collision finds a clip named Collision. An
		// unknown name returns false without creating an object.
		AudioClip clip = SoundList.FirstOrDefault(x => x.name == sound);
		if(clip == null)
			return false;

		GameObject audioObj = null;

		// Collision sounds come from Sound.Spawn and are later passed to Recycle instead of
		// Destroy. GarbageCollector tells them apart by the object name set below.
		if(sound == "Collision")
			audioObj = Sound.Spawn(transform).gameObject;
		else
			audioObj = Instantiate(AudioPrefab) as GameObject;

		// A muted sound still plays, at volume 0, so a later toggle can make it audible.
		audioObj.audio.volume = AppSettings.SoundEnabled ? 1 : 0;
		audioObj.audio.clip = clip;
		audioObj.name = "Audio. Sound: " + clip.name;
		audioObj.audio.Play();
		instantiatedObjects.Add(audioObj);

		return true;
	}

	public bool PlayMusic(Music music)
	{
		return PlayMusic(music.ToString());
	}

	public bool PlayMusic(string music)
	{
		AudioClip clip = MusicList.FirstOrDefault(x => x.name == music);
		if(clip == null)
			return false;

		GameObject audioObj = Instantiate(AudioPrefab) as GameObject;
		audioObj.audio.volume = AppSettings.SoundEnabled ? 1 : 0;
		audioObj.audio.clip = clip;
		audioObj.audio.loop = true;
		audioObj.name = "Audio. Music: " + clip.name;
		audioObj.audio.Play();
		instantiatedObjects.Add(audioObj);

		return true;
	}

	public bool IsPlaying(string audioname)
	{
		foreach(GameObject obj in instantiatedObjects)
		{
			if(obj.audio.clip.name == audioname && obj.audio.isPlaying)
				return true;
		}
		return false;
	}

	public bool IsPlaying(AudioManager.Sounds sound)
	{
		return IsPlaying(sound.ToString());
	}

	public bool IsPlaying(AudioManager.Music music)
	{
		return IsPlaying(music.ToString());
	}
	
	IEnumerator GarbageCollector() {
		while (true) {
			yield return new WaitForSeconds(1f);
			// The index advances only when nothing is removed, because Remove shifts the later
			// items down.
			for(int i = 0; i < instantiatedObjects.Count; )
			{
				if(!instantiatedObjects[i].audio.isPlaying)
				{
					GameObject sound = instantiatedObjects[i];
					instantiatedObjects.Remove(sound);
					if(sound.name.Contains("Collision"))
						sound.Recycle();
					else
						Destroy(sound);
				}
				else
					i += 1;
			}
		}
	}

	private void SoundVolumeChanged()
	{
		float volume = AppSettings.SoundEnabled ? 1 : 0;
		for(int i = 0; i < instantiatedObjects.Count; i++)
		{
			instantiatedObjects[i].audio.volume = volume;
		}
	}

	private void OnLevelWasLoaded()
	{
		Initialize();
		// Drops entries whose objects were destroyed with the previous scene, which Unity's null
		// check treats as equal to null.
		for(int i = 0; i < instantiatedObjects.Count; )
		{
			if(instantiatedObjects[i] == null)
			{
				instantiatedObjects.Remove(instantiatedObjects[i]);
				continue;
			}
			i++;
		}
	}
}
