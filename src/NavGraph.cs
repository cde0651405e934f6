/*
 * Builds navigation nodes over the map on Awake and answers breadth-first route queries between
 * them. A node is made for each 2x2 block of clear cells, and nodes link to nearby nodes when they
 * start, forming the graph SearchPath walks.
 */
using System.Collections.Generic;
using UnityEngine;

public class NavGraph : MonoBehaviour
{
	public GameObject NodePrefab;
	public List<Transform> SpawnPositions;
	
	void Awake()
	{
		SpawnPositions = new List<Transform>();

		//look at each 2x2 block of cells, on even and on odd offsets
		for (int y=0; y<2; y++)
		for (int j=y; j<Map.Get().Height-1; j+=2)
		{
			// The first pass covers blocks with even corners, the second blocks with odd corners,
			// so each name NavNode_i_j stays unique.
			for (int i=y; i<Map.Get().Width-1; i+=2)
			{
				Cell NorthWest = Map.Get().At(i, j);
				Cell NorthEast = Map.Get().At(i+1, j);
				Cell SouthWest = Map.Get().At(i, j+1);
				Cell SouthEast = Map.Get().At(i+1, j+1);

				if (NorthWest.IsClear())
				if (!NorthWest.Occupied || NorthWest.IsCorridor())
				if (NorthEast.IsClear())
				if (!NorthEast.Occupied || NorthEast.IsCorridor())
				if (SouthWest.IsClear())
				if (!SouthWest.Occupied || SouthWest.IsCorridor())
				if (SouthEast.IsClear())
				if (!SouthEast.Occupied || SouthEast.IsCorridor())
				{
					// The node sits half a tile along +x and half along -z from the north-west
					// cell, the centre of the block.
					Vector3 vPos = Map.Get().CellToWorld(i, j) + new Vector3(Map.Get().TileSize.x, 0.0f, -Map.Get().TileSize.y)/2.0f;
					GameObject oNode = (GameObject) Instantiate(NodePrefab);
					oNode.name = "NavNode_" + i + "_" + j;
					oNode.transform.parent = transform;
					oNode.transform.localPosition = vPos;

					if (NorthWest.IsCorridor())
					{
						SpawnPositions.Add(oNode.transform);
					}
				}
			}
		}
	}

	public Queue<NavNode> SearchPath(NavNode from, NavNode to)
	{
		Queue<NavNode> queue = new Queue<NavNode>();
		// Nodes are keyed by name, so names must be unique.
		Dictionary<string, Pair<bool, NavNode>> visited = new Dictionary<string, Pair<bool,NavNode>>();

		queue.Enqueue(from);
		visited[from.name] = new Pair<bool, NavNode>(true, null); // (alive, previous)

		while (queue.Count > 0)
		{
			NavNode current = queue.Dequeue();

			if (current == to)
			{
				Stack<NavNode> path = new Stack<NavNode>();
				while (current != null)
				{
					path.Push(current);
					current = visited[current.name].Second;
				}

				// Walking back fills the stack target-first, so the queue yields the route
				// starting at from; an unreachable target returns null.
				Queue<NavNode> qPath = new Queue<NavNode>(path);
				return qPath;
			}

			foreach (NavNode next in current.Neighbours)
			{
				if (!visited.ContainsKey(next.name))
				{
					queue.Enqueue(next);
					visited[next.name] = new Pair<bool, NavNode>(true, current);
				}
			}
		}

		return null;
	}

	void Update()
	{
	}
}
