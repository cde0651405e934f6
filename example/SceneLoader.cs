/*
 * Load resets Host and builds the roots in a fixed order: map, player, ghost template, game
 * controller, gargoyle and nav graph. Each is filled as a prefab before being instantiated, so
 * Awake sees finished fields. The map goes first because its Awake sets the instance that Map.Get
 * returns, which Program and Place use for cell positions. The ghost is never instantiated here;
 * it only becomes the spawner's GhostPrefab.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Builds the scene from Level.txt as a Unity scene would hold it. Each root is made as a prefab and its
/// fields are set, then it is instantiated, so that Awake runs on the finished object.
/// </summary>
public class SceneLoader
{
	/// <summary>
	/// These hold the instantiated clones, or the camera found by tag, not the prefabs they were
	/// made from.
	/// </summary>
	public GameObject Player;
	public Transform Camera;
	public GhostSpawner Spawner;
	public GargoyleBehaviour Gargoyle;
	public NavGraph NavGraph;

	public static SceneLoader Load()
	{
		// Clears objects, pending destroys, routines, the main camera and time, so a second Load
		// starts from an empty scene at time zero.
		Host.Reset();
		SceneLoader scene = new SceneLoader();

		GameObject map = Host.Prefab("Map");
		Map pMap = map.AddComponent<Map>();
		// Read from the program's base directory; a missing file throws here, before any component
		// wakes.
		pMap.Layout = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Level.txt"));
		pMap.WallPrefab = Host.Prefab("Wall");
		BoxCollider wall = pMap.WallPrefab.AddComponent<BoxCollider>();
		wall.center = new Vector3(0.0f, 1.5f, 0.0f);
		wall.size = new Vector3(1.0f, 3.0f, 1.0f);
		pMap.DoorPrefab = Host.Prefab("Door");
		pMap.DoorPrefab.AddComponent<Door>().BashSound = Clip("door_bash");
		pMap.ProbePrefab = Host.Prefab("Probe");
		// Map.Awake clones a probe onto every walkable cell, so each such cell is tagged as a
		// ghost spawn point.
		pMap.ProbePrefab.tag = Tags.GhostSpawn;
		pMap.ProbePrefab.AddComponent<VisibilityProbe>();
		// Cloning wakes the map, which parses Layout and places walls, doors and probes.
		Object.Instantiate(map);

		GameObject player = Host.Prefab("Player");
		player.tag = Tags.Player;
		CharacterController body = player.AddComponent<CharacterController>();
		body.center = new Vector3(0.0f, 0.9f, 0.0f);
		body.radius = 0.3f;
		// Centre 0.9 with height 1.8 puts the capsule from the feet at 0 to the top at 1.8.
		body.height = 1.8f;
		player.AddComponent<PlayerGameController>();
		SpookSounds spook = player.AddComponent<SpookSounds>();
		spook.ScareSounds = new AudioClip[] { Clip("scare") };
		spook.StrongScareSounds = new AudioClip[] { Clip("scare_strong") };
		spook.Ambient = Source(player, "ambient");
		spook.Intense = Source(player, "intense");
		GameObject head = Child(player, "LookDirection", new Vector3(0.0f, 1.7f, 0.0f));
		head.tag = Tags.LookDirection;
		GameObject eye = Child(head, "Camera", Vector3.zero);
		eye.tag = Tags.MainCamera;
		eye.AddComponent<Camera>().fieldOfView = 90.0f;
		eye.AddComponent<CenterIPD>();
		// Cell (3, 11) lies at x 3, z -11 from the map origin with 1-unit tiles, and it is the
		// route's last pair in Program.
		scene.Player = (GameObject) Object.Instantiate(player, pMap.CellToWorld(3, 11), Quaternion.identity);
		scene.Camera = GameObject.FindWithTag(Tags.MainCamera).transform;

		GameObject ghost = Host.Prefab("Ghost");
		ghost.tag = Tags.Ghost;
		Ghost pGhost = ghost.AddComponent<Ghost>();
		pGhost.SpawnSounds = new AudioClip[] { Clip("ghost_spawn") };
		pGhost.ScreamSound = Clip("ghost_scream");
		CapsuleCollider capsule = ghost.AddComponent<CapsuleCollider>();
		capsule.center = new Vector3(0.0f, 0.9f, 0.0f);
		capsule.radius = 0.4f;
		capsule.height = 1.8f;
		pGhost.AngrySounds = ghost.AddComponent<RandomSounds>();
		pGhost.AngrySounds.Sounds = new AudioClip[] { Clip("ghost_angry") };
		pGhost.DiscoveredSounds = ghost.AddComponent<RandomSounds>();
		pGhost.DiscoveredSounds.Sounds = new AudioClip[] { Clip("ghost_whisper") };
		GameObject model = Child(ghost, "Model", Vector3.up);
		Animation anim = model.AddComponent<Animation>();
		anim.AddClip(Anim("scream", 1.5f), "scream");
		anim.AddClip(Anim("walk", 1.0f), "walk");
		AnimationClip attack = Anim("scream_attack", 1.2f);
		attack.AddEvent(Event(0.1f, "PlaySound", 0));
		// Events at 0.1 and 0.6 seconds of the 1.2-second clip call PlaySound and PerformAttack by
		// name on the model, where AnimEvents sits.
		attack.AddEvent(Event(0.6f, "PerformAttack", 0));
		anim.AddClip(attack, "scream_attack");
		model.AddComponent<AnimEvents>().Sounds = new AudioClip[] { Clip("ghost_attack") };
		model.AddComponent<SkinnedMeshRenderer>().size = new Vector3(1.0f, 2.0f, 1.0f);

		GameObject controller = Host.Prefab("GameController");
		controller.AddComponent<GameController>();
		// GhostSpawner must sit on the same object as GameController, since
		// Door.PlayBashAndDestroy reaches the prefab through GameController.Get().
		controller.AddComponent<GhostSpawner>().GhostPrefab = ghost;
		scene.Spawner = ((GameObject) Object.Instantiate(controller)).GetComponent<GhostSpawner>();

		GameObject gargoyle = Host.Prefab("Gargoyle");
		GargoyleBehaviour statue = gargoyle.AddComponent<GargoyleBehaviour>();
		BoxCollider stone = gargoyle.AddComponent<BoxCollider>();
		stone.center = new Vector3(0.0f, 0.8f, 0.0f);
		stone.size = new Vector3(0.6f, 1.6f, 0.6f);
		Child(gargoyle, "Model", stone.center).AddComponent<Renderer>().size = stone.size;
		statue.HeadModel = Child(gargoyle, "Head", new Vector3(0.0f, 1.4f, 0.0f)).transform;
		scene.Gargoyle = ((GameObject) Object.Instantiate(gargoyle, pMap.CellToWorld(19, 11), Quaternion.identity)).GetComponent<GargoyleBehaviour>();

		GameObject graph = Host.Prefab("NavGraph");
		NavGraph nav = graph.AddComponent<NavGraph>();
		nav.NodePrefab = Host.Prefab("NavNode");
		nav.NodePrefab.AddComponent<NavNode>();
		nav.NodePrefab.AddComponent<SphereCollider>().radius = 0.5f;
		scene.NavGraph = ((GameObject) Object.Instantiate(graph)).GetComponent<NavGraph>();
		return scene;
	}

	/// <summary>
	/// Puts the player on the cell and turns it to look at the other cell.
	/// </summary>
	public void Place(int x, int y, int lookX, int lookY)
	{
		Player.transform.position = Map.Get().CellToWorld(x, y);
		// Both points are at map height, so the turn is a pure yaw; passing the player's own cell
		// as the look cell gives a zero direction.
		Player.transform.rotation = Quaternion.LookRotation(Map.Get().CellToWorld(lookX, lookY) - Player.transform.position, Vector3.up);
	}

	static GameObject Child(GameObject parent, string name, Vector3 localPosition)
	{
		GameObject child = Host.Prefab(name);
		child.transform.parent = parent.transform;
		child.transform.localPosition = localPosition;
		return child;
	}

	static AudioSource Source(GameObject owner, string clip)
	{
		AudioSource source = owner.AddComponent<AudioSource>();
		source.clip = Clip(clip);
		// The source loops, so it stays playing until stopped; SpookSounds starts and stops these
		// sources.
		source.loop = true;
		return source;
	}

	static AudioClip Clip(string name)
	{
		AudioClip clip = new AudioClip();
		clip.name = name;
		// Every clip lasts one second, so Utils.PlayClipAt removes its object after one second.
		clip.length = 1.0f;
		return clip;
	}

	static AnimationClip Anim(string name, float length)
	{
		AnimationClip clip = new AnimationClip();
		clip.name = name;
		clip.length = length;
		return clip;
	}

	static AnimationEvent Event(float time, string functionName, int intParameter)
	{
		AnimationEvent evt = new AnimationEvent();
		evt.time = time;
		evt.functionName = functionName;
		evt.intParameter = intParameter;
		return evt;
	}
}
