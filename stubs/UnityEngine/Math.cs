// Stand-in for Unity's math types: vectors, quaternions (+z forward, +y up, +x right), Mathf, Random, Color and Bounds.
namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 operator *(Vector2 v, float f)
		{
			return new Vector2(v.x * f, v.y * f);
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0.0f, 0.0f, 0.0f); } }
		public static Vector3 one { get { return new Vector3(1.0f, 1.0f, 1.0f); } }
		public static Vector3 up { get { return new Vector3(0.0f, 1.0f, 0.0f); } }
		public static Vector3 forward { get { return new Vector3(0.0f, 0.0f, 1.0f); } }

		/// <summary>
		/// Any index other than 0 or 1 gives z in this stub, and the indexer cannot be set; Unity's
		/// indexer is settable and throws for an index outside 0 to 2.
		/// </summary>
		internal float this[int i]
		{
			get { return i == 0 ? x : i == 1 ? y : z; }
		}

		public float sqrMagnitude
		{
			get { return x * x + y * y + z * z; }
		}

		public float magnitude
		{
			get { return Mathf.Sqrt(sqrMagnitude); }
		}

		public Vector3 normalized
		{
			get
			{
				float m = magnitude;
				return m > 1e-5f ? this / m : zero;
			}
		}

		public void Normalize()
		{
			this = normalized;
		}

		public static float Dot(Vector3 a, Vector3 b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}

		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		/// <summary>
		/// A zero vector gives 90 degrees here, since its normalized form is zero; Unity returns 0
		/// when either vector is near zero.
		/// </summary>
		public static float Angle(Vector3 from, Vector3 to)
		{
			float dot = Mathf.Clamp(Dot(from.normalized, to.normalized), -1.0f, 1.0f);
			return (float)System.Math.Acos(dot) * Mathf.Rad2Deg;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator -(Vector3 a)
		{
			return new Vector3(-a.x, -a.y, -a.z);
		}

		public static Vector3 operator *(Vector3 a, float f)
		{
			return new Vector3(a.x * f, a.y * f, a.z * f);
		}

		public static Vector3 operator *(float f, Vector3 a)
		{
			return a * f;
		}

		public static Vector3 operator /(Vector3 a, float f)
		{
			return new Vector3(a.x / f, a.y / f, a.z / f);
		}

		public static bool operator ==(Vector3 a, Vector3 b)
		{
			return (a - b).sqrMagnitude < 1e-10f;
		}

		public static bool operator !=(Vector3 a, Vector3 b)
		{
			return !(a == b);
		}

		public override string ToString()
		{
			return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0.0f, 0.0f, 0.0f, 1.0f); } }

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			axis.Normalize();
			float half = angle * Mathf.Deg2Rad * 0.5f;
			float s = (float)System.Math.Sin(half);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)System.Math.Cos(half));
		}

		// Turns by yaw, then by pitch: upwards is taken as Vector3.up, the only one that the callers give.
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			double flat = System.Math.Sqrt(forward.x * forward.x + forward.z * forward.z);
			float yaw = (float) System.Math.Atan2(forward.x, forward.z) * Mathf.Rad2Deg;
			float pitch = -(float) System.Math.Atan2(forward.y, flat) * Mathf.Rad2Deg;
			return AngleAxis(yaw, Vector3.up) * AngleAxis(pitch, new Vector3(1.0f, 0.0f, 0.0f));
		}

		public static Quaternion Inverse(Quaternion q)
		{
			return new Quaternion(-q.x, -q.y, -q.z, q.w);
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp(t, 0.0f, 1.0f);
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if (dot < 0.0f)
			{
				dot = -dot;
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			}
			float wa = 1.0f - t;
			float wb = t;
			if (dot < 0.9995f)
			{
				double theta = System.Math.Acos(dot);
				wa = (float)(System.Math.Sin(wa * theta) / System.Math.Sin(theta));
				wb = (float)(System.Math.Sin(wb * theta) / System.Math.Sin(theta));
			}
			Quaternion q = new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
			float m = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return m > 0.0f ? new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m) : identity;
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Vector3.Cross(u, v) * 2.0f;
			return v + t * q.w + Vector3.Cross(u, t);
		}
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)(System.Math.PI / 180.0);
		public const float Rad2Deg = (float)(180.0 / System.Math.PI);

		public static float Clamp(float value, float min, float max)
		{
			return value < min ? min : value > max ? max : value;
		}

		public static float Sqrt(float f)
		{
			return (float)System.Math.Sqrt(f);
		}

		public static int RoundToInt(float f)
		{
			return (int)System.Math.Round(f);
		}

		public static int CeilToInt(float f)
		{
			return (int)System.Math.Ceiling(f);
		}
	}

	public static class Random
	{
		static System.Random Source = new System.Random();

		/// <summary>
		/// Reseeds System.Random, so a seed repeats this stub's sequence but not the numbers
		/// Unity's own generator would give.
		/// </summary>
		public static int seed
		{
			set { Source = new System.Random(value); }
		}

		/// <summary>
		/// Always below 1 here, as NextDouble never reaches 1; Unity's value and float Range can
		/// also return the upper bound.
		/// </summary>
		public static float value
		{
			get { return (float)Source.NextDouble(); }
		}

		public static float Range(float min, float max)
		{
			return min + value * (max - min);
		}

		public static int Range(int min, int max)
		{
			return Source.Next(min, max);
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				double angle = Source.NextDouble() * 2.0 * System.Math.PI;
				float r = Mathf.Sqrt(value);
				return new Vector2((float)System.Math.Cos(angle) * r, (float)System.Math.Sin(angle) * r);
			}
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color green { get { return new Color(0.0f, 1.0f, 0.0f, 1.0f); } }
		public static Color magenta { get { return new Color(1.0f, 0.0f, 1.0f, 1.0f); } }
	}

	public struct Bounds
	{
		public Vector3 center;
		public Vector3 size;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			this.size = size;
		}

		public Vector3 extents { get { return size * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
	}

	public struct Plane
	{
		public Vector3 normal;
		public float distance;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			normal = inNormal.normalized;
			distance = -Vector3.Dot(normal, inPoint);
		}
	}
}
