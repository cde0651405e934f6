// Stand-in for Unity's player loop: runs the frames of the scene and empties it between runs.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal class Routine
		{
			internal MonoBehaviour Owner;
			internal IEnumerator Body;
			internal float Resume;

			internal Routine(MonoBehaviour owner, IEnumerator body)
			{
				Owner = owner;
				Body = body;
			}
		}

		internal static List<GameObject> Objects = new List<GameObject>();
		internal static List<KeyValuePair<Object, float>> Pending = new List<KeyValuePair<Object, float>>();
		static List<Routine> Routines = new List<Routine>();
		static Dictionary<string, MethodInfo> Methods = new Dictionary<string, MethodInfo>();

		// A prefab is kept only to be cloned: its components wake in the clones, not here.
		public static GameObject Prefab(string name)
		{
			GameObject o = new GameObject(name);
			o.Prefab = true;
			return o;
		}

		public static void Reset()
		{
			Objects.Clear();
			Pending.Clear();
			Routines.Clear();
			Camera.Main = null;
			Time.time = 0.0f;
		}

		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			List<Component> live = new List<Component>();
			foreach (GameObject o in Objects)
			{
				if (!o.Prefab)
				{
					live.AddRange(o.Components);
				}
			}
			foreach (Component c in live)
			{
				MonoBehaviour b = c as MonoBehaviour;
				if ((object)b != null && !b.Started)
				{
					b.Started = true;
					Call(b, "Start", null);
				}
			}
			Each(live, "Update");
			foreach (Routine r in Routines.ToArray())
			{
				if (Time.time > r.Resume)
				{
					Step(r);
				}
			}
			foreach (Component c in live)
			{
				if (c is Animation)
				{
					((Animation)c).Tick();
				}
			}
			Each(live, "LateUpdate");
			foreach (KeyValuePair<Object, float> p in Pending.ToArray())
			{
				if (p.Value <= Time.time)
				{
					Pending.Remove(p);
					Object.Kill(p.Key);
				}
			}
		}

		static void Each(List<Component> live, string method)
		{
			foreach (Component c in live)
			{
				if (c is MonoBehaviour)
				{
					Call(c, method, null);
				}
			}
		}

		internal static void Step(Routine r)
		{
			Routines.Remove(r);
			if (r.Owner && r.Body.MoveNext())
			{
				WaitForSeconds wait = r.Body.Current as WaitForSeconds;
				r.Resume = Time.time + (wait == null ? 0.0f : wait.Seconds);
				Routines.Add(r);
			}
		}

		// Calls a method by name, with one argument when it takes one.
		internal static void Call(Component target, string method, object value)
		{
			string key = target.GetType().FullName + "." + method;
			MethodInfo m;
			if (!Methods.TryGetValue(key, out m))
			{
				m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				Methods[key] = m;
			}
			if (m != null)
			{
				m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new object[] { value }, null);
			}
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			System.Console.WriteLine(message);
		}

		/// <summary>
		/// Draws nothing in this stub, while Unity draws the line in the Scene view; the overload
		/// with a color below is empty too.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end)
		{
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}
	}
}
