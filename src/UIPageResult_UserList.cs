/*
 * Shows the users who took part in the finished quest and leads the player out of the result
 * screen. UIInit copies the quest ID and reward response from the screen's Sender, and LoadObject
 * waits for the cell prefab before updateDisplay builds the list and its texts. Friend and MVP
 * buttons send web APIs and remember the clicked cell in _targetUserInfoCell, which
 * AppPageBaseAPIPopOnStartPage uses when the response is handled. The Next button goes through
 * quitPage, which may first open the ending talk page. _isRequestQuitPage and _isTalkEventEnd
 * carry that state across returns to this page until requestQuitQuest sends the end-quest API,
 * whose handling changes screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class UIPageResult_UserList : UIPageAppBase
{

	// ----------------------------------------
	#region member 定数

	public class UserListInfo
	{
		/// <summary>
		/// The three texts shown for one display type: list title, instruction line and the message
		/// used when no other user is listed.
		/// </summary>
		public string title;
		public string Info;
		public string noUser;
		
		/// <summary>
		/// Info may be string.Empty, as the CHEER entry uses, which leaves the instruction label
		/// blank.
		/// </summary>
		public UserListInfo( string strTitle, string strInfo, string strNoUser )
		{
			title = strTitle;
			Info = strInfo;
			noUser = strNoUser;
		}

	}

	#endregion // member 定数
	// ----------------------------------------
	#region member 変数

	Dictionary<UIObjResult_UserInfo_Cell.DISP_TYPE, UserListInfo> DIC_INFO_TEXT = new Dictionary<UIObjResult_UserInfo_Cell.DISP_TYPE, UserListInfo>()
	{
		{ UIObjResult_UserInfo_Cell.DISP_TYPE.MVP , new UserListInfo( "参戦ユーザー一覧", "ＭＶＰを1人選んでください", "今回参戦したユーザーはいません") },
		{ UIObjResult_UserInfo_Cell.DISP_TYPE.CHEER , new UserListInfo( "エールをくれたユーザー一覧", string.Empty, "今回エールをくれたユーザーはいません") },
	};

	[SerializeField]
	GameObject _objUserInfoRoot = null;
	[SerializeField]
	UIGrid _gridUserInfoRoot = null;

	/// <summary>
	/// Built once by updateDisplay and stays null when no other user joined; the MVP button loop
	/// walks it to disable every vote button.
	/// </summary>
	List<UIObjResult_UserInfo_Cell> _userInfoCellList = null;

	[SerializeField]
	UILabel _labelTitle = null;
	[SerializeField]
	UILabel _labelInfo = null;
	[SerializeField]
	UILabel _labelNoUserInfo = null;

	[SerializeField]
	GameObject _objTransitionBoard = null;

	/// <summary>
	/// Stays -1 until UIInit copies it from the sender; sent as questId by the MVP vote and
	/// end-quest requests.
	/// </summary>
	int _currentQuestID = -1;
	API_maingame_getReward.result _rewardAPIResult = null;
	/// <summary>
	/// Cell whose friend or MVP request is in flight; read when that API result is handled and then
	/// set back to null.
	/// </summary>
	UIObjResult_UserInfo_Cell _targetUserInfoCell = null;

	/// <summary>
	/// Set once the ending talk page is opened, so the next return to this page sends the end-quest
	/// request.
	/// </summary>
	bool _isTalkEventEnd = false;
	/// <summary>
	/// Set by quitPage when the free-text dialog was shown first; the talk page is then opened from
	/// isPopPageOnStartPage on the next return.
	/// </summary>
	bool _isRequestQuitPage = false;
	
	/// <summary>
	/// Filled by AppPageBaseAPICallback and read by the FRIEND_REQUEST branch of
	/// AppPageBaseAPIPopOnStartPage.
	/// </summary>
	API_friends_request.result _requestResult = null;

	#endregion // member 変数
	// ----------------------------------------
	#region Overrid

    /// <summary>UIの初期化</summary>
    protected override void UIInit()
    {
        var sender = GetSenderObject<UIScreenResult.Sender>();
        _currentQuestID = sender.CurrentQuestID;
        _rewardAPIResult = sender.APIResult;

		// Loading is asynchronous; SetInitComplete is reached only after the cell prefab has
		// arrived.
		StartCoroutine( LoadObject() );
    }

	IEnumerator LoadObject()
	{
		SACB_GetObjectRequest( "RES_ID_UIOBJRESULT_USERINFO_CELL", typeof( GameObject ) );

		while( !SACB_IsPrefabLoadEnd() )
			yield return 0;



		// Must come after the wait, because updateDisplay instantiates the loaded prefab.
		updateDisplay();



        // UI初期化完了
		SetInitComplete();
		yield return 0;
	}
	
	protected override void AppPageBaseAPICallback( APICallHandler handle, DRWwwBase.Header header )
	{
		var code = handle.APICode;
		if( code == DRWwwManager.API.FRIEND_REQUEST )
		{
			// Only the friend-request response is kept; the other APIs are handled from their code
			// alone.
			_requestResult = header.getResult<API_friends_request.result>();
		}
	}

	/// <summary>
	/// Branches on the code of the last API call once the page is back at the start; returns false
	/// except after a successful friend request, where the dialog's result is returned.
	/// </summary>
	protected override bool AppPageBaseAPIPopOnStartPage()
	{
		bool ret = false;
		switch( APILastCallhandler.APICode )
		{
		case DRWwwManager.API.MAINGAME_END_QUEST:
			{
                // シーン遷移
                var sender = GetSenderObject<UIScreenResult.Sender>();
                var nextResId = sender.nextResId;
                AppDebug.Log("next = " + nextResId + "□□□□□□□□□□□□□□□□□□");
                // Case-insensitive match: the default next page RES_ID_UIPAGEMAP_MAIN contains
                // "MAP" and goes to the map screen, while any other ID is opened on the my-page
                // screen.
                if (nextResId.ToUpper().Contains("MAP"))
                {
                    WeldaNex.SAUISystemManager.setScreenChange("RES_ID_UISCREENMAP", nextResId);
                }
                else
                {
                    WeldaNex.SAUISystemManager.setScreenChange("RES_ID_UISCREENMYPAGE", nextResId);
                }
			}
			break;
		case DRWwwManager.API.FRIEND_REQUEST:
			{
				// A negative ERR_CODE is handed to the common friend error handler; on success the
				// early return also skips clearing _targetUserInfoCell.
				if( _requestResult.ERR_CODE < 0 )
				{
					UIPageFriendBase.FrindUpdateError( OwnerScreenManager, _requestResult.ERR_CODE );
				}
				else
				{
					return UIPageCommon_OkDialog.OpenDialog( 
						OwnerScreenManager
						, "申請完了"
						, "フレンド申請を送信しました"
						);
				}
				
				_targetUserInfoCell = null;
				
			}
			break;
		case DRWwwManager.API.MVP_SELECT:
			{
				// Marks the voted cell first, then names that user in the confirmation dialog.
				_targetUserInfoCell.setMVP( );
				
				UIPageCommon_OkDialog.OpenDialog( 
					OwnerScreenManager
					, "ＭＶＰ投票"
					, _targetUserInfoCell.UserInfo.USER_NAME + "さんをＭＶＰに選びました！"
					);
				
				_targetUserInfoCell = null;
			}
			break;
		}
		return ret;
	}
    /// <summary>ボタンがクリックされた</summary>
    protected override void UIButtonClicked( UIButton btn )
    {
		switch( btn.name )
		{
        case "btNext":
			// The Animator is switched on by quitPage when the ending plays, so a second tap
			// during the transition does nothing.
			if( _objTransitionBoard.GetComponent<Animator>().enabled == true )
				return; // 遷移中は何もしない

			// When the reward carries free text it is shown first, and closing it calls
			// quitPage(true) so the talk page waits for this page's return.
			if( !string.IsNullOrEmpty( _rewardAPIResult.freeText ) )
			{
				UIPageCommon_OkDialog.OpenDialog( 
					OwnerScreenManager
					, _rewardAPIResult.freeTextTitle
					, _rewardAPIResult.freeText
					, false
					, ()=> { this.quitPage( true ); }
					);
			}
			else
			{
				quitPage( false );
			}
			
			break;
         case "btFriendRequest":
            {
				var holder = btn.GetComponent<SAUtil_OwnerObjectHolder>();
				UIObjResult_UserInfo_Cell userInfoCell = holder.Target as UIObjResult_UserInfo_Cell;
				API_maingame_getReward.joinUserList info = userInfoCell.UserInfo;
				AppDebug.Log("FRIEND:" + info.USER_NAME);
				
				_targetUserInfoCell = userInfoCell;
				// The cell's friend button is disabled before the request so the same user cannot
				// be requested twice.
				userInfoCell.setFriendButtonEnable( false );
				
                // One user per request: friends_count is 1 and the ID goes under friends_id1.
                var args = new Dictionary<string, string>
                {
                    { "friends_count", "1" },
                    { "friends_id1", info.USER_ID.ToString() },
                };
                AppPageBaseCallWebAPI(DRWwwManager.API.FRIEND_REQUEST, args);
            }
            break;
        case "btSendMVP":
			{
				var holder = btn.GetComponent<SAUtil_OwnerObjectHolder>();
				UIObjResult_UserInfo_Cell userInfoCell = holder.Target as UIObjResult_UserInfo_Cell;
				API_maingame_getReward.joinUserList info = userInfoCell.UserInfo;
				AppDebug.Log("USER_NAME:" + info.USER_NAME);
				
				_targetUserInfoCell = userInfoCell;
				// Every MVP button is disabled because only one vote is sent.
				foreach( var cell in _userInfoCellList )
					cell.setMvpButtonEnable( false );
				
				var args = new Dictionary<string, string>
					{
						{ "questId", _currentQuestID.ToString() },
						{ "mvpUserId", info.USER_ID.ToString() },
					};
				
				AppPageBaseCallWebAPI( DRWwwManager.API.MVP_SELECT, args );
			}
			break;
			
		case "btChat":
			OwnerScreenManager.PageOpen( "RES_ID_UIPageChat" );
			break;
		}
    }
	
	void quitPage( bool bShowDialog )
	{
		AppDebug.Log("quitPage(" + bShowDialog + ")");
		
		// A non-zero edFlg means the ending talk should be shown before the quest ends.
		bool isShowEnding = ( _rewardAPIResult.edFlg != 0 );
		AppDebug.Log("isShowEnding = " + isShowEnding);
		if( isShowEnding )
		{
			_objTransitionBoard.GetComponent<Animator>().enabled = true;
			// An area code of 0 skips the talk and ends the quest at once.
			if( _rewardAPIResult.QUEST_AREA_CODE == 0 )
			{
				string strLog = "エリアコードが不正かも？トークは飛ばします。 : _rewardAPIResult.QUEST_AREA_CODE = " + _rewardAPIResult.QUEST_AREA_CODE;
				AppDebug.LogError ( strLog );
				
				requestQuitQuest();
				return;
			}
			
			// For area code 3 this gives "talk_quest_3_ed_json", checked as resource
			// "RES_ID_talk_quest_3_ed_json"; if absent the quest ends without talk.
			string strTalkJsonResID = "talk_quest_" + _rewardAPIResult.QUEST_AREA_CODE + "_ed_json";
			
			if( WeldaNex.SAResourceManager.HasResourceID( "RES_ID_" + strTalkJsonResID ) )
			{
				if( bShowDialog )
				{
					_isRequestQuitPage = true;
				}
				else
				{
					_isTalkEventEnd = true;
					WeldaNex.SAStackManager.set("UIPageCommon_Talk::talkJsonResID", strTalkJsonResID);
					OwnerScreenManager.PageOpen("RES_ID_UIPageCommon_Talk", true);
				}
			}
			else
			{
				requestQuitQuest();
			}
		}
		else
		{
			requestQuitQuest();
		}
		
		AppDebug.Log("quitPage(" + bShowDialog + ")_");
	}


	void updateDisplay()
	{
		if( _rewardAPIResult == null )
			return;

		// First guess from the raw list; recomputed below once the player's own entry is removed.
		bool isShowNoUser = ( _rewardAPIResult.joinUserList.Count == 0 );

		// A non-zero isRaid selects the MVP texts and vote buttons, otherwise the cheer texts.
		UIObjResult_UserInfo_Cell.DISP_TYPE dispType = _rewardAPIResult.isRaid != 0 
			? UIObjResult_UserInfo_Cell.DISP_TYPE.MVP
			: UIObjResult_UserInfo_Cell.DISP_TYPE.CHEER;
		UserListInfo userListInfo = DIC_INFO_TEXT[ dispType ];
		
		
		// The null check keeps cells from being created again on a later call.
		if( _rewardAPIResult.joinUserList.Count > 0 && _userInfoCellList == null )
		{
			// int.Parse throws if the account user ID is not numeric.
			int playerUserId = int.Parse( AccountManager.UserId );
			var joinUserList = _rewardAPIResult.joinUserList.ToList();
			var playerInfo = joinUserList.Find( (API_maingame_getReward.joinUserList info) => info.USER_ID == playerUserId);
			joinUserList.Remove(playerInfo);
			// With three joined users including the player, two cells are made; if only the player
			// joined, the no-user message is shown instead.
			isShowNoUser = joinUserList.Count <= 0;
			
			if (joinUserList.Count > 0)
			{
				_userInfoCellList = new List<UIObjResult_UserInfo_Cell>();
				
				GameObject goTarget = SACB_GetLoadedPrefab( "RES_ID_UIOBJRESULT_USERINFO_CELL" ) as GameObject;

				bool isRaid = _rewardAPIResult.isRaid != 0;
				foreach( var info in joinUserList )
				{

					UIObjResult_UserInfo_Cell userInfoCell = WeldaNex
						.SACustomBehaviour
						.CreateWork( goTarget, _gridUserInfoRoot.transform )
						.GetComponent<UIObjResult_UserInfo_Cell>();
					if( isRaid )
					{
						// Raid cells are named by two-digit ranking, e.g. RANKING 5 gives
						// "userInfo_cell_05".
						userInfoCell.name = "userInfo_cell_" + info.RANKING.ToString("D2");
					}
					userInfoCell.SetData( info, dispType );
					_userInfoCellList.Add( userInfoCell );
				}
				
				// Lays out all cells after the last one has been added.
				_gridUserInfoRoot.Reposition();
			}
		}
		
		
		_objUserInfoRoot.SetActive( !isShowNoUser );
		_labelTitle.text = userListInfo.title;
		
		_labelInfo.gameObject.SetActive( !isShowNoUser );
		_labelInfo.text = userListInfo.Info;
		
		_labelNoUserInfo.gameObject.SetActive( isShowNoUser );
		_labelNoUserInfo.text = userListInfo.noUser;
		
        // Called last, after any cells have been created.
        updateButtonDelegate();
	}

	/// <summary>
	/// The first base call's result is discarded; the value returned comes from the second call at
	/// the end.
	/// </summary>
	protected override bool isPopPageOnStartPage()
	{
		AppDebug.Log( "isPopPageOnStartPage()" );

        base.isPopPageOnStartPage();

		AppDebug.Log( "_isRequestQuitPage = " + _isRequestQuitPage );
		
		if( _isRequestQuitPage )
		{
			// Clears the request so the talk opens only once, and sets _isTalkEventEnd so the
			// following return ends the quest.
			_isRequestQuitPage = false;
			_isTalkEventEnd = true;
			
			string strTalkJsonResID = "talk_quest_" + _rewardAPIResult.QUEST_AREA_CODE + "_ed_json";
			
			WeldaNex.SAStackManager.set("UIPageCommon_Talk::talkJsonResID", strTalkJsonResID);
			OwnerScreenManager.PageOpen("RES_ID_UIPageCommon_Talk", true);

			return false;
		}
		
		AppDebug.Log( "_isTalkEventEnd = " + _isTalkEventEnd );

		// クエスト終了
		if( _isTalkEventEnd )
		{
			// Runs on the return from the talk page, then clears the flag so the end-quest request
			// is sent once.
			requestQuitQuest();
			_isTalkEventEnd = false;
		}

		AppDebug.Log( "isPopPageOnStartPage()_" );
		return base.isPopPageOnStartPage();
	}

	void requestQuitQuest()
	{
		// Moves the raid chat to channel "0", clears its messages and switches to world chat
		// before the end-quest request.
		ChatManager.Instance.ChannelChange(ChatManager.CHANNEL_TYPE.RAID_CHAT, "0");
		ChatManager.Instance.ResetMessageList(ChatManager.CHANNEL_TYPE.RAID_CHAT);
		ChatManager.Instance.ChannelType = ChatManager.CHANNEL_TYPE.WORLD;
		
                var args = new Dictionary<string, string>
                {
                    { "questId", _currentQuestID.ToString() }
                };

                // The response is handled in the MAINGAME_END_QUEST branch of
                // AppPageBaseAPIPopOnStartPage.
                AppPageBaseCallWebAPI(DRWwwManager.API.MAINGAME_END_QUEST, args);
	}

	#endregion //  Overrid
}
