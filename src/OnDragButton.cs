/*
 * Reports a horizontal swipe when a press is released, using the x movement summed over all drags
 * since the press.
 */
using UnityEngine;

/// <summary>
/// 左右にドラッグ (スワイプ) されたことを通知するボタン
/// </summary>
public class OnDragButton : MonoBehaviour
{
	/// <summary>スワイプと判定するドラッグ量</summary>
	private const float DRAG_THRESHOLD = 50.0f;

	/// <summary>スワイプされた時の通知 (true:左へ false:右へ)</summary>
	public System.Action<bool> callback;

	private float _dragAmount;

	void OnPress(bool isDown)
	{
		if (isDown)
		{
			// Each new press starts the total from zero, so earlier gestures never carry over.
			_dragAmount = 0.0f;
			return;
		}
		// 離した時にドラッグ量で判定
		if (Mathf.Abs(_dragAmount) >= DRAG_THRESHOLD && callback != null)
		{
			// For example, drags of −30 and −25 sum to −55, which passes the 50 threshold and
			// reports true (left). A total of +40 reports nothing.
			callback(_dragAmount < 0.0f);
		}
		_dragAmount = 0.0f;
	}

	void OnDrag(Vector2 delta)
	{
		_dragAmount += delta.x;
	}
}
