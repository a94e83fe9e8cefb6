/*
 * Holds an icon's screen position and pixel size; GetId combines the coordinates, so x=5, y=3
 * gives id 30005.
 */
using UnityEngine;

public struct PMInteractiveIconPlace
{
	public int x;

	public int y;

	public int iconSize;

	public PMInteractiveIconPlace(int x, int y, int iconSize)
	{
		this.x = x;
		this.y = y;
		this.iconSize = iconSize;
	}

	public int GetId()
	{
		return x + 10000 * y;
	}

	public Vector3 ToVector3()
	{
		return new Vector3(x, y, 0f);
	}
}
