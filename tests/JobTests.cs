/*
 * Scenario tests that load the scene, position the player with the scene's Place call, spawn or
 * wait for monsters, and run timed frames. They then check positions, map state, health and the
 * printed sound lines.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class JobTests
{
	[Fact]
	public void GhostSpawnsUnseenBehindThePlayerOffItsExitPath()
	{
		SceneLoader scene = Frames.Load();
		scene.Place(11, 7, 20, 7);
		// Both long waits are pinned to one second, so the 1.5-second run leaves room for one
		// spawn.
		scene.Spawner.MinWaitLong = 1.0f;
		scene.Spawner.MaxWaitLong = 1.0f;
		// Beyond three quarters of MaxDistance only the points behind the player pass.
		scene.Spawner.MinDistance = 7.0f;
		Frames.Run(1.5f);

		GameObject[] ghosts = GameObject.FindGameObjectsWithTag(Tags.Ghost);
		Assert.Single(ghosts);
		Vector3 vToGhost = ghosts[0].transform.position - scene.Player.transform.position;
		Assert.InRange(vToGhost.magnitude, 3.0f, 9.0f);
		// More than 80 degrees from the player's facing puts the ghost to the side or behind.
		Assert.True(Vector3.Angle(scene.Player.transform.forward, vToGhost) > 80.0f);
		Assert.False(scene.Player.GetComponent<PlayerGameController>().IsInExitPath(Map.Get().WorldToCell(ghosts[0].transform.position)));
	}

	[Fact]
	public void WatchedGhostScreamsChasesAndAttacks()
	{
		SceneLoader scene = Frames.Load();
		scene.Place(14, 7, 10, 7);
		// The ghost starts on the cell given as Place's second pair.
		GameObject ghost = Frames.Spawn(scene, 10, 7);
		string output = Frames.Run(10.0f);

		Assert.Contains("sound ghost_scream", output);
		Assert.True((ghost.transform.position - scene.Player.transform.position).magnitude < 1.0f);
		Assert.Contains("sound ghost_attack", output);
		Assert.True(scene.Player.GetComponent<PlayerGameController>().Health < 1.0f);
	}

	[Fact]
	public void ChasingGhostBashesTheClosedDoor()
	{
		SceneLoader scene = Frames.Load();
		scene.Place(1, 3, 5, 3);
		GameObject ghost = Frames.Spawn(scene, 5, 3);
		Vector3 vSpawn = ghost.transform.position;
		// Steps until the ghost first leaves its spawn point, for at most 600 frames or ten
		// seconds.
		for (int i = 0; i < 600 && ghost.transform.position == vSpawn; i++)
		{
			Host.Frame(1.0f / 60.0f);
		}
		// The ghost chases; the player steps behind the closed door (7, 3).
		scene.Place(10, 3, 13, 3);
		string output = Frames.Run(10.0f);

		Assert.Contains("sound door_bash", output);
		// The bashed door is gone from its cell.
		Assert.True(Map.Get().At(7, 3).Door == null);
	}

	[Fact]
	public void GargoyleCreepsCloserUnseenAndGoesBackWhenFar()
	{
		SceneLoader scene = Frames.Load();
		Vector3 vStart = scene.Gargoyle.transform.position;
		scene.Place(14, 11, 19, 11);
		Frames.Run(0.5f);
		// The player's cell stays the same for both runs; only Place's second pair changes.
		scene.Place(14, 11, 9, 11);
		Frames.Run(1.0f);

		Vector3 vNow = scene.Gargoyle.transform.position;
		Assert.True((vNow - scene.Player.transform.position).magnitude < 4.5f);
		Assert.Same(Map.Get().At(vStart).Room, Map.Get().At(vNow).Room);

		scene.Place(2, 3, 2, 1);
		Frames.Run(0.5f);
		Assert.True(scene.Gargoyle.transform.position == vStart);
	}

	[Fact]
	public void NavGraphCoversClearBlocksAndFindsPaths()
	{
		SceneLoader scene = Frames.Load();
		Frames.Run(0.1f);
		Map map = Map.Get();
		Dictionary<string, NavNode> nodes = new Dictionary<string, NavNode>();
		foreach (Collider c in Physics.OverlapSphere(map.CellToWorld(11, 7), 30.0f))
		{
			NavNode node = c.GetComponent<NavNode>();
			if (node != null)
			{
				nodes[node.name] = node;
				// Nodes sit on the corner between four cells. Stepping 0.4 toward negative x and
				// positive z lands in the cell with the lowest X and Y, and the check covers that
				// cell and its three neighbours at +1.
				Point p = map.WorldToCell(node.transform.position - new Vector3(0.4f, 0.0f, -0.4f));
				Assert.True(map.At(p.X, p.Y).IsClear() && map.At(p.X + 1, p.Y).IsClear() && map.At(p.X, p.Y + 1).IsClear() && map.At(p.X + 1, p.Y + 1).IsClear());
			}
		}

		Queue<NavNode> path = scene.NavGraph.SearchPath(nodes["NavNode_1_3"], nodes["NavNode_3_3"]);
		Assert.Same(nodes["NavNode_1_3"], path.Peek());
		Assert.Same(nodes["NavNode_3_3"], path.ToArray()[path.Count - 1]);
		// An unreachable goal gives null rather than an empty queue.
		Assert.Null(scene.NavGraph.SearchPath(nodes["NavNode_1_3"], nodes["NavNode_1_11"]));
	}

	[Fact]
	public void AnimationEventPlaysOnlyItsOwnSounds()
	{
		SceneLoader scene = Frames.Load();
		AnimEvents events = Frames.Spawn(scene, 10, 7).GetComponentInChildren<AnimEvents>();

		// Argument 1 prints nothing while 0 prints the attack sound.
		Assert.Equal("", Frames.Capture(delegate { events.SendMessage("PlaySound", 1); }));
		Assert.StartsWith("sound ghost_attack", Frames.Capture(delegate { events.SendMessage("PlaySound", 0); }));
	}

	[Fact]
	public void CameraShiftsByHalfTheIpd()
	{
		SceneLoader scene = Frames.Load();
		OVRManager.profile.ipd = 0.07f;
		Frames.Run(0.01f);
		// The profile is reset before asserting so later tests read 0.064. The camera keeps the
		// offset from the frame run under 0.07: -0.07 / 2 = -0.035.
		OVRManager.profile.ipd = 0.064f;

		Assert.Equal(-0.035f, scene.Camera.localPosition.x, 4);
	}
}
