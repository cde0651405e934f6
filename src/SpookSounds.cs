using UnityEngine;

public class SpookSounds : MonoBehaviour
{
	public AudioClip[] ScareSounds;
	public AudioClip[] StrongScareSounds;
	public AudioSource Ambient;
	public AudioSource Intense;
	public float SilenceTime = 5.0f;
	public float IntenseTime = 4.0f;

	private float SilenceTimeOut;
	private float IntenseTimeOut;

	void Update()
	{
		SilenceTimeOut -= Time.deltaTime;
		if (SilenceTimeOut <= 0.0f && !Ambient.isPlaying)
		{
			Ambient.Play();
		}

		IntenseTimeOut -= Time.deltaTime;
		if (IntenseTimeOut <= 0.0f && Intense.isPlaying)
		{
			Intense.Stop();
		}
	}

	public void PlayScare(bool strong)
	{
		AudioSource.PlayClipAtPoint((strong ? StrongScareSounds : ScareSounds).Choice(), transform.position);
	}

	/// <summary>
	/// Silences the ambient source for SilenceTime seconds from the last call.
	/// </summary>
	public void PlaySilence()
	{
		SilenceTimeOut = SilenceTime;
		Ambient.Stop();
	}

	/// <summary>
	/// Keeps the intense music playing until IntenseTime seconds after the last call.
	/// </summary>
	public void PlayIntense()
	{
		IntenseTimeOut = IntenseTime;
		if (!Intense.isPlaying)
		{
			Intense.Play();
		}
	}
}
