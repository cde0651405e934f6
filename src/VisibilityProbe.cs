using UnityEngine;

public class VisibilityProbe : MonoBehaviour
{
	public bool IsVisible;

	void Update()
	{
		IsVisible = Utils.CheckBoundsInFrustrum(new Bounds(transform.position, Vector3.zero)) && !IsBlocked();
	}

	/// <summary>
	/// Walks the line from the camera in quarter tiles; a wall or a closed door on it blocks the view.
	/// </summary>
	bool IsBlocked()
	{
		Map map = Map.Get();
		Cell own = map.At(transform.position);
		Vector3 vEye = Camera.main.transform.position;
		Vector3 vToProbe = transform.position - vEye;
		int steps = Mathf.CeilToInt(vToProbe.magnitude * 4.0f / map.TileSize.x);
		for (int i = 1; i < steps; i++)
		{
			Cell cell = map.At(vEye + vToProbe * ((float) i / steps));
			if (cell != own && (!cell.CanWalk() || cell.Door != null && !cell.Door.IsOpen))
			{
				return true;
			}
		}
		return false;
	}
}
