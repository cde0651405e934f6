/// <summary>
/// Tag names shared by SceneLoader and tag lookups; each value equals its field name.
/// </summary>
public static class Tags
{
	public const string Player = "Player";
	public const string MainCamera = "MainCamera";
	public const string LookDirection = "LookDirection";
	public const string GhostSpawn = "GhostSpawn";
	public const string Ghost = "Ghost";
}
