/*
 * Keeps the last awakened controller for the static Get, which gives null before any Awake.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
	private static GameController Instance;

	void Awake()
	{
		Instance = this;
	}

	public static GameController Get()
	{
		return Instance;
	}
}
