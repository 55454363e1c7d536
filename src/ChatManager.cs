/*
 * Keeps one ChatInfo per channel type, created for every enum value in Awake, and fills it from
 * the bulletin-board web APIs. Update subscribes once to DRWwwManager.onCallApiFinished, where a
 * successful login sets ConnectFlg and the user's own info sets the guild room. While connected it
 * polls the shown channel and RAID every POLLING_INTERVAL seconds. Requests send last_reg_id, and
 * addMessage appends only higher REG_IDs, so each list grows in order without repeats;
 * GetRaidBattleParameter then returns the RAID messages not yet read.
 */
using System.Collections.Generic;
using UnityEngine;
using WeldaNex;

/// <summary>
/// ゲーム内チャット
/// 発言はゲームサーバの掲示板API (bbs) で送受信し、接続中 (ConnectFlg) は一定間隔で新着を取りに行く
/// </summary>
public class ChatManager : SAManagerBase<ChatManager>
{
	/// <summary>チャンネルの種類</summary>
	public enum CHANNEL_TYPE
	{
		WORLD = 0,		//ワールド
		RELIEF,			//救援
		GUILD,			//ギルド
		RAID,			//レイドの戦闘情報
		RAID_CHAT,		//レイドのチャット
	}

	/// <summary>発言の種類 (サーバのMESSAGE_TYPE)</summary>
	private const int MESSAGE_TYPE_NORMAL = 0;
	/// <summary>
	/// addMessage turns gacha posts into _id 0 and leave posts into -1; any other type keeps the
	/// sender's USER_ID.
	/// </summary>
	private const int MESSAGE_TYPE_GACHA = 1;
	private const int MESSAGE_TYPE_LEAVE = 2;

	/// <summary>新着を取りに行く間隔(秒)</summary>
	private const float POLLING_INTERVAL = 10f;

	/// <summary>ガチャ結果を流すレア度</summary>
	private const int GACHA_MESSAGE_RARE_RANK = 40;

	/// <summary>名前の色</summary>
	private const string NAME_COLOR = "87CEEB";
	/// <summary>最高レアのガチャ結果の色</summary>
	private const string GACHA_TOP_RARE_COLOR = "FF7FFF";

	/// <summary>発言</summary>
	public class ChatMessage
	{
		public int _regId;			//登録ID
		public int _id;				//発言者のユーザーID (0:ガチャ結果 -1:離脱)
		public string _sender;		//発言者名
		public string _message;		//本文
	}

	/// <summary>チャンネルの状態</summary>
	public class ChatInfo
	{
		public string _channelId = "0";							//部屋 (ギルドID・クエストID "0"は未参加)
		public List<object> _messageList = new List<object>();	//ChatMessage 古い順
		/// <summary>
		/// Sent as last_reg_id and used by addMessage as the floor; only ResetMessageList sets it
		/// back to 0.
		/// </summary>
		public int _lastRegId;									//受け取った最後の登録ID
		/// <summary>
		/// Index of the first RAID message GetRaidBattleParameter has not returned yet.
		/// </summary>
		public int _readCount;									//GetRaidBattleParameterで渡した数
		/// <summary>
		/// True while a fetch is in flight, so polls do not overlap for one channel.
		/// </summary>
		public bool _isLoading;
	}

	/// <summary>掲示板APIの結果</summary>
	public class MessageResult
	{
		public List<MessageInfo> MESSAGE_LIST = new List<MessageInfo>();
	}

	public class MessageInfo
	{
		public int REG_ID;
		public int USER_ID;
		public string USER_NAME;
		public string MESSAGE;
		public int MESSAGE_TYPE;
	}

	/// <summary>
	/// Filled for every CHANNEL_TYPE in Awake, so indexing by any enum value works afterwards.
	/// </summary>
	private Dictionary<CHANNEL_TYPE, ChatInfo> _channels = new Dictionary<CHANNEL_TYPE, ChatInfo>();
	private CHANNEL_TYPE _channelType = CHANNEL_TYPE.WORLD;
	/// <summary>
	/// Seconds until the next poll; it starts at 0, so the first connected frame fetches at once.
	/// </summary>
	private float _pollingTime;
	/// <summary>
	/// Set after subscribing, guarding against a second subscription and an unmatched unsubscribe.
	/// </summary>
	private bool _isListening;

