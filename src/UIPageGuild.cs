/*
 * Guild detail page. It fills its labels from the guild detail held by the parent screen and
 * builds one member row per member from a loaded prefab. It also drives three actions: quit, expel
 * and master change. Each action follows the same path: a confirm dialog, then a web API call,
 * then on success a GUILD_DETAIL refetch that is pushed to the parent screen.
 * AppPageBaseAPIPopOnStartPage then shows the outcome. _selectObject carries the row a button was
 * pressed on across the dialog and API callbacks. _currentAPI records which action led to the
 * refetch, so the right success dialog is chosen.
 */
using UnityEngine;
using System.Collections.Generic;
using WeldaNex;

public class UIPageGuild : UIPageGuildBase
{
	[SerializeField]private UILabel _guildName;
	[SerializeField]private UILabel _masterNameLabel;
	[SerializeField]private UILabel _approvalLabel;
	[SerializeField]private UILabel _atmosphereLabel;
	[SerializeField]private UILabel _idLabel;
	[SerializeField]private UILabel _commentLabel;
	[SerializeField]private UIGrid _grid;
	[SerializeField]private UILabel _menberNumLabel;
	[SerializeField]private GameObject guildMasterObject ;

	private List<UIUserListObject> _menberList = new List<UIUserListObject>();
	private API_guild_quit.result _quitResult = new API_guild_quit.result ();
	private API_guild_forceQuit.result _forceQuitResult = new API_guild_forceQuit.result ();
	private API_guild_ChangeGuildMaster.result _masterChangeResult = new API_guild_ChangeGuildMaster.result ();
	private UIUserListObject _selectObject;
	/// <summary>
	/// Sets whether the action buttons on other members' rows are shown. The btn_menber button
	/// toggles it, a master change resets it, and loadCallback applies it to new rows.
	/// </summary>
	private bool menberBtnActiveFlg = false;
	[SerializeField]private UIButton bt_subscription; 
	[SerializeField]private UIGrid headerBtnGrid;
	[SerializeField] private UIButton _btMasterSelect;
	/// <summary>
	/// Set from the member list in loadCallback and lowered by one on each expel. A value of 1
	/// turns a quit into a dissolution.
	/// </summary>
	private int _menberNum = 0;

	private int _guildMasterId;
	private bool _dissolution = false;
	/// <summary>
	/// Set only in the action branches and never for GUILD_DETAIL itself, so it still names the
	/// action when the refetch result is handled.
	/// </summary>
	private DRWwwManager.API _currentAPI;

	protected override void UIInit ()
	{
		// Must come first, because every label below reads _detailResult.
		getDetailResult ();

		_title.text = _detailResult.GUILD_NAME;
		_guildName.text = _detailResult.GUILD_NAME;		
		_atmosphereLabel.text = _ambienceType[ _detailResult.GUILD_TYPE ];
		_approvalLabel.text = _approvalType[ _detailResult.JOIN_SETTING ];
		_commentLabel.text = _detailResult.COMMENT;
		_idLabel.text = _detailResult.GUILD_ID.ToString();
		// The master name is taken from the member with IS_GUILD_MASTER above 0. If several match,
		// the last one wins; if none match, the label is left unchanged.
		foreach(API_guild_detail.member menber in _detailResult.MEMBER_INFO)
		{
			if(menber.IS_GUILD_MASTER > 0)
			{
				_masterNameLabel.text = menber.USER_NAME;
			}
		}
		_guildMasterId = _detailResult.GUILD_MASTER_ID;
		// Only the current master sees the master-only object. For anyone else, the subscription
		// button is destroyed. _btMasterSelect is disabled in both cases.
		if( _guildMasterId == UserInfoManager.Instance.GetUserId() )
		{
			guildMasterObject.SetActive( true );
			_btMasterSelect.isEnabled = false;
		}
		else
		{
			guildMasterObject.SetActive( false );
			_btMasterSelect.isEnabled = false;
			Destroy( bt_subscription.gameObject );
		}

		// The row prefab loads asynchronously. Rows are built in loadCallback, which also calls
		// SetInitComplete, so init completes only after the load.
		SAResourceManager.GetObject("RES_ID_UIUSERLISTOBJECT",typeof(GameObject) , loadCallback );
	}

