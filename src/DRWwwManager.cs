using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ゲームサーバのAPI呼び出し (APIの種類と、そのパス)
/// </summary>
public class DRWwwManager : DRWwwBase
{
	public enum API
	{
		USER_LOGIN,
		USER_GET_INFO,
		USER_GETREGISTERKEY,
		USER_REGISTERUSER,
		USER_CHANGEUSERINFO,
		USER_USEGEM,
		USER_GETMANUALINFO,
		USER_SETMANUALINFO,
		UPDATE_CM_CONDITION,
		TAKEOVER_GETCODE,
		TAKEOVER_REGISTERCODE,
		SYSTEM_GETPARAMETER,
		TRACKING_ACT,
		INFO_GETINFO,
		INFO_SETINFO,
		OPTION_GETCURRENCYINFO,
		PRESENT_GETLIST,
		PRESENT_RECEIVEPRESENT,
		MISSION_GETLIST,
		MISSION_REPORTCLEAR,
		RANKING_INFO,
		LIBRARY_GETLIST,
		ITEM_GETLIST,
		FORMATION_GETLIST,
		FORMATION_CHANGE,
		FORMATION_CHANGEDECKINFO,
		EQUIPMENT_CHANGE,
		ENHANCE_EXECUTE,
		ENHANCE_ACCESARY,
		EVOLUTION_EXECUTE,
		EVOLUTION_AROUSAL,
		EVOLUTION_GETAROUSALINFO,
		SELL_EXECUTE,
		SELL_EQUIPEXECUTE,
		GACHA_GETLIST2,
		GACHA_ITEMLINEUP,
		GACHA_EXECUTE,
		SHOP_GETLIST2,
		SHOP_EXECUTE,
		FRIEND_SEARCH,
		FRIEND_REQUEST,
		FRIEND_UPDATESTATUS,
		GUILD_CREATE,
		GUILD_DETAIL,
		GUILD_SEARCH,
		GUILD_REQUEST,
		GUILD_MYREQUEST,
		GUILD_REJECT,
		GUILD_UPDATESTATUS,
		GUILD_CHANGE_MASTER,
		GUILD_QUIT,
		GUILD_FORCEQUIT,
		GUILD_REQUESTLIST,
		GUILD_PERMIT,
		BBS_GET_MESSAGE,
		BBS_GET_GUILD_MESSAGE,
		BBS_POST_MESSAGE,
		BBS_POST_GUILD_MESSAGE,
		MAINGAME_GET_MAPINFO,
		MAINGAME_GET_AREAINFO,
		MAINGAME_GET_EVENTMAPINFO,
		MAINGAME_START_QUEST,
		MAINGAME_UPDATE_QUEST,
		MAINGAME_END_QUEST,
		MAINGAME_GET_REQUEST,
		MAINGAME_SEND_REQUEST,
		MAINGAME_SEND_YELL,
		MAINGAME_GET_REWARD,
		MAINGAME_GET_QUESTDETAIL,
		MAINGAME_RESIGN_QUEST,
		MAINGAME_GET_REQUESTFORINVITELIST,
		MAINGAME_GET_INVITEUSERLIST,
		MAINGAME_GET_YELL,
		INVITE_SEND,
		MVP_GETMYLIST,
		MVP_SELECT,
		MVP_RECEIVEPRESENT,
	}

	/// <summary>
	/// クエストの状態
	/// </summary>
	public static class QuestState
	{
		/// <summary>
		/// The quest states run from 1 to 5. There is no 0 state.
		/// </summary>
		public const int QS_PLAYING = 1;
		public const int QS_CLEAR_BATTLE = 2;
		public const int QS_CLEAR_FRIEND = 3;
		public const int QS_LOSE = 4;
		public const int QS_TIME_OVER = 5;
	}

