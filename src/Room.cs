/// <summary>
/// A room's identity: cells of one room share the same instance.
/// </summary>
public class Room
{
}
