using System.Collections.Generic;




/// <summary>
/// ユーザー個人 情報
/// </summary>
public class API_user_getUserInfo : ApiParserBase
{

	/// <summary>
	/// ユーザー個人
	/// </summary>
	public class result
	{
		/// <summary>
		/// ユーザー情報
		/// </summary>
		public userInfo userInfo;
		/// <summary>
		/// ギルドの情報連想配列
		/// </summary>
		public guildInfo guildInfo;
		
		/// <summary>
		/// イベント情報
		/// </summary>
		public eventInfo eventInfo;
		
		/// <summary>
		/// 新着メッセージ数
		/// </summary>
		public int newMessageCount;
		/// <summary>
		/// 新着申請フラグ
		/// </summary>
		public int newRequestFlg;
		/// <summary>
		/// 順位報酬受取可能ランキング
		/// </summary>
		public int REWARD_GET_BORDER_RANK;
		
		/// <summary>
		/// AP回復に必要なジェム
		/// </summary>
		public int AP_RECOVER_GEM_COUNT;
		
		/// <summary>
		/// APが満タンになるまでの時間
		/// </summary>
		public int apRecoveryTime;
		/// <summary>
		/// フォーメーション情報(1)
		/// </summary>
		public List<charaInfo> formation01 = new List<charaInfo>();
		/// <summary>
		/// フォーメーション情報(2)
		/// </summary>
		public List<charaInfo> formation02 = new List<charaInfo>();
		/// <summary>
		/// フォーメーション情報(3)
		/// </summary>
		public List<charaInfo> formation03 = new List<charaInfo>();
		/// <summary>
		/// フォーメーション情報(4)
		/// </summary>
		public List<charaInfo> formation04 = new List<charaInfo>();
	}


	/// <summary>
	/// ユーザー情報
	/// </summary>
	public class userInfo
	{
		/// <summary>
		/// ユーザーID
		/// </summary>
		public int USER_ID;
		/// <summary>
		/// ユーザー名
		/// </summary>
		public string USER_NAME;
		/// <summary>
		/// アイコンファイルパス
		/// </summary>
		public string ICON_FILE_PATH;
		
		/// <summary>
		/// 所持VM
		/// </summary>
		public int VM;
		/// <summary>
		/// 所持Gem
		/// </summary>
		public int GEM;
		/// <summary>
		/// ヘルプポイント
		/// </summary>
		public int HELP_POINT;
		/// <summary>
		/// ユーザーレベル
		/// </summary>
		public int LEVEL;
		/// <summary>
		/// ユーザー経験値
		/// </summary>
		public int EXP;
		/// <summary>
		/// 経験値自動獲得間隔（秒）
		/// </summary>
		public int INTERVAL_GET_EXP;
		/// <summary>
		/// 次のレベルまでに必要な経験値
		/// </summary>
		public int NEXT_LEVEL_EXP;
		/// <summary>
		/// クエスト挑戦力
		/// </summary>
		public int TOTAL_BATTLE_PARAM;
		/// <summary>
		/// Activity Point
		/// </summary>
		public int AP;
		/// <summary>
		/// ユーザーレベル 最大ap
		/// </summary>
		public int MAX_AP;
		/// <summary>
		/// APが満タンになるまでの時間
		/// </summary>
		public int AP_MAX_RECOVERY_TIME;
		/// <summary>
		/// 自分が出撃しているクエストのクエストID
		/// </summary>
		public int MY_QUEST_ID;
		/// <summary>
		/// 自分が出撃しているクエストのクエストステータス
		/// </summary>
		public int MY_QUEST_STATUS;
		/// <summary>
		/// 受注したヘルプを出した相手のクエストID
		/// </summary>
		public int TARGET_USER_QUEST_ID;
		/// <summary>
		/// 受注したヘルプを出した相手のクエストステータス
		/// </summary>
		public int TARGET_USER_QUEST_STATUS;
		/// <summary>
		/// ひと言
		/// </summary>
		public string COMMENT_MESSAGE;
		/// <summary>
		/// フレンド申請数
		/// </summary>
		public int FRIEND_REQ_CNT;
		/// <summary>
		/// プレゼント数
		/// </summary>
		public int PRESENT_CNT;
		/// <summary>
		/// 報酬受取可能なミッション数
		/// </summary>
		public int MISSION_ENABLE_GET_REWARD_CNT;
		/// <summary>
		/// Weekly rank
		/// </summary>
		public int WEEKLY_RANK;
		/// <summary>
		/// Is Friend
		/// </summary>
		public int IS_FRIEND;
	}


	/// <summary>
	/// ユーザー ギルド情報
	/// </summary>
	public class guildInfo
	{
		
		/// <summary>
		/// ギルド加入
		/// </summary>
		public int IS_JOIN_GUILD;
		/// <summary>
		/// ギルドID
		/// </summary>
		public int GUILD_ID;
		/// <summary>
		/// ギルドネーム
		/// </summary>
		public string GUILD_NAME;
		
		/// <summary>
		/// ギルド参加申請数
		/// </summary>
		public int GUILD_REQUEST_CNT;
		/// <summary>
		/// ギルド加入したユーザーがマスターであるかどうか
		/// </summary>
		public int IS_GUILD_MASTER;
		/// <summary>
		/// サブマスター判定
		/// </summary>
		public int IS_SUB_GUILD_MASTER;

	}


	/// <summary>
	/// イベント情報
	/// </summary>
	public class eventInfo
	{
		/// <summary>
		/// イベント期間に居るかどうか
		/// </summary>
		public int isEventTerm;
		/// <summary>
		/// レアレイド開催時間内かどうか
		/// </summary>
		public int isRareRaidTime;
	}


	/// <summary>
	/// キャラ情報
	/// </summary>
	public class charaInfo
	{
		
		/// <summary>
		/// キャラID
		/// </summary>
		public int CHARA_ID;
		/// <summary>
		/// アイテムグループコード
		/// </summary>
		public int ITEM_GROUP_CODE;
		/// <summary>
		/// アイテムコード
		/// </summary>
		public int ITEM_CODE;
		/// <summary>
		/// 覚醒したかどうか
		/// </summary>
		public int IS_AROUSAL;
		/// <summary>
		/// アイコンファイルパス
		/// </summary>
		public string FILE_PATH;
	}
}
