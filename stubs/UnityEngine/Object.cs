// Stand-in for Unity's object model: Object, GameObject, Component, MonoBehaviour and Transform.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool Destroyed;

		public virtual string name { get; set; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.Destroyed;
			bool bNull = (object)b == null || b.Destroyed;
			return aNull || bNull ? aNull == bNull : (object)a == (object)b;
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return o != null;
		}

		public static Object Instantiate(Object original)
		{
			// A component passed here fails this cast, unlike Unity, which clones the component's
			// whole object and returns the copied component.
			Transform t = ((GameObject)original).transform;
			return Instantiate(original, t.position, t.rotation);
		}

		// Clones the hierarchy, points fields that refer inside it at the copies, then calls Awake.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = Clone((GameObject)original, null, copies);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (Object o in copies.Values)
			{
				for (System.Type type = o.GetType(); type != typeof(Component) && type != typeof(GameObject); type = type.BaseType)
				{
					foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						Object value = field.GetValue(o) as Object;
						if ((object)value != null && copies.ContainsKey(value))
						{
							field.SetValue(o, copies[value]);
						}
					}
				}
			}
			foreach (Object o in copies.Values)
			{
				if (o is MonoBehaviour)
				{
					Host.Call((Component)o, "Awake", null);
				}
			}
			return copy;
		}

		static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> copies)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copies[source] = copy;
			copies[source.transform] = copy.transform;
			foreach (Component c in source.Components)
			{
				if (!(c is Transform))
				{
					Component k = (Component)c.MemberwiseClone();
					k.gameObject = copy;
					copy.Components.Add(k);
					copies[c] = k;
				}
			}
			foreach (Transform child in source.transform.Children)
			{
				Clone(child.gameObject, copy.transform, copies);
			}
			return copy;
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0.0f);
		}

		public static void Destroy(Object obj, float t)
		{
			Host.Pending.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void Kill(Object obj)
		{
			if (obj == null)
			{
				return;
			}
			obj.Destroyed = true;
			GameObject go = obj as GameObject;
			if ((object)go == null)
			{
				((Component)obj).gameObject.Components.Remove((Component)obj);
				return;
			}
			foreach (Transform child in go.transform.Children.ToArray())
			{
				Kill(child.gameObject);
			}
			foreach (Component c in go.Components)
			{
				c.Destroyed = true;
			}
			if ((object)go.transform.parent != null)
			{
				go.transform.parent.Children.Remove(go.transform);
			}
			Host.Objects.Remove(go);
		}
	}

	public class GameObject : Object
	{
		public string tag;
		public Transform transform;
		internal List<Component> Components = new List<Component>();
		internal bool Prefab;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Host.Objects.Add(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			Components.Add(c);
			if (!Prefab)
			{
				Host.Call(c, "Awake", null);
			}
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in Components)
			{
				if (c is T)
				{
					return (T)c;
				}
			}
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			T found = GetComponent<T>();
			foreach (Transform child in transform.Children)
			{
				if ((object)found == null)
				{
					found = child.gameObject.GetComponentInChildren<T>();
				}
			}
			return found;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that no object carries gives an empty array in this stub, and FindWithTag then
			// gives null, unlike Unity, which throws for a tag not defined in the project.
			return Host.Objects.FindAll(o => !o.Prefab && o.tag == tag).ToArray();
		}

		public static GameObject FindWithTag(string tag)
		{
			GameObject[] found = FindGameObjectsWithTag(tag);
			return found.Length > 0 ? found[0] : null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return gameObject.GetComponentInChildren<T>();
		}

		// Calls the method on every component of this object, private ones too.
		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in gameObject.Components.ToArray())
			{
				Host.Call(c, methodName, value);
			}
		}

		public void SendMessageUpwards(string methodName)
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				t.SendMessage(methodName, null);
			}
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool Started;

		/// <summary>
		/// Returns nothing here, unlike Unity's StartCoroutine, which returns a Coroutine handle
		/// that StopCoroutine can take.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			Host.Step(new Host.Routine(this, routine));
		}
	}

	public class WaitForSeconds
	{
		internal float Seconds;

		public WaitForSeconds(float seconds)
		{
			Seconds = seconds;
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		internal List<Transform> Children = new List<Transform>();
		private Transform Parent;

		// Setting the parent keeps the world position and rotation.
		public Transform parent
		{
			get { return Parent; }
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				if ((object)Parent != null)
				{
					Parent.Children.Remove(this);
				}
				Parent = value;
				if ((object)value != null)
				{
					value.Children.Add(this);
				}
				position = p;
				rotation = r;
			}
		}

		public Vector3 position
		{
			// Scale is not modelled: world position is the parent's position plus the rotated
			// local offset, unlike Unity, where the parent's scale also stretches that offset.
			get { return (object)Parent == null ? localPosition : Parent.position + Parent.rotation * localPosition; }
			set { localPosition = (object)Parent == null ? value : Quaternion.Inverse(Parent.rotation) * (value - Parent.position); }
		}

		public Quaternion rotation
		{
			get { return (object)Parent == null ? localRotation : Parent.rotation * localRotation; }
			set { localRotation = (object)Parent == null ? value : Quaternion.Inverse(Parent.rotation) * value; }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		public void LookAt(Vector3 worldPosition)
		{
			rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up);
		}
	}
}
