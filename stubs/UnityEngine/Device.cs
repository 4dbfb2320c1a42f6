// Stand-in for the game engine's device side (UnityEngine): screen, touch and keys, stored
// preferences, cameras, audio, animation, immediate-mode labels and Resources. Nothing is
// rendered or heard; what a player would see or hear is kept for the host to print.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum ScreenOrientation
	{
		Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5,
		Landscape = 3
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width { get; private set; } = 720;
		public static int height { get; private set; } = 1280;
		public static float dpi { get; private set; } = 320;
		/// <summary>
		/// The setter is private here, so scripts cannot ask for a rotation by assigning
		/// orientation as they can in Unity; only the host turns the screen.
		/// </summary>
		public static ScreenOrientation orientation { get; private set; } = ScreenOrientation.Portrait;
		public static int sleepTimeout = SleepTimeout.SystemSetting;

		/// <summary>Turning the device between portrait and landscape swaps the screen's sides.</summary>
		internal static void Turn(ScreenOrientation value)
		{
			bool wide = value == ScreenOrientation.LandscapeLeft || value == ScreenOrientation.LandscapeRight;
			if (wide != width > height)
			{
				int w = width;
				width = height;
				height = w;
			}
			orientation = value;
		}
	}

	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Menu = 319 }

	public static class Input
	{
		static bool held, down, up;
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; private set; }
		/// <summary>
		/// Only button 0 can be held here, so buttons 1 and 2 always give false; Unity also reports
		/// the right and middle mouse buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }

		internal static void Touch(Vector3 position)
		{
			down |= !held;
			held = true;
			mousePosition = position;
		}

		internal static void Lift()
		{
			up |= held;
			held = false;
		}

		internal static void Press(KeyCode key) { pressed.Add(key); }

		internal static void EndFrame()
		{
			down = up = false;
			pressed.Clear();
		}
	}

	/// <summary>Kept in a file, one key=value a line as stored, so values last between runs.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, string> values = new Dictionary<string, string>();
		static string file;

		/// <summary>Host-facing: reads the file that keeps the preferences.</summary>
		public static void Open(string path)
		{
			file = path;
			values.Clear();
			if (File.Exists(path))
				foreach (string line in File.ReadAllLines(path))
				{
					int eq = line.IndexOf('=');
					if (eq > 0)
						values[line.Substring(0, eq)] = line.Substring(eq + 1);
				}
		}

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static int GetInt(string key, int defaultValue = 0)
		{
			return values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
		}
		public static void SetInt(string key, int value) { values[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out string v) ? v : defaultValue; }
		public static void SetString(string key, string value) { values[key] = value; }

		/// <summary>
		/// The file is written only when Save is called; Unity also writes the preferences out by
		/// itself when the application quits.
		/// </summary>
		public static void Save()
		{
			if (file != null)
				File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
		}
	}

	/// <summary>One perspective projection of the camera's pose over its part of the screen.</summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public Rect rect = new Rect(0, 0, 1, 1);
		public float orthographicSize = 5f;

		public static Camera main
		{
			// Any active camera tagged MainCamera is returned here, even with its component
			// disabled; Unity's main skips disabled cameras.
			get { return (Camera)Object.FindObjectsOfType(typeof(Camera)).FirstOrDefault(c => ((Camera)c).CompareTag("MainCamera")); }
		}

		float Focal { get { return 1f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
		float Aspect { get { return rect.width * Screen.width / (rect.height * Screen.height); } }

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 local = transform.InverseTransformDirection(p - transform.position);
			float z = Math.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
			float nx = local.x * Focal / (Aspect * z), ny = local.y * Focal / z;
			return new Vector3((rect.x + (nx + 1) / 2 * rect.width) * Screen.width, (rect.y + (ny + 1) / 2 * rect.height) * Screen.height, local.z);
		}

		public Ray ScreenPointToRay(Vector3 s)
		{
			float nx = (s.x / Screen.width - rect.x) / rect.width * 2 - 1, ny = (s.y / Screen.height - rect.y) / rect.height * 2 - 1;
			return new Ray(transform.position, transform.TransformDirection(new Vector3(nx * Aspect / Focal, ny / Focal, 1)));
		}
	}

	public class AudioClip : Object
	{
		public float length;
		/// <summary>Host-facing: a blank placeholder clip.</summary>
		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	/// <summary>A clip plays for its length (in real time) unless it loops.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		[NonSerialized] bool playing;
		[NonSerialized] float startedAt;

		public bool isPlaying { get { return playing && clip != null && (loop || Time.realtimeSinceStartup - startedAt < clip.length); } }

		public void Play()
		{
			if (clip == null)
				return;
			playing = true;
			startedAt = Time.realtimeSinceStartup;
			Engine.Print((loop ? "music " : "sound ") + clip.name);
		}

		public void Stop() { playing = false; }
	}

	public class AnimationClip : Object
	{
		public float length;
		/// <summary>Host-facing: a blank clip.</summary>
		public AnimationClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	public class AnimationState
	{
		internal AnimationClip clip;
		internal float startedAt;
		internal bool playing;
		public float speed = 1f;
		/// <summary>How far the clip has played, in seconds; 0 when stopped.</summary>
		public float time { get { return playing ? Math.Min(Math.Abs(speed) * (Time.time - startedAt), clip.length) : 0f; } }
		public float length { get { return clip.length; } }
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		[NonSerialized] readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				// Only the component's single clip is found, by its name; Unity's Animation also
				// finds every other clip it holds, where any other name gives null here.
				if (clip == null || clip.name != name)
					return null;
				if (!states.TryGetValue(name, out AnimationState s))
					states[name] = s = new AnimationState { clip = clip };
				return s;
			}
		}

		public bool isPlaying { get { return states.Values.Any(s => s.playing && s.time < s.length); } }

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s == null)
				return false;
			s.playing = true;
			s.startedAt = Time.time;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in states.Values)
				s.playing = false;
		}
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	public static class GUI
	{
		/// <summary>The text each label drew last; the host prints it when it changes.</summary>
		public static readonly Dictionary<Rect, string> Labels = new Dictionary<Rect, string>();
		/// <summary>
		/// The style is ignored and nothing is drawn; only the text is kept, under its rectangle,
		/// where Unity draws it with the style.
		/// </summary>
		public static void Label(Rect position, string text, GUIStyle style) { Labels[position] = text; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		/// <summary>Host-facing: registers an asset under its path.</summary>
		public static void Register(string path, Object asset) { assets[path] = asset; }
		public static Object Load(string path) { return assets.TryGetValue(path, out Object o) ? o : null; }
		public static Object Load(string path, Type type) { Object o = Load(path); return type.IsInstanceOfType(o) ? o : null; }
	}
}
