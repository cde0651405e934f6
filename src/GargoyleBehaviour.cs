/*
 * Drives a statue that moves toward the player only while its renderer is unseen, and turns its
 * head toward the camera while seen. Update has three phases: undiscovered until the player is
 * near and its cell's probe is visible; relocating through ChangePosition and
 * CheckCellIsValidToMove while off screen; and re-arming movement and playing a queued scare once
 * seen. Successful moves are counted and can start TryAttack. LateUpdate turns HeadModel starting
 * from LastRotation, and straying beyond 15 units restores the start state through ResetToInit.
 */
using UnityEngine;
using System.Collections;

public class GargoyleBehaviour : MonoBehaviour
{
	public bool Standing;
	public bool Discovered;
	public bool CanMove;
	public Renderer ModelRenderer;
	public VisibilityProbe LocalProbe;
	public GameObject Player;

	public Transform HeadModel;

	private Vector3 LastPosition;
	private bool PlayScare;
	private bool DecidedScare;
	private int NumMoves;
	private float ChangePositionTimer;

	public float TurnHeadTime = 6.0f;

	private Vector3 InitPosition;
	private Quaternion InitRotation;
	private Transform InitParent;

	private float TurnTime;
	private Quaternion LastRotation;
	private bool CanTurn;
	private bool TurnedHead;


	void Start()
	{
		Standing = true;
		Discovered = false;
		CanMove = false;
		LocalProbe = Map.Get().At(transform.position).Probe;
		Player = GameObject.FindWithTag(Tags.Player);
		ModelRenderer = GetComponentInChildren<Renderer>();

		LastPosition = transform.position;

		InitParent = transform.parent;
		InitPosition = transform.position;
		InitRotation = transform.rotation;

		TurnTime = TurnHeadTime;
		CanTurn = false;
		TurnedHead = false;

		PlayScare = false;
		DecidedScare = false;
		NumMoves = 0;
	}

	void Update()
	{
		Vector3 lookVector = Player.transform.position - transform.position;
		float lookVectorSqrMagnitude = lookVector.sqrMagnitude;

		if (!Discovered)
		{
			// 36 is 6 squared, so discovery needs the player within 6 units.
			if (LocalProbe.IsVisible && lookVectorSqrMagnitude <= 36.0f) {
				if (!Discovered && Random.value < 0.3f) {
					Player.GetComponent<SpookSounds>().PlaySilence();
				}
				Discovered = true;
				CanMove = true;
			}
		}
		else if (!ModelRenderer.isVisible)
		{
			// 225 is 15 squared: a player more than 15 units away sends the statue back to its
			// start.
			if (lookVectorSqrMagnitude >= 225.0f) {
				ResetToInit();
			} else {
				if (CanMove && ChangePosition()) {
					// DecidedScare stays true until the statue is seen in the frustum, so only the
					// first move of each unseen spell picks a scare and counts toward NumMoves.
					if (!DecidedScare) {
						if (Standing) {
							PlayScare = true;
						} else {
							PlayScare = (Random.value < 0.6f);
						}

						NumMoves++;
						if (NumMoves >= 2) {
							float attackChance = Random.value;
							// The second counted move attacks with 60% chance; the third and later
							// always do.
							if ((NumMoves == 2 && attackChance < 0.6f) || NumMoves >= 3) {
								StartCoroutine(TryAttack());
							}
						}
					}
					DecidedScare = true;
					Standing = false;
				}

				transform.LookAt(new Vector3(Player.transform.position.x, 0.0f, Player.transform.position.z));

				// Move Head
				TurnTime = TurnHeadTime;
				// Restarting the head timer means the player must watch for TurnHeadTime again
				// before the head turns.
				CanTurn = true;
				TurnedHead = false;
			}
		}
		else
		{
			CanMove = true;
			LastPosition = transform.position;
			ChangePositionTimer = 0.0f;

			// A queued scare plays only when the cell's probe is visible and the collider bounds
			// are in the camera frustum.
			if (LocalProbe.IsVisible && Utils.CheckBoundsInFrustrum(collider.bounds)) {
				if (PlayScare)
					Player.GetComponent<SpookSounds>().PlayScare(false);
				PlayScare = false;
				DecidedScare = false;
			}
		}
	}

	void LateUpdate()
	{
		if (Discovered && ModelRenderer.isVisible) {
			if (CanTurn || TurnedHead) {
				if (CanTurn) {
					Transform cameraTransform = GameObject.FindWithTag(Tags.MainCamera).transform;

					Vector3 lastHeadDir = LastRotation * new Vector3(0.0f, 1.0f, 0.0f);
					Vector3 dirToHead = cameraTransform.position - HeadModel.position;
					float distToHeadSqr = dirToHead.sqrMagnitude;
					float dotDirToHead = Vector3.Dot(lastHeadDir, dirToHead.normalized);

					// Turning needs the camera within 2.5 units and roughly in front of the head's
					// last facing.
					if (distToHeadSqr <= 2.5f*2.5f && dotDirToHead >= 0.2f) {
						TurnTime -= Time.deltaTime;
						if (TurnTime <= 0.0f) {
							Vector3 avatarForward = cameraTransform.position - HeadModel.position;
							avatarForward.Normalize();
							Quaternion lookRot = Quaternion.LookRotation(avatarForward, Vector3.up);
							Quaternion fix = Quaternion.AngleAxis(90.0f, new Vector3(1.0f, 0.0f, 0.0f)) * Quaternion.AngleAxis(-90.0f, new Vector3(0.0f, 1.0f, 0.0f));
							Quaternion newRot = lookRot * fix;

							// Slerp from last frame's rotation with t = deltaTime × 5.1 eases the
							// head in; at 60 fps each frame closes about 8.5% of the gap.
							HeadModel.rotation = Quaternion.Slerp(LastRotation, newRot, Time.deltaTime * 5.1f);
							TurnedHead = true;

							if (dotDirToHead >= 0.99f) {
								CanTurn = false;
							}
						}
					}
				} else {
					// Once turning stops, the head is held at its last rotation every frame.
					HeadModel.rotation = LastRotation;
				}
			}
		}
		LastRotation = HeadModel.rotation;
	}

