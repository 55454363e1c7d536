/*
 * Lists pending friend requests, using FRIEND_SEARCH with the REQUEST relation, and lets the user
 * cancel one. It follows the same flow as the friend list page. UIInit starts the asset load and
 * the search request together, and the callback builds one row per entry. A yes/no dialog lambda
 * then sends FRIEND_UPDATESTATUS with status DEFAULT, and AppPageBaseAPIPopOnStartPage shows the
 * error or removes the row. _listCount tracks the remaining rows so the empty note appears when
 * the last one goes; no limit is displayed here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WeldaNex;

public class UIPageFriend_Confirm : UIPageFriendBase
{
	/// <summary>
	/// Set from the search result count and decremented on each successful cancel; reaching 0 shows
	/// the note.
	/// </summary>
	int _listCount;
	API_friends_UpdateStatus.result _updateStatusResult;


	//===============================================
	//  （デフォルトのページで使用しているものは省いています
	//===============================================

	//===============================================
	// 生成, 破棄 Init, Dest
	//===============================================
	#region Init, Dest

	//-----------------------------
	// 画面初期化
	//-----------------------------
	protected override void UIInit()
	{
		_selectTabButton.isEnabled = false;
		StartCoroutine(setup());

		Dictionary<string, string> param = new Dictionary<string, string>();
		// REQUEST is sent as "1".
		param.Add("friends_div", ((int)FRIEND_TYPE.REQUEST).ToString());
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
				// Every row gets the same fixed GameObject name.
				obj.name = "UIUserListObject";
				UIUserListObject userListObj = obj.GetComponent<UIUserListObject>();
				userListObj.SetUserData(friendInfo);
				userListObj.SetButtonData1(OpenYesNoDialog, "削除", COLOR_CODE_LIST.COLOR.PINK);
				userListObj.Manager = OwnerScreenManager;
			}

			// Example: 3 entries set this to 3, and three successful cancels bring it to 0 and
			// show the note.
			_listCount = _result.friendList.Count;

			if (_listCount == 0) {
				_noteText.SetActive(true);
			}
			// The grid is flagged for repositioning instead of being repositioned at once as on
			// the friend list page.
			_grid.repositionNow = true;

			break;

		case DRWwwManager.API.FRIEND_UPDATESTATUS:

			// Only stored here; the outcome is handled in AppPageBaseAPIPopOnStartPage.
			_updateStatusResult = header.getResult<API_friends_UpdateStatus.result>();

			break;
		}

	}

	//-----------------------------
	// 処理完了通知
	//-----------------------------
	protected override bool AppPageBaseAPIPopOnStartPage()
	{
		switch (APILastCallhandler.APICode) {
		case DRWwwManager.API.FRIEND_UPDATESTATUS:
			// Negative error codes go to the shared error dialog; otherwise the row chosen in the
			// dialog is destroyed.
			if (_updateStatusResult.ERR_CODE < 0) {
				UIPageFriendBase.FrindUpdateError(OwnerScreenManager, _updateStatusResult.ERR_CODE);
			} else {
				Destroy(_selectObject.gameObject);
				_listCount--;
				_grid.repositionNow = true;
				if (_listCount == 0){
					_noteText.SetActive(true);
				}
			}
			break;
		}
		
		return false;
	}

	//-----------------------------
	// アセット読み込み
	//-----------------------------
	IEnumerator setup()
	{
		SACB_GetObjectRequest("RES_ID_UIUSERLISTOBJECT", typeof(GameObject));

		// Polled once per frame until the row prefab has loaded; only then is init marked
		// complete.
		while (!SACB_IsPrefabLoadEnd()) {
			yield return 0;
		}

		SetInitComplete();

		yield return 0;
	}

	/// <summary>
	/// Marks init complete and ignores both resID and obj.
	/// </summary>
	protected void loadCallback(string resID, System.Object obj)
	{
		SetInitComplete();
	}

	void OpenYesNoDialog (UIUserListObject ulo)
	{
		_selectObject = ulo;
		// The lambda reads _selectObject when the user answers, not when the dialog opens.
		UIPageCommon_YesNoDialog.OpenDialog(OwnerScreenManager, "確認",
			"フレンド申請を取り消しますか？",
			String.Empty,
			(bool dialogResult) => {
			if (dialogResult) {
				Dictionary<string, string> param = new Dictionary<string, string>();
				// Resetting the relation to DEFAULT for the target user cancels the request.
				param.Add("status", ((int)FRIEND_TYPE.DEFAULT).ToString());
				param.Add("target_user_id", _selectObject.Id.ToString());
				AppPageBaseCallWebAPI(DRWwwManager.API.FRIEND_UPDATESTATUS, param);
			}
		});
	}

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
	#region UI操作系

	//-----------------------------
	// ステートごとのアップデート
	//-----------------------------
	protected override void UIUpdate()
	{
		base.UIUpdate();
	}

	protected override void UIButtonClicked(UIButton btn)
	{
		// Same tab dispatch as the friend list page, keyed by button name.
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
			SAStackManager.set("UIPageOther_Manual::ManualCode", (object)"10007");
			OwnerScreenManager.PageOpen("RES_ID_" + typeof(UIPageOther_Manual).Name, true);
			break;
		}

	}
	#endregion // UI操作系

	//===============================================
	// コンテンツ使用してない時の操作系
	//===============================================
	#region Enable/Disable Control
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

	#endregion // 操作の有効 / 無効 切り替え
	//===============================================
	// Delete時の操作系
	//===============================================
	#region Delete Control
	//-----------------------------
	// デリート時呼び出し
	//-----------------------------
	public override void UIDeleteTriggerd()
	{
		base.UIDeleteTriggerd();
	}

	#endregion // デリート時の操作

}
