/*
 * Lists pending requests to join the guild and lets the player approve or reject each one. UIInit
 * starts a prefab-loading coroutine and requests the request list at the same time. The list
 * callback builds one row per request, each with permit and reject buttons. Choosing either button
 * remembers the row in _selectObject and opens a yes/no dialog; on yes, the matching API is called
 * with the guild, target user and registration IDs. When each response pops, the row is removed
 * and a notice is shown. An approval first refetches the guild details, and its notice appears
 * when that detail response arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WeldaNex;

/// <summary>
/// ギルドへの加入申請一覧 (承認・拒否)
/// </summary>
public class UIPageGuild_Request : UIPageGuildBase
{
	[SerializeField]private UIGrid _grid;
	[SerializeField]private GameObject _noteText;

	private API_guild_RequestList.result _result = new API_guild_RequestList.result();
	private API_guild_permit.result _permitResult = new API_guild_permit.result();
	private API_guild_reject.result _rejectResult = new API_guild_reject.result();
	private UIUserListObject _selectObject;
	/// <summary>
	/// Number of rows still shown; it drives the empty-list note.
	/// </summary>
	private int _listCount;

	protected override void UIInit ()
	{
		getDetailResult ();
		_title.text = _detailResult.GUILD_NAME;
		_noteText.SetActive(false);

		StartCoroutine(setup());

		Dictionary<string, string> ary = new Dictionary<string, string> ();
		ary.Add("guild_id", _detailResult.GUILD_ID.ToString());
		AppPageBaseCallWebAPI(DRWwwManager.API.GUILD_REQUESTLIST, ary);
	}

	private IEnumerator setup()
	{
		SACB_GetObjectRequest("RES_ID_UIUSERLISTOBJECT", typeof(GameObject));
		while (!SACB_IsPrefabLoadEnd())
		{
			yield return 0;
		}
		SetInitComplete();

		yield return 0;
	}

	protected override void AppPageBaseAPICallback (APICallHandler handle, DRWwwBase.Header header)
	{
		switch(handle.APICode)
		{
			case DRWwwManager.API.GUILD_REQUESTLIST:
				_result = header.getResult<API_guild_RequestList.result>();
				foreach (API_guild_RequestList.userDetail user in _result.REQUEST_INFO)
				{
					GameObject obj = CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIUSERLISTOBJECT"), _grid.transform);
					UIUserListObject userListObj = obj.GetComponent<UIUserListObject>();
					userListObj.SetUserData(user);
					userListObj.SetButtonData1(permit, "承認", COLOR_CODE_LIST.COLOR.BLUE);
					userListObj.SetButtonData2(reject, "拒否", COLOR_CODE_LIST.COLOR.PINK);
					userListObj.Manager = OwnerScreenManager;
				}
				_listCount = _result.REQUEST_INFO.Count;
				// The note text appears only when the server returned no requests.
				_noteText.SetActive(_listCount == 0);
				_grid.repositionNow = true;
				break;
			case DRWwwManager.API.GUILD_PERMIT:
				_permitResult = header.getResult<API_guild_permit.result>();
				break;
			case DRWwwManager.API.GUILD_REJECT:
				_rejectResult = header.getResult<API_guild_reject.result>();
				break;
			case DRWwwManager.API.GUILD_DETAIL:
				setDetailResult(header.getResult<API_guild_detail.result>());
				break;
		}
	}

	protected override bool AppPageBaseAPIPopOnStartPage()
	{
		switch ( APILastCallhandler.APICode )
		{
			case DRWwwManager.API.GUILD_PERMIT:
				// A negative ERR_CODE goes to the shared guild error handler. A positive
				// permit_result shows a failure dialog. Only otherwise is the row removed.
				if (_permitResult.ERR_CODE < 0)
				{
					GuildUpdateError(OwnerScreenManager, _permitResult.ERR_CODE);
				}
				else if (_permitResult.permit_result > 0)
				{
					return UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "エラー", "承認に失敗しました");
				}
				else
				{
					removeSelectObject();
					//メンバーが増えたのでギルドの詳細を取り直す
					Dictionary<string, string> ary = new Dictionary<string, string>();
					ary.Add("guild_id", _detailResult.GUILD_ID.ToString());
					// The approval notice is shown from the GUILD_DETAIL case once this call's
					// response pops.
					AppPageBaseCallWebAPI(DRWwwManager.API.GUILD_DETAIL, ary);
				}
				break;
			case DRWwwManager.API.GUILD_REJECT:
				// A positive reject_result means failure, and the row stays.
				if (_rejectResult.reject_result > 0)
				{
					return UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "エラー", "拒否に失敗しました");
				}
				removeSelectObject();
				return UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "お知らせ", "申請を拒否しました");
			case DRWwwManager.API.GUILD_DETAIL:
				return UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "お知らせ", "加入を承認しました");
		}
		return false;
	}

	private void removeSelectObject()
	{
		// Needs _selectObject to have been set by permit or reject. Removing the last row turns
		// the note text back on.
		Destroy(_selectObject.gameObject);
		_listCount--;
		_grid.repositionNow = true;
		if (_listCount == 0)
		{
			_noteText.SetActive(true);
		}
	}

	private void permit(UIUserListObject ulo)
	{
		// The row is stored before the dialog opens, so requestParam reads this row when yes is
		// chosen.
		_selectObject = ulo;
		UIPageCommon_YesNoDialog.OpenDialog(OwnerScreenManager, "確認", ulo.Name + "さんの加入を承認しますか？", string.Empty, (bool dialogResult) => {
			if (dialogResult)
			{
				AppPageBaseCallWebAPI(DRWwwManager.API.GUILD_PERMIT, requestParam());
			}
		});
	}

	private void reject(UIUserListObject ulo)
	{
		_selectObject = ulo;
		UIPageCommon_YesNoDialog.OpenDialog(OwnerScreenManager, "確認", ulo.Name + "さんの加入申請を拒否しますか？", string.Empty, (bool dialogResult) => {
			if (dialogResult)
			{
				AppPageBaseCallWebAPI(DRWwwManager.API.GUILD_REJECT, requestParam());
			}
		});
	}

	private Dictionary<string, string> requestParam()
	{
		Dictionary<string, string> ary = new Dictionary<string, string>();
		ary.Add("guild_id", _detailResult.GUILD_ID.ToString());
		// Both IDs come from the row most recently chosen in permit or reject.
		ary.Add("target_uid", _selectObject.Id.ToString());
		ary.Add("reg_id", _selectObject.RegId.ToString());
		return ary;
	}

	protected override void UIButtonClicked (UIButton btn)
	{
		switch ( btn.name)
		{
			case "btn_InformationPage":
				OwnerScreenManager.PageOpen("RES_ID_UIPageGuild");
				break;
			case "btn_RequestPage":
				OwnerScreenManager.PageOpen("RES_ID_UIPageGuild_Request");
				break;
			case "btn_back":
				SAUISystemManager.setScreenChange( "RES_ID_UISCREENMYPAGE" );
				break;
			case "btTips":
				// The manual code is passed through the stack before the manual page opens.
				SAStackManager.set("UIPageOther_Manual::ManualCode", "10006");
				OwnerScreenManager.PageOpen("RES_ID_UIPageOther_Manual",true);
				break;
		}
	}
}