	bool ChangePosition()
	{
		// Relocation is tried at most once every 0.2 seconds; the timer is cleared whenever the
		// statue is seen.
		if (ChangePositionTimer > 0.0f)
		{
			ChangePositionTimer -= Time.deltaTime;
			return false;
		}

		ChangePositionTimer = 0.2f;

		// Unparenting keeps the new world position from following the original parent.
		transform.parent = null;

		float travelScalarMin = 0.3f;
		float travelScalarMax = 0.6f;
		if (Standing) {
			travelScalarMin = 0.1f;
			travelScalarMax = 0.3f;
		}
		else if (NumMoves >= 1) {
			travelScalarMin = 0.5f;
			travelScalarMax = 0.6f;
		}

		Room leftRoom = Map.Get().At(LastPosition).Room;

		Vector3 lookVector = Player.transform.position - LastPosition;
		lookVector.y = 0.0f;
		// Past 10 units it still tries this move but cannot move again until seen.
		if (lookVector.sqrMagnitude >= 10.0f * 10.0f)
		{
			CanMove = false;
		}
		else if (lookVector.sqrMagnitude < 3.0f * 3.0f)
		{
			// Within 3 units it stays put, yet this counts as a successful move.
			return true;
		}

		// Up to five tries: a random fraction of the way toward the player plus up to 0.5 units of
		// jitter, snapped to a cell centre.
		for (int i = 0; i < 5; ++i) {
			float travelDist = Random.Range(travelScalarMin, travelScalarMax);
			lookVector = lookVector * travelDist;

			Vector3 newPosition = LastPosition + lookVector;
			Vector2 offset = Random.insideUnitCircle * Random.Range(0.0f, 0.5f);
			newPosition = newPosition + new Vector3(offset.x, 0.0f, offset.y);

			Point cellPt = Map.Get().WorldToCell(newPosition);
			Cell cell = Map.Get().At(cellPt);

			if (CheckCellIsValidToMove(cellPt, leftRoom))
			{
				transform.position = Map.Get().CellToWorld(cellPt);
				LocalProbe = cell.Probe;
				return true;
			}
		}

		return false;
	}

	bool CheckCellIsValidToMove(Point cellPos, Room curRoom)
	{
		Cell mapCell = Map.Get().At(cellPos);
		// The target cell must be free, in the same room, have a probe, and not be currently
		// visible.
		if (mapCell.Occupied || mapCell.Room != curRoom || !mapCell.Probe || mapCell.Probe.IsVisible) {
			return false;
		}

		// Rejects a door at X-1, X+1, Y-1 or Y+1.
		bool isTooNearDoor = Map.Get().At(cellPos.X - 1, cellPos.Y).IsDoor;
		isTooNearDoor = isTooNearDoor || Map.Get().At(cellPos.X + 1, cellPos.Y).IsDoor;
		isTooNearDoor = isTooNearDoor || Map.Get().At(cellPos.X, cellPos.Y - 1).IsDoor;
		isTooNearDoor = isTooNearDoor || Map.Get().At(cellPos.X, cellPos.Y + 1).IsDoor;
		if (isTooNearDoor) {
			return false;
		}

		return true;
	}

	IEnumerator TryAttack()
	{
		// The 0.5–2 second delay lets the player look back and cancel the attack.
		yield return new WaitForSeconds(Random.Range(0.5f, 2.0f));

		if (!ModelRenderer.isVisible && CanMove)
		{
			Cell mapCellPlayer = Map.Get().At(Player.transform.position);
			Cell mapCellStatue = Map.Get().At(transform.position);
			if (mapCellPlayer.Room == mapCellStatue.Room)
			{
				Player.GetComponent<PlayerGameController>().ApplyAttack(0.9f);
			}
		}
	}

	/// <summary>
	/// ChangePositionTimer and TurnTime are not reset here; Update resets TurnTime before the head
	/// can turn again.
	/// </summary>
	void ResetToInit()
	{
		if (InitParent) {
			transform.parent = InitParent;
		}
		transform.position = InitPosition;
		transform.rotation = InitRotation;
		LastPosition = transform.position;

		Standing = true;
		Discovered = false;
		CanMove = false;
		LocalProbe = Map.Get().At(transform.position).Probe;

		CanTurn = false;
		TurnedHead = false;

		PlayScare = false;
		DecidedScare = false;
		NumMoves = 0;
	}
}
