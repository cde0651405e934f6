/*
 * While Playing, plays a random clip from Sounds whenever Wait runs out, then waits MinWait to
 * MaxWait seconds; the first clip plays at once.
 */
using UnityEngine;

public class RandomSounds : MonoBehaviour
{
	public bool Playing;
	public AudioClip[] Sounds;
	public float MinWait = 2.0f;
	public float MaxWait = 6.0f;

	private float Wait;

	void Update()
	{
		if (!Playing)
		{
			return;
		}

		Wait -= Time.deltaTime;
		if (Wait <= 0.0f)
		{
			AudioSource.PlayClipAtPoint(Sounds.Choice(), transform.position);
			Wait = Random.Range(MinWait, MaxWait);
		}
	}
}
