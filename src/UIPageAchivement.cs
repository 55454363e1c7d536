/*
 * Runs the mission page with three tabs: daily, normal and already-claimed missions. UIInit starts
 * a coroutine that waits for the cell prefabs and the manual status, and it requests
 * MISSION_GETLIST. The callback stores the list in _result and rebuilds the grid for _currentType;
 * the tab buttons change _currentType and request the list again. Pressing a row's claim button
 * records the row and its mission and sends MISSION_REPORTCLEAR. AppPageBaseAPIPopOnStartPage then
 * opens the result dialog, lowers the badge and removes the row.
 */
using UnityEngine;
using System.Collections;
using WeldaNex;
using System.Collections.Generic;
using System;
public class UIPageAchivement : UIPageAppBase {

	public const string BASE_TAB_SPRITE_NAME = "Common_UI_btn_common_11";
	public const string CURRENT_TAB_SPRITE_NAME = "Common_UI_btn_common_28";
	/// <summary>
	/// Tab sizes: every tab is 165 wide, and the selected one grows from 50 to 60 high.
	/// </summary>
	public const int TAB_BUTTON_W_BASE = 165;
	public const int TAB_BUTTON_H_BASE = 50;
	public const int TAB_BUTTON_H_CURRENT = 60;
	/// <summary>
	/// DAILY and NOMAL match the numeric MISSION_DIV strings, and each value minus one indexes the
	/// matching tab in _btList.
	/// </summary>
	public enum ACHIVE_TYPE
	{
		/// <summary>
		/// デイリー
		/// </summary>
		DAILY = 1,
		NOMAL = 2,
		COMPLETE = 3,
	}

	private API_mission_getList.result _result;
	private API_mission_reportClear.result _reportResult;
	private API_mission_getList.missionInfo _mInfo;
	[SerializeField] UIScrollView _scrollView;
	[SerializeField] UIGrid _grid;
	[SerializeField] GameObject _noteText;
	[SerializeField] List<UIButton> _btList;
	[SerializeField] GameObject _dailyClearObject;
	[SerializeField] GameObject _normalClearObject;
	/// <summary>
	/// Rebuilt by setAchieveCell: claimable missions come first, then, on the daily and normal
	/// tabs, unfinished ones are appended after them.
	/// </summary>
	private List<API_mission_getList.missionInfo> clearList = new List<API_mission_getList.missionInfo>();
	/// <summary>
	/// Claimable mission counts per division, shown on the tab badges. They are set in
	/// setAchieveCell and decremented after a successful claim.
	/// </summary>
	int _dailyClearNum;
	int _normalClearNum;
	GameObject _selectCell;
	ACHIVE_TYPE _currentType;
	/// <summary>
	/// Called by base class on the frame when UIUpdate()
	/// functions are to be called.
	/// </summary>
	protected override void UIInit ()
	{
		_currentType = ACHIVE_TYPE.DAILY;
		_dailyClearObject.SetActive (false);
		_normalClearObject.SetActive (false);
		StartCoroutine (setup());
		Dictionary<string, string> paramTable = new Dictionary<string, string>();
		// The list request takes no parameters; its result drives the first grid build through
		// AppPageBaseAPICallback.
		AppPageBaseCallWebAPI(DRWwwManager.API.MISSION_GETLIST, paramTable);
	}

