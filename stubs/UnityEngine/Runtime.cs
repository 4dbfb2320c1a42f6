// Stand-in for the game engine's player loop (UnityEngine): scenes, the frame with its messages,
// coroutines, time, Application and Debug. Engine holds the few members the host calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>What the host drives: scenes, frames, input, device events and the printed lines.</summary>
	public static class Engine
	{
		internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Component> wakeQueue = new List<Component>();
		static readonly List<string> sceneNames = new List<string>();
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly List<Action> nextFrame = new List<Action>();
		static bool loading;
		static string pendingLoad;
		static double fixedTimeLeft;

		/// <summary>Every line the engine, the scripts' logs and the service stand-ins print.</summary>
		public static event Action<string> Printed;
		public static void Print(string line) { Printed?.Invoke(line); }

		public static IEnumerable<GameObject> SceneObjects { get { return sceneObjects.Where(g => g).ToList(); } }

		public static void RegisterScene(string name, Action builder)
		{
			sceneNames.Add(name);
			builders[name] = builder;
		}

		public static void DefineLayer(int index, string name) { LayerMask.names[index] = name; }

		/// <summary>Takes a hierarchy out of the scene: it is an asset to instantiate, never woken.</summary>
		public static GameObject Prefab(GameObject root)
		{
			foreach (Transform t in Hierarchy(root.transform))
			{
				t.gameObject.asset = true;
				sceneObjects.Remove(t.gameObject);
			}
			return root;
		}

		/// <summary>Runs once at the start of the next frame (a service's answer that comes later).</summary>
		public static void NextFrame(Action action) { nextFrame.Add(action); }

		public static void Start(string scene) { Load(scene, true); }

		public static void Frame()
		{
			Time.frameCount++;
			Time.frameDelta = Time.timeScale / 60f;
			Time.time += Time.frameDelta;
			// Real time advances a fixed 1/60 s per frame here, where Unity reads the wall clock.
			Time.realtimeSinceStartup += 1f / 60f;
			foreach (Action a in nextFrame.ToList())
			{
				nextFrame.Remove(a);
				Guard(a);
			}
			RunStarts();
			fixedTimeLeft += Time.frameDelta;
			while (fixedTimeLeft >= Time.fixedDeltaTime - 1e-7)
			{
				fixedTimeLeft -= Time.fixedDeltaTime;
				Time.inFixedStep = true;
				Broadcast("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				Time.inFixedStep = false;
			}
			Broadcast("Update");
			Coroutines.Resume();
			Broadcast("LateUpdate");
			Broadcast("OnGUI");
			Input.EndFrame();
			if (pendingLoad != null)
			{
				string scene = pendingLoad;
				pendingLoad = null;
				Load(scene, false);
			}
		}

		/// <summary>True when the next frame runs at least one fixed step.</summary>
		public static bool NextFrameHasFixedStep { get { return fixedTimeLeft + Time.timeScale / 60f >= Time.fixedDeltaTime - 1e-7; } }

		public static void Touch(Vector3 screenPosition) { Input.Touch(screenPosition); }
		public static void Release() { Input.Lift(); }
		public static void PressKey(KeyCode key) { Input.Press(key); }

		public static void SetOrientation(ScreenOrientation orientation) { Screen.Turn(orientation); }

		public static void ApplicationPause(bool paused) { BroadcastAll("OnApplicationPause", paused); }

		public static void Quit()
		{
			BroadcastAll("OnApplicationQuit");
			PlayerPrefs.Save();
		}

		internal static void LoadLevel(string name) { pendingLoad = name; }

		static void Load(string name, bool first)
		{
			if (!builders.ContainsKey(name))
			{
				Debug.Log("Level '" + name + "' is not in the build");
				return;
			}
			foreach (GameObject go in SceneObjects.Where(g => g.transform.parent == null && !g.keepOnLoad))
				DestroyObject(go);
			Application.loadedLevelName = name;
			wakeQueue.Clear();
			loading = true;
			try
			{
				builders[name]();
			}
			finally
			{
				loading = false;
			}
			for (int i = 0; i < wakeQueue.Count; i++)
				Wake(wakeQueue[i]);
			wakeQueue.Clear();
			if (!first)
				BroadcastAll("OnLevelWasLoaded", sceneNames.IndexOf(name));
		}

		internal static void Register(GameObject go) { sceneObjects.Add(go); }

		internal static void Added(Component c)
		{
			if (c is MonoBehaviour b)
				behaviours.Add(b);
			if (c.gameObject.asset)
				return;
			if (loading)
				wakeQueue.Add(c);
			else
				Wake(c);
		}

		static void Wake(Component c)
		{
			if (!(c is MonoBehaviour b) || b.awoken || !b || b.gameObject.asset || !b.gameObject.activeInHierarchy)
				return;
			b.awoken = true;
			Send(b, "Awake");
			if (b && b.enabled && b.gameObject.activeInHierarchy)
				Send(b, "OnEnable");
		}

		internal static IEnumerable<Transform> Hierarchy(Transform t)
		{
			yield return t;
			foreach (Transform child in t.children.ToList())
				foreach (Transform d in Hierarchy(child))
					yield return d;
		}

		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			if (go.asset)
				return;
			foreach (Transform t in Hierarchy(go.transform).ToList())
			{
				if (!t.gameObject.activeSelf)
					continue;
				foreach (MonoBehaviour b in t.gameObject.components.OfType<MonoBehaviour>().ToList())
				{
					// Deactivation only stops the behaviour's coroutines; Unity also sends
					// OnDisable to each enabled, awakened script on the object.
					if (!nowActive)
						Coroutines.Stop(b, null);
					else if (!b.awoken && !loading)
						Wake(b);
					else if (b.awoken && b.enabled && b)
						Send(b, "OnEnable");
				}
			}
		}

		internal static void DestroyObject(GameObject go)
		{
			if (!go)
				return;
			foreach (Transform t in Hierarchy(go.transform).ToList())
			{
				foreach (Component c in t.gameObject.components)
					DestroyComponent(c);
				t.gameObject.destroyed = true;
			}
			if (go.transform.parent != null)
				go.transform.parent.children.Remove(go.transform);
			sceneObjects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => !b);
		}

		/// <summary>
		/// Destroying stops coroutines and marks the component, but sends neither OnDisable nor
		/// OnDestroy, which Unity sends to a destroyed script that has been awakened.
		/// </summary>
		internal static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour b)
				Coroutines.Stop(b, null);
			c.destroyed = true;
		}

		static void RunStarts()
		{
			for (int i = 0; i < behaviours.Count; i++)
			{
				MonoBehaviour b = behaviours[i];
				if (b && b.awoken && !b.started && b.enabled && b.gameObject.activeInHierarchy)
				{
					b.started = true;
					Send(b, "Start");
				}
			}
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour b in behaviours.ToList())
				if (b && b.started && b.enabled && b.gameObject.activeInHierarchy && Find(b.GetType(), message) != null)
					Send(b, message);
		}

		static void BroadcastAll(string message, params object[] args)
		{
			foreach (MonoBehaviour b in behaviours.ToList())
				if (b && b.awoken && b.enabled && b.gameObject.activeInHierarchy)
					Send(b, message, args);
		}

		static MethodInfo Find(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo found))
				return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
			return methods[(type, name)] = found;
		}

		/// <summary>Sends a message the way the engine does: found by name, private ones too.</summary>
		internal static bool Send(MonoBehaviour b, string name, params object[] args)
		{
			MethodInfo m = Find(b.GetType(), name);
			if (m == null)
				return false;
			object[] pass = m.GetParameters().Select((p, i) => i < args.Length ? args[i] : p.HasDefaultValue ? p.DefaultValue : null).ToArray();
			Guard(() => m.Invoke(b, pass));
			return true;
		}

		internal static object Call(MonoBehaviour b, string name, object value = null)
		{
			MethodInfo m = Find(b.GetType(), name);
			if (m == null)
				return null;
			object[] args = new object[m.GetParameters().Length];
			if (args.Length > 0)
				args[0] = value;
			return m.Invoke(b, args);
		}

		/// <summary>An exception in a script is printed and the frame goes on, as in the engine.</summary>
		public static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Report(e);
			}
		}

		internal static void Report(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null)
				e = e.InnerException;
			string where = (e.StackTrace ?? string.Empty).Split('\n').Select(l => l.Trim()).FirstOrDefault() ?? string.Empty;
			Print("exception " + e.GetType().Name + ": " + e.Message + " " + where);
		}
	}

	/// <summary>Copies a hierarchy: public and serialized fields of every component, references into
	/// the copy pointing at the copy.</summary>
	static class Cloner
	{
		internal static Object Clone(Object original, Action<Transform> place)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var added = new List<Component>();
			GameObject copy = Copy(source, null, map, added);
			foreach (var pair in map.ToList())
				if (pair.Key is Component from)
					CopyFields(from, (Component)pair.Value, map);
			place?.Invoke(copy.transform);
			foreach (Component c in added)
				Engine.Added(c);
			return map[original];
		}

		static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> added)
		{
			var go = new GameObject(parent == null ? source.name + "(Clone)" : source.name) { tag = source.tag, layer = source.layer };
			map[source] = go;
			map[source.transform] = go.transform;
			if (parent != null)
				go.transform.parent = parent;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			if (!source.activeSelf)
				go.SetActive(false);
			foreach (Component c in source.components.Where(c => !(c is Transform) && c))
			{
				Component made = (Component)Activator.CreateInstance(c.GetType(), true);
				made.owner = go;
				go.components.Add(made);
				map[c] = made;
				added.Add(made);
			}
			foreach (Transform child in source.transform.children)
				Copy(child.gameObject, go.transform, map, added);
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour b)
				((Behaviour)to).enabled = b.enabled;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly)
						f.SetValue(to, Remap(f.GetValue(from), map));
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o && map.TryGetValue(o, out Object mapped))
				return mapped;
			// Only generic lists are rebuilt item by item. Arrays and nested serializable objects
			// stay shared with the original and their references are not remapped, whereas Unity's
			// Instantiate copies serialized arrays and nested classes.
			if (value is IList list && value.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
					copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal bool done;
		internal int resumeFrame;
		internal float resumeTime;
		internal Coroutine waitFor;
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	static class Coroutines
	{
		static readonly List<Coroutine> running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
		{
			var c = new Coroutine { owner = owner, routine = routine, name = name };
			// Starting on an inactive object silently returns a finished coroutine, where Unity
			// logs an error that the coroutine could not be started.
			if (routine == null || !owner || !owner.gameObject.activeInHierarchy)
			{
				c.done = true;
				return c;
			}
			running.Add(c);
			Step(c);
			return c;
		}

		internal static void Stop(MonoBehaviour owner, string name)
		{
			foreach (Coroutine c in running)
				if (ReferenceEquals(c.owner, owner) && (name == null || c.name == name))
					c.done = true;
		}

		static void Step(Coroutine c)
		{
			bool more = false;
			Engine.Guard(() => more = c.routine.MoveNext());
			if (!more || c.done)
			{
				c.done = true;
				return;
			}
			c.resumeFrame = Time.frameCount + 1;
			c.resumeTime = 0;
			c.waitFor = null;
			object current = c.routine.Current;
			if (current is WaitForSeconds w)
				c.resumeTime = Time.time + w.seconds;
			else if (current is Coroutine other)
				c.waitFor = other;
			else if (current is IEnumerator nested)
				c.waitFor = Start(c.owner, nested, null);
		}

		internal static void Resume()
		{
			foreach (Coroutine c in running.ToList())
			{
				if (c.done)
					continue;
				if (!c.owner || !c.owner.gameObject.activeInHierarchy)
					c.done = true;
				else if (Time.frameCount >= c.resumeFrame && Time.time + 1e-4f >= c.resumeTime && (c.waitFor == null || c.waitFor.done))
					Step(c);
			}
			running.RemoveAll(c => c.done);
		}
	}

	public static class Time
	{
		internal static float frameDelta = 1f / 60f;
		internal static bool inFixedStep;
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
		/// <summary>1/60 s times the time scale; the fixed step inside FixedUpdate.</summary>
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = string.Empty;
		/// <summary>Loads the scene at the end of the frame.</summary>
		public static void LoadLevel(string name) { Engine.LoadLevel(name); }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Print("log " + message); }
		/// <summary>Draws a line in the editor's scene view; nothing is drawn here.</summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}
}
