/*
 * Parents objects under a grid through SetObj; Reposition must then be called to lay them out.
 */
using WeldaNex;

using UnityEngine;

/// <summary>
/// 覚醒したの素材アイテムのセルリスト
/// </summary>
public class UIObjOther_ArousalMaterialCell : SACustomBehaviour
{
	[SerializeField]
	private	UIGrid	_grid;

	public void SetObj(GameObject obj)
	{
		obj.transform.parent	= _grid.transform;
	}

	public void Reposition()
	{
		_grid.Reposition();
	}
}
