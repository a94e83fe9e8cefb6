using UnityEngine;

/// <summary>
/// One page of a grid list: up to columns x rows items laid out left to right, top to bottom,
/// one cell apart, centred on the page.
/// </summary>
public class ListGrid : ListElement
{
	public int columns = 3;
	public int rows = 3;
	public Vector3 cellSize = Vector3.one;

	private int itemCount;

	public int GridCapacity
	{
		get
		{
			return columns * rows;
		}
	}

	public bool IsFull
	{
		get
		{
			return itemCount >= GridCapacity;
		}
	}

	public void Setup(int columns, int rows, Vector3 cellSize)
	{
		this.columns = Mathf.Max(1, columns);
		this.rows = Mathf.Max(1, rows);
		this.cellSize = cellSize;
		size = new Vector3(this.columns * cellSize.x, this.rows * cellSize.y, cellSize.z);
	}

	public void AddItem(GameObject item)
	{
		int column = itemCount % columns;
		int row = itemCount / columns;
		item.transform.parent = transform;
		item.transform.localPosition = new Vector3((column - (columns - 1) / 2f) * cellSize.x, ((rows - 1) / 2f - row) * cellSize.y, 0f);
		itemCount++;
	}
}
