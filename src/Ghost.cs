/*
 * Drives one spawned enemy through a state machine. It waits hidden near a spawn probe and becomes
 * discovered when that probe is visible and the player is within 6 units. It then builds awareness
 * while stared at, screams, chases along a grid path and attacks in range. Update dispatches on
 * State each frame, and each InitX method sets State and resets the shared TimeOut. The spawner is
 * told about changes through OnDiscovered and OnDisappear, and OnGhostDiscovered lets it cut a
 * hidden ghost's lifetime short.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ghost : MonoBehaviour
{
	private enum EState
	{
		Hidden,
		Discovered,
		Scream,
		Chase,
		Attack
	};

	public AudioClip[] SpawnSounds;
	public AudioClip ScreamSound;
	public RandomSounds AngrySounds;
	public RandomSounds DiscoveredSounds;

	private GhostSpawner GhostSpawner;
	private VisibilityProbe LocalProbe;
	private GameObject Player;
	private SpookSounds SpookSounds;
	private Animation meshAnimation;
	private EState State;
	/// <summary>
	/// Seconds left before the next transition in most states; Chase instead counts upward the
	/// seconds the player has been out of sight.
	/// </summary>
	private float TimeOut;
	/// <summary>
	/// Runs from MinDiscovered to 1; LookAway turns it into how far the ghost has turned toward the
	/// player, and reaching 1 starts the scream.
	/// </summary>
	private float DiscoveredAwareness;
	/// <summary>
	/// Either 0.9 or 0, and the floor for awareness, so a 0.9 ghost starts nearly facing the player
	/// and needs only about 0.29 s of being watched to scream.
	/// </summary>
	private float MinDiscovered;
	private bool WasLooking;

	public float ChaseSpeed = 1.5f;
	public float ChaseTurnSpeed = 3.0f;
	public float ChaseTimeout = 20.0f;
	private Pathfinder Pathfinder;
	private List<Vector3> ChasePath;
	/// <summary>
	/// Seconds to wait before another path query; set to 2 after a failed search.
	/// </summary>
	private float PathTimeout;
	bool BashingDoor;

	void Start ()
	{
		meshAnimation = GetComponentInChildren<Animation>();
		// The spawn probe of the map cell the ghost was created in; its IsVisible decides
		// discovery.
		LocalProbe = Map.Get().At(transform.position).Spawn;
		Player = GameObject.FindWithTag(Tags.Player);
		SpookSounds = Player.GetComponent<SpookSounds>();

		GhostSpawner = GameController.Get().GetComponent<GhostSpawner>();

		Pathfinder = new Pathfinder();

		InitHidden();
	}

	void Update ()
	{
		switch (State)
		{
		case EState.Hidden:
			UpdateHidden();
			break;
		case EState.Discovered:
			UpdateDiscovered();
			break;
		case EState.Scream:
			UpdateScream();
			break;
		case EState.Chase:
			UpdateChase();
			break;
		case EState.Attack:
			UpdateAttack();
			break;
		}
	}

	void InitHidden()
	{
		State = EState.Hidden;
		TimeOut = 4 * 4.0f; //make ghost visible to player every few seconds
		AngrySounds.Playing = false;
		DiscoveredSounds.Playing = false;
		MinDiscovered = Random.value < 0.3f ? 0.9f : 0.0f;

		if (Random.value <= 0.70f) //spawn sound
		{
			AudioSource.PlayClipAtPoint(SpawnSounds.Choice(), transform.position);
		}
	}

	void UpdateHidden()
	{
		Vector3 vToPlayer;
		float fPlayerDistSq;
		GetPlayerPos(out vToPlayer, out fPlayerDistSq);

		LookAway(vToPlayer, MinDiscovered);

		// 36 is 6 squared, so discovery needs a visible probe with the player within 6 units on
		// the ground plane.
		if (LocalProbe.IsVisible && fPlayerDistSq <= 36.0f) // <- screw sqrt
		{
			InitDiscovered();
		}
		else
		{
			// A hidden ghost lasts 16 s unless found; OnGhostDiscovered can zero TimeOut so this
			// removes it on its next frame.
			TimeOut -= Time.deltaTime;
			if (TimeOut <= 0.0f)
			{
				GhostSpawner.OnDisappear(this);
				Destroy(gameObject);
			}
		}
	}

	void InitDiscovered()
	{
		State = EState.Discovered;
		GhostSpawner.OnDiscovered();

		TimeOut = 4 * 3.75f; //Make player wait a bit long after door is open
		DiscoveredAwareness = MinDiscovered;
		WasLooking = false;
		AngrySounds.Playing = false;
		DiscoveredSounds.Playing = true;

		//special discover/building up of tension sounds:
		float r = Random.value;
		// One draw picks the sting: below 0.3 plays scare and silence, 0.3 to 0.5 silence alone,
		// otherwise neither.
		if (r < 0.3f)
		{
			SpookSounds.PlayScare(false);
		}
		if (r < 0.5f)
		{
			SpookSounds.PlaySilence();
		}
	}

	void UpdateDiscovered()
	{
		Vector3 vToPlayer;
		float fPlayerDistSq;
		GetPlayerPos(out vToPlayer, out fPlayerDistSq);

		LookAway(vToPlayer, DiscoveredAwareness);

		// The 15 s countdown runs only while the probe is unseen and the player is at least 4
		// units away; while the probe is visible the spawner is re-notified each frame, which
		// keeps its cooldown set.
		if (!LocalProbe.IsVisible && fPlayerDistSq >= 16.0f)
		{
			TimeOut -= Time.deltaTime;
			if (TimeOut <= 0.0f)
			{
				GhostSpawner.OnDisappear(this);
				Destroy(gameObject);
			}
		}
		else if (LocalProbe.IsVisible)
		{
			GhostSpawner.OnDiscovered();
		}

		//increasing/decreasing aggro
		bool bLooking = false;
		if (LocalProbe.IsVisible)
		{
			Vector3 vLook = GameObject.FindWithTag(Tags.LookDirection).transform.forward;
			vLook.Normalize();

			// Angle between the camera's forward and the direction from the player to the ghost;
			// entering the look cone needs under 35 degrees, staying in it under 45.
			float fAngle = Vector3.Angle(vLook, -vToPlayer.normalized);
			if (!WasLooking && fAngle < 35.0f ||
				WasLooking && fAngle < 45.0f) // looking "at" ghost, with some hysteresis
			{
				bLooking = true;
			}
		}
		WasLooking = bLooking;

		if (bLooking)
		{
			// From 0, about 2.9 s of steady watching at 0.35 per second reaches 1.
			DiscoveredAwareness += Time.deltaTime * 0.35f;
		}
		else
		{
			DiscoveredAwareness -= Time.deltaTime * 0.20f;
		}
		DiscoveredAwareness = Mathf.Clamp(DiscoveredAwareness, MinDiscovered, 1.0f);

		if (DiscoveredAwareness >= 0.3f)
		{
			SpookSounds.PlaySilence();
		}

		if (DiscoveredAwareness >= 1.0f)
		{
			InitScream();
		}
	}

	void InitScream()
	{
		State = EState.Scream;
		meshAnimation.CrossFade("scream", 0.1f);
		// Chase begins 0.4 s before the scream clip ends, overlapping the 0.4 s crossfade into
		// walking.
		TimeOut = meshAnimation["scream"].length - 0.4f;

		SpookSounds.PlayScare(true);
		SpookSounds.PlayIntense();

		GhostSpawner.OnDiscovered();
		DiscoveredSounds.Playing = false;

		AudioSource.PlayClipAtPoint(ScreamSound, transform.position);
	}

	void UpdateScream()
	{
		Vector3 vToPlayer;
		float fPlayerDistSq;
		GetPlayerPos(out vToPlayer, out fPlayerDistSq);

		LookAway(vToPlayer, 1.0f);

		TimeOut -= Time.deltaTime;
		if (TimeOut <= 0.0f)
		{
			InitChase();
		}
	}

	void InitChase()
	{
		State = EState.Chase;
		meshAnimation.CrossFade("walk", 0.4f);
		ChasePath = new List<Vector3>();
		PathTimeout = 0.0f;
		AngrySounds.Playing = true;
		DiscoveredSounds.Playing = false;
		// From here TimeOut counts up the seconds the player has been out of sight.
		TimeOut = 0.0f;
		BashingDoor = false;
	}

	void UpdateChase()
	{
		SpookSounds.PlayIntense();
		GhostSpawner.OnDiscovered();

		Vector3 vToPlayer;
		float fPlayerDistSq;
		Vector3 vPlayer = GetPlayerPos(out vToPlayer, out fPlayerDistSq);

		Vector3 vDest = transform.position;

		// For example, radii 0.5 and 0.4 give a range of 1.05, compared against the squared
		// distance as 1.1025.
		float fRange = GetComponent<CapsuleCollider>().radius + Player.GetComponent<CharacterController>().radius + 0.15f;
		if (fPlayerDistSq <= fRange * fRange) //requires some range <.<
		{
			InitAttack();
			return;
		}

		// A new grid path is requested only when the old one is used up and the retry delay has
		// passed; a run that returns true without Success leaves the path empty, so it is asked
		// again next frame.
		if (ChasePath.Count == 0 && PathTimeout <= 0.0f)
		{
			//Navmesh navigation, to get an accurate path

			Point pWalkable = Map.Get().GetClosestWalkable(Map.Get().WorldToCell(vPlayer));

			Pathfinder.Query q = Pathfinder.AddQuery(
				Map.Get().WorldToCell(transform.position),
				pWalkable,
				null,
				CheckTraversal,
				GetTraversalCost,
				null,
				0.5f);

			if (Pathfinder.RunAStar(q))
			{
				if (q.State == Pathfinder.Query.EState.Success)
				{
					foreach (Point p in q.Path)
					{
						ChasePath.Add(Map.Get().CellToWorld(p.X, p.Y));
					}
				}
				Pathfinder.FreeQuery(q);
			}
			else
			{
				PathTimeout = 2.0f;
			}
		}
		else
		{
			PathTimeout -= Time.deltaTime;
		}

		#region "steering"

		if (ChasePath.Count != 0)
		{
			//draw path
			Vector3 vLast = transform.position;
			if (ChasePath.Count >= 1)
			{
				// Waypoints within 0.5 units are dropped, and once all are gone the player's own
				// position becomes the final target.
				if ((ChasePath[0] - transform.position).sqrMagnitude <= 0.5f * 0.5f) //go to "next" point
				{
					ChasePath.RemoveAt(0);
				}
			}
			if (ChasePath.Count == 0) //last solid waypoint?
			{
				ChasePath.Add(vPlayer);
			}

			foreach (Vector3 v in ChasePath)
			{
				Debug.DrawLine(vLast + Vector3.up, v + Vector3.up, Color.green);
				vLast = v;
			}

			vDest = ChasePath[0];
		}

		// Movement stays on the ground plane, matching the flattened player position.
		vDest.y = 0.0f;

		bool bCanMove = true;

		//opening doors
		if ((vDest - transform.position).sqrMagnitude <= 1.5f * 1.5f)
		{
			Cell pCurrentCell = Map.Get().At(vDest);
			// A closed door within 1.5 units of the target stops movement and is bashed once; 75%
			// of the time the ghost removes itself along with the door.
			if (pCurrentCell.Door != null && !pCurrentCell.Door.IsOpen)
			{
				bCanMove = false;
				if (!BashingDoor)
				{
					BashingDoor = true;

					//lesser of two evils
					if (Random.value < 0.25f)
					{
						pCurrentCell.Door.PlayBashAndDestroy(true); //spawn another ghost
					}
					else
					{
						pCurrentCell.Door.PlayBashAndDestroy(false);
						GhostSpawner.OnDisappear(this);
						Destroy(gameObject);
					}
				}
			}
			else
			{
				BashingDoor = false; //Second chance when bashing seemingly does nothing (when reloading scene)
			}
		}

		//actual move logic now

		if (vDest != transform.position && bCanMove)
		{
			Vector3 vDir = vDest - transform.position;
			vDir.Normalize();

			// Moves ChaseSpeed units per second straight at the waypoint while turning toward it
			// at a rate set by ChaseTurnSpeed.
			transform.position += vDir * Time.deltaTime * ChaseSpeed;
			transform.rotation = Quaternion.Slerp(
				transform.rotation, 
				Quaternion.LookRotation(vDir, Vector3.up),
				Time.deltaTime * ChaseTurnSpeed);

			if ((vDest - transform.position).sqrMagnitude <= 0.5f * 0.5f)
			{
				// Within 5 units of the player the path is discarded on reaching a waypoint, so a
				// fresh search tracks the player's latest cell.
				if (ChasePath.Count > 0)
				{
					ChasePath.RemoveAt(0);
				}

				//clear path if we are close, force new path
				if (fPlayerDistSq <= 5.0f * 5.0f)
				{
					ChasePath = new List<Vector3>();
				}
			}
		}

		#endregion

		bool bCanSeePlayer = false;

		RaycastHit hit;
		// The player counts as seen only when the first collider hit by a 10 unit ray from 1 unit
		// above the ghost belongs to the player object.
		if (Physics.Raycast(transform.position + Vector3.up, vToPlayer, out hit, 10.0f))
		{
			bCanSeePlayer = hit.collider.gameObject == Player;
		}

		//timeout
		if (!bCanSeePlayer)
		{
			TimeOut += Time.deltaTime;
			// Removal needs ChaseTimeout seconds unseen and a mesh not rendered by any camera.
			if (TimeOut >= ChaseTimeout &&
				!meshAnimation.GetComponentInChildren<SkinnedMeshRenderer>().renderer.isVisible)
			{
				GhostSpawner.OnDisappear(this);
				Destroy(gameObject);
			}
		}
		else
		{
			TimeOut = 0.0f;
		}
	}

	void InitAttack()
	{
		State = EState.Attack;
		meshAnimation.CrossFade("scream_attack", 0.1f);
		// Attack lasts one clip; damage comes from DoAttack through the animation event, then
		// Chase resumes.
		TimeOut = meshAnimation["scream_attack"].length;

		GhostSpawner.OnDiscovered();
	}

	void UpdateAttack()
	{
		Vector3 vToPlayer;
		float fPlayerDistSq;
		GetPlayerPos(out vToPlayer, out fPlayerDistSq);

		LookAway(vToPlayer, 1.0f);

		TimeOut -= Time.deltaTime;
		if (TimeOut <= 0.0f)
		{
			InitChase();
		}
	}

	/// <summary>
	/// AnimEvents.PerformAttack reaches this through SendMessageUpwards, fired by an animation event.
	/// The hit lands only within 2 units on the ground plane.
	/// </summary>
	void DoAttack()
	{
		Vector3 vToPlayer = Player.transform.position - transform.position;
		vToPlayer.y = 0.0f;

		if (vToPlayer.sqrMagnitude <= 2.0f * 2.0f)
		{
			Player.GetComponent<PlayerGameController>().ApplyAttack(0.9f);
		}
	}

	void LookAway(Vector3 vToPlayer, float factor)
	{
		vToPlayer.Normalize();
		Quaternion qLook = Quaternion.LookRotation(-vToPlayer, Vector3.up);
		// Factor 0 faces straight away from the player, 1 turns the full 180 degrees to face it,
		// and 0.5 shows a side profile at 90 degrees.
		float fAngle = 180.0f * factor;
		Quaternion qRot = Quaternion.AngleAxis(fAngle, Vector3.up);
		transform.rotation = qLook * qRot;
	}

	Vector3 GetPlayerPos(out Vector3 vToPlayer, out float fPlayerDistSq)
	{
		Vector3 vPlayer = Player.transform.position; //get player position
		// Flattening the player to y 0 keeps distance checks on the ground plane; the squared
		// result is compared against squared thresholds.
		vPlayer.y = 0.0f;
		vToPlayer = vPlayer - transform.position;
		fPlayerDistSq = vToPlayer.sqrMagnitude;
		return vPlayer;
	}

	float GetTraversalCost(Point from, Point end, System.Object movementDesc)
	{
		Map pMap = Map.Get();
		// Every in-map step costs 1, so with diagonals banned the search finds shortest paths in
		// 4-neighbour steps.
		if (from.X < 0 || from.X >= pMap.Width ||
			from.Y < 0 || from.Y >= pMap.Height ||
			end.X < 0 || end.X >= pMap.Width ||
			end.Y < 0 || end.Y >= pMap.Height)
		{
			return float.MaxValue;
		}

		return 1.0f;
	}

	bool CheckTraversal(Point from, Point end, System.Object movementDesc)
	{
		Map pMap = Map.Get();
		// The first and last row and column are excluded, a stricter bound than the cost check.
		if (from.X <= 0 || from.X >= pMap.Width - 1 ||
			from.Y <= 0 || from.Y >= pMap.Height - 1 ||
			end.X <= 0 || end.X >= pMap.Width - 1 ||
			end.Y <= 0 || end.Y >= pMap.Height - 1)
		{
			return false;
		}

		Cell to = pMap.At(end.X, end.Y);

		// A target cell blocks when it is not walkable, or when it is occupied inside a room and
		// is not a door cell.
		if (!to.CanWalk() ||
			(to.Occupied && to.Room != null && to.Door == null && !to.IsDoor)) //don't walk through props (except doors)
		{
			return false;
		}

		//don't walk diagonaly even if possible
		if (from.X != end.X && from.Y != end.Y)
		{
			return false;
		}

		return true;
	}

	public bool IsHidden()
	{
		return State == EState.Hidden;
	}

	/// <summary>
	/// The spawner calls this on every tagged ghost; only hidden ones react, so UpdateHidden
	/// removes them next frame unless discovery happens first.
	/// </summary>
	public void OnGhostDiscovered()
	{
		if (IsHidden()) //don't show yourself
		{
			TimeOut = 0.0f; //immediately disappear
		}
	}
}
