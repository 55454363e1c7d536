/*
 * Copies NGUI's OnPress state into the public isDragging flag, so it stays true while the item is
 * held down.
 */
using UnityEngine;

/// <summary>
/// CustomScrollViewで使用しているDraggablePanelの当たり判定を改善するコンポーネント
/// 各UIItemにアタッチしてくだされ
/// </summary>
[RequireComponent(typeof(UIDragScrollView))]
public class CustomDragScrollViewItem : MonoBehaviour {
	//新たに当たり判定を検知できるようにするフラグ
	public bool isDragging;
	void OnPress(bool isDown)
	{
		isDragging = isDown;
	}
}
