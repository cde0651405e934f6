// Stand-in for Unity's animation and audio: clips fire their events by SendMessage, and the speaker prints each sound that starts.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationEvent
	{
		public float time;
		public string functionName;
		public int intParameter;
	}

	public class AnimationClip : Object
	{
		public float length;
		internal List<AnimationEvent> Events = new List<AnimationEvent>();

		public void AddEvent(AnimationEvent evt)
		{
			Events.Add(evt);
		}
	}

	public class Animation : Component
	{
		private Dictionary<string, AnimationClip> Clips = new Dictionary<string, AnimationClip>();
		private AnimationClip Playing;
		private float PlayTime;

		public void AddClip(AnimationClip clip, string newName)
		{
			Clips[newName] = clip;
		}

		public AnimationClip this[string name]
		{
			get { return Clips[name]; }
		}

		/// <summary>
		/// Switches to the clip at once and restarts it from 0 in this stub, ignoring fadeLength;
		/// Unity blends the clips over fadeLength seconds.
		/// </summary>
		public void CrossFade(string animation, float fadeLength)
		{
			Playing = Clips[animation];
			PlayTime = 0.0f;
		}

		internal void Tick()
		{
			if (Playing == null)
			{
				return;
			}
			float last = PlayTime;
			PlayTime += Time.deltaTime;
			foreach (AnimationEvent e in Playing.Events)
			{
				if (e.time >= last && e.time < PlayTime)
				{
					SendMessage(e.functionName, e.intParameter);
				}
			}
		}
	}

	public enum AudioRolloffMode
	{
		Logarithmic,
		Linear
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool loop;
		public float minDistance = 1.0f;
		public float maxDistance = 500.0f;
		public float spread;
		public AudioRolloffMode rolloffMode;
		private bool Playing;
		private float StartTime;

		public bool isPlaying
		{
			get { return Playing && (loop || Time.time < StartTime + clip.length); }
		}

		public void Play()
		{
			Playing = true;
			StartTime = Time.time;
			PlayClipAtPoint(clip, transform.position);
		}

		public void Stop()
		{
			Playing = false;
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			System.Console.WriteLine("sound " + clip.name + " at " + position);
		}
	}
}
