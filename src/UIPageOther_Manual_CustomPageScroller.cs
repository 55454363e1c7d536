/*
 * Scrolls the manual panel one page at a time by turning the page index into a horizontal drag
 * amount from 0 to 1.
 */
using UnityEngine;

/// <summary>
/// マニュアルの解説パネルを1ページずつ横にスクロールさせる
/// </summary>
public class UIPageOther_Manual_CustomPageScroller : MonoBehaviour
{
	/// <summary>表示中のページ (0始まり)</summary>
	public int _nowPage;

	/// <summary>ページ数</summary>
	public int _maxPage;

	[SerializeField]
	private UIScrollView _scrollView;

	/// <summary>
	/// ページを進める (offset ページ分、範囲内で)
	/// </summary>
	public void MovePage(int offset)
	{
		// Clamped to 0..maxPage-1 (0 when there are no pages): with 5 pages, page 3 plus 2 becomes
		// 4.
		int page = Mathf.Clamp(_nowPage + offset, 0, Mathf.Max(_maxPage - 1, 0));
		if (page == _nowPage)
		{
			// The scroll view is not touched when the page does not change.
			return;
		}
		_nowPage = page;

		// スクロール位置をページの位置へ
		float amount = (_maxPage > 1) ? (float)_nowPage / (float)(_maxPage - 1) : 0.0f;
		_scrollView.SetDragAmount(amount, 0.0f, false);
	}

	/// <summary>
	/// 最後のページを表示しているか
	/// </summary>
	public bool IsDisplayLastPage()
	{
		// This is also true when there are no pages.
		return _nowPage >= _maxPage - 1;
	}
}
