/*
 * Fills one row of the receive-result list from a received present or a received MVP reward. Both
 * overloads set the same thumbnail, name and count labels and keep no state.
 */
using UnityEngine;
using WeldaNex;

/// <summary>
/// プレゼント受け取り結果の1件
/// </summary>
public class UIObjPresent_ItemCell_Result : SACustomBehaviour
{
	[SerializeField]
	private UIObj_CharacterThumbnail _characterThumbnail;

	// アイテム名
	[SerializeField]
	private UILabel _labelItemName;

	// アイテム数
	[SerializeField]
	private UILabel _labelNum;

	/// <summary>
	/// 受け取ったプレゼントを設定する
	/// </summary>
	public void SetData(API_present_receivePresent.receivedPresentInfo info)
	{
		_characterThumbnail.SetData(info);
		_labelItemName.text = info.ITEM_NAME;
		// For example, COUNT 10 with UNIT_NAME "個" shows "×10個".
		_labelNum.text = "×" + info.COUNT + info.UNIT_NAME;
	}

	/// <summary>
	/// 受け取ったMVP褒賞を設定する
	/// </summary>
	public void SetData(API_mvp_receivePresent.receivedPresentInfo info)
	{
		_characterThumbnail.SetData(info);
		_labelItemName.text = info.ITEM_NAME;
		_labelNum.text = "×" + info.COUNT + info.UNIT_NAME;
	}
}
