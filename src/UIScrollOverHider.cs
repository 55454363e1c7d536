/*
 * For each scroll view that carries a UIPanel, initItem records the current children of every
 * child UIGrid, using the grid's cell height as a margin. LateUpdate then compares each item's
 * vertical position in panel space against the clip window widened by that margin, and toggles the
 * item active. Only the y axis is checked, and items added after initItem are not tracked until it
 * is called again.
 */
using UnityEngine;
using System.Collections.Generic;
using WeldaNex;

/// <summary>
/// スクロールビューの見えていない項目を非表示にする (項目の多いリストの負荷対策)
/// initItem で子のスクロールビューのグリッドの項目を拾い、毎フレーム見える範囲の外の項目を非表示にする。
/// 項目を作り直す前に finalizeItem で全部表示に戻して手放す
/// </summary>
public class UIScrollOverHider : SACustomBehaviour
{
	private class ScrollItems
	{
		public UIPanel panel;
		public float margin;
		public List<GameObject> items = new List<GameObject>();
	}

	private List<ScrollItems> _scrollItemsList = new List<ScrollItems>();

	/// <summary>
	/// 項目を拾い直す (並べ替えの後にも呼ぶ)
	/// </summary>
	public void initItem()
	{
		finalizeItem();

		foreach (UIScrollView scrollView in GetComponentsInChildren<UIScrollView>())
		{
			UIPanel panel = scrollView.GetComponent<UIPanel>();
			if (panel == null)
			{
				continue;
			}
			foreach (UIGrid grid in scrollView.GetComponentsInChildren<UIGrid>())
			{
				ScrollItems scrollItems = new ScrollItems();
				scrollItems.panel = panel;
				scrollItems.margin = grid.cellHeight;
				foreach (Transform child in grid.GetChildList())
				{
					scrollItems.items.Add(child.gameObject);
				}
				_scrollItemsList.Add(scrollItems);
			}
		}
		updateItem();
	}

	/// <summary>
	/// 全ての項目を表示に戻して手放す
	/// </summary>
	public void finalizeItem()
	{
		foreach (ScrollItems scrollItems in _scrollItemsList)
		{
			foreach (GameObject item in scrollItems.items)
			{
				// Items destroyed since initItem are skipped.
				if (item != null)
				{
					item.SetActive(true);
				}
			}
		}
		_scrollItemsList.Clear();
	}

	void LateUpdate()
	{
		updateItem();
	}

	private void updateItem()
	{
		foreach (ScrollItems scrollItems in _scrollItemsList)
		{
			if (scrollItems.panel == null)
			{
				continue;
			}
			Vector2 viewSize = scrollItems.panel.GetViewSize();
			// クリップしていないパネルは全て見えている
			if (viewSize.y <= 0f)
			{
				continue;
			}
			// Example: clip y 0, clipOffset.y -200, view height 400 and margin 100 give a center
			// of -200, a top of 100 and a bottom of -500, so an item at y -550 is hidden and one
			// at -480 is shown.
			float viewCenter = scrollItems.panel.baseClipRegion.y + scrollItems.panel.clipOffset.y;
			float viewTop = viewCenter + viewSize.y * 0.5f + scrollItems.margin;
			float viewBottom = viewCenter - viewSize.y * 0.5f - scrollItems.margin;
			Transform panelTrans = scrollItems.panel.transform;
			foreach (GameObject item in scrollItems.items)
			{
				if (item == null)
				{
					continue;
				}
				float y = panelTrans.InverseTransformPoint(item.transform.position).y;
				bool isVisible = (y <= viewTop && y >= viewBottom);
				// Calls SetActive only when the state changes, not on every item each frame.
				if (item.activeSelf != isVisible)
				{
					item.SetActive(isVisible);
				}
			}
		}
	}
}
