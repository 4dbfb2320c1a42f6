// Stand-in for the game engine's object model (UnityEngine): Object, GameObject, Component,
// Behaviour, MonoBehaviour and Transform, with the Unity 4 component shortcuts the scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string objectName = string.Empty;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		internal virtual bool Alive { get { return !destroyed; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || !o.Alive; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
				return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name; }

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, t => { t.position = position; t.rotation = rotation; });
		}

		public static void Destroy(Object o)
		{
			if (o is GameObject go)
				Engine.DestroyObject(go);
			else if (o is Component c && c)
				Engine.DestroyComponent(c);
		}

		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? (o as Component)?.gameObject;
			if (go)
				go.transform.root.gameObject.keepOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			IEnumerable<Object> found = type == typeof(GameObject)
				? Engine.SceneObjects.Where(g => g.activeInHierarchy)
				: Engine.SceneObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType);
			return found.Where(o => o).ToArray();
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad, asset;
		bool active = true;
		readonly Transform ownTransform;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			ownTransform = (Transform)Attach(new Transform());
			Engine.Register(this);
		}

		public Transform transform { get { return ownTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (ownTransform.parent == null || ownTransform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy)
				Engine.ActiveChanged(this, !was);
		}

		/// <summary>
		/// Any string is compared here; Unity logs an error for a tag that is not defined.
		/// </summary>
		public bool CompareTag(string value) { return tag == value; }

		Component Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = Attach((Component)Activator.CreateInstance(type, true));
			Engine.Added(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => c && type.IsInstanceOfType(c)); }
		public T[] GetComponents<T>() { return components.Where(c => c).OfType<T>().ToArray(); }

		/// <summary>
		/// options is not read here, so RequireReceiver and DontRequireReceiver act alike; in
		/// Unity, RequireReceiver logs an error when no script has the method.
		/// </summary>
		public void SendMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
				if (b && b.enabled)
					Engine.Send(b, methodName);
		}

		/// <summary>
		/// A tag that is not defined gives an empty array here; Unity throws for it.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.SceneObjects.Where(g => g && g.activeInHierarchy && g.tag == tag).ToArray();
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
	}

	public class Component : Object
	{
		internal GameObject owner;

		internal override bool Alive { get { return !destroyed && owner != null && !owner.destroyed; } }

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public bool CompareTag(string value) { return owner.tag == value; }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }

		public Rigidbody rigidbody { get { return owner.rigidbody; } }
		public Collider collider { get { return owner.collider; } }
		public AudioSource audio { get { return owner.audio; } }
		public Animation animation { get { return owner.animation; } }
		public Camera camera { get { return owner.camera; } }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		internal bool awoken, started;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				// Disabling sends no OnDisable here, unlike Unity; enabling sends OnEnable only
				// once the script has woken on an active object.
				if (isEnabled == value)
					return;
				isEnabled = value;
				if (value && awoken && this is MonoBehaviour b && gameObject.activeInHierarchy)
					Engine.Send(b, "OnEnable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			return Coroutines.Start(this, (IEnumerator)Engine.Call(this, methodName, value), methodName);
		}

		public void StopCoroutine(string methodName) { Coroutines.Stop(this, methodName); }
		public void StopAllCoroutines() { Coroutines.Stop(this, null); }
	}

	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
			set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 lossyScale
		{
			get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
		}

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				// World position and rotation are kept across the change, but localScale is left
				// as it was, unlike Unity's parent setter, which also keeps the world scale as
				// near as it can.
				Vector3 p = position;
				Quaternion r = rotation;
				if (parentTransform != null)
					parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null)
					value.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public Transform FindChild(string name) { return Find(name); }
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null)
					return null;
			}
			return t;
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = localPos + localRot * Vector3.Scale(localScl, p);
			return parentTransform == null ? local : parentTransform.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 inParent = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRot) * (inParent - localPos);
			return new Vector3(v.x / localScl.x, v.y / localScl.y, v.z / localScl.z);
		}

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public void Translate(Vector3 v) { Translate(v, Space.Self); }
		public void Translate(Vector3 v, Space space) { position += space == Space.Self ? rotation * v : v; }
		public void Translate(float x, float y, float z, Space space) { Translate(new Vector3(x, y, z), space); }

		public void Rotate(float x, float y, float z) { localRot = localRot * Quaternion.Euler(x, y, z); }

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// The type is dropped here, so AddComponent adds nothing it names; in Unity, adding the
		/// component also adds the required one.
		/// </summary>
		public RequireComponent(Type type) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}
}
