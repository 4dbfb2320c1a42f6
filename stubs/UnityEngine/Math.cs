// Stand-in for the game engine's math types (UnityEngine): vectors, quaternions, Mathf, Rect,
// Color and the seeded Random. Plain C#, no rendering.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 down { get { return new Vector3(0, -1, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public Vector3 normalized
		{
			get
			{
				float m = magnitude;
				return m > 1e-5f ? this / m : zero;
			}
		}
		public void Normalize() { this = normalized; }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 v && x == v.x && y == v.y && z == v.z; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }

		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return a + (b - a) * t;
		}
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Vector4
	{
		public float x, y, z, w;
		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			axis.Normalize();
			double h = angle * Mathf.Deg2Rad / 2, s = Math.Sin(h);
			return new Quaternion((float)(axis.x * s), (float)(axis.y * s), (float)(axis.z * s), (float)Math.Cos(h));
		}

		/// <summary>Rotates about z, then x, then y, as the engine does.</summary>
		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}
		public static Quaternion Euler(Vector3 e) { return Euler(e.x, e.y, e.z); }
		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
			return new Vector3(r.x, r.y, r.z);
		}

		public Vector3 eulerAngles
		{
			get
			{
				Vector3 ex = this * Vector3.right, ey = this * Vector3.up, ez = this * Vector3.forward;
				// Columns of the rotation matrix: m12 = ez.y, m02 = ez.x, m22 = ez.z, m10 = ex.y, m11 = ey.y.
				float sinX = Mathf.Clamp(-ez.y, -1f, 1f);
				float ax = (float)Math.Asin(sinX) * Mathf.Rad2Deg, ay, az;
				if (Math.Abs(sinX) < 0.99999f)
				{
					ay = Mathf.Atan2(ez.x, ez.z) * Mathf.Rad2Deg;
					az = Mathf.Atan2(ex.y, ey.y) * Mathf.Rad2Deg;
				}
				else
				{
					ay = Mathf.Atan2(-ex.z, ex.x) * Mathf.Rad2Deg;
					az = 0;
				}
				return new Vector3(Mathf.Repeat(ax, 360f), Mathf.Repeat(ay, 360f), Mathf.Repeat(az, 360f));
			}
		}
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public static bool operator ==(Rect a, Rect b) { return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height; }
		public static bool operator !=(Rect a, Rect b) { return !(a == b); }
		public override bool Equals(object o) { return o is Rect r && r == this; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ width.GetHashCode() ^ height.GetHashCode(); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1, 1, 1); } }
		public static Color cyan { get { return new Color(0, 1, 1); } }
	}

	public static class Mathf
	{
		public const float Infinity = float.PositiveInfinity;
		public const float Rad2Deg = 57.29578f;
		public const float Deg2Rad = 0.0174532924f;
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float Repeat(float t, float length) { return Clamp(t - (float)Math.Floor(t / length) * length, 0f, length); }
		public static float DeltaAngle(float current, float target)
		{
			float delta = Repeat(target - current, 360f);
			return delta > 180f ? delta - 360f : delta;
		}
		public static float LerpAngle(float a, float b, float t) { return a + DeltaAngle(a, b) * Clamp01(t); }
	}

	/// <summary>The engine's random numbers; the host seeds them so a run repeats.</summary>
	public static class Random
	{
		/// <summary>
		/// Seeded with 1 until InitState is called, so every run repeats; Unity seeds its generator
		/// differently on each start.
		/// </summary>
		static System.Random source = new System.Random(1);
		public static void InitState(int seed) { source = new System.Random(seed); }
		/// <summary>
		/// Always below 1 here, since NextDouble never returns 1; Unity's value includes both 0 and
		/// 1.
		/// </summary>
		public static float value { get { return (float)source.NextDouble(); } }
		/// <summary>Both ends included.</summary>
		public static float Range(float min, float max) { return min + (float)source.NextDouble() * (max - min); }
		/// <summary>The maximum is excluded.</summary>
		public static int Range(int min, int max) { return max <= min ? min : source.Next(min, max); }
	}
}
