/*
 * Lets the player choose which groups to ask for rescue, then sends the request. The three check
 * flags start from AccountManager.RescueFlag, and the guild flag is forced off and its button
 * disabled when no guild is active. OK posts chat messages for the checked groups, calls the
 * send-request API and stores the flags back. The page closes in UIUpdate after the API callback
 * arrives, once touch is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using WeldaNex;

public class UIPageMainGame_CallRescueMenu : UIPageAppBase
{
	[SerializeField] UISprite _friendCheckBox;
	[SerializeField] UISprite _guildCheckBox;
	[SerializeField] UISprite _recommendedCheckBox;

	bool _closeFlag = false;

	bool _friendCheckFlag = true;
	bool _guildCheckFlag = true;
	bool _recommendedCheckFlag = true;

	protected override void UIInit()
	{
		SetInitComplete();

		// RescueFlag is read as friend, guild and recommended at indexes 0 to 2, which is the same
		// order it is saved in on OK.
		bool[] rescueFlags = AccountManager.RescueFlag;
		_friendCheckFlag = rescueFlags[0];
		_guildCheckFlag = rescueFlags[1];
		_recommendedCheckFlag = rescueFlags[2];

		if(!ChatManager.Instance.IsActiveGuild)
		{
			_guildCheckFlag = false;
			this.setButtonActive( "btGuild" , false );
			_guildCheckBox.color = new Color( 0.5f , 0.5f , 0.5f );
		}

		SetCheckBoxSprite(_friendCheckBox,_friendCheckFlag);
		SetCheckBoxSprite(_recommendedCheckBox,_recommendedCheckFlag);
		SetCheckBoxSprite(_guildCheckBox,_guildCheckFlag);
	}

	protected override void UIButtonClicked( UIButton btn )
	{
		System.DateTime dtnScriptsEndTime;
		// The time stamp added to the chat messages is UTC plus nine hours, formatted as MM/dd
		// HH:mm.
		dtnScriptsEndTime = System.DateTime.UtcNow.AddHours(9);
		switch(btn.name)
		{
		case "btCancel":
			MGManager.UI.BackPage();
			break;
		case "btFriend":
			_friendCheckFlag = !_friendCheckFlag;
			SetCheckBoxSprite(_friendCheckBox,_friendCheckFlag);
			break;
		case "btGuild":
			_guildCheckFlag = !_guildCheckFlag;
			SetCheckBoxSprite(_guildCheckBox,_guildCheckFlag);
			break;
		case "btRecommended":
			_recommendedCheckFlag = !_recommendedCheckFlag;
			SetCheckBoxSprite(_recommendedCheckBox,_recommendedCheckFlag);
			break;
		case "btOk":
			Dictionary<string, string> prm = new Dictionary<string, string>();
			UIPageMap_Encount.EncountInfo encInfo = SAStackManager.get<UIPageMap_Encount.EncountInfo>();
			prm.Add( "quest_id"  , MGManager.Battle.API_QuestID.ToString() );
			// Each group is sent to the API as "1" or "0". A checked guild or recommended group
			// also gets a chat message on the guild or relief channel.
			prm.Add( "friend_flg"  , _friendCheckFlag ? "1" : "0" );
			if(_guildCheckFlag)
			{
				ChatManager.Instance.SendChatMessage( "『"+AccountManager.getFixMessage(AppDef.FIX_MESSAGE.CALL_HELP)+"』" + "[" + dtnScriptsEndTime.ToString("MM/dd HH:mm") + "]" , ChatManager.CHANNEL_TYPE.GUILD , false);
				prm.Add( "guild_flg"  , "1" );
			}
			else
			{
				prm.Add( "guild_flg"  , "0"  );
			}
			if(_recommendedCheckFlag)
			{
				ChatManager.Instance.SendChatMessage( "『"+AccountManager.getFixMessage(AppDef.FIX_MESSAGE.CALL_HELP)+"』" + "[" + dtnScriptsEndTime.ToString("MM/dd HH:mm") + "]" , ChatManager.CHANNEL_TYPE.RELIEF , false);
				prm.Add( "world_flg"  , "1" );
			}
			else
			{
				prm.Add( "world_flg"  , "0" );
			}
			prm.Add( "message"  , AccountManager.getFixMessage(AppDef.FIX_MESSAGE.CALL_HELP) );
			AppPageBaseCallWebAPI( DRWwwManager.API.MAINGAME_SEND_REQUEST, prm );
			bool[] boolAry = new bool[] { _friendCheckFlag , _guildCheckFlag , _recommendedCheckFlag };
			AccountManager.RescueFlag = boolAry;
			break;
		default:
			AppDebug.LogError("想定外のボタンが選択されました。");
			break;
		}
	}

	protected override void AppPageBaseAPICallback( APICallHandler handle, DRWwwBase.Header header )
	{
		if(handle.APICode == DRWwwManager.API.MAINGAME_SEND_REQUEST)
		{
			// This only sets a flag, and UIUpdate does the actual closing.
			_closeFlag = true;
		}
	}

	public void SetCheckBoxSprite(UISprite sprite,bool flag)
	{
		if(flag)
		{
			// The _02 sprite marks a checked box and the _01 sprite an unchecked one.
			sprite.spriteName = "Common_UI_btn_checkbox_02";
		}
		else
		{
			sprite.spriteName = "Common_UI_btn_checkbox_01";
		}
	}

	protected override void UIUpdate()
	{
		base.UIUpdate();
		// Goes back only while touch is enabled. The flag is cleared first so that BackPage runs
		// once.
		if(IsTouchEnable)
		{
			if(_closeFlag)
			{
				_closeFlag = false;
				MGManager.UI.BackPage();
			}
		}
	}
	
}
