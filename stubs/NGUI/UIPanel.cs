// Stands in for NGUI's UIPanel and the scrolling built on it: UIScrollView (drag amounts and ResetPosition
// move the panel over its content, as NGUI does: the panel's transform one way, its clip offset the other),
// UICenterOnChild (centres the panel on a child and tells onCenter) and UIDragScrollView. There is no touch
// input, so nothing is dragged and nothing has momentum; nothing is drawn.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth;
	[SerializeField] Vector4 mClipRegion = new Vector4(0f, 0f, Screen.width, Screen.height);	// 中心と大きさ
	[SerializeField] Vector2 mClipOffset;
	[SerializeField] Vector2 mClipSoftness;

	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public Vector4 baseClipRegion { get { return mClipRegion; } set { mClipRegion = value; } }
	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }
	public Vector2 clipSoftness { get { return mClipSoftness; } set { mClipSoftness = value; } }
	public float width { get { return mClipRegion.z; } }
	public float height { get { return mClipRegion.w; } }

	public Vector2 GetViewSize() { return new Vector2(mClipRegion.z, mClipRegion.w); }

	/// <summary>見えている範囲 (パネルの空間)</summary>
	internal Rect viewRect
	{
		get
		{
			return new Rect(mClipRegion.x + mClipOffset.x - mClipRegion.z * 0.5f, mClipRegion.y + mClipOffset.y - mClipRegion.w * 0.5f, mClipRegion.z, mClipRegion.w);
		}
	}

	/// <summary>ウィジェットが見えている範囲に掛かるか</summary>
	public bool IsVisible(UIWidget w)
	{
		if (w == null || !w.isActiveAndEnabled) return false;
		var r = NGUITools.RectIn(w, transform);
		var v = viewRect;
		return r.xMax >= v.xMin && r.xMin <= v.xMax && r.yMax >= v.yMin && r.yMin <= v.yMax;
	}

	/// <summary>見えている範囲を delta だけ動かす (中身はその分だけ逆に動いて見える)</summary>
	internal void MoveView(Vector2 delta)
	{
		transform.localPosition = transform.localPosition - (Vector3)delta;
		mClipOffset = mClipOffset + delta;
	}
}

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	public Vector2 customMovement = new Vector2(1f, 0f);

	/// <summary>ドラッグが無いので勢いも無い</summary>
	public Vector3 currentMomentum { get { return Vector3.zero; } }

	/// <summary>中身を contentPivot の側に揃える</summary>
	public void ResetPosition()
	{
		int p = (int)contentPivot;
		SetDragAmount(p % 3 * 0.5f, p / 3 * 0.5f, false);
	}

	/// <summary>中身のどこを見るか (0: 左端・上端、1: 右端・下端)</summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		var panel = GetComponent<UIPanel>();
		Rect b;
		if (panel == null || !NGUITools.BoundsIn(gameObject, transform, out b)) return;
		var v = panel.viewRect;
		float dx = b.xMin + (b.width - v.width) * x - v.xMin;
		float dy = b.yMax - (b.height - v.height) * y - v.yMax;
		panel.MoveView(new Vector2(dx, dy));
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;
	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	void OnEnable() { Recenter(); }

	/// <summary>見えている範囲の中心にいちばん近い子に合わせる</summary>
	void Recenter()
	{
		var panel = Panel();
		if (panel == null) return;
		var v = panel.viewRect;
		Transform best = null;
		float bestDistance = float.MaxValue;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf) continue;
			float d = Vector2.Distance(NGUITools.PointIn(child, panel.transform, Vector3.zero), new Vector2(v.x + v.width * 0.5f, v.y + v.height * 0.5f));
			if (d < bestDistance) { bestDistance = d; best = child; }
		}
		if (best != null) CenterOn(best);
	}

	/// <summary>target が見えている範囲の中心に来るようにパネルを動かす</summary>
	public void CenterOn(Transform target)
	{
		var panel = Panel();
		if (panel != null && target != null)
		{
			var v = panel.viewRect;
			Vector2 pos = NGUITools.PointIn(target, panel.transform, Vector3.zero);
			panel.MoveView(pos - new Vector2(v.x + v.width * 0.5f, v.y + v.height * 0.5f));
		}
		mCenteredObject = target == null ? null : target.gameObject;
		if (onCenter != null) onCenter(mCenteredObject);
	}

	UIPanel Panel()
	{
		var scrollView = GetComponentInParent<UIScrollView>();
		return scrollView == null ? null : NGUITools.Find<UIPanel>(scrollView.gameObject);
	}
}

/// <summary>ドラッグをスクロールビューに渡す印 (タッチ入力が無いので渡すものは無い)</summary>
public class UIDragScrollView : MonoBehaviour
{
}
