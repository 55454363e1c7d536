/*
 * Result page that lists the users who sent cheers. UIInit reads the quest id and reward result
 * from the screen's sender, then starts a coroutine that waits for the cell prefab to load, builds
 * the list, and marks initialization complete. The Next button ends the quest through the web API.
 * Friend request and MVP vote buttons find their row through the SAUtil_OwnerObjectHolder on the
 * clicked button. Chat opens the chat page. After an API call, AppPageBaseAPIPopOnStartPage picks
 * a follow-up page or dialog from the last API code.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPageResult_CheerList : UIPageAppBase
{
	[SerializeField]
	private GameObject _objUserInfoRoot;
	[SerializeField]
	private UIGrid _gridUserInfoRoot;
	[SerializeField]
	private UILabel _labelNoUserInfo;


	/// <summary>
	/// Holds -1 until UIInit copies the quest id from the sender. It is sent as questId with the
	/// end-quest and MVP requests.
	/// </summary>
	private int _currentQuestID = -1;
	private API_maingame_getReward.result _rewardAPIResult;

	/// <summary>
	/// Holds only MVP and CHEER entries. This page always looks up CHEER.
	/// </summary>
	private Dictionary<UIObjResult_UserInfo_Cell.DISP_TYPE, string> DIC_NOUSER_INFO_TEXT = new Dictionary<UIObjResult_UserInfo_Cell.DISP_TYPE, string>()
{
	{ UIObjResult_UserInfo_Cell.DISP_TYPE.MVP, "今回参戦したユーザーはいません。" },
	{ UIObjResult_UserInfo_Cell.DISP_TYPE.CHEER, "今回エールをくれたユーザーはいません。" },
};

	protected override void UIInit()
	{
		UIScreenResult.Sender senderData = GetSenderObject<UIScreenResult.Sender>();
		_currentQuestID = senderData.CurrentQuestID;
		_rewardAPIResult = senderData.APIResult;

		StartCoroutine( LoadObject() );
	}

	private IEnumerator LoadObject()
	{
		SACB_GetObjectRequest( "RES_ID_UIOBJRESULT_USERINFO_CELL",	typeof( GameObject ) );
		// Polls once per frame, because updateDisplay instantiates the prefab and needs it loaded
		// first.
		while( SACB_IsPrefabLoadEnd() == false )
		{
			yield return 0;
		}

		updateDisplay();
		
		SetInitComplete();
		yield return 0;
	}

	protected override bool AppPageBaseAPIPopOnStartPage()
	{
		// API通信後、最初の１ページのペイントが完了した時にコールされます。
		switch( APILastCallhandler.APICode )
		{
		case DRWwwManager.API.MAINGAME_END_QUEST:
			// A successful end-quest request leads to the next-button page.
			OwnerScreenManager.PageOpen( "RES_ID_UIPageResult_NextButton", true );
			break;
		case DRWwwManager.API.FRIEND_REQUEST:
			UIPageCommon_OkDialog.OpenDialog( OwnerScreenManager, "フレンド申請", "リクエストを送信しました" );
			break;
		case DRWwwManager.API.MVP_SELECT:
			UIPageCommon_OkDialog.OpenDialog( OwnerScreenManager, "ＭＶＰ投票", "投票を送信しました" );
			break;
		}
		return	false;
	}

	protected override void UIButtonClicked( UIButton btn )
	{
		switch( btn.name )
		{
		case "btNext":
			{
				Dictionary<string, string> reqData = new Dictionary<string, string>();
				reqData.Add( "questId", _currentQuestID.ToString() );
				AppPageBaseCallWebAPI(DRWwwManager.API.MAINGAME_END_QUEST, reqData);
			}
			break;
		case "btFriendRequest":
			{
				SAUtil_OwnerObjectHolder holder = btn.GetComponent<SAUtil_OwnerObjectHolder>();
				// The button's holder points at the row cell that owns it. The as-cast yields null
				// if the target is not a UIObjResult_UserInfo_Cell.
				UIObjResult_UserInfo_Cell cell = holder.Target as UIObjResult_UserInfo_Cell;
				API_maingame_getReward.joinUserList infoData = cell.UserInfo;
				AppDebug.Log( "FRIEND:" + infoData.USER_NAME );
				Dictionary<string, string> reqData = new Dictionary<string, string>();
				// The request allows a list of friends. Here the count is 1 and the single id goes
				// in friends_id1.
				reqData.Add( "friends_count", "1" );
				reqData.Add( "friends_id1", infoData.USER_ID.ToString() );
				AppPageBaseCallWebAPI(DRWwwManager.API.FRIEND_REQUEST, reqData);
			}
			break;
		case "btSendMVP":
			{
				SAUtil_OwnerObjectHolder holder = btn.GetComponent<SAUtil_OwnerObjectHolder>();
				UIObjResult_UserInfo_Cell cell = holder.Target as UIObjResult_UserInfo_Cell;
				API_maingame_getReward.joinUserList infoData = cell.UserInfo;
				AppDebug.Log( "USER_NAME:" + infoData.USER_NAME );
				Dictionary<string, string> reqData = new Dictionary<string, string>();
				reqData.Add( "questId", _currentQuestID.ToString() );
				reqData.Add( "mvpUserId", infoData.USER_ID.ToString() );
				AppPageBaseCallWebAPI(DRWwwManager.API.MVP_SELECT, reqData);
			}
			break;
		case "btChat":
			OwnerScreenManager.PageOpen( "RES_ID_UIPageChat" );
			break;

		}
	}

	private void updateDisplay()
	{
		// With no result, the list is left as it was and updateButtonDelegate is not called.
		if( _rewardAPIResult == null )
		{
			return;
		}
		//協力者 0 or 1件以上
		bool isNoUserInfo = ( _rewardAPIResult.joinUserList.Count == 0 );
		_objUserInfoRoot.SetActive( !isNoUserInfo );
		_labelNoUserInfo.gameObject.SetActive( isNoUserInfo );

		//エールユーザーを表示する場合はCHEER, Mvp投票画面を表示する場合はMVPを指定する
		UIObjResult_UserInfo_Cell.DISP_TYPE cellDispType = UIObjResult_UserInfo_Cell.DISP_TYPE.CHEER;
		if( isNoUserInfo )
		{
			_labelNoUserInfo.text = DIC_NOUSER_INFO_TEXT[cellDispType];
		}
		else
		{
			//prefabのコピー
			GameObject prefab = SACB_GetLoadedPrefab<GameObject>( "RES_ID_UIOBJRESULT_USERINFO_CELL" );

			// One CHEER-type cell is created per joined user, in list order, under the grid.
			// Reposition then lays them out.
			foreach( API_maingame_getReward.joinUserList userInfo in _rewardAPIResult.joinUserList )
			{
				//コピー
				GameObject instance = CreateWork( prefab, _gridUserInfoRoot.transform );
				//生成したオブジェクトのクラスを取得
				UIObjResult_UserInfo_Cell scr = instance.GetComponent<UIObjResult_UserInfo_Cell>();
				scr.SetData( userInfo, cellDispType );
			}

			//UIGridを更新
			_gridUserInfoRoot.Reposition();
		}
		updateButtonDelegate();
	}

}
