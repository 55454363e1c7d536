/*
 * Remembers a drag amount from setScrollViewAmount and, on UpdateHandler, resets the scroll view
 * then reapplies that amount, so the view returns to the stored spot.
 */
using UnityEngine;

public class UIMapTweenUpdate : MonoBehaviour
{
	[SerializeField]
	private UIScrollView _scrollView;

	private float _x;
	private float _y;

	public void UpdateHandler()
	{
		_scrollView.ResetPosition();
		_scrollView.SetDragAmount(_x, _y, false);
	}

	public void setScrollViewAmount(float x, float y)
	{
		_x = x;
		_y = y;
	}
}
