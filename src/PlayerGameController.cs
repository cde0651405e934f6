/*
 * Holds the player's health and answers whether a cell lies on a walking route to the map exit.
 * The route is recomputed with Pathfinder only when the player's cell changes. Steps must be
 * straight, onto walkable cells, at cost 1; with no route the list is empty, so every cell answers
 * false.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerGameController : MonoBehaviour
{
	public float Health = 1.0f;

	private List<Point> ExitPath;
	private Point ExitPathStart;

	public void ApplyAttack(float damage)
	{
		Health -= damage;
		if (Health <= 0.0f)
		{
			Debug.Log("The player is dead");
		}
	}

	/// <summary>
	/// The walkable path to the exit is found again whenever the player has entered another cell.
	/// </summary>
	public bool IsInExitPath(Point cell)
	{
		Point pPlayer = Map.Get().WorldToCell(transform.position);
		if (ExitPath == null || !pPlayer.Equals(ExitPathStart))
		{
			ExitPathStart = pPlayer;
			Pathfinder pathfinder = new Pathfinder();
			Pathfinder.Query q = pathfinder.AddQuery(pPlayer, Map.Get().Exit, null, CheckWalk, GetWalkCost, null, 1.0f);
			ExitPath = pathfinder.RunAStar(q) ? q.Path : new List<Point>();
			pathfinder.FreeQuery(q);
		}
		return ExitPath.Contains(cell);
	}

	bool CheckWalk(Point from, Point end, System.Object movementDesc)
	{
		return Map.Get().At(end).CanWalk() && (from.X == end.X || from.Y == end.Y);
	}

	float GetWalkCost(Point from, Point end, System.Object movementDesc)
	{
		return 1.0f;
	}
}
