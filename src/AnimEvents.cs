/*
 * Handles animation events: PlaySound plays Sounds[index] here with the configured falloff,
 * skipping out-of-range indices; PerformAttack sends DoAttack up the hierarchy.
 */
using UnityEngine;

public class AnimEvents : MonoBehaviour
{
	public AudioClip[] Sounds;
	public float Spread = 0.0f;
	public float MinDistance = 1.0f;
	public float MaxDistance = 15.0f;
	public bool Logarithmic = true;

	private void PlaySound(int index)
	{
		if (index >= 0 && index < Sounds.Length) {
			Utils.PlayClipAt(Sounds[index], transform.position, MinDistance, MaxDistance, Spread, Logarithmic ? AudioRolloffMode.Logarithmic : AudioRolloffMode.Linear);
		}
	}

	private void PerformAttack()
	{
		SendMessageUpwards("DoAttack");
	}
}