	/// <summary>チャットにつながっているか</summary>
	public bool ConnectFlg { get; set; }

	/// <summary>表示中のチャンネル (切り替えたらすぐ新着を取りに行く)</summary>
	public CHANNEL_TYPE ChannelType
	{
		get { return _channelType; }
		set
		{
			if (_channelType != value)
			{
				_channelType = value;
				// Zeroing the timer makes the next Update fetch the new channel at once.
				_pollingTime = 0f;
			}
		}
	}

	/// <summary>ギルドに入っているか</summary>
	public bool IsActiveGuild
	{
		get { return isJoined(CHANNEL_TYPE.GUILD); }
	}

	protected override void Awake()
	{
		base.Awake();
		foreach (CHANNEL_TYPE type in System.Enum.GetValues(typeof(CHANNEL_TYPE)))
		{
			_channels[type] = new ChatInfo();
		}
	}

	void Update()
	{
		// Subscription waits here, not in Awake, because DRWwwManager.Instance may not exist yet;
		// it is retried each frame until it does.
		if (!_isListening && DRWwwManager.Instance != null)
		{
			DRWwwManager.Instance.onCallApiFinished += onCallApiFinished;
			_isListening = true;
		}
		if (!ConnectFlg || DRWwwManager.Instance == null)
		{
			return;
		}
		// E.g. after a fetch the timer is 10; at 60 fps it drops about 1/60 per frame, so the next
		// fetch comes roughly 600 frames later.
		_pollingTime -= Time.deltaTime;
		if (_pollingTime > 0f)
		{
			return;
		}
		_pollingTime = POLLING_INTERVAL;
		requestMessage(_channelType);
		// RAID is polled on every cycle so raid data keeps arriving on other tabs; it is skipped
		// when already shown, so it is not requested twice.
		if (_channelType != CHANNEL_TYPE.RAID)
		{
			requestMessage(CHANNEL_TYPE.RAID);
		}
	}

	protected override void OnDestroy()
	{
		if (_isListening && DRWwwManager.Instance != null)
		{
			DRWwwManager.Instance.onCallApiFinished -= onCallApiFinished;
		}
		base.OnDestroy();
	}

	/// <summary>
	/// ログインでチャットにつなぎ、自分のユーザー情報でギルドのチャンネルを決める
	/// </summary>
	private void onCallApiFinished(string apiPath, Dictionary<string, string> apiParam, DRWwwBase.Header header)
	{
		// Failed calls change nothing, so ConnectFlg and the guild room stay as they were.
		if (header._errorCode != DRWwwBase.ERROR_CODE.NO_ERROR)
		{
			return;
		}
		if (apiPath == DRWwwManager.GetAPIPath(DRWwwManager.API.USER_LOGIN))
		{
			ConnectFlg = true;
		}
		else if (apiPath == DRWwwManager.GetAPIPath(DRWwwManager.API.USER_GET_INFO))
		{
			string myId = UserInfoManager.Instance.GetUserId().ToString();
			// Only a call with no target_user_id, or one equal to the own ID, updates the guild
			// room; info about other players is ignored.
			if (apiParam != null && apiParam.ContainsKey("target_user_id") && apiParam["target_user_id"] != myId)
			{
				return;
			}
			API_user_getUserInfo.result result = header.getResult<API_user_getUserInfo.result>();
			if (result != null && result.guildInfo != null)
			{
				// A GUILD_ID of 0 or below becomes "0", leaving the guild room; a null guildInfo
				// leaves the room unchanged.
				ChannelChange(CHANNEL_TYPE.GUILD, result.guildInfo.GUILD_ID > 0 ? result.guildInfo.GUILD_ID.ToString() : "0");
			}
		}
	}

	/// <summary>
	/// チャンネルの部屋を変える ("0"で抜ける)
	/// </summary>
	public void ChannelChange(CHANNEL_TYPE type, string channelId)
	{
		ChatInfo info = _channels[type];
		if (info._channelId == channelId)
		{
			return;
		}
		// The message list and _lastRegId are kept; call ResetMessageList to start the new room
		// from scratch.
		info._channelId = channelId;
		// Only the shown channel is fetched at once; the others wait for later polling.
		if (type == _channelType)
		{
			_pollingTime = 0f;
		}
	}

