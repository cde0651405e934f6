// Stand-in for Unity's physics, camera and renderers: each collider and renderer is taken as its axis-aligned bounds.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public Vector3 center;

		internal virtual Vector3 Extents
		{
			get { return Vector3.zero; }
		}

		public Bounds bounds
		{
			// The center offset is added without the object's rotation, and rotation never widens
			// the box, unlike Unity, whose collider bounds enclose the rotated and scaled shape.
			get { return new Bounds(transform.position + center, Extents * 2.0f); }
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		internal override Vector3 Extents
		{
			get { return size * 0.5f; }
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal override Vector3 Extents
		{
			get { return Vector3.one * radius; }
		}
	}

	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f;
		public float height = 2.0f;

		internal override Vector3 Extents
		{
			// The capsule always stands on the y axis here; Unity's capsule can lie along x or z
			// through its direction setting.
			get { return new Vector3(radius, height * 0.5f, radius); }
		}
	}

	public class CharacterController : Collider
	{
		public float radius = 0.5f;
		public float height = 2.0f;

		internal override Vector3 Extents
		{
			get { return new Vector3(radius, height * 0.5f, radius); }
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
	}

	public static class Physics
	{
		static List<Collider> Colliders()
		{
			List<Collider> found = new List<Collider>();
			foreach (GameObject o in Host.Objects)
			{
				if (!o.Prefab)
				{
					foreach (Component c in o.Components)
					{
						if (c is Collider)
						{
							found.Add((Collider)c);
						}
					}
				}
			}
			return found;
		}

		// The nearest hit; a collider that holds the origin is passed over.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			hitInfo.distance = maxDistance;
			direction.Normalize();
			foreach (Collider c in Colliders())
			{
				Vector3 min = c.bounds.min;
				Vector3 max = c.bounds.max;
				float near = 0.0f;
				float far = hitInfo.distance;
				bool inside = true;
				for (int i = 0; i < 3 && near <= far; i++)
				{
					inside = inside && origin[i] > min[i] && origin[i] < max[i];
					if (System.Math.Abs(direction[i]) < 1e-8f)
					{
						if (origin[i] < min[i] || origin[i] > max[i])
						{
							far = -1.0f;
						}
						continue;
					}
					float t1 = (min[i] - origin[i]) / direction[i];
					float t2 = (max[i] - origin[i]) / direction[i];
					near = System.Math.Max(near, System.Math.Min(t1, t2));
					far = System.Math.Min(far, System.Math.Max(t1, t2));
				}
				if (near <= far && !inside)
				{
					hitInfo.collider = c;
					hitInfo.distance = near;
				}
			}
			return (object)hitInfo.collider != null;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return Colliders().FindAll(c =>
			{
				Vector3 min = c.bounds.min;
				Vector3 max = c.bounds.max;
				Vector3 closest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
				return (closest - position).sqrMagnitude <= radius * radius;
			}).ToArray();
		}
	}

	public class Camera : Component
	{
		public float fieldOfView = 60.0f;
		public float aspect = 1.0f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000.0f;
		internal static Camera Main;

		// Kept while it lives, as looking it up by tag each call is slow.
		public static Camera main
		{
			get
			{
				if (Main == null)
				{
					GameObject o = GameObject.FindWithTag("MainCamera");
					Main = o == null ? null : o.GetComponent<Camera>();
				}
				return Main;
			}
		}
	}

	public static class GeometryUtility
	{
		// Left, right, bottom, top, near and far, each facing into the frustum.
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			Transform t = camera.transform;
			Vector3 p = t.position;
			Vector3 f = t.forward;
			Vector3 u = t.rotation * Vector3.up;
			Vector3 r = t.rotation * new Vector3(1.0f, 0.0f, 0.0f);
			double v = camera.fieldOfView * 0.5f * Mathf.Deg2Rad;
			double h = System.Math.Atan(System.Math.Tan(v) * camera.aspect);
			Vector3 side = r * (float)System.Math.Cos(h);
			Vector3 tilt = u * (float)System.Math.Cos(v);
			return new Plane[] {
				new Plane(side + f * (float)System.Math.Sin(h), p),
				new Plane(-side + f * (float)System.Math.Sin(h), p),
				new Plane(tilt + f * (float)System.Math.Sin(v), p),
				new Plane(-tilt + f * (float)System.Math.Sin(v), p),
				new Plane(f, p + f * camera.nearClipPlane),
				new Plane(-f, p + f * camera.farClipPlane)
			};
		}

		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			foreach (Plane plane in planes)
			{
				Vector3 n = plane.normal;
				Vector3 e = bounds.extents;
				Vector3 corner = bounds.center + new Vector3(n.x < 0 ? -e.x : e.x, n.y < 0 ? -e.y : e.y, n.z < 0 ? -e.z : e.z);
				if (Vector3.Dot(n, corner) + plane.distance < 0.0f)
				{
					return false;
				}
			}
			return true;
		}
	}

	public class Renderer : Component
	{
		public Vector3 size = Vector3.one;

		public Bounds bounds
		{
			get { return new Bounds(transform.position, size); }
		}

		public bool isVisible
		{
			get
			{
				Camera camera = Camera.main;
				// Only the main camera's frustum is tested, against a fixed-size box; Unity's
				// isVisible is true when any camera, the scene view included, renders the object.
				return camera != null && GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(camera), bounds);
			}
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}
}