	protected override void AppPageBaseAPICallback (APICallHandler handle, DRWwwBase.Header header)
	{
		Dictionary<string, string> ary = new Dictionary<string, string> ();
		switch(handle.APICode)
		{
			// A quit counts as successful only when both ERR_CODE and QUIT_RESULT are 0. The chat
			// moves to the world channel and detail is refetched with guild_id "0". On failure
			// nothing is sent, and the error is reported in AppPageBaseAPIPopOnStartPage.
			case DRWwwManager.API.GUILD_QUIT:
				_currentAPI = handle.APICode;
				_quitResult = header.getResult<API_guild_quit.result>();
				if(_quitResult.ERR_CODE == 0 && _quitResult.QUIT_RESULT == 0 )
				{
						ChatManager.Instance.ChannelType = ChatManager.CHANNEL_TYPE.WORLD;
					ary.Add("targetUserId", UserInfoManager.Instance.GetUserId().ToString());
					ary.Add("guild_id", 0.ToString() );
					AppPageBaseCallWebAPI( DRWwwManager.API.GUILD_DETAIL, ary);
				}
			break;
			case DRWwwManager.API.GUILD_FORCEQUIT:
				_currentAPI = handle.APICode;
				_forceQuitResult = header.getResult<API_guild_forceQuit.result>();
				if(_forceQuitResult.ERR_CODE == 0 && _forceQuitResult.QUIT_RESULT == 0 )
				{
					ary.Add("targetUserId", UserInfoManager.Instance.GetUserId().ToString());
					AppPageBaseCallWebAPI( DRWwwManager.API.GUILD_DETAIL, ary);
				}
			break;
			case DRWwwManager.API.GUILD_CHANGE_MASTER:
				_currentAPI = handle.APICode;
				_masterChangeResult = header.getResult<API_guild_ChangeGuildMaster.result>();
				// Master change success needs ERR_CODE 0 and CHANGE_RES above 0. Only then is the
				// detail refetched.
				if(_masterChangeResult.ERR_CODE == 0 )
				{
					if(_masterChangeResult.CHANGE_RES > 0)
					{
						ary.Add("targetUserId", UserInfoManager.Instance.GetUserId().ToString());
						AppPageBaseCallWebAPI( DRWwwManager.API.GUILD_DETAIL, ary);
					}
				}
			break;
			case DRWwwManager.API.GUILD_DETAIL:
				API_guild_detail.result result = header.getResult<API_guild_detail.result>();
				// The fresh detail goes to the parent UIScreenGuild. The success dialog is opened
				// afterwards in AppPageBaseAPIPopOnStartPage.
				setDetailResult( result );
				break;
		}
	}