	/// <summary>
	/// チャンネルの発言を捨てる
	/// </summary>
	public void ResetMessageList(CHANNEL_TYPE type)
	{
		ChatInfo info = _channels[type];
		info._messageList.Clear();
		// With the floor back at 0, the next fetch asks from the start and addMessage accepts
		// every entry again.
		info._lastRegId = 0;
		// Resetting this too stops GetRaidBattleParameter from skipping messages refilled at the
		// same indices.
		info._readCount = 0;
	}

	public ChatInfo GetChannelMessage(CHANNEL_TYPE type)
	{
		// Returns the live ChatInfo, not a copy, so callers see later additions and their changes
		// affect polling.
		return _channels[type];
	}

	/// <summary>
	/// 発言する (isGachaMessage: ガチャ結果の告知)
	/// </summary>
	public void SendChatMessage(string message, CHANNEL_TYPE type, bool isGachaMessage)
	{
		// Posts to channels not joined, or made before the manager exists, are dropped with no
		// callback.
		if (!isJoined(type) || DRWwwManager.Instance == null)
		{
			return;
		}
		// Built from channelParam, the post also carries last_reg_id, and messages in its reply go
		// through addMessage like a fetch.
		Dictionary<string, string> param = channelParam(type);
		param.Add("message", message);
		param.Add("message_type", (isGachaMessage ? MESSAGE_TYPE_GACHA : MESSAGE_TYPE_NORMAL).ToString());
		param.Add("user_name", AccountManager.UserName);
		DRWwwManager.API api = type == CHANNEL_TYPE.GUILD ? DRWwwManager.API.BBS_POST_GUILD_MESSAGE : DRWwwManager.API.BBS_POST_MESSAGE;
		DRWwwManager.Instance.callWebAPI2(api, header => {
			if (header._errorCode == DRWwwBase.ERROR_CODE.NO_ERROR)
			{
				addMessage(type, header.getResult<MessageResult>());
			}
		}, param);
	}

	/// <summary>
	/// レイドの戦闘情報を送る
	/// </summary>
	public static void SendRaidParam(string param)
	{
		if (Instance != null)
		{
			// Raid data is posted as a plain RAID message, so it is dropped while the RAID room is
			// "0".
			Instance.SendChatMessage(param, CHANNEL_TYPE.RAID, false);
		}
	}

	/// <summary>
	/// 前回から届いたレイドの戦闘情報
	/// </summary>
	public List<object> GetRaidBattleParameter()
	{
		ChatInfo info = _channels[CHANNEL_TYPE.RAID];
		List<object> list = new List<object>();
		// E.g. with 5 messages and _readCount 3, entries 3 and 4 are returned and _readCount
		// becomes 5; the next call then returns an empty list.
		for (int i = info._readCount; i < info._messageList.Count; i++)
		{
			list.Add(((ChatMessage)info._messageList[i])._message);
		}
		info._readCount = info._messageList.Count;
		return list;
	}

	/// <summary>
	/// ガチャで高レアが出たらワールドに流す
	/// </summary>
	public static void checkAndSendGachaResultMessage(List<API_gacha_execute.gachaResultInfo> items)
	{
		if (Instance == null || items == null)
		{
			return;
		}
		foreach (API_gacha_execute.gachaResultInfo item in items)
		{
			// One post per item at RARE_RANK 40 or above; stars are RARE_RANK / 10 by integer
			// division, e.g. 47 shows ★4.
			if (item.RARE_RANK >= GACHA_MESSAGE_RARE_RANK)
			{
				Instance.SendChatMessage(AccountManager.UserName + "さんが★" + (item.RARE_RANK / 10) + "「" + item.ITEM_NAME + "」を手に入れました！", CHANNEL_TYPE.WORLD, true);
			}
		}
	}

	/// <summary>発言者名の色</summary>
	public static string GetNameColor()
	{
		return NAME_COLOR;
	}

