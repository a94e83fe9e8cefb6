using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A paged list laid out in grids: the elements a subclass creates are placed, columns x rows to
/// a page, on pages (ListGrid) of the slide list, each cell the size of GetBounds plus the
/// spacing.
/// </summary>
public abstract class GridListManager : MonoBehaviour
{
	public SlideList list;
	public int columns = 3;
	public int rows = 3;
	public Vector2 spacing = new Vector2(2f, 2f);

	protected List<ListGrid> grids = new List<ListGrid>();

	protected virtual void Start()
	{
		Init();
	}

	/// <summary>
	/// Builds the pages from the elements CreateElementsForList gives.
	/// </summary>
	protected virtual void Init()
	{
		if (list == null)
		{
			list = GetComponentInChildren<SlideList>();
		}

		GameObject[] elements = CreateElementsForList();
		if (elements == null || list == null)
		{
			return;
		}

		Bounds bounds = GetBounds();
		Vector3 cellSize = new Vector3(bounds.size.x + spacing.x, bounds.size.y + spacing.y, bounds.size.z);
		ListGrid grid = null;
		foreach (GameObject element in elements)
		{
			if (element == null)
			{
				continue;
			}
			if (grid == null || grid.IsFull)
			{
				grid = new GameObject("Grid" + grids.Count).AddComponent<ListGrid>();
				grid.Setup(columns, rows, cellSize);
				grids.Add(grid);
			}
			grid.AddItem(element);
		}

		foreach (ListGrid page in grids)
		{
			list.AddElement(page);
		}
	}

	/// <summary>
	/// Removes the pages (and whatever is still on them) from the list.
	/// </summary>
	protected virtual void ClearList()
	{
		if (list != null)
		{
			list.ClearList();
		}
		grids.Clear();
	}

	protected abstract GameObject[] CreateElementsForList();

	/// <summary>
	/// The size of one element.
	/// </summary>
	protected abstract Bounds GetBounds();
}
