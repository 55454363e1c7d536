/*
 * Shows a player's profile, either the viewer's own or another user's. UIInit reads the target
 * user ID from SAStackManager, hides both layouts, makes the panel transparent and requests the
 * user info. The callback picks the layout, sets the friend, raid and guild buttons from the
 * result, fills the labels and shows the panel. Buttons save the own comment after an NG-word
 * check, open the guild detail, open the battle detail page with this user's info, or send a
 * friend request, whose outcome is handled in AppPageBaseAPIPopOnStartPage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WeldaNex;

/// <summary>
/// プレイヤー詳細表示ページ
/// </summary>
public class UIPagePlayerStatus : UIPageAppBase
{
	const	int	Profile_StringLimit = 32;
	
	[SerializeField] private	UISprite		_character;
	[SerializeField] private	UILabel			_nameLabel;
	[SerializeField] private	UILabel			_levelLabel;
	[SerializeField] private	UILabel			_powerLabel;
	[SerializeField] private	UILabel			_commentLabel;
	
	[SerializeField] private	UILabel			_idLabel;
	[SerializeField] private	UILabel			_guildNameLabel;
	
	[SerializeField] private	GameObject		_myLayout;
	[SerializeField] private	GameObject		_otherLayout;
	
	[SerializeField] private	UIButton		_btGuild;
	[SerializeField] private	UIButton		_btRaid;
	[SerializeField] private	UIButton		_btFriend;
	
	[SerializeField] private	GameObject		_blackBoard;
	[SerializeField] private	UILabel			_friendButtonLabel;

	[SerializeField]private	UIInput			_inputComment;
	[SerializeField]private	GameObject		_loadingObject;
	
	/// <summary>プレイヤーのユーザーID</summary>
	private	int		_userID;
	private	int		_guildID;
	
	private	UIPanel	_uiPanel;
	
	private	API_user_getUserInfo.result	_result	= new API_user_getUserInfo.result();
	private	API_friends_request.result	_requestResult;
	
//-------------------------------------
	protected override void UIInit()
	{
		SAStackManager.set("BATTLE_END_BACK_PAGE", UIPageMap_Main.RES_ID.ToUpper());
		
		// The stack entry must hold a boxed int, or this cast throws.
		_userID	= (int)SAStackManager.get(UIPageMapCommon.STACK_USERDETAIL_ID);
		
		_uiPanel = GetComponent<UIPanel>();
		
		_myLayout.SetActive(false);
		_otherLayout.SetActive(false);
		// Both layouts stay hidden and the panel stays transparent until the user info arrives, so
		// no half-filled profile is visible.
		_uiPanel.alpha = 0.0f;
		
		SetInitComplete();
		
		AppDebug.LogWarning(_userID.ToString());
		Dictionary<string, string>	wwwParam	= new Dictionary<string, string>();
		wwwParam.Add("target_user_id",	_userID.ToString());

		AppPageBaseCallWebAPI(DRWwwManager.API.USER_GET_INFO, wwwParam);
	}
//-------------------------------------
	protected override void AppPageBaseAPICallback(APICallHandler handle, DRWwwBase.Header header)
	{
		// Dispatches on the API code of the last call, not on handle.
		switch(APILastCallhandler.APICode)
		{
			case DRWwwManager.API.USER_GET_INFO:
				_result = header.getResult<API_user_getUserInfo.result>();

				// 自分が所属のレイアウト
				if (_userID == UserInfoManager.Instance.GetUserId())
				{
					_myLayout.SetActive(true);
				}
				else
				{
					_otherLayout.SetActive(true);
					// IS_FRIEND values 1 to 4 disable the friend button; 1, 3 and 4 also relabel
					// it, while 2 keeps the existing label.
					if (_result.userInfo.IS_FRIEND > 0
						&& _result.userInfo.IS_FRIEND <=4)
					{
						_btFriend.isEnabled	= false;
						if (_result.userInfo.IS_FRIEND == 1)
						{
							_friendButtonLabel.text	= "申請中";
						}
						else if (_result.userInfo.IS_FRIEND == 3)
						{
							_friendButtonLabel.text	= "フレンド";
						}
						else if (_result.userInfo.IS_FRIEND == 4)
						{
							_friendButtonLabel.text	= "承認待ち";
						}
					}
					
					AppDebug.Log("_result.userInfo.MY_QUEST_ID"+_result.userInfo.MY_QUEST_ID);
					// A TARGET_USER_QUEST_ID of 0 disables raid; this check runs only when viewing
					// another user.
					if (_result.userInfo.TARGET_USER_QUEST_ID == 0)
					{
						_btRaid.isEnabled	= false;
					}
				}
				
				// For example, ICON_FILE_PATH "abc" requests RES_ID_ABC_ICON; setImageCallback
				// hides the loading object once the load completes.
				SAResourceManager.SetSprite("RES_ID_" + _result.userInfo.ICON_FILE_PATH.ToUpper() + "_ICON", setImageCallback, _character, false);
				
				_nameLabel.text		= _result.userInfo.USER_NAME;
				_levelLabel.text	= _result.userInfo.LEVEL.ToString();
				_powerLabel.text	= _result.userInfo.TOTAL_BATTLE_PARAM.ToString();
				
				_commentLabel.text	= _result.userInfo.COMMENT_MESSAGE;
				
				_idLabel.text	= _result.userInfo.USER_ID.ToString();
				
				// A GUILD_ID of 0 means no guild: the label shows the unaffiliated text, the guild
				// button is disabled and _guildID stays 0.
				if (_result.guildInfo.GUILD_ID != 0)
				{
					_guildNameLabel.text	= _result.guildInfo.GUILD_NAME;
					_guildID	= _result.guildInfo.GUILD_ID;
				}
				else
				{
					_guildNameLabel.text	= "未所属";
					
					_btGuild.isEnabled	= false;
				}
				
				_uiPanel.alpha = 1.0f;
				updateButtonDelegate();
				break;
			case DRWwwManager.API.USER_CHANGEUSERINFO:
				break;
			case DRWwwManager.API.FRIEND_REQUEST:
				// The result is only stored here; AppPageBaseAPIPopOnStartPage acts on it.
				_requestResult = header.getResult<API_friends_request.result>();
				break;
			default:
				break;
		}
		
	}
	
	protected override bool AppPageBaseAPIPopOnStartPage()
	{
		switch (APILastCallhandler.APICode)
		{	
			case DRWwwManager.API.FRIEND_REQUEST:
				// A negative ERR_CODE goes to FrindUpdateError. Otherwise the button is locked
				// with the pending label, and the result of opening the confirmation dialog is
				// returned.
				if (_requestResult.ERR_CODE < 0)
				{
					UIPageFriendBase.FrindUpdateError(OwnerScreenManager, _requestResult.ERR_CODE);
				}
				else
				{
					_btFriend.isEnabled	= false;
					_friendButtonLabel.text	= "申請中";
					return UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "申請完了", "フレンド申請を送信しました");
				}
				break;
			case DRWwwManager.API.USER_CHANGEUSERINFO:
				// After a successful comment change, the page goes back.
				OwnerScreenManager.BackPage();
				break;
			default:
				break;
		}
		return false;
	}

	private void setImageCallback(string resID, object newObj)
	{
		_loadingObject.SetActive(false);
	}
//-------------------------------------
	protected override void UIInitEnd()
	{
		base.UIInitEnd();
	}
//-------------------------------------
	protected override void UIUpdate()
	{
		base.UIUpdate();
	}
//-------------------------------------
	protected override void UIButtonClicked(UIButton btn)
	{
		
		Dictionary<string, string>	wwwParam	= new Dictionary<string, string>();
		
		switch(btn.name)
		{
			case "bt_Back":
				OwnerScreenManager.BackPage();
				break;
				
			case "bt_ok":
				// A comment containing an NG word shows an error dialog and is not sent.
				if(StringManager.Instance.containsNGWord(_inputComment.value))
				{
					UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "入力エラー", "説明に不正な文字が含まれています");
				}
				else
				{
					wwwParam.Add("single_word", _inputComment.value);
					AppPageBaseCallWebAPI(DRWwwManager.API.USER_CHANGEUSERINFO, wwwParam);
				}
				break;
			
			case "bt_Guild":
				// The guild ID is passed through the stack for the detail dialog to read.
				if (_guildID != 0)
				{
					SAStackManager.set(UIPageMapCommon.STACK_GUILDDETAIL_ID, _guildID);
					OwnerScreenManager.PageOpen(UIPageGuild_DetailDialog.RES_ID);
				}
				break;

			case "bt_Detail":
				break;
				
			case "bt_Raid":
				// Raid is refused while the owning screen's object name contains MainGame.
				if(OwnerScreenManager.gameObject.name.Contains("MainGame"))
				{
					UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "エラー", "バトル中は参戦できません");
				}
				else
				{
					UIPageMap_Encount.EncountInfo	setData;
		 			// The encounter info is built from this user's userInfo and passed through the
		 			// stack to the battle detail page.
		 			setData	= new UIPageMap_Encount.EncountInfo(_result.userInfo);
					SAStackManager.set(setData);
					OwnerScreenManager.PageOpen(UIPageMap_BattleDetail.RES_ID);
				}
				break;
				
			case "bt_Friend":		// フレンド申請
				// Sends a one-entry list: friends_count 1 and friends_id1 set to the viewed user.
				wwwParam.Add("friends_count",	"1");
				wwwParam.Add("friends_id1",	_userID.ToString());
				
				AppPageBaseCallWebAPI(DRWwwManager.API.FRIEND_REQUEST, wwwParam);
				break;
			
		}
	}
	
//-------------------------------------
	protected override void UIShowContentTriggerd()
	{
		base.UIShowContentTriggerd();
		// _blackBoard is shown and hidden together with the page content.
		_blackBoard.SetActive(true);
	}
	
	protected override bool UITouchEnableTriggerd()
	{
		base.UITouchEnableTriggerd();
		// Always reports touch as enabled, whatever the base method returns.
		return true;
	}
	
	protected override void UITouchDisableTriggerd()
	{
		base.UITouchDisableTriggerd();
	}
	
	protected override void UIHideContentTriggerd()
	{
		base.UIHideContentTriggerd();
		_blackBoard.SetActive(false);
	}
	
	public override void UIDeleteTriggerd()
	{
		base.UIDeleteTriggerd();
	}

	public void OnSubmitComment()
	{
		// On submit, the input value is replaced by CheckSetWord's result for the argument 70.
		_inputComment.value	= UIPageCommon_Manager.CheckSetWord(_inputComment.value, 70);
	}
}