	/// <summary>
	/// ガチャ結果の告知の色 (最高レアは専用の色、それ以外は defaultColor)
	/// </summary>
	public static string getGachaResultColor(string message, string defaultColor)
	{
		// Only the character right after the first ★ is compared, e.g. "★5" gives the top colour
		// while "★4" or a trailing ★ gives defaultColor.
		int star = message.IndexOf("★");
		if (star >= 0 && star + 1 < message.Length && char.IsDigit(message[star + 1]) && message[star + 1] >= '5')
		{
			return GACHA_TOP_RARE_COLOR;
		}
		return defaultColor;
	}

	//-----------------------------
	// 新着取得
	//-----------------------------
	private void requestMessage(CHANNEL_TYPE type)
	{
		ChatInfo info = _channels[type];
		if (info._isLoading || !isJoined(type))
		{
			return;
		}
		info._isLoading = true;
		DRWwwManager.API api = type == CHANNEL_TYPE.GUILD ? DRWwwManager.API.BBS_GET_GUILD_MESSAGE : DRWwwManager.API.BBS_GET_MESSAGE;
		// The room is captured so a reply that arrives after ChannelChange is dropped rather than
		// mixed into the new room.
		string channelId = info._channelId;
		DRWwwManager.Instance.callWebAPI2(api, header => {
			// Cleared on every reply, errors included, so one failure does not block later polls.
			info._isLoading = false;
			if (header._errorCode == DRWwwBase.ERROR_CODE.NO_ERROR && info._channelId == channelId)
			{
				addMessage(type, header.getResult<MessageResult>());
			}
		}, channelParam(type));
	}

	/// <summary>
	/// 受け取った最後より新しい発言を足す
	/// </summary>
	private void addMessage(CHANNEL_TYPE type, MessageResult result)
	{
		if (result == null)
		{
			return;
		}
		ChatInfo info = _channels[type];
		foreach (MessageInfo data in result.MESSAGE_LIST)
		{
			// E.g. with _lastRegId 10, the entries 9, 11, 12 add 11 and 12 and leave the floor at
			// 12; since the floor rises per entry, replies must list oldest first.
			if (data.REG_ID <= info._lastRegId)
			{
				continue;
			}
			ChatMessage msg = new ChatMessage();
			msg._regId = data.REG_ID;
			msg._sender = data.USER_NAME;
			msg._message = data.MESSAGE;
			switch (data.MESSAGE_TYPE)
			{
			case MESSAGE_TYPE_GACHA:
				msg._id = 0;
				break;
			case MESSAGE_TYPE_LEAVE:
				msg._id = -1;
				break;
			default:
				msg._id = data.USER_ID;
				break;
			}
			info._messageList.Add(msg);
			info._lastRegId = data.REG_ID;
		}
	}

	/// <summary>チャンネルの部屋に入っているか (ワールドと救援は常に)</summary>
	private bool isJoined(CHANNEL_TYPE type)
	{
		switch (type)
		{
		case CHANNEL_TYPE.WORLD:
		case CHANNEL_TYPE.RELIEF:
			return true;
		default:
			string id = _channels[type]._channelId;
			// For GUILD, RAID and RAID_CHAT, both "0" and empty mean not joined.
			return !string.IsNullOrEmpty(id) && id != "0";
		}
	}

	/// <summary>掲示板APIに渡すチャンネルの指定</summary>
	private Dictionary<string, string> channelParam(CHANNEL_TYPE type)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		// bbs_type is the enum's integer, e.g. GUILD sends 2 and RAID_CHAT 4, so reordering
		// CHANNEL_TYPE changes what the server receives.
		param.Add("bbs_type", ((int)type).ToString());
		switch (type)
		{
		case CHANNEL_TYPE.GUILD:
			// WORLD and RELIEF send no room; guild rooms go as guild_id and both raid channels as
			// raid_id.
			param.Add("guild_id", _channels[type]._channelId);
			break;
		case CHANNEL_TYPE.RAID:
		case CHANNEL_TYPE.RAID_CHAT:
			param.Add("raid_id", _channels[type]._channelId);
			break;
		}
		param.Add("last_reg_id", _channels[type]._lastRegId.ToString());
		return param;
	}
}