	protected override void AppPageBaseAPICallback (APICallHandler handle, DRWwwBase.Header header)
	{
		switch (handle.APICode)
		{
		case DRWwwManager.API.MISSION_GETLIST :
			_result = header.getResult<API_mission_getList.result>();
			setAchieveCell(_currentType);
			break;
		case DRWwwManager.API.MISSION_REPORTCLEAR :
			_reportResult = header.getResult<API_mission_reportClear.result>();
			break;
		}

	}
	protected override bool AppPageBaseAPIPopOnStartPage ()
	{
		switch (APILastCallhandler.APICode)
		{
		case DRWwwManager.API.MISSION_REPORTCLEAR :
			// A clearResult above zero counts as a successful claim. The mission is handed to the
			// result dialog through the STACK_MISSION_DATA stack entry.
			if (_reportResult.clearResult > 0) {
				SAStackManager.set ("STACK_MISSION_DATA", _mInfo);
				OwnerScreenManager.PageOpenOverFrame ("RES_ID_UIPageAchive_resultDialog");
				// Only the badge for the claimed mission's division drops by one. int.Parse needs
				// MISSION_DIV to hold a plain integer and throws otherwise.
				if(int.Parse(_mInfo.MISSION_DIV) == (int)ACHIVE_TYPE.DAILY)
				{_dailyClearNum--;
					SetIconNumber(_dailyClearObject, _dailyClearNum);
				}

				if(int.Parse(_mInfo.MISSION_DIV) == (int)ACHIVE_TYPE.NOMAL)
				{_normalClearNum--;
					SetIconNumber(_normalClearObject, _normalClearNum);
				}
				// The claimed row is removed and the grid flagged for repositioning, so the
				// remaining rows close the gap without a new list request.
				Destroy (_selectCell);
				_grid.repositionNow = true;
			} else {
				UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "エラー", "受け取れませんでした", true, Error);
			}
			break;
		}
		return false;
	}

	/// <summary>
	/// Requests the manual status for code 10005 and both cell prefabs, then yields every frame
	/// until all have loaded before calling SetInitComplete.
	/// </summary>
	private IEnumerator setup () {
		// マニュアル開示状況読み込みを開始
		UIPageOther_Manual.Status.GetLoadRequest("10005");
		SACB_GetObjectRequest("RES_ID_UIAchivementObj_Cell", typeof(GameObject));
		SACB_GetObjectRequest("RES_ID_UIAchivementClearObj_Cell", typeof(GameObject));

		while(!SACB_IsPrefabLoadEnd()) { yield return 0; }
		while(!UIPageOther_Manual.Status.IsLoadEnd("10005")) { yield return 0; }

		SetInitComplete();
		yield return 0;
	}
	protected override bool isPopPageOnStartPage ()
	{
		base.isPopPageOnStartPage ();
		// On the first visit, the manual for code 10005 is pushed onto the stack and opened over
		// this page, and true is returned; otherwise the method returns false.
		if (UIPageOther_Manual.Status.IsDisplayFirstManual("10005")) {
			SAStackManager.set ("UIPageOther_Manual::ManualCode", "10005");
			OwnerScreenManager.PageOpenOverFrame ("RES_ID_UIPageOther_Manual");
			return true;
		}
		return false;
	}

	/// <summary>
	/// Called by base class on the frame after UIInit()
	/// has been called.
	/// </summary>
	protected override void UIInitEnd ()
	{
		base.UIInitEnd ();
	}

	/// <summary>
	/// Called by base class on the frame when UIUpdate()
	/// functions are to be called.
	/// </summary>
	protected override void UIUpdate ()
	{
		base.UIUpdate ();
	}

	/// <summary>
	/// UIボタンクリックコールバック関数
	/// </summary>
	/// <param name="btn">Button.</param>
	protected override void UIButtonClicked (UIButton btn)
	{
		Dictionary<string, string> paramTable = new Dictionary<string, string>();
		switch (btn.name) {
		case "btn_back":
			SAUISystemManager.setScreenChange ("RES_ID_UISCREENMYPAGE");
			break;

		// Each tab sets _currentType and refetches the whole list, so the grid is rebuilt from
		// fresh data rather than from the cached _result.
		case "btn_daily":
			_currentType = ACHIVE_TYPE.DAILY;
			AppPageBaseCallWebAPI(DRWwwManager.API.MISSION_GETLIST, paramTable);
			break;
		case "btn_normal":
			_currentType = ACHIVE_TYPE.NOMAL;
			AppPageBaseCallWebAPI(DRWwwManager.API.MISSION_GETLIST, paramTable);
			break;
		case "btn_acceptance":
			_currentType = ACHIVE_TYPE.COMPLETE;
			AppPageBaseCallWebAPI(DRWwwManager.API.MISSION_GETLIST, paramTable);
			break;

		case "btTips":
			SAStackManager.set ("UIPageOther_Manual::ManualCode", "10005");
			OwnerScreenManager.PageOpen ("RES_ID_UIPageOther_Manual", true);
			break;
		}

		// This runs after the switch: any button whose name contains UIAchivementObj_Cell is
		// treated as a row's claim button. The UIAchivementObj_Cell component must sit on that
		// same GameObject.
		if (btn.name.Contains ("UIAchivementObj_Cell")) {
			UIAchivementObj_Cell ach = btn.GetComponent<UIAchivementObj_Cell> ();
			_selectCell = btn.gameObject;
			_mInfo = ach.MissionInfo ();
			Dictionary<string, string> paramTable2 = new Dictionary<string, string> ();
			paramTable2.Add ("mission_code", _mInfo.MISSION_CODE.ToString ());
			AppPageBaseCallWebAPI (DRWwwManager.API.MISSION_REPORTCLEAR, paramTable2);
		}


	}

	/// <summary>
	/// Rebuilds the grid for one tab from _result. Both badge counts are recomputed from every
	/// mission, whichever tab is shown.
	/// </summary>
	private void setAchieveCell(ACHIVE_TYPE type){
		_dailyClearNum = 0;
		_normalClearNum = 0;
		_currentType = type;
		clearList.Clear ();
		// Existing rows are destroyed first, so switching tabs or refetching doesn't stack new
		// rows onto old ones.
		foreach(Transform child in _grid.transform)
		{
			Destroy (child.gameObject);
		}
		// The claimed tab uses the completed-row prefab at height 120 and lists only missions
		// whose CLEAR_FLG is COMPLETE. Claimable missions are still counted for the badges.
		if (type == ACHIVE_TYPE.COMPLETE) {
			_grid.cellHeight = 120;
			foreach (API_mission_getList.missionInfo info in _result.missionInfoList) {
				if (info.CLEAR_FLG == (int)UIAchivementObj_Cell.CLEAR_TYPE.COMPLETE) {
					GameObject cell = SACustomBehaviour.CreateWork (SACB_GetLoadedPrefab<GameObject> ("RES_ID_UIAchivementClearObj_Cell"), _grid.transform);
					UIAchivementClearObj_Cell c = cell.GetComponent<UIAchivementClearObj_Cell> ();
					c.SetAchieveData (OwnerScreenManager, info);

				}
				if (info.CLEAR_FLG == (int)UIAchivementObj_Cell.CLEAR_TYPE.CLEAR) {
					
					clearList.Add (info);
					if (int.Parse ( info.MISSION_DIV) == (int)ACHIVE_TYPE.DAILY && info.CLEAR_FLG != (int)UIAchivementObj_Cell.CLEAR_TYPE.COMPLETE) {
						_dailyClearNum++;
					}
					if (int.Parse ( info.MISSION_DIV) == (int)ACHIVE_TYPE.NOMAL && info.CLEAR_FLG != (int)UIAchivementObj_Cell.CLEAR_TYPE.COMPLETE) {
						_normalClearNum++;
					}
				}
			}
		} else {
			// Example for the daily tab: A (daily, not cleared), B (daily, claimable) and C
			// (normal, claimable) give clearList B, C, A. Rows are created for B then A, and both
			// badges show 1.
			_grid.cellHeight = 165;
			List<API_mission_getList.missionInfo> noInfoList = new List<API_mission_getList.missionInfo> ();
			
			foreach (API_mission_getList.missionInfo info in _result.missionInfoList) {
				if(info.CLEAR_FLG == (int)UIAchivementObj_Cell.CLEAR_TYPE.NO_CLEAR)
				{
					noInfoList.Add(info);
				}
				if(info.CLEAR_FLG == (int)UIAchivementObj_Cell.CLEAR_TYPE.CLEAR)
				{
					
					clearList.Add(info);
					if (int.Parse ( info.MISSION_DIV) == (int)ACHIVE_TYPE.DAILY && info.CLEAR_FLG != (int)UIAchivementObj_Cell.CLEAR_TYPE.COMPLETE) {
						_dailyClearNum++;
					}
					if (int.Parse ( info.MISSION_DIV) == (int)ACHIVE_TYPE.NOMAL && info.CLEAR_FLG != (int)UIAchivementObj_Cell.CLEAR_TYPE.COMPLETE) {
						_normalClearNum++;
					}
				} 
			}
			clearList.AddRange (noInfoList);
			foreach (API_mission_getList.missionInfo info in clearList) {
				// Rows are filtered to the tab's division, keeping claimable missions above
				// unfinished ones.
				if (int.Parse ( info.MISSION_DIV) == (int)type&& info.CLEAR_FLG != (int)UIAchivementObj_Cell.CLEAR_TYPE.COMPLETE) {
					GameObject cell = SACustomBehaviour.CreateWork (SACB_GetLoadedPrefab<GameObject> ("RES_ID_UIAchivementObj_Cell"), _grid.transform);
					UIAchivementObj_Cell c = cell.GetComponent<UIAchivementObj_Cell> ();
					c.SetAchieveData (info);
				}
			}
		}
		SetIconNumber (_dailyClearObject, _dailyClearNum);
		SetIconNumber (_normalClearObject, _normalClearNum);
		// The note appears only when the server list is empty overall, not when the current tab
		// has no rows.
		if (_result.missionInfoList.Count == 0) {
			_noteText.SetActive (true);
		}
		_grid.repositionNow = true;
		_scrollView.ResetPosition ();
		updateButtonDelegate();
		setButtonActive ();
	}
	/// <summary>
	/// Re-enables every tab, then disables the current one to mark it as selected; _btList must be
	/// ordered daily, normal, claimed.
	/// </summary>
	void setButtonActive(){
		foreach (UIButton btn in _btList) {
			setButtonEnable (btn, true);
		}
		setButtonEnable(_btList[((int)_currentType-1)], false);
	}

	void setButtonEnable (UIButton btn, bool isEnable) {

		// A disabled tab is the selected one: it gets the current sprite, the taller 60 height and
		// the new-tab outline colour.
		if (!isEnable) {
			btn.isEnabled = false;

			btn.normalSprite = CURRENT_TAB_SPRITE_NAME;
			btn.GetComponent<UISprite> ().SetDimensions (TAB_BUTTON_W_BASE, TAB_BUTTON_H_CURRENT);
			btn.GetComponentInChildren<UILabelColorSetter> ().OutLineColor = COLOR_CODE_LIST.COLOR.ORANGE_NEW_TAB;

		} else {
			btn.isEnabled = true;
			btn.normalSprite = BASE_TAB_SPRITE_NAME;
			btn.GetComponent<UISprite> ().SetDimensions (TAB_BUTTON_W_BASE, TAB_BUTTON_H_BASE);
			btn.GetComponentInChildren<UILabelColorSetter> ().OutLineColor = COLOR_CODE_LIST.COLOR.ORANGE;
		}
	}
	/// <summary>
	/// Called by SAUIMain on the first false to true transition of
	/// the content show/hide state.
	/// </summary>
	protected override void UIShowContentTriggerd ()
	{
		base.UIShowContentTriggerd ();
		_grid.repositionNow = true;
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
	/// <summary>
	/// Shows the badge with the count, capped as 99+ above 99 (120 shows 99+), and hides it for
	/// zero or negative counts.
	/// </summary>
	private void SetIconNumber (GameObject gm, int number)
	{
		string num = string.Empty;
		if (number > 0) {
			gm.SetActive (true);
			if (number > 99) {
				num = "99+";
			} else {
				num = number.ToString ();
			}
			gm.GetComponentInChildren<UILabel> ().text = num.ToString ();
		} else {
			gm.SetActive (false);
		}
	}

}
