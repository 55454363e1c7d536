/*
 * Lists the guilds the user has asked to join and lets each request be withdrawn. Init starts a
 * coroutine that loads the guild-row prefab and marks init complete once loading ends; at the same
 * time it requests the list. The list callback clears old rows and builds one row per guild from
 * that prefab. A row's button stores the row and opens a yes/no dialog, and a yes sends the
 * withdraw request. The pop-on-start hook then removes the stored row or reports failure. A note
 * object is shown when the list is empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPageGuild_MyRequest : UIPageAppBase
{
	#region SerializeField
	/// <summary> マイページボタン </summary>
	[SerializeField]
	private UIButton _myPageButton;
	/// <summary> ギルド一覧 </summary>
	[SerializeField]
	private UIGrid _grid;
	[SerializeField]
	private GameObject _noteText;
	#endregion SerializeField

	/// <summary>
	/// Holds the last list response. The rows built from it are tracked in _currentObject.
	/// </summary>
	private API_guild_MyRequest.result _result = new API_guild_MyRequest.result();

	/// <summary>
	/// The row whose button was pressed last. OpenYesNoDialog sets it, and Confirmationg and the
	/// pop-on-start hook use it to know which request and row are meant.
	/// </summary>
	private UIGuildListObject _selectObject;
	private List<GameObject> _currentObject = new List<GameObject>();

	private API_guild_reject.result _rejectResult = new API_guild_reject.result();

	protected override void UIInit()
	{
		//マイページボタンはこのページでは使えない
		_myPageButton.isEnabled = false;

		StartCoroutine(setup());

		//一覧取得
		Dictionary<string, string> _params = new Dictionary<string, string>();
		AppPageBaseCallWebAPI(DRWwwManager.API.GUILD_MYREQUEST, _params);
	}

	private IEnumerator setup()
	{
		//Prefab読み込み
		SACB_GetObjectRequest("RES_ID_UIGUILDLISTOBJECT", typeof(GameObject));

		// Checks once per frame until the prefab load ends; only then is init marked complete.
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
			case DRWwwManager.API.GUILD_MYREQUEST:
				// Old rows are destroyed first, so a repeated list call does not leave duplicate
				// rows.
				if (_currentObject.Count > 0)
				{
					foreach (GameObject _object in _currentObject)
					{
						Destroy(_object);
					}
					_currentObject = new List<GameObject>();
				}
				_result = header.getResult<API_guild_MyRequest.result>();
				foreach (API_guild_MyRequest.guildDetail _data in _result.GUILD_INFO)
				{
					// Each row is built from the prefab that setup loaded.
					GameObject _object = WeldaNex.SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIGUILDLISTOBJECT"), _grid.transform);
					UIGuildListObject _cellObject = _object.GetComponent<UIGuildListObject>();
					_cellObject.SetGuildData(_data);
					// Pressing the row's button calls OpenYesNoDialog with this row.
					_cellObject.SetButtonData(OpenYesNoDialog, "申請取消", COLOR_CODE_LIST.COLOR.PINK, true);

					//親PageObjectのセット
					_cellObject.Manager = OwnerScreenManager;

					_currentObject.Add(_object);
				}
				if (_result.GUILD_INFO.Count == 0)
				{
					_noteText.SetActive(true);
				}
				//並び替え
				_grid.repositionNow = true;
				break;

			case DRWwwManager.API.GUILD_REJECT:
				_rejectResult = header.getResult<API_guild_reject.result>();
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
			case DRWwwManager.API.GUILD_REJECT:
				// A reject_result above 0 means the withdraw failed: the row stays and an error
				// dialog opens. Otherwise the stored row is dropped from tracking and destroyed,
				// and the grid is reordered. The note appears if no rows remain, and then a notice
				// dialog opens.
				if (_rejectResult.reject_result > 0)
				{
					return UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "エラー", "取消しに失敗しました");
				}
				//OKダイアログを挟んで一覧に残っていたら、一覧から消す
				_currentObject.Remove(_selectObject.gameObject);
				Destroy(_selectObject.gameObject);
				_grid.repositionNow = true;
				if (_currentObject.Count <= 0)
				{
					_noteText.SetActive(true);
				}
				return UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "お知らせ", "申請を取消しました");
		}

		return false;
	}

	/// <summary>
	/// 申請取消はい/いいえダイアログ呼び出し
	/// </summary>
	/// <param name="glo"></param>
	private void OpenYesNoDialog(UIGuildListObject glo)
	{
		//押下されたGuildListObjectを保存しておく
		_selectObject = glo;
		UIPageCommon_YesNoDialog.OpenDialog(OwnerScreenManager, "確認", "申請を取り消しますか？", string.Empty, Confirmationg);
	}

	/// <summary>
	/// 申請取消確認処理
	/// </summary>
	/// <param name="dialogResult"></param>
	private void Confirmationg(bool dialogResult)
	{
		if (dialogResult == true)
		{
			//申請を取り消すAPI呼び出し
			Dictionary<string, string> _params = new Dictionary<string, string>();
			_params.Add("guild_id", _selectObject.GuildId.ToString());	// guild_id：ギルドID
			// The withdraw request names the stored row's guild and the current user.
			_params.Add("target_uid", UserInfoManager.Instance.GetUserId().ToString());
			AppPageBaseCallWebAPI(DRWwwManager.API.GUILD_REJECT, _params);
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
		switch (btn.name)
		{
			case "btn_back":
				//マイページへ戻る
				WeldaNex.SAUISystemManager.setScreenChange("RES_ID_UISCREENMYPAGE");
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
			case "btn_update":
				Dictionary<string, string> _params = new Dictionary<string, string>();
				_params.Add("recommend", "1");
				// Sends a guild search with recommend set to 1, using callWebAPI2 with
				// APICallbackFunc instead of AppPageBaseCallWebAPI.
				DRWwwManager.Instance.callWebAPI2(DRWwwManager.API.GUILD_SEARCH, APICallbackFunc, _params);
				break;
			case "btTips":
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
