/*
 * Plays the bash sound at the door, optionally clones the spawner's ghost prefab onto the same
 * spot, then destroys the door.
 */
using UnityEngine;

public class Door : MonoBehaviour
{
	public bool IsOpen;
	public AudioClip BashSound;

	public void PlayBashAndDestroy(bool spawnGhost)
	{
		AudioSource.PlayClipAtPoint(BashSound, transform.position);
		if (spawnGhost)
		{
			Instantiate(GameController.Get().GetComponent<GhostSpawner>().GhostPrefab, transform.position, Quaternion.identity);
		}
		Destroy(gameObject);
	}
}
