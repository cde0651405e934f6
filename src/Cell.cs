/// <summary>
/// One cell of the level, as its letter in the layout says: '#' wall, '.' floor, 'o' prop,
/// ',' corridor, 'D' closed door, 'd' open door, 'E' exit.
/// </summary>
public class Cell
{
	public char Type;
	public VisibilityProbe Probe;
	public Room Room;
	public Door Door;

	public Cell(char type)
	{
		Type = type;
	}

	public VisibilityProbe Spawn
	{
		get { return Probe; }
	}

	public bool Occupied
	{
		get { return "#oDd".IndexOf(Type) >= 0; }
	}

	public bool IsDoor
	{
		get { return Type == 'D' || Type == 'd'; }
	}

	public bool CanWalk()
	{
		return Type != '#';
	}

	public bool IsClear()
	{
		return CanWalk() && !IsDoor;
	}

	public bool IsCorridor()
	{
		return Type == ',';
	}
}
