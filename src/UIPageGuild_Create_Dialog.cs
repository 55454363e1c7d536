/*
 * Collects a new guild's name, description, atmosphere and join-approval choice, and sends them to
 * the guild-create API with the current user as master. The two popup lists are filled from the
 * base's _ambienceType and _approvalType arrays, and each chosen entry is sent as its array index.
 * The name and description arrive through the submit handlers and are only checked when the create
 * button is pressed. After a successful create, chat switches to the new guild's channel and the
 * guild detail is requested. The pop-on-start hook then shows either an error dialog or a notice
 * dialog.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ギルドページ
/// </summary>
public class UIPageGuild_Create_Dialog : UIPageGuildBase
{
	#region 定数

	/// <summary>
	/// 記入情報制限
	/// </summary>
	private const int Detail_StringLimit = 60;

	#endregion

	#region SerializeField

	/// <summary> リストの値 (雰囲気) </summary>
	[SerializeField]
	private UIPopupList _ambienceList;

	/// <summary> リストの値 (雰囲気) </summary>
	[SerializeField]
	private UILabel _ambienceLabel;

	/// <summary> リストの値 (入団の承認) </summary>
	[SerializeField]
	private UIPopupList _approvalList;

	/// <summary> リストの値 (入団の承認) </summary>
	[SerializeField]
	private UILabel _approvalLabel;

	/// <summary> マイページボタン </summary>
	[SerializeField]
	private UIButton _myPageButton;

	#endregion SerializeField

	#region メンバ変数

	/// <summary>ギルド名</summary>
	private string _guildName = string.Empty;

	/// <summary>ギルド説明</summary>
	private string _guildDescription = string.Empty;

	/// <summary>
	/// Holds the last create response. The API callback sets it and the pop-on-start hook reads it
	/// later, so both work from the same result.
	/// </summary>
	private API_guild_create.result _result = new API_guild_create.result();

	#endregion メンバ変数

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void UIInit()
	{
		//マイページボタンはこのページでは使えない
		_myPageButton.isEnabled = false;

		//リスト設定
		for (int i = 0; i < _ambienceType.Length; i++)
		{
			// Items are added in array order, so each item's position matches its index in
			// _ambienceType. The create button relies on this to turn the picked text back into a
			// number.
			_ambienceList.items.Add(_ambienceType[i]);
		}

		//リスト設定
		for (int i = 0; i < _approvalType.Length; i++)
		{
			_approvalList.items.Add(_approvalType[i]);
		}

		SetInitComplete();
	}

	/// <summary>
	/// 初期化処理開始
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

		// Copied on every update, so the labels always show what each popup currently holds.
		_ambienceLabel.text = _ambienceList.value;
		_approvalLabel.text = _approvalList.value;
	}

	/// <summary>
	/// ボタンが押された時の処理
	/// </summary>
	/// <param name="btn"></param>
	protected override void UIButtonClicked(UIButton btn)
	{
		switch (btn.name)
		{
			case "btn_create":	//作成する
				int _ambienceElementNumber = 0;
				// Finds the index of the picked text. The last match wins, and if nothing matches,
				// 0 is sent. For example, a value equal to _ambienceType[2] gives 2.
				for (int i = 0; i < _ambienceType.Length; i++)
				{
					if (_ambienceList.value == _ambienceType[i])
					{
						_ambienceElementNumber = i;
					}
				}

				int _approvalElementNumber = 0;
				for (int i = 0; i < _approvalType.Length; i++)
				{
					if (_approvalList.value == _approvalType[i])
					{
						_approvalElementNumber = i;
					}
				}

				//自分をギルドマスターにしてAPI発行
				Dictionary<string, string> _params = new Dictionary<string, string>();
				// The checks run in this order and stop at the first failure: empty name, NG word
				// in the name, whitespace-only name, then NG word in the description. A name made
				// only of spaces passes the first check and is caught by the Trim test. Each
				// failure shows an OK dialog and sends nothing.
				if (_guildName == string.Empty)
				{
					UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "入力エラー", "ギルド名を入力して下さい");
					return;
				}
				else if (StringManager.Instance.containsNGWord(_guildName))
				{
					UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "入力エラー", "入力された名前は使用できません");
					return;
				}
				else if (_guildName.Trim() == string.Empty)
				{
					UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "入力エラー", "スペース以外の文字を入力して下さい");
					return;
				}
				else if (StringManager.Instance.containsNGWord(_guildDescription))
				{
					UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "入力エラー", "説明に不正な文字が含まれています");
					return;
				}

				// All values are sent as strings, and the two settings go as the indices found
				// above.
				_params.Add("guild_name", _guildName);	// guild_name：ギルド名（１～１０文字）
				_params.Add("join_setting", _approvalElementNumber.ToString());	// join_setting：加入承認設定（0:開放、1:許可制）
				_params.Add("guild_type", _ambienceElementNumber.ToString());	// guild_type：ギルドの種別	0:メンバー交流 1:トークルーム好き 2:ゲーム大好き 3:仕事の話 4:自分語り 5:妄想会 6:上げられるものなし 7:下げられるものなし
				_params.Add("guild_detail", _guildDescription);	// guild_detail：ギルドの説明
				AppPageBaseCallWebAPI(DRWwwManager.API.GUILD_CREATE, _params);
				break;
			case "btn_back":	//ギルドフォームの閉じる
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
			case "btTips":
				WeldaNex.SAStackManager.set("UIPageOther_Manual::ManualCode", "10006");
				OwnerScreenManager.PageOpen("RES_ID_UIPageOther_Manual", true);
				break;
		}
	}

	/// <summary>
	/// APIコール返ってきた時の処理
	/// </summary>
	/// <param name="handle"></param>
	protected override void AppPageBaseAPICallback(APICallHandler handle, DRWwwBase.Header header)
	{
		switch (handle.APICode)
		{
			case DRWwwManager.API.GUILD_CREATE:
				_result = header.getResult<API_guild_create.result>();

				//ギルド作成が成功したら専用チャンネルに切り替える
				Dictionary<string, string> _params = new Dictionary<string, string>();
				// Only ERR_CODE 0 moves on to the channel change and the detail request. Any other
				// code is left to AppPageBaseAPIPopOnStartPage.
				if (_result.ERR_CODE == 0)
				{
					ChatManager.Instance.ChannelChange(ChatManager.CHANNEL_TYPE.GUILD , _result.GUILD_ID.ToString());

					//成功したら完了画面を挟んで直接ギルドの詳細を見に行く
					_params.Add("guild_id", _result.GUILD_ID.ToString());
					AppPageBaseCallWebAPI(DRWwwManager.API.GUILD_DETAIL, _params);
				}
				break;
			case DRWwwManager.API.GUILD_DETAIL:
				//ギルド詳細取得を取得してからギルドページに移行
				API_guild_detail.result _detail = header.getResult<API_guild_detail.result>();
				// The detail is handed to the base before the GUILD_DETAIL branch of the
				// pop-on-start hook opens the notice dialog.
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
			case DRWwwManager.API.GUILD_CREATE:
				// Reads the _result stored by the callback. A negative code is reported through
				// GuildUpdateError. A non-negative code with GUILD_ID 0 opens a failed-create
				// dialog and returns its result. Every other case falls through to false.
				if (_result.ERR_CODE < 0)
				{
					UIPageGuildBase.GuildUpdateError(OwnerScreenManager, _result.ERR_CODE);
				}
				else if (_result.GUILD_ID == 0)
				{
					return UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "エラー", "ギルド作成に失敗しました");
				}
				break;
			case DRWwwManager.API.GUILD_DETAIL:
				// Reached once the detail request has returned. The last argument passes the guild
				// page resource ID.
				return UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "お知らせ", "ギルドに設立しました", false, null, "RES_ID_UIPAGEGUILD");
		}

		return false;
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

	/// <summary>
	/// ギルド名を取得
	/// </summary>
	public void OnSubmitGuildName()
	{
		// Stores the submitted text as it is; nothing is validated until the create button is
		// pressed.
		_guildName = UIInput.current.value;
	}

	/// <summary>
	/// ギルドの説明を取得
	/// </summary>
	public void OnSubmitGuildDescription()
	{
		_guildDescription = UIInput.current.value;
	}
}
