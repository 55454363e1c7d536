using UnityEngine;
using WeldaNex;

public class UIPageAchive_resultDialog : UIPageAppBase {

	[SerializeField]private UILabel itemLabel;
	[SerializeField]private UIObj_CharacterThumbnail _characterThumbnail;



	private API_mission_getList.missionInfo _info;


	/// <summary>
	/// Called by base class on the frame when UIUpdate()
	/// functions are to be called.
	/// </summary>
	protected override void UIInit ()
	{
		_info = (API_mission_getList.missionInfo)SAStackManager.get("STACK_MISSION_DATA");

		itemLabel.text = _info.REWARD_ITEM_NAME + "[00FA9A]×" + _info.REWARD_ITEM_AMOUNT.ToString() + "[-]GET!!";
		_characterThumbnail.SetData(_info);
		SetInitComplete();
	}

	protected override void UIInitEnd ()
	{
		base.UIInitEnd ();
	}

	protected override void UIUpdate ()
	{
		base.UIUpdate ();
	}

	protected override void UIButtonClicked (UIButton btn)
	{
		switch (btn.name) {
		case "bt_ok":
			AppDebug.Log (_info.REWARD_ITEM_CODE);
			if (_info.REWARD_ITEM_CODE == 40400001) {
				SAAudioManager.Play ("RES_ID_SE_0110", false, 2);
			} else {
				SAAudioManager.Play ("RES_ID_SE_0109", false, 2);
			}
			//スタックを破棄して前の画面に戻る
			OwnerScreenManager.BackPage ();
			break;
		}
	}

	/// <summary>
	/// Called by SAUIMain on the first false to true transition of
	/// the content show/hide state.
	/// </summary>
	protected override void UIShowContentTriggerd ()
	{
		base.UIShowContentTriggerd ();
	}

	/// <summary>
	/// Called by SAUIMain on the first true to false transition
	/// of the touch enable state.
	/// </summary>
	protected override bool UITouchEnableTriggerd ()
	{
		base.UITouchEnableTriggerd ();
		return true;
	}

	/// <summary>
	/// Called by SAUIMain on the first false to true transition
	/// of the touch enable state.
	/// </summary>
	protected override void UITouchDisableTriggerd ()
	{
		base.UITouchDisableTriggerd ();
	}

	/// <summary>
	/// Called by SAUIMain on the first true to false transition of
	/// the content show/hide state.
	/// </summary>
	protected override void UIHideContentTriggerd ()
	{
		base.UIHideContentTriggerd ();
	}

	/// <summary>
	/// Called by SAUIMain on the frame when SACBDelete(), which is
	/// the end of process of this class instance.
	/// </summary>
	public override void UIDeleteTriggerd ()
	{
		base.UIDeleteTriggerd ();
	}
}
