/*
 * Lets the player search guilds by name or ID, lists the hits and sends a join request for the row
 * they confirm. UIInit disables the my-page button, hooks input submit and loads the list-row
 * prefab before reporting init complete. Searches, join requests and guild detail fetches go out
 * through AppPageBaseCallWebAPI and come back in AppPageBaseAPICallback, keyed by API code.
 * AppPageBaseAPIPopOnStartPage then picks a dialog from the last call's stored result.
 * _selectObject links the chosen row through the request and detail steps, so OpenYesNoDialog must
 * set it before either call is made.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ギルド検索ページ
/// </summary>
public class UIPageGuild_Search : UIPageGuildBase
{
	#region SerializeField
	/// <summary> マイページボタン </summary>
	[SerializeField]
	private UIButton _myPageButton;
	/// <summary> 検索ワード入力 </summary>
	[SerializeField]
	private UIInput _input;
	/// <summary> ギルド一覧 </summary>
	[SerializeField]
	private UIGrid _grid;
	/// <summary>
	/// Shown only when the latest search returned zero guilds, and hidden at start.
	/// </summary>
	[SerializeField]
	private GameObject _noteText;
	#endregion SerializeField

	/// <summary>検索ワード (ギルド名かギルドID)</summary>
	private string _searchWord = string.Empty;

	private API_guild_search.result _result = new API_guild_search.result();

	private UIGuildListObject _selectObject;
	/// <summary>
	/// Holds the rows made by the last search; each GUILD_SEARCH result destroys them and builds a
	/// new list, so results never pile up.
	/// </summary>
	private List<GameObject> _currentObject = new List<GameObject>();

	/// <summary>
	/// Kept after the GUILD_REQUEST callback so that AppPageBaseAPIPopOnStartPage can choose its
	/// dialog from the same result.
	/// </summary>
	private API_guild_request.result requestResult = new API_guild_request.result();

	protected override void UIInit()
	{
		//マイページボタンはこのページでは使えない
		_myPageButton.isEnabled = false;
		_noteText.SetActive(false);
		// Pressing enter in the input only stores the word through OnSubmit; the search itself
		// runs from btn_enter.
		EventDelegate.Add(_input.onSubmit, OnSubmit);

		StartCoroutine(setup());
	}

	private IEnumerator setup()
	{
		//Prefab読み込み
		SACB_GetObjectRequest("RES_ID_UIGUILDLISTOBJECT", typeof(GameObject));

		// Polls once a frame until the prefab is loaded, because the search callback builds rows
		// from it, so init completes only once it is available.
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
				// The previous rows are destroyed first, then the list is replaced with a new one
				// rather than cleared.
				foreach (GameObject _object in _currentObject)
				{
					Destroy(_object);
				}
				_currentObject = new List<GameObject>();

				_result = header.getResult<API_guild_search.result>();
				foreach (API_guild_search.guildDetail _data in _result.GUILD_INFO)
				{
					GameObject _object = WeldaNex.SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIGUILDLISTOBJECT"), _grid.transform);
					UIGuildListObject _cellObject = _object.GetComponent<UIGuildListObject>();
					_cellObject.SetGuildData(_data);

					//申請済みのギルドは専用ボタンにしておく
					if (_data.REQUEST_STATUS > 0)
					{
						// A REQUEST_STATUS above zero means a request is already pending. Such
						// rows get the 申請中 label with false as the last argument, and others get
						// 加入申請 with true; both open the same confirm dialog.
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

				// A GUILD_INFO Count of 0 shows the no-result note, and any hit hides it.
				_noteText.SetActive(_result.GUILD_INFO.Count == 0);

				//並び替え
				_grid.repositionNow = true;
				break;

			case DRWwwManager.API.GUILD_REQUEST:
				requestResult = header.getResult<API_guild_request.result>();
				//自動承認のギルドならそのまま加入
				if (requestResult.ERR_CODE == 0 && requestResult.join > 0 && requestResult.JOIN_SETTING > 0)
				{
					//加入したギルドの専用チャットへ切り替え
					ChatManager.Instance.ChannelChange(ChatManager.CHANNEL_TYPE.GUILD, _selectObject.GuildId.ToString());
					Dictionary<string, string> _params = new Dictionary<string, string>();
					_params.Add("guild_id", _selectObject.GuildId.ToString());
					AppPageBaseCallWebAPI(DRWwwManager.API.GUILD_DETAIL, _params);
				}
				break;

			case DRWwwManager.API.GUILD_DETAIL:
				//ギルド詳細取得を取得してからギルドページに移行
				API_guild_detail.result _detail = header.getResult<API_guild_detail.result>();
				// The fetched detail goes to setDetailResult, and the GUILD_DETAIL dialog below
				// names the guild page resource.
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
		switch (APILastCallhandler.APICode)
		{
			case DRWwwManager.API.GUILD_REQUEST:
				// Example cases: ERR_CODE -1 gives the guild error dialog. ERR_CODE 0, join 1 and
				// JOIN_SETTING 0 mark the row 申請中 and show the sent notice. Join 1 with
				// JOIN_SETTING 1 falls through to false, leaving the dialog to the GUILD_DETAIL
				// step. Join 0 shows the failure dialog.
				if (requestResult.ERR_CODE < 0)
				{
					UIPageGuildBase.GuildUpdateError(OwnerScreenManager, requestResult.ERR_CODE);
				}
				else if (requestResult.join > 0)
				{
					if (requestResult.JOIN_SETTING == 0)
					{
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
				return UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "お知らせ", "ギルドに加入しました", false, null, "RES_ID_UIPAGEGUILD");
		}

		return false;
	}

	/// <summary>
	/// 加入申請はい/いいえダイアログ呼び出し
	/// </summary>
	private void OpenYesNoDialog(UIGuildListObject glo)
	{
		_selectObject = glo;
		UIPageCommon_YesNoDialog.OpenDialog(OwnerScreenManager, "確認", "ギルド加入申請をしますか？", string.Empty, Confirmationg);
	}

	/// <summary>
	/// ギルド加入申請確認処理
	/// </summary>
	private void Confirmationg(bool dialogResult)
	{
		// Declining sends nothing, and _selectObject keeps the row until another one is chosen.
		if (dialogResult == true)
		{
			Dictionary<string, string> _params = new Dictionary<string, string>();
			_params.Add("guild_id", _selectObject.GuildId.ToString());	// guild_id：ギルドID
			AppPageBaseCallWebAPI(DRWwwManager.API.GUILD_REQUEST, _params);
		}
	}

	/// <summary>
	/// 検索
	/// </summary>
	private void search()
	{
		// A whitespace-only word such as "  " is rejected with a dialog, while a non-blank word is
		// sent untrimmed.
		if (_searchWord.Trim() == string.Empty)
		{
			UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "入力エラー", "ギルド名かギルドIDを入力して下さい");
			return;
		}
		Dictionary<string, string> _params = new Dictionary<string, string>();
		_params.Add("search_word", _searchWord);
		AppPageBaseCallWebAPI(DRWwwManager.API.GUILD_SEARCH, _params);
	}

	/// <summary>
	/// ボタンが押された時の処理
	/// </summary>
	protected override void UIButtonClicked(UIButton btn)
	{
		switch (btn.name)
		{
			case "btn_enter":	//検索
				// Reads the input directly, so a typed word is searched even if submit never
				// fired.
				_searchWord = _input.value;
				search();
				break;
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
			case "btn_back":
				WeldaNex.SAUISystemManager.setScreenChange("RES_ID_UISCREENMYPAGE");
				break;
			case "btTips":
				WeldaNex.SAStackManager.set("UIPageOther_Manual::ManualCode", "10006");
				OwnerScreenManager.PageOpen("RES_ID_UIPageOther_Manual", true);
				break;
		}
	}

	/// <summary>
	/// 検索ワードを取得
	/// </summary>
	public void OnSubmit()
	{
		// Reads UIInput.current, the input that fired submit, rather than _input.
		_searchWord = UIInput.current.value;
	}
}