	protected override bool AppPageBaseAPIPopOnStartPage()
	{
		// Handles the last API call. For an action that failed, a negative ERR_CODE goes to
		// GuildUpdateError, and a nonzero result shows a failure dialog. For GUILD_DETAIL, the
		// success dialog is chosen by _currentAPI.
		switch ( APILastCallhandler.APICode )
		{
			case DRWwwManager.API.GUILD_QUIT:
				string dissoString;
				if (_quitResult.ERR_CODE < 0)
				{
					GuildUpdateError(OwnerScreenManager, _quitResult.ERR_CODE);
				} else if (_quitResult.QUIT_RESULT > 0) {
					if( _dissolution )
					{
						dissoString = "解散に失敗しました";
					}
					else
					{
						dissoString = "脱退に失敗しました";
					}
					// The dissolution flag is cleared only on this failure path.
					_dissolution = false;
					UIPageCommon_OkDialog.OpenDialog (OwnerScreenManager, "エラー", dissoString, false, null);
				}
			break;
			case DRWwwManager.API.GUILD_FORCEQUIT:
				if(_forceQuitResult.ERR_CODE < 0)
				{
					GuildUpdateError (OwnerScreenManager, _forceQuitResult.ERR_CODE);
				} else if (_forceQuitResult.QUIT_RESULT > 0)
				{
					return UIPageCommon_OkDialog.OpenDialog (OwnerScreenManager, "エラー", "除名に失敗しました", false, null);
				}
			break;
			case DRWwwManager.API.GUILD_CHANGE_MASTER:
				if(_masterChangeResult.ERR_CODE < 0)
				{
						GuildUpdateError (OwnerScreenManager, _masterChangeResult.ERR_CODE);
				} else if( _masterChangeResult.CHANGE_RES == 0 )
				{
					return UIPageCommon_OkDialog.OpenDialog (OwnerScreenManager, "エラー", "ギルドマスター変更に失敗しました", false, null);
				}
			break;
			case DRWwwManager.API.GUILD_DETAIL:
				switch ( _currentAPI )
				{
					case DRWwwManager.API.GUILD_QUIT:
						// The guild chat channel is set to "0" and its messages are cleared before
						// switching back to world. Closing the notice opens the recommend page
						// resource.
						ChatManager.Instance.ChannelChange (ChatManager.CHANNEL_TYPE.GUILD, "0");
						ChatManager.Instance.ResetMessageList (ChatManager.CHANNEL_TYPE.GUILD);
						ChatManager.Instance.ChannelType = ChatManager.CHANNEL_TYPE.WORLD;
						string quitString;
						if(_dissolution)
						{
							quitString = "ギルドを解散しました";
						}
						else
						{
							quitString = "ギルドを脱退しました";
						}
						UIPageCommon_OkDialog.OpenDialog (OwnerScreenManager, "お知らせ", quitString, false, null, "RES_ID_UIPageGuild_Recommend");
						break;
					case DRWwwManager.API.GUILD_FORCEQUIT:
						// Closing the notice runs forceQuitCallBack, which removes the expelled
						// row.
						UIPageCommon_OkDialog.OpenDialog (OwnerScreenManager, "お知らせ", "除名しました", false, forceQuitCallBack);
						break;
					case DRWwwManager.API.GUILD_CHANGE_MASTER:
						UIPageCommon_OkDialog.OpenDialog (OwnerScreenManager, "お知らせ", "ギルドマスターを変更しました", false, masterChangeCallBack);
						break;
				}
			break;
		}
		return false;
	}

	/// <summary>
	/// Builds one row per member under the grid. The user's own row gets a single quit button.
	/// Every other row gets role-change and expel buttons, whose visibility follows
	/// menberBtnActiveFlg. Afterwards the member count label is set, for example 5 members of 20
	/// gives "5/20", and the grid is repositioned.
	/// </summary>
	private void loadCallback(string resID, System.Object obj)
	{
		foreach(API_guild_detail.member menber in _detailResult.MEMBER_INFO)
		{	
			GameObject listWork = SACustomBehaviour.CreateWork(obj as GameObject, this._grid.transform) as GameObject;
			UIUserListObject userListObject;
			userListObject = listWork.GetComponent<UIUserListObject>();
			userListObject.SetUserData(menber);
			if( menber.USER_ID == UserInfoManager.Instance.GetUserId() )
			{
				userListObject.SetButtonData1( guildQuit , "脱退" , COLOR_CODE_LIST.COLOR.PINK );
			}
			else
			{
				userListObject.SetButtonData1( guildAppointment , "役職変更" , COLOR_CODE_LIST.COLOR.ORANGE );
				userListObject.SetButtonData2( guildForceQuit , "除名する" , COLOR_CODE_LIST.COLOR.PINK );
				userListObject.SetButtonActive(menberBtnActiveFlg );
				userListObject.Manager = OwnerScreenManager;
			}
			userListObject.Manager = OwnerScreenManager;
			_menberList.Add ( userListObject );
		}
		_menberNum = _detailResult.MEMBER_INFO.Count;
		_menberNumLabel.text = _menberNum.ToString() + "/" + _detailResult.MAX_MEMBER_CNT;
		_grid.Reposition();
		SetInitComplete ();
	}

