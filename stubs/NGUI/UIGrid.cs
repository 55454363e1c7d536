// Stands in for NGUI's UIGrid and UITable: Reposition places the active children (at Start, when
// repositionNow is set, or when called). A grid puts them in cells of cellWidth x cellHeight, maxPerLine to a
// row; a table stacks them by the size of their widgets, columns to a row, and then calls onReposition.
// Prefabs are not written, so a placeholder grid or table is a one-column list.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	/// <summary>
	/// NGUI's UIGrid.Sorting also has Alphabetic, Horizontal and Vertical, which this stub leaves
	/// out.
	/// </summary>
	public enum Sorting { None, Custom }

	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine = 1;
	public Sorting sorting = Sorting.None;	// 並べ替えの比較は誰も渡さないので、どちらも子の順
	public bool repositionNow;

	void Start() { Reposition(); }

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	/// <summary>並べる子 (アクティブなもの、子の順)</summary>
	public List<Transform> GetChildList()
	{
		var list = new List<Transform>();
		foreach (Transform child in transform) if (child.gameObject.activeSelf) list.Add(child);
		return list;
	}

	public void Reposition()
	{
		var children = GetChildList();
		for (int i = 0; i < children.Count; i++)
		{
			int x = maxPerLine > 0 ? i % maxPerLine : i;
			int y = maxPerLine > 0 ? i / maxPerLine : 0;
			var z = children[i].localPosition.z;
			children[i].localPosition = new Vector3(x * cellWidth, -y * cellHeight, z);
		}
	}
}

public class UITable : MonoBehaviour
{
	public delegate void OnReposition();

	public int columns = 1;
	public Vector2 padding = Vector2.zero;
	public bool repositionNow;
	public OnReposition onReposition;

	void Start() { Reposition(); }

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	/// <summary>子を左上から並べる: 子の大きさはその下のウィジェットの矩形</summary>
	public void Reposition()
	{
		float x = 0f, y = 0f, rowHeight = 0f;
		int column = 0;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf) continue;
			Rect b;
			if (!NGUITools.BoundsIn(child.gameObject, child, out b)) b = new Rect();
			child.localPosition = new Vector3(x + padding.x - b.xMin, y - padding.y - b.yMax, child.localPosition.z);
			rowHeight = Mathf.Max(rowHeight, b.height + padding.y * 2f);
			x += b.width + padding.x * 2f;
			if (columns > 0 && ++column >= columns)
			{
				column = 0;
				x = 0f;
				y -= rowHeight;
				rowHeight = 0f;
			}
		}
		if (onReposition != null) onReposition();
	}
}
