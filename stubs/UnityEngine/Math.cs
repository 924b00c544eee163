// Stand-in for the Unity engine (UnityEngine), not the real library: the value types and maths the
// game uses (Vector2, Vector3, Quaternion, Color, Bounds, Mathf, Random).
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2 (float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 operator * (Vector2 v, float d)
		{
			return new Vector2 (v.x * d, v.y * d);
		}

		public static implicit operator Vector3 (Vector2 v)
		{
			return new Vector3 (v.x, v.y, 0f);
		}

		public override string ToString ()
		{
			return "(" + x + ", " + y + ")";
		}
	}

	[Serializable]
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero
		{
			get { return new Vector3 (0f, 0f, 0f); }
		}

		/// <summary>
		/// Internal in this stub, whereas Unity's Vector3.sqrMagnitude is public, so code outside
		/// this assembly cannot read it here.
		/// </summary>
		internal float sqrMagnitude
		{
			get { return x * x + y * y + z * z; }
		}

		public static Vector3 operator + (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator * (Vector3 a, float d)
		{
			return new Vector3 (a.x * d, a.y * d, a.z * d);
		}

		public override bool Equals (object other)
		{
			return other is Vector3 && x == ((Vector3)other).x && y == ((Vector3)other).y && z == ((Vector3)other).z;
		}

		public override int GetHashCode ()
		{
			return x.GetHashCode () ^ (y.GetHashCode () << 2) ^ (z.GetHashCode () >> 2);
		}

		public static Vector3 Lerp (Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01 (t);
			return a + (b - a) * t;
		}

		public static Vector3 Scale (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z);
		}

		public static float Distance (Vector3 a, Vector3 b)
		{
			return (float)Math.Sqrt ((a - b).sqrMagnitude);
		}

		public override string ToString ()
		{
			return "(" + x + ", " + y + ", " + z + ")";
		}
	}

	[Serializable]
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion (float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity
		{
			get { return new Quaternion (0f, 0f, 0f, 1f); }
		}

		public static Quaternion operator * (Quaternion a, Quaternion b)
		{
			return new Quaternion (
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator * (Quaternion q, Vector3 v)
		{
			Quaternion p = q * new Quaternion (v.x, v.y, v.z, 0f) * Inverse (q);
			return new Vector3 (p.x, p.y, p.z);
		}

		public static Quaternion Inverse (Quaternion q)
		{
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			if (n == 0f)
			{
				return identity;
			}
			return new Quaternion (-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		public static Quaternion Slerp (Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01 (t);
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if (dot < 0f)
			{
				b = new Quaternion (-b.x, -b.y, -b.z, -b.w);
				dot = -dot;
			}
			float wa = 1f - t;
			float wb = t;
			if (dot < 0.9995f)
			{
				double theta = Math.Acos (dot);
				double sin = Math.Sin (theta);
				wa = (float)(Math.Sin ((1f - t) * theta) / sin);
				wb = (float)(Math.Sin (t * theta) / sin);
			}
			var r = new Quaternion (a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
			float length = (float)Math.Sqrt (r.x * r.x + r.y * r.y + r.z * r.z + r.w * r.w);
			return new Quaternion (r.x / length, r.y / length, r.z / length, r.w / length);
		}

		/// <summary>The rotation whose forward (z) axis points along the direction, y up.</summary>
		internal static Quaternion LookRotation (Vector3 forward)
		{
			// Unity's Quaternion.LookRotation is public and also accepts an up vector; this stub's
			// version is internal and has no overload taking one.
			double yaw = Math.Atan2 (forward.x, forward.z);
			double pitch = -Math.Atan2 (forward.y, Math.Sqrt (forward.x * forward.x + forward.z * forward.z));
			var qy = new Quaternion (0f, (float)Math.Sin (yaw / 2), 0f, (float)Math.Cos (yaw / 2));
			var qx = new Quaternion ((float)Math.Sin (pitch / 2), 0f, 0f, (float)Math.Cos (pitch / 2));
			return qy * qx;
		}
	}

	[Serializable]
	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color (float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color (1f, 1f, 1f, 1f); } }
		public static Color red { get { return new Color (1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color (0f, 1f, 0f, 1f); } }
		public static Color yellow { get { return new Color (1f, 0.92156863f, 0.015686275f, 1f); } }

		public override string ToString ()
		{
			return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")";
		}
	}

	public struct Bounds
	{
		public Vector3 center;
		public Vector3 size;

		public Bounds (Vector3 center, Vector3 size)
		{
			this.center = center;
			this.size = size;
		}

		public bool Intersects (Bounds other)
		{
			return Math.Abs (center.x - other.center.x) * 2f <= size.x + other.size.x
				&& Math.Abs (center.y - other.center.y) * 2f <= size.y + other.size.y
				&& Math.Abs (center.z - other.center.z) * 2f <= size.z + other.size.z;
		}
	}

	public static class Mathf
	{
		public static float Clamp (float value, float min, float max)
		{
			return value < min ? min : value > max ? max : value;
		}

		public static int Clamp (int value, int min, int max)
		{
			return value < min ? min : value > max ? max : value;
		}

		public static float Clamp01 (float value)
		{
			return Clamp (value, 0f, 1f);
		}

		public static float Floor (float value)
		{
			return (float)Math.Floor (value);
		}

		public static int FloorToInt (float value)
		{
			return (int)Math.Floor (value);
		}

		public static int CeilToInt (float value)
		{
			return (int)Math.Ceiling (value);
		}

		public static float Max (float a, float b)
		{
			return a > b ? a : b;
		}

		public static int Max (int a, int b)
		{
			return a > b ? a : b;
		}

		public static float Min (float a, float b)
		{
			return a < b ? a : b;
		}

		public static int Min (int a, int b)
		{
			return a < b ? a : b;
		}

		public static int Abs (int value)
		{
			return Math.Abs (value);
		}
	}

	public static class Random
	{
		private static readonly System.Random generator = new System.Random ();

		/// <summary>An int from min (inclusive) to max (exclusive); min when max is not above it.</summary>
		public static int Range (int min, int max)
		{
			return max <= min ? min : generator.Next (min, max);
		}
	}
}