	/// <summary>
	/// Every API member needs an entry here, otherwise GetAPIPath throws KeyNotFoundException when
	/// that API is called. The paths are relative and carry no leading slash. The enum names and
	/// file names differ in places, for example MAINGAME_SEND_REQUEST maps to
	/// inviteUserToQuest.json and MAINGAME_GET_EVENTMAPINFO maps to getEventAreaInfo.json.
	/// </summary>
	private static readonly Dictionary<API, string> API_PATH = new Dictionary<API, string>()
	{
		{API.USER_LOGIN,				"appli/user/login.json"},
		{API.USER_GET_INFO,				"appli/user/GetUserInfo.json"},
		{API.USER_GETREGISTERKEY,		"appli/user/getRegisterKey.json"},
		{API.USER_REGISTERUSER,			"appli/user/registerUser.json"},
		{API.USER_CHANGEUSERINFO,		"appli/user/changeUserInfo.json"},
		{API.USER_USEGEM,				"appli/user/useGem.json"},
		{API.USER_GETMANUALINFO,		"appli/user/getManualInfo.json"},
		{API.USER_SETMANUALINFO,		"appli/user/setManualInfo.json"},
		{API.UPDATE_CM_CONDITION,		"appli/user/updateCmCondition.json"},
		{API.TAKEOVER_GETCODE,			"appli/takeover/getCode.json"},
		{API.TAKEOVER_REGISTERCODE,		"appli/takeover/registerCode.json"},
		{API.SYSTEM_GETPARAMETER,		"appli/system/getParameter.json"},
		{API.TRACKING_ACT,				"appli/tracking/act.json"},
		{API.INFO_GETINFO,				"appli/info/getInfo.json"},
		{API.INFO_SETINFO,				"appli/info/setInfo.json"},
		{API.OPTION_GETCURRENCYINFO,	"appli/option/getCurrencyInfo.json"},
		{API.PRESENT_GETLIST,			"appli/present/getList.json"},
		{API.PRESENT_RECEIVEPRESENT,	"appli/present/receivePresent.json"},
		{API.MISSION_GETLIST,			"appli/mission/getList.json"},
		{API.MISSION_REPORTCLEAR,		"appli/mission/reportClear.json"},
		{API.RANKING_INFO,				"appli/ranking/getRankingInfo.json"},
		{API.LIBRARY_GETLIST,			"appli/library/getList.json"},
		{API.ITEM_GETLIST,				"appli/item/getList.json"},
		{API.FORMATION_GETLIST,			"appli/formation/getList.json"},
		{API.FORMATION_CHANGE,			"appli/formation/change.json"},
		{API.FORMATION_CHANGEDECKINFO,	"appli/formation/changeDeckInfo.json"},
		{API.EQUIPMENT_CHANGE,			"appli/equipment/change.json"},
		{API.ENHANCE_EXECUTE,			"appli/enhance/execute.json"},
		{API.ENHANCE_ACCESARY,			"appli/enhance/accesary.json"},
		{API.EVOLUTION_EXECUTE,			"appli/evolution/execute.json"},
		{API.EVOLUTION_AROUSAL,			"appli/evolution/arousal.json"},
		{API.EVOLUTION_GETAROUSALINFO,	"appli/evolution/getArousalInfo.json"},
		{API.SELL_EXECUTE,				"appli/sell/execute.json"},
		{API.SELL_EQUIPEXECUTE,			"appli/sell/equipExecute.json"},
		{API.GACHA_GETLIST2,			"appli/gacha/getList2.json"},
		{API.GACHA_ITEMLINEUP,			"appli/gacha/itemLineup.json"},
		{API.GACHA_EXECUTE,				"appli/gacha/execute.json"},
		{API.SHOP_GETLIST2,				"appli/shop/getList2.json"},
		{API.SHOP_EXECUTE,				"appli/shop/execute.json"},
		{API.FRIEND_SEARCH,				"appli/friends/search.json"},
		{API.FRIEND_REQUEST,			"appli/friends/request.json"},
		{API.FRIEND_UPDATESTATUS,		"appli/friends/UpdateStatus.json"},
		{API.GUILD_CREATE,				"appli/guild/create.json"},
		{API.GUILD_DETAIL,				"appli/guild/detail.json"},
		{API.GUILD_SEARCH,				"appli/guild/search.json"},
		{API.GUILD_REQUEST,				"appli/guild/request.json"},
		{API.GUILD_MYREQUEST,			"appli/guild/MyRequest.json"},
		{API.GUILD_REJECT,				"appli/guild/reject.json"},
		{API.GUILD_UPDATESTATUS,		"appli/guild/UpdateStatus.json"},
		{API.GUILD_CHANGE_MASTER,		"appli/guild/ChangeGuildMaster.json"},
		{API.GUILD_QUIT,				"appli/guild/quit.json"},
		{API.GUILD_FORCEQUIT,			"appli/guild/forceQuit.json"},
		{API.GUILD_REQUESTLIST,		"appli/guild/RequestList.json"},
		{API.GUILD_PERMIT,			"appli/guild/permit.json"},
		{API.BBS_GET_MESSAGE,			"appli/bbs/getMessage.json"},
		{API.BBS_GET_GUILD_MESSAGE,	"appli/bbs/getGuildMessage.json"},
		{API.BBS_POST_MESSAGE,			"appli/bbs/postMessage.json"},
		{API.BBS_POST_GUILD_MESSAGE,	"appli/bbs/postGuildMessage.json"},
		{API.MAINGAME_GET_MAPINFO,		"appli/maingame/getMapInfo.json"},
		{API.MAINGAME_GET_AREAINFO,		"appli/maingame/getAreaInfo.json"},
		{API.MAINGAME_GET_EVENTMAPINFO,	"appli/maingame/getEventAreaInfo.json"},
		{API.MAINGAME_START_QUEST,		"appli/maingame/startQuest.json"},
		{API.MAINGAME_UPDATE_QUEST,		"appli/maingame/updateQuestStatus.json"},
		{API.MAINGAME_END_QUEST,		"appli/maingame/endQuest.json"},
		{API.MAINGAME_GET_REQUEST,		"appli/maingame/getRequest.json"},
		{API.MAINGAME_SEND_REQUEST,		"appli/maingame/inviteUserToQuest.json"},
		{API.MAINGAME_SEND_YELL,		"appli/maingame/sendYell.json"},
		{API.MAINGAME_GET_REWARD,		"appli/maingame/getReward.json"},
		{API.MAINGAME_GET_QUESTDETAIL,	"appli/maingame/getQuestDetail.json"},
		{API.MAINGAME_RESIGN_QUEST,		"appli/maingame/resignQuest.json"},
		{API.MAINGAME_GET_REQUESTFORINVITELIST,	"appli/maingame/getRequestForInviteList.json"},
		{API.MAINGAME_GET_INVITEUSERLIST,	"appli/maingame/getInviteUserList.json"},
		{API.MAINGAME_GET_YELL,			"appli/maingame/getYell.json"},
		{API.INVITE_SEND,					"appli/invite/send.json"},
		{API.MVP_GETMYLIST,				"appli/mvp/getMyList.json"},
		{API.MVP_SELECT,				"appli/mvp/select.json"},
		{API.MVP_RECEIVEPRESENT,		"appli/mvp/receivePresent.json"},
	};

