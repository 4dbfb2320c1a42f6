// Stand-in for the game engine's physics (UnityEngine), plain: bodies on the table plane, box
// colliders (axis-aligned), round colliders (spheres and the puck's mesh as upright discs),
// rays, overlaps, contacts with their messages, and a bounce along the contact normal.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float drag;
		public float mass = 1f;
		public bool isKinematic;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		/// <summary>Forces act over one fixed step, at once.</summary>
		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: velocity += force * (Time.fixedDeltaTime / mass); break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				case ForceMode.VelocityChange: velocity += force; break;
			}
		}
		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.rotation * force, mode); }

		internal bool Movable { get { return !isKinematic; } }
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.GetComponent<Rigidbody>() is Rigidbody r && r)
						return r;
				return null;
			}
		}

		internal abstract Shape Shape { get; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override Shape Shape
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Shape { center = transform.TransformPoint(center), half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) / 2 };
			}
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override Shape Shape { get { return Shape.Disc(transform, center, radius); } }
	}

	/// <summary>The puck's mesh, taken as a disc of radius 0.5 before scale.</summary>
	public class MeshCollider : Collider
	{
		internal override Shape Shape { get { return Shape.Disc(transform, Vector3.zero, 0.5f); } }
	}

	/// <summary>A box, or an upright disc when round: radius in x and z, half height in y.</summary>
	struct Shape
	{
		public Vector3 center, half;
		public bool round;
		public float radius { get { return half.x; } }

		public static Shape Disc(Transform t, Vector3 center, float radius)
		{
			Vector3 s = t.lossyScale;
			// The radius takes only the larger of the x and z scales, and the height follows the y
			// scale. Unity scales a sphere collider's radius by the largest of all three absolute
			// scales and keeps it a sphere.
			float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z));
			return new Shape { center = t.TransformPoint(center), half = new Vector3(r, radius * Math.Abs(s.y), r), round = true };
		}

		/// <summary>Entry and exit distances along a ray, or false when it misses.</summary>
		public bool Ray(Vector3 o, Vector3 d, out float enter, out float exit)
		{
			enter = float.NegativeInfinity;
			exit = float.PositiveInfinity;
			if (!Slab(o.y, d.y, center.y - half.y, center.y + half.y, ref enter, ref exit))
				return false;
			if (!round)
				return Slab(o.x, d.x, center.x - half.x, center.x + half.x, ref enter, ref exit)
					&& Slab(o.z, d.z, center.z - half.z, center.z + half.z, ref enter, ref exit);
			float px = o.x - center.x, pz = o.z - center.z;
			float a = d.x * d.x + d.z * d.z, b = px * d.x + pz * d.z, c = px * px + pz * pz - radius * radius;
			if (a < 1e-9f)
				return c <= 0;
			float disc = b * b - a * c;
			if (disc < 0)
				return false;
			float root = (float)Math.Sqrt(disc);
			enter = Math.Max(enter, (-b - root) / a);
			exit = Math.Min(exit, (-b + root) / a);
			return enter <= exit;
		}

		static bool Slab(float o, float d, float min, float max, ref float enter, ref float exit)
		{
			if (Math.Abs(d) < 1e-9f)
				return o >= min && o <= max;
			float t1 = (min - o) / d, t2 = (max - o) / d;
			enter = Math.Max(enter, Math.Min(t1, t2));
			exit = Math.Min(exit, Math.Max(t1, t2));
			return enter <= exit;
		}

		public Vector3 Closest(Vector3 p)
		{
			if (round)
			{
				var flat = new Vector3(p.x - center.x, 0, p.z - center.z);
				if (flat.magnitude > radius)
					flat = flat.normalized * radius;
				return new Vector3(center.x + flat.x, Mathf.Clamp(p.y, center.y - half.y, center.y + half.y), center.z + flat.z);
			}
			return new Vector3(Mathf.Clamp(p.x, center.x - half.x, center.x + half.x),
				Mathf.Clamp(p.y, center.y - half.y, center.y + half.y),
				Mathf.Clamp(p.z, center.z - half.z, center.z + half.z));
		}

		/// <summary>Whether a and b overlap; normal points from b to a on the table plane.</summary>
		public static bool Overlap(Shape a, Shape b, out Vector3 normal, out float depth, out Vector3 point)
		{
			normal = Vector3.zero;
			depth = 0;
			point = Vector3.zero;
			if (Math.Abs(a.center.y - b.center.y) >= a.half.y + b.half.y)
				return false;
			if (!a.round && b.round)
			{
				bool hit = Overlap(b, a, out normal, out depth, out point);
				normal = -normal;
				return hit;
			}
			Vector3 delta = a.center - b.center;
			delta.y = 0;
			if (a.round && b.round)
			{
				float d = delta.magnitude;
				if (d >= a.radius + b.radius)
					return false;
				normal = d > 1e-5f ? delta / d : Vector3.forward;
				depth = a.radius + b.radius - d;
				point = b.center + normal * b.radius;
				point.y = a.center.y;
				return true;
			}
			if (a.round)
			{
				Vector3 q = b.Closest(a.center);
				q.y = a.center.y;
				Vector3 away = a.center - q;
				float d = away.magnitude;
				if (d > 1e-5f)
				{
					if (d >= a.radius)
						return false;
					normal = away / d;
					depth = a.radius - d;
					point = q;
					return true;
				}
				BoxPush(a.center, b, a.radius, out normal, out depth);
				point = a.center;
				return true;
			}
			float ox = a.half.x + b.half.x - Math.Abs(delta.x), oz = a.half.z + b.half.z - Math.Abs(delta.z);
			if (ox <= 0 || oz <= 0)
				return false;
			normal = ox < oz ? new Vector3(Math.Sign(delta.x) >= 0 ? 1 : -1, 0, 0) : new Vector3(0, 0, Math.Sign(delta.z) >= 0 ? 1 : -1);
			depth = Math.Min(ox, oz);
			point = b.Closest(a.center);
			return true;
		}

		static void BoxPush(Vector3 p, Shape box, float extra, out Vector3 normal, out float depth)
		{
			float left = p.x - (box.center.x - box.half.x), right = box.center.x + box.half.x - p.x;
			float back = p.z - (box.center.z - box.half.z), front = box.center.z + box.half.z - p.z;
			float min = Math.Min(Math.Min(left, right), Math.Min(back, front));
			normal = min == left ? new Vector3(-1, 0, 0) : min == right ? Vector3.right : min == back ? new Vector3(0, 0, -1) : Vector3.forward;
			depth = min + extra;
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
	}

	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
		public Transform transform { get { return collider.transform; } }
	}

	public struct LayerMask
	{
		/// <summary>
		/// Names start empty, so NameToLayer gives -1 even for Unity's built-in layers, such as
		/// Default, until Engine.DefineLayer fills them in.
		/// </summary>
		internal static readonly string[] names = new string[32];
		public static int NameToLayer(string name) { return Array.IndexOf(names, name); }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
		static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();

		public static void IgnoreLayerCollision(int a, int b, bool ignore = true)
		{
			if (ignore)
			{
				ignored.Add((a, b));
				ignored.Add((b, a));
			}
			else
			{
				ignored.Remove((a, b));
				ignored.Remove((b, a));
			}
		}

		static IEnumerable<Collider> Colliders(int mask)
		{
			return Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>().Where(c => c.enabled && (mask & (1 << c.gameObject.layer)) != 0);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction) { return Raycast(origin, direction, out RaycastHit _); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { return Raycast(origin, direction, out RaycastHit _, distance); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance = Mathf.Infinity, int mask = DefaultRaycastLayers) { return Raycast(ray.origin, ray.direction, out hit, distance, mask); }

		/// <summary>The nearest hit; a ray that starts inside a collider does not hit it.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance = Mathf.Infinity, int mask = DefaultRaycastLayers)
		{
			hit = new RaycastHit { distance = float.PositiveInfinity };
			Vector3 d = direction.normalized;
			if (d == Vector3.zero)
				return false;
			foreach (Collider c in Colliders(mask))
				if (c.Shape.Ray(origin, d, out float enter, out float exit) && enter >= 0 && enter <= distance && enter < hit.distance)
					hit = new RaycastHit { collider = c, distance = enter, point = origin + d * enter };
			return hit.collider != null;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return Colliders(~0).Where(c => Vector3.Distance(c.Shape.Closest(position), position) < radius).ToArray();
		}

		public static bool CheckSphere(Vector3 position, float radius) { return OverlapSphere(position, radius).Length > 0; }

		internal static void Step(float dt)
		{
			var colliders = Colliders(~0).ToList();
			Rigidbody[] body = colliders.Select(c => c.attachedRigidbody).ToArray();
			var bodies = body.Where(r => r != null).Distinct().ToList();
			float fastest = 0;
			foreach (Rigidbody r in bodies.Where(r => r.Movable))
			{
				r.velocity *= Mathf.Clamp01(1f - dt * r.drag);
				fastest = Math.Max(fastest, r.velocity.magnitude * dt);
			}
			int steps = Mathf.Clamp((int)Math.Ceiling(fastest / 0.5f), 1, 30);
			var now = new Dictionary<(Collider, Collider), (bool trigger, Vector3 point, Vector3 normal)>();
			for (int s = 0; s < steps; s++)
			{
				foreach (Rigidbody r in bodies.Where(r => r.Movable))
					r.position += r.velocity * (dt / steps);
				for (int i = 0; i < colliders.Count; i++)
					for (int j = i + 1; j < colliders.Count; j++)
						if (body[i] != null || body[j] != null)
							Contact(colliders[i], colliders[j], body[i], body[j], now);
			}
			var previous = touching;
			touching = now.ToDictionary(p => p.Key, p => p.Value.trigger);
			foreach (var pair in now)
			{
				bool was = previous.TryGetValue(pair.Key, out bool wasTrigger);
				if (was && wasTrigger != pair.Value.trigger)
					Tell(pair.Key, wasTrigger ? "OnTriggerExit" : "OnCollisionExit", Vector3.zero, Vector3.zero);
				// A trigger overlap that goes on sends nothing further, whereas Unity sends
				// OnTriggerStay on every physics step while it lasts.
				string message = pair.Value.trigger ? (was && wasTrigger ? null : "OnTriggerEnter")
					: was && !wasTrigger ? "OnCollisionStay" : "OnCollisionEnter";
				if (message != null)
					Tell(pair.Key, message, pair.Value.point, pair.Value.normal);
			}
			foreach (var pair in previous.Where(p => !now.ContainsKey(p.Key)))
				if (pair.Key.Item1 && pair.Key.Item2)
					Tell(pair.Key, pair.Value ? "OnTriggerExit" : "OnCollisionExit", Vector3.zero, Vector3.zero);
		}

		static void Contact(Collider a, Collider b, Rigidbody ra, Rigidbody rb, Dictionary<(Collider, Collider), (bool, Vector3, Vector3)> now)
		{
			if (ra == rb || ignored.Contains((a.gameObject.layer, b.gameObject.layer)))
				return;
			if (!Shape.Overlap(a.Shape, b.Shape, out Vector3 normal, out float depth, out Vector3 point))
				return;
			bool trigger = a.isTrigger || b.isTrigger;
			// The pair is recorded before the check on inverse masses below. So a kinematic body
			// touching a static collider or another kinematic body still gets OnCollision
			// messages, which Unity sends only when one side is a non-kinematic Rigidbody.
			now[(a, b)] = (trigger, point, normal);
			if (trigger)
				return;
			float ia = ra != null && ra.Movable ? 1f / ra.mass : 0, ib = rb != null && rb.Movable ? 1f / rb.mass : 0;
			if (ia + ib <= 0)
				return;
			if (ia > 0)
				ra.position += normal * (depth * ia / (ia + ib));
			if (ib > 0)
				rb.position -= normal * (depth * ib / (ia + ib));
			Vector3 va = ra != null ? ra.velocity : Vector3.zero, vb = rb != null ? rb.velocity : Vector3.zero;
			float closing = Vector3.Dot(va - vb, normal);
			if (closing >= 0)
				return;
			// The factor of two makes each contact fully elastic and frictionless, while Unity's
			// default material has no bounciness, so there bodies stop along the normal instead of
			// rebounding.
			float impulse = -2f * closing / (ia + ib);
			if (ia > 0)
				ra.velocity += normal * (impulse * ia);
			if (ib > 0)
				rb.velocity -= normal * (impulse * ib);
		}

		static void Tell((Collider a, Collider b) pair, string message, Vector3 point, Vector3 normal)
		{
			bool trigger = message.StartsWith("OnTrigger");
			Notify(pair.a, pair.b, message, trigger, point, -normal);
			Notify(pair.b, pair.a, message, trigger, point, normal);
		}

		static void Notify(Collider self, Collider other, string message, bool trigger, Vector3 point, Vector3 normal)
		{
			if (!self || !other)
				return;
			object arg = trigger ? other : (object)new Collision { collider = other, contacts = new[] { new ContactPoint { point = point, normal = normal } } };
			var receivers = new List<GameObject> { self.gameObject };
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject)
				receivers.Add(body.gameObject);
			foreach (GameObject go in receivers)
				foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>().ToList())
					if (m && m.gameObject.activeInHierarchy)
						Engine.Send(m, message, arg);
		}
	}
}
