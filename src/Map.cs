/*
 * On Awake, parses Layout into Cells indexed [x, y], where row y is line y of the text. It clones
 * walls, doors and probes onto the grid as children, then flood-fills rooms. At answers a shared
 * wall cell outside the grid, which stops fills and searches at the edge.
 */
using UnityEngine;

public class Map : MonoBehaviour
{
	public string Layout;
	public Vector2 TileSize = new Vector2(1.0f, 1.0f);
	public GameObject WallPrefab;
	public GameObject DoorPrefab;
	public GameObject ProbePrefab;

	public int Width;
	public int Height;
	public Point Exit;

	private static Map Instance;
	private static Cell Outside = new Cell('#');
	private Cell[,] Cells;

	public static Map Get()
	{
		return Instance;
	}

	void Awake()
	{
		Instance = this;
		// Carriage returns are dropped and outer whitespace trimmed; every row must be at least as
		// long as the first, or rows[y][x] throws.
		string[] rows = Layout.Replace("\r", "").Trim().Split('\n');
		Height = rows.Length;
		Width = rows[0].Length;
		Cells = new Cell[Width, Height];

		for (int y = 0; y < Height; y++)
		for (int x = 0; x < Width; x++)
		{
			Cell cell = new Cell(rows[y][x]);
			Cells[x, y] = cell;
			if (cell.Type == 'E')
			{
				// With several 'E' cells, the last one in reading order wins.
				Exit = new Point(x, y);
			}

			if (!cell.CanWalk())
			{
				Place(WallPrefab, x, y);
				continue;
			}
			if (cell.IsDoor)
			{
				cell.Door = Place(DoorPrefab, x, y).GetComponent<Door>();
				cell.Door.IsOpen = cell.Type == 'd';
			}
			// Doors get a probe too; only walls are skipped.
			cell.Probe = Place(ProbePrefab, x, y).GetComponent<VisibilityProbe>();
		}

		for (int y = 0; y < Height; y++)
		for (int x = 0; x < Width; x++)
		{
			if (Cells[x, y].Room == null)
			{
				FillRoom(x, y, new Room());
			}
		}
	}

	GameObject Place(GameObject prefab, int x, int y)
	{
		GameObject obj = (GameObject) Instantiate(prefab, CellToWorld(x, y), Quaternion.identity);
		obj.transform.parent = transform;
		return obj;
	}

	/// <summary>
	/// Gives room to the 4-connected floor, prop and exit cells around (x, y).
	/// </summary>
	void FillRoom(int x, int y, Room room)
	{
		Cell cell = At(x, y);
		// Only '.', 'o' and 'E' join a room, so corridors and doors keep a null Room and bound
		// each fill.
		if (cell.Room != null || ".oE".IndexOf(cell.Type) < 0)
		{
			return;
		}
		cell.Room = room;
		FillRoom(x + 1, y, room);
		FillRoom(x - 1, y, room);
		FillRoom(x, y + 1, room);
		FillRoom(x, y - 1, room);
	}

	public Cell At(int x, int y)
	{
		if (x < 0 || y < 0 || x >= Width || y >= Height)
		{
			return Outside;
		}
		return Cells[x, y];
	}

	public Cell At(Point p)
	{
		return At(p.X, p.Y);
	}

	public Cell At(Vector3 position)
	{
		return At(WorldToCell(position));
	}

	public Vector3 CellToWorld(int x, int y)
	{
		// y grows toward -z, so cell (3, 11) with 1-unit tiles is origin + (3, 0, -11).
		return transform.position + new Vector3(x * TileSize.x, 0.0f, -y * TileSize.y);
	}

	public Vector3 CellToWorld(Point p)
	{
		return CellToWorld(p.X, p.Y);
	}

	public Point WorldToCell(Vector3 position)
	{
		Vector3 v = position - transform.position;
		return new Point(Mathf.RoundToInt(v.x / TileSize.x), Mathf.RoundToInt(-v.z / TileSize.y));
	}

	public Point GetClosestWalkable(Point p)
	{
		Point best = p;
		float bestDistSq = float.MaxValue;
		for (int y = 0; y < Height; y++)
		for (int x = 0; x < Width; x++)
		{
			// Ties keep the first cell in row-major order; a walkable p returns itself, and a map
			// with no walkable cell returns p.
			float distSq = (x - p.X) * (x - p.X) + (y - p.Y) * (y - p.Y);
			if (Cells[x, y].CanWalk() && distSq < bestDistSq)
			{
				best = new Point(x, y);
				bestDistSq = distSq;
			}
		}
		return best;
	}
}
