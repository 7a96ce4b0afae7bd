// Stand-in for NGUI (the interface kit, as this project extended it): lays its active children
// out in a grid, row by row downwards, `columns` to a row (0: all in one row), each child's cell
// as large as the widgets under it. Reposition lays out at once; repositionNow lays out in the
// next update; DelayReposition (the project's extension) in the next frame. IsSort (the project's
// extension) orders the children by name first. onReposition is called after each layout.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UITable : UIWidgetContainer
{
	public delegate void OnReposition();

	public int columns;

	public bool repositionNow;

	public bool IsSort;

	public OnReposition onReposition;

	void Start()
	{
		Reposition();
	}

	void LateUpdate()
	{
		if (repositionNow)
		{
			Reposition();
		}
	}

	public void DelayReposition()
	{
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(RepositionNextFrame());
		}
		else
		{
			repositionNow = true;
		}
	}

	IEnumerator RepositionNextFrame()
	{
		yield return null;
		Reposition();
	}

	public void Reposition()
	{
		repositionNow = false;
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (child.gameObject.activeSelf)
			{
				children.Add(child);
			}
		}
		if (IsSort)
		{
			children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		}
		LayOut(children);
		if (onReposition != null)
		{
			onReposition();
		}
	}

	void LayOut(List<Transform> children)
	{
		int count = children.Count;
		int perRow = columns > 0 ? columns : Mathf.Max(1, count);
		int rows = (count + perRow - 1) / perRow;
		Bounds[] cells = new Bounds[count];
		float[] colWidth = new float[perRow];
		float[] rowHeight = new float[Mathf.Max(1, rows)];
		for (int i = 0; i < count; i++)
		{
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(children[i]);
			Vector3 scale = children[i].localScale;
			b.SetMinMax(Vector3.Scale(b.min, scale), Vector3.Scale(b.max, scale));
			cells[i] = b;
			colWidth[i % perRow] = Mathf.Max(colWidth[i % perRow], b.size.x);
			rowHeight[i / perRow] = Mathf.Max(rowHeight[i / perRow], b.size.y);
		}
		float y = 0f;
		for (int row = 0; row < rows; row++)
		{
			float x = 0f;
			for (int col = 0; col < perRow; col++)
			{
				int i = row * perRow + col;
				if (i >= count)
				{
					break;
				}
				Bounds b = cells[i];
				Vector3 pos = children[i].localPosition;
				// The cell's left-top corner sits at (x, -y).
				pos.x = x - b.min.x;
				pos.y = -y - b.max.y;
				children[i].localPosition = pos;
				x += colWidth[col];
			}
			y += rowHeight[row];
		}
	}
}
