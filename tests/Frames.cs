/*
 * Test helpers that load the scene with a fixed random seed, spawn a ghost from the spawner's
 * prefab on a map cell, and run sixtieth-second frames while capturing console output. Tests run
 * one at a time because the console and Host's object list are shared statics.
 */
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the example's scene and runs its frames, keeping what the stand-in printed.
/// </summary>
public static class Frames
{
	public static SceneLoader Load()
	{
		SceneLoader scene = SceneLoader.Load();
		Random.seed = 11;
		return scene;
	}

	public static GameObject Spawn(SceneLoader scene, int x, int y)
	{
		return (GameObject) Object.Instantiate(scene.Spawner.GhostPrefab, Map.Get().CellToWorld(x, y), Quaternion.identity);
	}

	public static string Run(float seconds)
	{
		return Capture(delegate
		{
			// Any positive duration runs at least one frame; 0.01 seconds runs exactly one.
			for (float t = 0.0f; t < seconds; t += 1.0f / 60.0f)
			{
				Host.Frame(1.0f / 60.0f);
			}
		});
	}

	public static string Capture(System.Action action)
	{
		TextWriter console = System.Console.Out;
		StringWriter output = new StringWriter();
		System.Console.SetOut(output);
		try
		{
			action();
		}
		finally
		{
			System.Console.SetOut(console);
		}
		return output.ToString();
	}
}