	private void forceQuitCallBack()
	{
		// Uses the row chosen in guildForceQuit. For example, "5/20" becomes "4/20", then the row
		// is destroyed, dropped from the list, and the grid is marked to reposition.
		_menberNum --;
		_menberNumLabel.text = _menberNum.ToString() + "/" + _detailResult.MAX_MEMBER_CNT;
		Destroy(_selectObject.gameObject);
		_menberList.Remove( _selectObject );
		_grid.repositionNow =  true;
	}

	private void guildQuit( UIUserListObject ulo )
	{
		_selectObject = ulo;
		Dictionary<string, string> ary = new Dictionary<string, string>();
		ary.Add("target_uid", _selectObject.Id.ToString());
		// The sole-member check comes before the master check, so a master who is the only member
		// can disband. A master with other members is told to hand over the role first.
		if (_menberNum == 1)
		{
			_dissolution = true;
			UIPageCommon_YesNoDialog.OpenDialog (OwnerScreenManager, "確認", "ギルドを解散しますか？", string.Empty, guildQuitApi);
		} else if (_guildMasterId == UserInfoManager.Instance.GetUserId())
		{
			UIPageCommon_OkDialog.OpenDialog (OwnerScreenManager, "エラー", "ギルドマスターを変更して下さい", false, null);	
		} else {
			UIPageCommon_YesNoDialog.OpenDialog (OwnerScreenManager, "確認", "ギルドを脱退しますか？", string.Empty, guildQuitApi);
		}
	}

	private void guildQuitApi(bool dialogResult)
	{
		if (dialogResult) {
			Dictionary<string, string> ary = new Dictionary<string, string> ();
			// Sent with no parameters, and only when the user confirmed.
			AppPageBaseCallWebAPI (DRWwwManager.API.GUILD_QUIT, ary);
		}
	}

	private void guildAppointment( UIUserListObject ulo )
	{
		_selectObject = ulo;
		UIPageCommon_YesNoDialog.OpenDialog (OwnerScreenManager, "確認", "このギルドメンバーをギルドマスターに変更しますか?\n\nギルドマスターを変更すると、あなたはギルドマスターではなくなります。\n一度ギルドマスターでなくなると、再度任命されない限りギルドマスターになれません。", string.Empty, guildAppointmentApi);
	}

	private void guildAppointmentApi(bool dialogResult)
	{
		if( dialogResult )
		{
			Dictionary<string, string> ary = new Dictionary<string, string>();		
			ary.Add("target_uid", _selectObject.Id.ToString());
			// The target is the row chosen in guildAppointment, sent together with this guild's
			// id.
			ary.Add("guild_id", _detailResult.GUILD_ID.ToString());
			AppPageBaseCallWebAPI( DRWwwManager.API.GUILD_CHANGE_MASTER, ary );
		}
	}

	/// <summary>
	/// Runs after the master-change notice closes. It hides all other members' buttons and moves
	/// the master tag to the chosen row. It updates the stored master id and name, then removes the
	/// master-only controls, because the current user is no longer master.
	/// </summary>
	private void masterChangeCallBack()
	{
		menberBtnActiveFlg = false;
		foreach(UIUserListObject user in _menberList)
		{
			user._guildMasterTag.SetActive(false);
			// The user's own row is skipped, so it keeps its quit button.
			if(user.Id != UserInfoManager.Instance.GetUserId() )
			{
				user.SetButtonActive(menberBtnActiveFlg );
			}
		}
		_guildMasterId = _selectObject.Id;
		_selectObject._guildMasterTag.SetActive(true);
		_masterNameLabel.text = _selectObject.Name;
		Destroy(bt_subscription.gameObject);
		headerBtnGrid.repositionNow = true;
		guildMasterObject.SetActive(false);
	}

