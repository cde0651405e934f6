/*
 * Rule tests for the map's cell mapping, rooms and walkable lookups, probe visibility through
 * walls and doors, and the A* pathfinder on a hand-made grid. They also cover the player's exit
 * path and health and the timing of sound layers.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RuleTests
{
	[Fact]
	public void CellsAndWorldPositionsMapBothWays()
	{
		Frames.Load();
		Map map = Map.Get();
		Assert.Equal(new Point(5, 3), map.WorldToCell(map.CellToWorld(5, 3)));

		// NavGraph's node offset lands on the corner between four cells.
		Vector3 corner = map.CellToWorld(5, 3) + new Vector3(map.TileSize.x, 0.0f, -map.TileSize.y) / 2.0f;
		Assert.Equal(new Point(5, 3), map.WorldToCell(corner + new Vector3(-0.1f, 0.0f, 0.1f)));
		// Cell X grows with world x and cell Y with negative world z: 0.1 past the corner either
		// way picks (5,3) or (6,4).
		Assert.Equal(new Point(6, 4), map.WorldToCell(corner + new Vector3(0.1f, 0.0f, -0.1f)));

		// At accepts cells outside the grid, such as X = -1 or Y = Height, and these are not
		// walkable.
		Assert.False(map.At(-1, 3).CanWalk());
		Assert.False(map.At(3, map.Height).CanWalk());
	}

	[Fact]
	public void DoorsSplitRoomsAndWallsGiveTheNearestWalkableCell()
	{
		Frames.Load();
		Map map = Map.Get();
		// The door cell (7,3) belongs to no room, and the rooms on either side of it differ.
		Assert.Null(map.At(7, 3).Room);
		Assert.NotNull(map.At(6, 3).Room);
		Assert.Same(map.At(1, 1).Room, map.At(6, 3).Room);
		Assert.NotSame(map.At(6, 3).Room, map.At(8, 3).Room);

		// The wall cell (0,3) maps to its walkable neighbour (1,3); a walkable cell maps to
		// itself.
		Assert.Equal(new Point(1, 3), map.GetClosestWalkable(new Point(0, 3)));
		Assert.Equal(new Point(5, 3), map.GetClosestWalkable(new Point(5, 3)));
	}

	[Fact]
	public void WallsAndClosedDoorsHideProbes()
	{
		SceneLoader scene = Frames.Load();
		Map map = Map.Get();
		scene.Place(1, 3, 13, 3);
		Frames.Run(0.01f);
		Assert.True(map.At(5, 3).Probe.IsVisible);
		Assert.False(map.At(10, 2).Probe.IsVisible);
		Assert.False(map.At(10, 3).Probe.IsVisible);

		map.At(7, 3).Door.IsOpen = true;
		Frames.Run(0.01f);
		Assert.True(map.At(10, 3).Probe.IsVisible);
	}

	[Fact]
	public void AStarGoesAroundWallsOrFails()
	{
		string[] grid = { "..#..", "..#..", "....#", "...#." };
		System.Func<Point, Point, System.Object, bool> check = delegate(Point from, Point end, System.Object desc)
		{
			// Rows are indexed by Y and columns by X. Only in-grid, non-wall steps that keep X or
			// Y pass.
			return end.X >= 0 && end.Y >= 0 && end.X < 5 && end.Y < 4 && grid[end.Y][end.X] != '#' && (from.X == end.X || from.Y == end.Y);
		};
		System.Func<Point, Point, System.Object, float> cost = delegate(Point from, Point end, System.Object desc) { return 1.0f; };
		Pathfinder pathfinder = new Pathfinder();

		Pathfinder.Query q = pathfinder.AddQuery(new Point(1, 1), new Point(3, 1), null, check, cost, null, 0.5f);
		Assert.True(pathfinder.RunAStar(q));
		Assert.Equal(Pathfinder.Query.EState.Success, q.State);
		// The wall at X = 2 in rows 0 and 1 forces the path down to row 2, across, and back up.
		Assert.Equal(new List<Point> { new Point(1, 1), new Point(1, 2), new Point(2, 2), new Point(3, 2), new Point(3, 1) }, q.Path);

		// Goal (4,3) is boxed in by walls at (3,3) and (4,2), so the search fails.
		q = pathfinder.AddQuery(new Point(1, 1), new Point(4, 3), null, check, cost, null, 0.5f);
		Assert.False(pathfinder.RunAStar(q));
		Assert.Equal(Pathfinder.Query.EState.Failed, q.State);
	}

	[Fact]
	public void ExitPathFollowsThePlayerAndAttacksCanKill()
	{
		SceneLoader scene = Frames.Load();
		PlayerGameController player = scene.Player.GetComponent<PlayerGameController>();
		scene.Place(3, 7, 3, 1);
		Assert.True(player.IsInExitPath(new Point(3, 6)));
		Assert.False(player.IsInExitPath(new Point(8, 7)));
		scene.Place(12, 7, 3, 7);
		Assert.True(player.IsInExitPath(new Point(8, 7)));

		// A 0.9 attack is expected to leave 0.1 health without output; the second 0.9 attack
		// prints dead.
		Assert.Equal("", Frames.Capture(delegate { player.ApplyAttack(0.9f); }));
		Assert.Equal(0.1f, player.Health, 3);
		Assert.Contains("dead", Frames.Capture(delegate { player.ApplyAttack(0.9f); }));
	}

	[Fact]
	public void SoundsFollowTheirCalls()
	{
		SceneLoader scene = Frames.Load();
		SpookSounds spook = scene.Player.GetComponent<SpookSounds>();
		Frames.Run(0.1f);
		Assert.True(spook.Ambient.isPlaying);
		for (int i = 0; i < 300; i++)
		{
			// Calling PlaySilence every frame for 300 frames keeps the ambient layer stopped; it
			// resumes only after SilenceTime passes with no call.
			spook.PlaySilence();
			Frames.Run(0.01f);
			Assert.False(spook.Ambient.isPlaying);
		}
		Frames.Run(spook.SilenceTime);
		Assert.True(spook.Ambient.isPlaying);

		spook.PlayIntense();
		// Checked half a second before and after IntenseTime ends.
		Frames.Run(spook.IntenseTime - 0.5f);
		Assert.True(spook.Intense.isPlaying);
		Frames.Run(1.0f);
		Assert.False(spook.Intense.isPlaying);

		RandomSounds angry = Frames.Spawn(scene, 18, 3).GetComponent<Ghost>().AngrySounds;
		// The angry sounds stay silent for eight seconds until Playing is set.
		Assert.DoesNotContain("ghost_angry", Frames.Run(8.0f));
		angry.Playing = true;
		Assert.Contains("ghost_angry", Frames.Run(8.0f));
	}
}
