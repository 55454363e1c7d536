/*
 * Shows the accepted-friend list and lets the user remove a friend. UIInit starts asset loading in
 * setup and, in the same frame, sends FRIEND_SEARCH for the FRIEND relation. The callback builds
 * one row per returned friend under _grid and shows the count against the server limit. Removal
 * runs from a row button to OpenYesNoDialog, which records the row in _selectObject, then to
 * Confirmationg, which sends FRIEND_UPDATESTATUS. That callback only stores the result, and
 * AppPageBaseAPIPopOnStartPage then shows an error dialog or destroys the row and lowers the
 * count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WeldaNex;

public class UIPageFriend : UIPageFriendBase
{
	//inspector
	[SerializeField] private UILabel memberNumber;

	//解放状況によって人数上限が変わるため数も管理
	int _friendNum;

	/// <summary>
	/// Written by the status-update callback and read in AppPageBaseAPIPopOnStartPage, so it holds
	/// only the latest update result.
	/// </summary>
	API_friends_UpdateStatus.result _updateStatusResult;


	//===============================================
	//  （デフォルトのページで使用しているものは省いています
	//===============================================

	//===============================================
	// 生成, 破棄 Init, Dest
	//===============================================

	//-----------------------------
	// 画面初期化
	//-----------------------------
	protected override void UIInit()
	{
		// The tab button assigned to this page is disabled while the page is shown.
		_selectTabButton.isEnabled = false;
		StartCoroutine(setup());

		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("friends_div", ((int)FRIEND_TYPE.FRIEND).ToString());
		// friends_div is the enum's integer value, so FRIEND is sent as "3".
		AppPageBaseCallWebAPI(DRWwwManager.API.FRIEND_SEARCH, param);

	}

	//-----------------------------
	// AppPageBase
	//-----------------------------
	protected override void AppPageBaseAPICallback(APICallHandler handle, DRWwwBase.Header header)
	{

		switch (handle.APICode) {

		case DRWwwManager.API.FRIEND_SEARCH:

			_result = header.getResult<API_friends_search.result>();
			foreach (API_friends_search.friendInfo friendInfo in _result.friendList) {

				GameObject obj = CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIUSERLISTOBJECT"), _grid.transform);
				UIUserListObject userListObj = obj.GetComponent<UIUserListObject>();
				userListObj.SetUserData(friendInfo);
				userListObj.SetButtonData1(OpenYesNoDialog, "削除", COLOR_CODE_LIST.COLOR.PINK);
				userListObj.Manager = OwnerScreenManager;
			}

			// With an empty list no rows are created and the note text is shown instead.
			if (_result.friendList.Count == 0) {
				_noteText.SetActive(true);
			}

			// _friendNum starts from the server's FRIEND_COUNT and is then decremented locally on
			// each successful removal, so the header updates without another search.
			_friendNum = _result.FRIEND_COUNT;
			// Example: FRIEND_COUNT 12 and LIMIT_COUNT 30 display "フレンド数  12/30".
			memberNumber.text = "フレンド数  " + _friendNum + "/" + _result.LIMIT_COUNT;

			_grid.Reposition();

			break;

		case DRWwwManager.API.FRIEND_UPDATESTATUS:

			_updateStatusResult = header.getResult<API_friends_UpdateStatus.result>();

			break;
		}

	}

	//-----------------------------
	// 初回マニュアル表示
	//-----------------------------
	protected override bool isPopPageOnStartPage()
	{
		// The base result is discarded, so the return value depends only on whether manual "10007"
		// should be shown first.
		base.isPopPageOnStartPage();

		if (UIPageOther_Manual.Status.IsDisplayFirstManual("10007")) {
			// フレンド説明
			SAStackManager.set("UIPageOther_Manual::ManualCode", (object)"10007");
			((SAUIOverFrameManager)OwnerScreenManager).PageOpenOverFrame("RES_ID_" + typeof(UIPageOther_Manual).Name);
			// true is returned only when the manual overlay was opened here.
			return true;
		}
		return false;
	}

	//-----------------------------
	// 処理完了通知
	//-----------------------------
	protected override bool AppPageBaseAPIPopOnStartPage()
	{
		switch (APILastCallhandler.APICode) {
		case DRWwwManager.API.FRIEND_UPDATESTATUS:
			// A negative ERR_CODE is passed to FrindUpdateError for a dialog; zero or positive
			// counts as success.
			if (_updateStatusResult.ERR_CODE < 0) {
				UIPageFriendBase.FrindUpdateError(OwnerScreenManager, _updateStatusResult.ERR_CODE);
			} else {
				// Example: 12/30 becomes 11/30, with the limit still taken from the last search
				// result.
				_friendNum--;
				memberNumber.text = "フレンド数  " + _friendNum + "/" + _result.LIMIT_COUNT;
				// The destroyed row is whichever _selectObject the most recent OpenYesNoDialog
				// call set.
				Destroy(_selectObject.gameObject);
				_grid.repositionNow = true;
				if (_friendNum == 0) {
					_noteText.SetActive(true);
				}
			}
			break;
		}

		// Returns false for every API code.
		return false;
	}

	//-----------------------------
	// アセット読み込み
	//-----------------------------
	IEnumerator setup()
	{
		// Both the row prefab and manual "10007" are requested before waiting. Each load is then
		// polled once per frame, and SetInitComplete runs only after both have finished.
		SACB_GetObjectRequest("RES_ID_UIUSERLISTOBJECT", typeof(GameObject));
		UIPageOther_Manual.Status.GetLoadRequest("10007");

		while (!SACB_IsPrefabLoadEnd()) {
			yield return 0;
		}
		while (!UIPageOther_Manual.Status.IsLoadEnd("10007")) {
			yield return 0;
		}

		SetInitComplete();

		yield return 0;
	}

	//-----------------------------
	//	確認画面
	//-----------------------------
	void OpenYesNoDialog(UIUserListObject ulo)
	{
		// The row is stored so both the request's target_user_id and the later row removal use it.
		_selectObject = ulo;
		UIPageCommon_YesNoDialog.OpenDialog(OwnerScreenManager,
			"確認",
			"フレンドを削除しますか？",
			String.Empty,
			Confirmationg);
	}
	
	void Confirmationg(bool dialogResult)
	{
		if (dialogResult) {
			Dictionary<string, string> param = new Dictionary<string, string>();
			// Setting status to DEFAULT (0) for the target user is how the removal is requested.
			param.Add("status", ((int)FRIEND_TYPE.DEFAULT).ToString());
			param.Add("target_user_id", _selectObject.Id.ToString());
			AppPageBaseCallWebAPI(DRWwwManager.API.FRIEND_UPDATESTATUS, param);
		}
	}


	#region Init, Dest

	//-----------------------------
	// 画面初期化終了後の初アップデート
	//-----------------------------
	protected override void UIInitEnd()
	{
		base.UIInitEnd();
	}

	#endregion // 生成, 破棄 Init, Dest

	//===============================================
	// コンテンツ使用中操作系
	//===============================================

	//-----------------------------
	// ステートごとのアップデート
	//-----------------------------
	protected override void UIUpdate()
	{
		base.UIUpdate();
	}

	/// <summary>ボタンが押されたとき</summary>
	protected override void UIButtonClicked(UIButton btn)
	{
		// Dispatch uses the clicked button's GameObject name; names that match no case do nothing.
		switch (btn.name) {
			//●各UI
		case "btn_friend":
			OwnerScreenManager.PageOpen("RES_ID_UIPAGEFRIEND");
			break;
		case "btn_wait":
			OwnerScreenManager.PageOpen("RES_ID_UIPAGEFRIEND_REQUEST");
			break;
		case "btn_app":
			OwnerScreenManager.PageOpen("RES_ID_UIPAGEFRIEND_CONFIRM");
			break;
		case "btn_search":
			OwnerScreenManager.PageOpen("RES_ID_UIPAGEFRIEND_SEARCH");
			break;
		case "btn_back":
			SAUISystemManager.setScreenChange("RES_ID_UISCREENMYPAGE");
			break;
		case "btTips":
			// Uses the same manual code as the first-run display, passed through SAStackManager
			// before the page opens.
			SAStackManager.set("UIPageOther_Manual::ManualCode", (object)"10007");
			OwnerScreenManager.PageOpen("RES_ID_" + typeof(UIPageOther_Manual).Name, true);
			break;
		}
	}

	//===============================================
	// コンテンツ使用してない時の操作系
	//===============================================

	//-----------------------------
	// 使用開始時呼び出し
	//-----------------------------
	protected override void UIShowContentTriggerd()
	{
		base.UIShowContentTriggerd();
	}

	//-----------------------------
	// 使用終了時呼び出し
	//-----------------------------
	protected override void UIHideContentTriggerd()
	{
		base.UIHideContentTriggerd();
	}

	//-----------------------------
	// 操作可能時
	//-----------------------------
	protected override bool UITouchEnableTriggerd()
	{
		base.UITouchEnableTriggerd();
		// Reports touch as enabled whatever the base call does.
		return true;
	}

	//-----------------------------
	// 操作不能時
	//-----------------------------
	protected override void UITouchDisableTriggerd()
	{
		base.UITouchDisableTriggerd();
	}

	//===============================================
	// Delete時の操作系
	//===============================================

	//-----------------------------
	// デリート時呼び出し
	//-----------------------------
	public override void UIDeleteTriggerd()
	{
		base.UIDeleteTriggerd();
	}
}