	private void guildForceQuit( UIUserListObject ulo )
	{
		_selectObject = ulo;
		UIPageCommon_YesNoDialog.OpenDialog (OwnerScreenManager, "確認", "ギルドを除名しますか？", string.Empty, guildForceQuitApi);
	}

	private void guildForceQuitApi(bool dialogResult)
	{
		if (dialogResult) {
			Dictionary<string, string> ary = new Dictionary<string, string> ();		
			// The target is the row chosen in guildForceQuit.
			ary.Add ("target_uid", _selectObject.Id.ToString ());
			AppDebug.Log(_selectObject.Id.ToString());
			AppPageBaseCallWebAPI (DRWwwManager.API.GUILD_FORCEQUIT, ary);
		}
	}

	protected override void UIInitEnd ()
	{
		base.UIInitEnd ();
		// Repositions the header buttons after UIInit may have destroyed the subscription button.
		headerBtnGrid.repositionNow = true;
	}
	
	protected override void UIUpdate ()
	{
		base.UIUpdate ();
	}
	
	protected override void UIButtonClicked (UIButton btn)
	{
		// Buttons are routed by their GameObject name.
		switch ( btn.name)
		{
			case "btn_home":
				OwnerScreenManager.PageOpen( "RES_ID_UIPAGEGUILD" );
				break;
			case "btn_member":
				OwnerScreenManager.PageOpen( "RES_ID_UIPAGEGUILD_MEMBER" );
				break;
			case "btn_back":
				SAUISystemManager.setScreenChange( "RES_ID_UISCREENMYPAGE" );
				break;
			case "btn_change":
				(OwnerScreenManager as SAUIOverFrameManager).PageOpenOverFrame( "RES_ID_UIPAGEGUILD_CHANGESTATUS_DIALOG" );
				break;
			case "btn_request":
				OwnerScreenManager.PageOpen( "RES_ID_UIPAGEGUILD_REQUEST" );
				break;
			case "btn_searchPage":
				OwnerScreenManager.PageOpen("RES_ID_UIPageGuild_Search");
				break;
			case "btn_menber":
				// Flips visibility of the action buttons on every row except the user's own.
				menberBtnActiveFlg = menberBtnActiveFlg ? false: true;
				foreach(UIUserListObject user in _menberList)
				{
					if(user.Id != UserInfoManager.Instance.GetUserId() )
					{
						user.SetButtonActive(menberBtnActiveFlg );
					}
				}
				break;
			case "btn_InformationPage":
				OwnerScreenManager.PageOpen("RES_ID_UIPageGuild");
				break;
			case "btn_RequestPage":
				OwnerScreenManager.PageOpen("RES_ID_UIPageGuild_Request");
				break;
			case "btTips":
					// A manual code is stored under this key before the manual page opens.
					SAStackManager.set("UIPageOther_Manual::ManualCode", "10006");
					OwnerScreenManager.PageOpen("RES_ID_UIPageOther_Manual",true);
					break;
		}
	}

	/// <summary>
	/// Runs each time the content is shown, so it picks up whatever detail the parent holds at that
	/// moment, such as after the status dialog pushed a refetch. Only these three labels are
	/// refreshed.
	/// </summary>
	void InitializeGuildData(){
		getDetailResult();
		_atmosphereLabel.text = _ambienceType[ _detailResult.GUILD_TYPE ];
		_approvalLabel.text = _approvalType[ _detailResult.JOIN_SETTING ];
		_commentLabel.text = _detailResult.COMMENT;
	}
	
	protected override void UIShowContentTriggerd ()
	{
		base.UIShowContentTriggerd ();
		InitializeGuildData ();
	}


	protected override bool UITouchEnableTriggerd ()
	{
		base.UITouchEnableTriggerd ();
		return true;
	}

	protected override void UITouchDisableTriggerd ()
	{
		base.UITouchDisableTriggerd ();
	}

	protected override void UIHideContentTriggerd ()
	{
		base.UIHideContentTriggerd ();
	}

	public override void UIDeleteTriggerd ()
	{
		base.UIDeleteTriggerd ();
	}
}
