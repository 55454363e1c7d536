/*
 * Fills one row of the present list from either a normal present or an MVP reward. Each SetData
 * stores its info and clears the other kind, so exactly one of getPresentInfo and getMvpInfo
 * returns non-null after setup. That lets the page tell which kind of receipt to send for the row.
 */
using UnityEngine;
using WeldaNex;

/// <summary>
/// プレゼント一覧の1件 (プレゼント / MVP褒賞)
/// </summary>
public class UIObjPresent_ItemCell : SACustomBehaviour
{
	[SerializeField]
	private UIObj_CharacterThumbnail _characterThumbnail;

	// アイテム名
	[SerializeField]
	private UILabel _labelItemName;

	// アイテム数
	[SerializeField]
	private UILabel _labelNum;

	// 送り主からのメッセージ
	[SerializeField]
	private UILabel _labelMessage;

	// 受け取った日時
	[SerializeField]
	private UILabel _labelDate;

	// 受け取りボタン (ページはボタン名 btReceive とその親のセルで受け取るプレゼントを判断する)
	[SerializeField]
	private UIButton btReceive;

	/// <summary>
	/// At most one of these two fields is non-null after SetData; which one tells the row's kind.
	/// </summary>
	private API_present_getList.presentInfo _presentInfo;
	private API_mvp_getMyList.presentInfo _mvpInfo;

	/// <summary>
	/// プレゼントの情報を設定する
	/// </summary>
	public void SetData(SAUIContentManager manager, API_present_getList.presentInfo info)
	{
		_presentInfo = info;
		_mvpInfo = null;

		_characterThumbnail.SetData(info);
		_labelItemName.text = info.ITEM_NAME;
		// For example, COUNT 3 with UNIT_NAME "個" shows "×3個".
		_labelNum.text = "×" + info.COUNT + info.UNIT_NAME;
		_labelMessage.text = info.MESSAGE;
		_labelDate.text = info.SEND_DATE;
	}

	/// <summary>
	/// MVP褒賞の情報を設定する
	/// </summary>
	public void SetData(SAUIContentManager manager, API_mvp_getMyList.presentInfo info)
	{
		// Clearing the present info marks the row as an MVP reward even when the cell is reused.
		_presentInfo = null;
		_mvpInfo = info;

		_characterThumbnail.SetData(info);
		_labelItemName.text = info.ITEM_NAME;
		_labelNum.text = "×" + info.COUNT + info.UNIT_NAME;
		// MVP rewards have no sender message, so a fixed label is shown instead.
		_labelMessage.text = "MVP褒賞";
		_labelDate.text = info.SEND_DATE;
	}

	public API_present_getList.presentInfo getPresentInfo()
	{
		return _presentInfo;
	}

	public API_mvp_getMyList.presentInfo getMvpInfo()
	{
		return _mvpInfo;
	}
}
