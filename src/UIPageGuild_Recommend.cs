/*
 * Shows a list of recommended guilds and lets the player send a join request to one of them. On
 * init, a coroutine waits for the list-cell prefab and the manual status to load, and a guild
 * search with recommend=1 is sent. The search callback rebuilds one cell per returned guild under
 * the grid. A cell button stores that cell and asks for confirmation, and confirming sends a join
 * request. An immediate join switches chat to the guild and fetches its detail, and after each API
 * call AppPageBaseAPIPopOnStartPage picks the follow-up dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPageGuild_Recommend : UIPageGuildBase
{
	#region SerializeField
	/// <summary> マイページボタン </summary>
	[SerializeField]
	private UIButton _myPageButton;

	[SerializeField]
	private UIScrollView _scrollView;
	/// <summary> ギルド一覧 </summary>
	[SerializeField]
	private UIGrid _grid;
	[SerializeField]
	private GameObject _noteText;
	#endregion SerializeField

	/// <summary>
	/// Replaced by every GUILD_SEARCH callback.
	/// </summary>
	private API_guild_search.result _result = new API_guild_search.result();

	/// <summary>
	/// Cell whose button was pressed last; the request and detail steps read its GuildId, so it
	/// must be set before GUILD_REQUEST is sent.
	/// </summary>
	private UIGuildListObject _selectObject;
	/// <summary>
	/// Cells built by the latest search, kept so a refresh can destroy them before rebuilding.
	/// </summary>
	private List<GameObject> _currentObject = new List<GameObject>();

	/// <summary>
	/// Kept after the callback because AppPageBaseAPIPopOnStartPage reads it again to choose the
	/// dialog.
	/// </summary>
	private API_guild_request.result requestResult = new API_guild_request.result();

	protected override void UIInit()
	{
		//マイページボタンはこのページでは使えない
		_myPageButton.isEnabled = false;

		// Both the coroutine's end and the search callback call SetInitComplete.
		StartCoroutine(setup());

		Dictionary<string, string> _params = new Dictionary<string, string>();
		_params.Add("recommend", "1");
		AppPageBaseCallWebAPI(DRWwwManager.API.GUILD_SEARCH, _params);
	}

	private IEnumerator setup()
	{
		//Prefab読み込み
		SACB_GetObjectRequest("RES_ID_UIGUILDLISTOBJECT", typeof(GameObject));
		// Same manual code as the first-display check and the tips button.
		UIPageOther_Manual.Status.GetLoadRequest("10006");

		//マニュアルポップアップを自動で開くためだけの判定
		while (false == UIPageOther_Manual.Status.IsLoadEnd("10006"))
		{
			yield return 0;
		}

		while (SACB_IsPrefabLoadEnd() == false)
		{
			yield return 0;
		}
		SetInitComplete();

		yield return 0;
	}

	protected override void AppPageBaseAPICallback(APICallHandler handle, DRWwwBase.Header header)
	{
		switch (handle.APICode)
		{
			case DRWwwManager.API.GUILD_SEARCH:
				// Without this a refresh through btn_update would stack new cells on the old ones.
				if (_currentObject.Count > 0)
				{
					foreach (GameObject _object in _currentObject)
					{
						Destroy(_object);
					}

					_currentObject = new List<GameObject>();
				}
				_result = header.getResult<API_guild_search.result>();
				foreach (API_guild_search.guildDetail _data in _result.GUILD_INFO)
				{
					GameObject _object = WeldaNex.SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIGUILDLISTOBJECT"), _grid.transform);
					UIGuildListObject _cellObject = _object.GetComponent<UIGuildListObject>();
					_cellObject.SetGuildData(_data);

					//リクエストの結果、申請済みのギルドは専用ボタンにしておく
					if (_data.REQUEST_STATUS > 0)
					{
						// A guild with a pending request gets a disabled pending button; others
						// get an enabled join button.
						_cellObject.SetButtonData(OpenYesNoDialog, "申請中", COLOR_CODE_LIST.COLOR.BLUE, false);
					}
					else
					{
						_cellObject.SetButtonData(OpenYesNoDialog, "加入申請", COLOR_CODE_LIST.COLOR.BLUE, true);
					}

					//親PageObjectのセット
					_cellObject.Manager = OwnerScreenManager;

					_currentObject.Add(_object);
				}

				// An empty result only switches the note text on.
				if (_result.GUILD_INFO.Count == 0)
				{
					_noteText.SetActive(true);
				}

				//並び替え
				_grid.repositionNow = true;

				//スクロールバー位置直し
				_scrollView.ResetPosition();

				SetInitComplete();
				break;

			// Joins immediately only when ERR_CODE is 0 and both join and JOIN_SETTING are above
			// 0; every other outcome is left to AppPageBaseAPIPopOnStartPage.
			case DRWwwManager.API.GUILD_REQUEST:
				requestResult = header.getResult<API_guild_request.result>();
				//リクエストを送ったらギルドの加入確認
				if (requestResult.ERR_CODE == 0 && requestResult.join > 0 && requestResult.JOIN_SETTING > 0)
				{
					//加入したギルドの専用チャットへ切り替え
					ChatManager.Instance.ChannelChange(ChatManager.CHANNEL_TYPE.GUILD, _selectObject.GuildId.ToString());
					Dictionary<string, string> _params = new Dictionary<string, string>();
					//完了画面を挟んでギルド詳細を見に行く
					_params.Add("guild_id", _selectObject.GuildId.ToString());
					AppPageBaseCallWebAPI(DRWwwManager.API.GUILD_DETAIL, _params);
				}
				break;
			case DRWwwManager.API.GUILD_DETAIL:
				//ギルド詳細取得を取得してからギルドページに移行
				API_guild_detail.result _detail = header.getResult<API_guild_detail.result>();
				setDetailResult(_detail);
				break;
		}
	}

	/// <summary>
	/// API Startオーバーライド
	/// </summary>
	/// <returns>自ScreenOpenならtrue</returns>
	protected override bool AppPageBaseAPIPopOnStartPage()
	{
		// Runs after the last API call ends; true means this page opened another screen or dialog.
		switch (APILastCallhandler.APICode)
		{
			//発行成功後にマニュアルを開く処理
			case DRWwwManager.API.GUILD_SEARCH:
				if (UIPageOther_Manual.Status.IsDisplayFirstManual("10006"))
				{
					WeldaNex.SAStackManager.set("UIPageOther_Manual::ManualCode", "10006");
					((WeldaNex.SAUIOverFrameManager)OwnerScreenManager).PageOpenOverFrame("RES_ID_UIPageOther_Manual");
					return true;
				}
				break;

			case DRWwwManager.API.GUILD_REQUEST:
				// Example: ERR_CODE 0, join 1, JOIN_SETTING 0 marks the cell pending and shows the
				// notice. JOIN_SETTING 1 returns false here because the detail call follows. join
				// 0 shows the failure dialog.
				if (requestResult.ERR_CODE < 0)
				{
					UIPageGuildBase.GuildUpdateError(OwnerScreenManager, requestResult.ERR_CODE);
				}
				else if (requestResult.join > 0)
				{
					if (requestResult.JOIN_SETTING == 0)
					{
						//ダイアログを挟んでボタンを直す
						_selectObject.SetButtonData(OpenYesNoDialog, "申請中", COLOR_CODE_LIST.COLOR.BLUE, false);
						return UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "お知らせ", "加入申請を行いました");
					}
				}
				else
				{
					return UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "エラー", "加入申請に失敗しました");
				}
				break;

			case DRWwwManager.API.GUILD_DETAIL:
				// The dialog carries the guild page resource, so closing it moves to the guild
				// page.
				return UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "お知らせ", "ギルドに加入しました", false, null, "RES_ID_UIPAGEGUILD");
		}

		return false;
	}

	/// <summary>
	/// 加入申請はい/いいえダイアログ呼び出し
	/// </summary>
	/// <param name="glo"></param>
	private void OpenYesNoDialog(UIGuildListObject glo)
	{
		//押下されたGuildListObjectを保存しておく
		_selectObject = glo;
		// Confirmationg receives the yes/no answer.
		UIPageCommon_YesNoDialog.OpenDialog(OwnerScreenManager, "確認", "ギルド加入申請をしますか？", string.Empty, Confirmationg);
	}

	/// <summary>
	/// ギルド加入申請確認処理
	/// </summary>
	/// <param name="dialogResult"></param>
	private void Confirmationg(bool dialogResult)
	{
		// On no, nothing is sent and _selectObject keeps the last pressed cell.
		if (dialogResult == true)
		{
			//申請を行うAPI呼び出し
			Dictionary<string, string> _params = new Dictionary<string, string>();
			_params.Add("guild_id", _selectObject.GuildId.ToString());	// guild_id：ギルドID
			AppPageBaseCallWebAPI(DRWwwManager.API.GUILD_REQUEST, _params);
		}
	}

	/// <summary>
	/// 初期化開始
	/// </summary>
	protected override void UIInitEnd()
	{
		base.UIInitEnd();
	}

	/// <summary>
	/// 通常時更新
	/// </summary>
	protected override void UIUpdate()
	{
		base.UIUpdate();
	}

	/// <summary>
	/// ボタンが押された時の処理
	/// </summary>
	/// <param name="btn"></param>
	protected override void UIButtonClicked(UIButton btn)
	{
		// Matches on GameObject names, so renaming a button in the scene silently disables its
		// case.
		switch (btn.name)
		{
			case "btn_searchPage":	//ギルト検索
				OwnerScreenManager.PageOpen("RES_ID_UIPageGuild_Search");
				break;
			case "btn_recommendPage":	//オススメ
				OwnerScreenManager.PageOpen("RES_ID_UIPageGuild_Recommend");
				break;
			case "btn_createPage":	//ギルド作成
				OwnerScreenManager.PageOpen("RES_ID_UIPageGuild_Create_Dialog");
				break;
			case "btn_myRequestPage":	//申請一覧
				OwnerScreenManager.PageOpen("RES_ID_UIPageGuild_MyRequest");
				break;
			// Repeats the init search; the callback clears the old cells.
			case "btn_update":
				Dictionary<string, string> _params = new Dictionary<string, string>();
				_params.Add("recommend", "1");
				AppPageBaseCallWebAPI(DRWwwManager.API.GUILD_SEARCH, _params);
				break;
			case "btn_back":
				WeldaNex.SAUISystemManager.setScreenChange("RES_ID_UISCREENMYPAGE");
				break;
			case "btTips":
				// The code is stored before the page opens so the manual page can read it.
				WeldaNex.SAStackManager.set("UIPageOther_Manual::ManualCode", "10006");
				OwnerScreenManager.PageOpen("RES_ID_UIPageOther_Manual", true);
				break;
		}
	}

	/// <summary>
	/// 表示状態時
	/// </summary>
	protected override void UIShowContentTriggerd()
	{
		base.UIShowContentTriggerd();
	}

	/// <summary>
	/// タッチ可能時開始
	/// </summary>
	protected override bool UITouchEnableTriggerd()
	{
		// The base result is dropped; this page always reports true.
		base.UITouchEnableTriggerd();

		return true;
	}

	/// <summary>
	/// タッチ不可時開始
	/// </summary>
	protected override void UITouchDisableTriggerd()
	{
		base.UITouchDisableTriggerd();
	}

	/// <summary>
	/// 非表示状態時
	/// </summary>
	protected override void UIHideContentTriggerd()
	{
		base.UIHideContentTriggerd();
	}

	/// <summary>
	/// 削除時
	/// </summary>
	public override void UIDeleteTriggerd()
	{
		base.UIDeleteTriggerd();
	}
}
