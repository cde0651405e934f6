/*
 * Shared helpers for positional sound, frustum tests and random picks.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Utils
{
	/// <summary>
	/// Plays the clip from a temporary source at position, removed when the clip ends.
	/// </summary>
	public static void PlayClipAt(AudioClip clip, Vector3 position, float minDistance, float maxDistance, float spread, AudioRolloffMode rolloff)
	{
		GameObject oSound = new GameObject("Sound_" + clip.name);
		oSound.transform.position = position;
		AudioSource source = oSound.AddComponent<AudioSource>();
		source.clip = clip;
		source.minDistance = minDistance;
		source.maxDistance = maxDistance;
		source.spread = spread;
		source.rolloffMode = rolloff;
		source.Play();
		Object.Destroy(oSound, clip.length);
	}

	public static bool CheckBoundsInFrustrum(Bounds bounds)
	{
		// Tests against Camera.main's frustum; a zero-size box, as VisibilityProbe passes, tests a
		// single point.
		return GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(Camera.main), bounds);
	}

	public static T Choice<T>(this IList<T> list)
	{
		// Int Range excludes its max, so the index runs from 0 to Count - 1; an empty array or
		// List throws.
		return list[Random.Range(0, list.Count)];
	}
}
