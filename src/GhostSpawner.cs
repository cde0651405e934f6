using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class GhostSpawner : MonoBehaviour
{
	public GameObject GhostPrefab;

	private VisibilityProbe[] Spawns;
	private float WaitFactor;
	private bool CoolDown;

	//the current phantom is an existing enemy that is still spawned.
	//It is checked before spawning a new one, and deleted if it is still hidden.
	//This may cause a popping effect (another ghost out of sight gets deleted because
	//they can't both exist.)
	private Ghost CurrentPhantom;

	public float MinWaitShort = 7.0f;
	public float MaxWaitShort = 25.0f;
	public float MinWaitLong = 30.0f;
	public float MaxWaitLong = 90.0f;

	public float MinDistance = 3.0f;
	public float MaxDistance = 9.0f;

	void Start()
	{
		GameObject[] spawns = GameObject.FindGameObjectsWithTag(Tags.GhostSpawn);
		Spawns = new VisibilityProbe[spawns.Length];
		for (int i = 0; i < spawns.Length; i++)
		{
			Spawns[i] = spawns[i].GetComponent<VisibilityProbe>();
		}

		WaitFactor = 1.0f;
		CoolDown = false;

		StartCoroutine(TrySpawn());
	}

	void Update()
	{
	}

	/// <summary>
	/// Any sighting delays the next spawn by 1.5 to 2.5 times and skips one spawn cycle. It also
	/// tells every ghost, which makes hidden ones vanish at once.
	/// </summary>
	public void OnDiscovered()
	{
		WaitFactor = Random.Range(1.5f, 2.5f);
		CoolDown = true;

		GameObject[] ghosts = GameObject.FindGameObjectsWithTag(Tags.Ghost);
		for (int i = 0; i < ghosts.Length; i++)
		{
			ghosts[i].GetComponent<Ghost>().OnGhostDiscovered();
		}
	}

	public void OnDisappear(Ghost ghost)
	{
		if ( ghost == CurrentPhantom )
		{
			CurrentPhantom = null;
		}
	}

	IEnumerator TrySpawn()
	{
		bool bFirst = true;
		for (;;)
		{
			// The first wait is always long, 30 to 90 seconds. After that, 30% of waits are short,
			// 7 to 25 seconds, each scaled by WaitFactor.
			bool bWaitShort = !bFirst && Random.value < 0.3f;
			bFirst = false;

			float fMaxWait = bWaitShort ? MaxWaitShort : MaxWaitLong;
			float fMinWait = bWaitShort ? MinWaitShort : MinWaitLong;

			fMaxWait *= WaitFactor;
			fMinWait *= WaitFactor;

			float fNextWait = Random.Range(fMinWait, fMaxWait);

			yield return new WaitForSeconds(fNextWait);

			// A sighting during the wait throws away this cycle. The next wait is then scaled by
			// the raised WaitFactor.
			if (CoolDown)
			{
				CoolDown = false;
				continue; //try again :(
			}

			// Each spawn without a sighting shortens later waits by 15%, down to 0.1 times. For
			// example, after three spawns the factor is 1 * 0.85^3, about 0.61.
			WaitFactor *= 0.85f;
			WaitFactor = Mathf.Clamp(WaitFactor, 0.1f, 1.0f);

			//destroy old phantom, if it's hidden
			if (CurrentPhantom && CurrentPhantom.IsHidden())
			{
				Destroy(CurrentPhantom.gameObject);
				CurrentPhantom = null;
			}

			// Spawn can return null when no point qualifies. In that case nothing is tracked until
			// the next cycle.
			CurrentPhantom = Spawn();
		}
	}

	Ghost Spawn()
	{
		Transform playerTransform = GameObject.FindWithTag(Tags.Player).transform;
		PlayerGameController playerController = playerTransform.GetComponent<PlayerGameController>();

		//player pos/orientation
		Vector3 vPlayerPos = playerTransform.position;
		vPlayerPos.y = 0.0f;

		Vector3 vPlayerDir = GameObject.FindWithTag(Tags.LookDirection).transform.forward;
		vPlayerDir.y = 0.0f;
		vPlayerDir.Normalize();

		//find already active ghosts
		GameObject[] activeGhostsGameObjs = GameObject.FindGameObjectsWithTag(Tags.Ghost);

		//build list of valid spawns, excluding ones visible to the player
		List<VisibilityProbe> validSpawns = new List<VisibilityProbe>();
		foreach (VisibilityProbe spawn in Spawns)
		{
			if (spawn.IsVisible)
				continue;

			Vector3 vToPlayer = vPlayerPos - spawn.transform.position;

			//filter (so that they won't spawn close to the player)
			float fPlayerDistSq = vToPlayer.sqrMagnitude;
			if (fPlayerDistSq <= MaxDistance * MaxDistance &&
				fPlayerDistSq >= MinDistance * MinDistance)
			{
				//and behind the player(mostly)
				vToPlayer.Normalize();
				float fAngle = Vector3.Angle(vPlayerDir, vToPlayer);

				// A point passes if the way from it to the player is within 100 degrees of the look
				// direction, so it lies behind, or if it is within 0.75 to 0.5 times the distance limits
				// (1.5 to 6.75 units by default).
				if ( fAngle < 100.0f 
					 	|| 
					 fPlayerDistSq <= MaxDistance*0.75f * MaxDistance*0.75f
					 	&& 
					 fPlayerDistSq >= MinDistance/2.0f * MinDistance/2.0f)
				{
					bool bBlocked = false;

					//filter those already filled with an active ghost.
					for (int i = 0; i < activeGhostsGameObjs.Length && !bBlocked; ++i)
					{
						GameObject ghostObj = activeGhostsGameObjs[i];
						float fPhantomDistSq = (ghostObj.transform.position - spawn.transform.position).sqrMagnitude;

						// A point within 7 units of any existing ghost is skipped, so ghosts never
						// stack.
						if (fPhantomDistSq <= 7.0f * 7.0f) //arbitrary radius
						{
							bBlocked = true;
						}
					}

					if (!bBlocked && !playerController.IsInExitPath(Map.Get().WorldToCell(spawn.transform.position)))
					{
						validSpawns.Add(spawn);
					}
				}
			}
		}

		//Spawn
		if (validSpawns.Count > 0)
		{
			VisibilityProbe pickedSpawn = validSpawns.Choice();

			GameObject ghost = Instantiate(GhostPrefab, pickedSpawn.transform.position, Quaternion.identity) as GameObject;
			return ghost.GetComponent<Ghost>();
		}
		return null;
	}
}
