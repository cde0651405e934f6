/*
 * Loads the scene and steps it by hand at 60 frames per simulated second. Each frame steers the
 * player toward the current route cell. Every 60th frame it prints the cells of the player, each
 * tagged ghost and the gargoyle, along with the player's health.
 */
using System.Globalization;
using UnityEngine;

/// <summary>
/// Runs the level for the given seconds (180 when none) while the player walks its rooms and looks around.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 180.0f;
		SceneLoader scene = SceneLoader.Load();
		Map map = Map.Get();
		Transform player = scene.Player.transform;
		// Flat x, y pairs: next indexes an x, steps by two and wraps to 0, so the length must stay
		// even.
		int[] route = { 6, 11, 6, 7, 12, 7, 12, 3, 18, 3, 12, 3, 12, 7, 3, 7, 3, 3, 3, 7, 6, 7, 6, 11, 16, 11, 3, 11 };
		int next = 0;

		for (int frame = 1; frame <= seconds * 60.0f; frame++)
		{
			Vector3 toTarget = map.CellToWorld(route[next], route[next + 1]) - player.position;
			if (toTarget.magnitude < 0.01f)
			{
				next = (next + 2) % route.Length;
			}
			else
			{
				// Moves at most 1.2 / 60 = 0.02 units a frame, and Min stops exactly on the target
				// so the 0.01 check then passes.
				player.position += toTarget.normalized * System.Math.Min(1.2f / 60.0f, toTarget.magnitude);
				float fGlance = 100.0f * (float) System.Math.Sin(Time.time * 0.5f);
				player.rotation = Quaternion.LookRotation(toTarget, Vector3.up) * Quaternion.AngleAxis(fGlance, Vector3.up);
			}
			Host.Frame(1.0f / 60.0f);

			if (frame % 60 == 0)
			{
				string ghosts = "";
				foreach (GameObject ghost in GameObject.FindGameObjectsWithTag(Tags.Ghost))
				{
					ghosts += " " + Cell(ghost.transform.position);
				}
				System.Console.WriteLine(string.Format("{0,4}s player {1} health {2:F2} ghosts [{3} ] gargoyle {4}",
					frame / 60, Cell(player.position), scene.Player.GetComponent<PlayerGameController>().Health, ghosts, Cell(scene.Gargoyle.transform.position)));
			}
		}
	}

	static string Cell(Vector3 position)
	{
		Point p = Map.Get().WorldToCell(position);
		return "(" + p.X + "," + p.Y + ")";
	}
}