	private static DRWwwManager _instance;

	/// <summary>
	/// 通信ログ (送るパラメータと結果) を表示するか (デバッグ設定で切り替える)
	/// </summary>
	public bool isDisplayDebugLog = false;

	public static DRWwwManager Instance
	{
		get { return _instance; }
	}

	/// <summary>
	/// The last component to wake becomes Instance, and Instance is null until then. The base URL
	/// is copied once here, so the settings must point at the server before this component is
	/// added. Later changes to the URL are not seen.
	/// </summary>
	void Awake()
	{
		_instance = this;
		_baseURL = WeldaNex.SACommonAPIManager.APIBaseURL;
		_baseURL_LP = _baseURL;
	}

	public void callWebAPI2(API api, WWWCallback callback)
	{
		callWebAPI2(api, callback, null);
	}

	public static string GetAPIPath(API api)
	{
		return API_PATH[api];
	}

	/// <summary>
	/// APIを呼ぶ (結果は callback に Header で返る)
	/// </summary>
	public void callWebAPI2(API api, WWWCallback callback, Dictionary<string, string> param)
	{
		// Every call is logged with its path whether or not the debug flag is set.
		Debug.Log("API: " + api + " " + GetAPIPath(api));
		// The flag is read at call time. Changing it affects only later calls, not requests
		// already running.
		if (isDisplayDebugLog)
		{
			// param may be null, as the two-argument overload passes null.
			Debug.Log("API param: " + MiniJSON.Json.Serialize(param));
			WWWCallback resultCallback = callback;
			// The caller's callback is captured first, so the wrapper can call it after logging. A
			// null callback still logs and then does nothing more.
			callback = head => { Debug.Log("API result: " + api + " " + head._errorCode + " " + MiniJSON.Json.Serialize(head._result)); if (resultCallback != null) resultCallback(head); };
		}
		StartCoroutine(callApi2(GetAPIPath(api), callback, param));
	}
}
