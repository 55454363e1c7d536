// Stands in for NGUI's NGUITools: AddChild and AdjustDepth, and the geometry the stand-in's layout needs
// (a point or a widget's rectangle in the space of an ancestor, through the local positions and scales).
using System.Linq;
using UnityEngine;

public static class NGUITools
{
	/// <summary>空の子オブジェクトを足す</summary>
	public static GameObject AddChild(GameObject parent)
	{
		var go = new GameObject("GameObject");
		if (parent != null)
		{
			go.transform.SetParent(parent.transform, false);
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
		}
		return go;
	}

	/// <summary>go の下のパネル (パネルが無ければウィジェット) の depth を adjustment だけずらす</summary>
	public static void AdjustDepth(GameObject go, int adjustment)
	{
		if (go == null || adjustment == 0) return;
		var panels = go.GetComponentsInChildren<UIPanel>(true);
		if (panels.Length > 0)
		{
			foreach (var p in panels) p.depth += adjustment;
			return;
		}
		foreach (var w in go.GetComponentsInChildren<UIWidget>(true)) w.depth += adjustment;
	}

	/// <summary>コンポーネントを探す (プレースホルダーに足させない)</summary>
	internal static T Find<T>(GameObject go) where T : Component
	{
		return go == null ? null : go.GetComponents<T>().FirstOrDefault();
	}

	/// <summary>t の中の点 p を root の空間で表す (root が祖先でなければワールド座標の差)</summary>
	internal static Vector3 PointIn(Transform t, Transform root, Vector3 p)
	{
		for (var cur = t; cur != null && cur != root; cur = cur.parent)
		{
			p = cur.localPosition + Vector3.Scale(cur.localScale, p);
			if (cur.parent == null && root != null) return p - root.position;
		}
		return p;
	}

	/// <summary>ウィジェットの矩形を root の空間で表す</summary>
	internal static Rect RectIn(UIWidget w, Transform root)
	{
		var r = w.localRect;
		var min = PointIn(w.transform, root, new Vector3(r.xMin, r.yMin));
		var max = PointIn(w.transform, root, new Vector3(r.xMax, r.yMax));
		return MinMax(Mathf.Min(min.x, max.x), Mathf.Min(min.y, max.y), Mathf.Max(min.x, max.x), Mathf.Max(min.y, max.y));
	}

	internal static Rect MinMax(float xMin, float yMin, float xMax, float yMax) { return new Rect(xMin, yMin, xMax - xMin, yMax - yMin); }

	/// <summary>content の下のアクティブなウィジェット全体の矩形を root の空間で表す (無ければ false)</summary>
	internal static bool BoundsIn(GameObject content, Transform root, out Rect bounds)
	{
		bounds = new Rect();
		bool any = false;
		foreach (var w in content.GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled) continue;
			var r = RectIn(w, root);
			bounds = any ? MinMax(Mathf.Min(bounds.xMin, r.xMin), Mathf.Min(bounds.yMin, r.yMin), Mathf.Max(bounds.xMax, r.xMax), Mathf.Max(bounds.yMax, r.yMax)) : r;
			any = true;
		}
		return any;
	}
}
