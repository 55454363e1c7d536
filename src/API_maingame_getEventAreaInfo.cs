/*
 * Describes event quest areas in two shapes. result holds a flat areaInfo list and an areaDict
 * list. Each areaDict groups areas under one area group, with its own position, end time and
 * per-difficulty clear flags. This areaInfo adds a map code, event end fields and friend or guild
 * request flags to the per-area data, and each area nests its cooperating users and boss images.
 * All types only hold fields, and every list field starts empty on construction.
 */
using System.Collections.Generic;

//------------------------------------------------------
//イベントクエストエリア詳細情報取得API
//PP_maingame_getEventAreaInfo
//------------------------------------------------------
public class API_maingame_getEventAreaInfo : ApiParserBase
{
    public class result
    {
        public int questId;
		public int questStatus;
		/// <summary>
		/// A flat list of areas, kept apart from the per-group lists nested in areaDict; nothing
		/// here links the two.
		/// </summary>
		public List<areaInfo> areaInfo = new List<areaInfo>();
		public List<areaDict> areaDict = new List<areaDict>();
	}
    
    /// <summary>
    /// One area group: group-level display and clear state, plus the areas it contains in areaList.
    /// </summary>
    public class areaDict
    {
        //エリアグループ名
        public string QUEST_AREA_GROUP_NAME;
		//(人型ステータスのエリア表示位置X)エリアタップ画面を10分割し人形を表示するので、そのポイント
		public int POS_X;
		//(人型ステータスのエリア表示位置Y)エリアタップ画面を10分割し人形を表示するので、そのポイント
		public int POS_Y;
		//イベント終了時刻
		public string EVENT_END_DATE;
		//イベント終了時刻（UNIXTIME）
		public int EVENT_END_UNIX_TIME;
		//イベント終了までの秒
		public int EVENT_END_LEFT_SEC;
		//ノーマルエリアのクリアフラグ(1:全てクリア, 0:未クリア)
		public int NORMAL_AREA_CLEAR_FLG;
		//ハードエリアのクリアフラグ(1:全てクリア, 0:未クリア)
		public int HARD_AREA_CLEAR_FLG;
		//ベリーハードエリアのクリアフラグ(1:クリア, 0:未クリア)
		public int VERY_HARD_AREA_CLEAR_FLG;
		//表示するボスの画像パス
		//※こちらに配信するためにはmemcachedのABとフラグが必要
		public string FILE_PATH;
		//クリア状態を示す (0:未クリア、1：クリア済)
		public int IS_CLEAR;
		//エリアの種類を示す（0：通常、１：レアエリア、3：最難関の三種）
		public int IS_RARE_AREA;
		public string TRANSITION_URL;
		public string LOWER_TEXT;
		/// <summary>
		/// Uses this file's areaInfo type, so group members carry the same fields as the flat list
		/// entries.
		/// </summary>
		public List<areaInfo> areaList = new List<areaInfo>();
	}
    
    /// <summary>
    /// Per-area record; it repeats the group's event end fields at area level, as a date string, a
    /// Unix time and the seconds remaining.
    /// </summary>
    public class areaInfo
    {
        //クエストエリア識別コード（FL_QUEST_AREA_MST.QUEST_AREA_CODE）
        public int QUEST_AREA_CODE;
		//クエストマップ識別コード（FL_QUEST_MAP_MST.QUEST_MAP_CODE）
		public int QUEST_MAP_CODE;
		//クエスト識別コード（FL_QUEST_MST.QUEST_CODE）
		public int QUEST_CODE;
		//地図データのパス（FL_QUEST_AREA_MST.BG_FILE_PATH）
		public string BG_FILE_PATH;
		//クエストエリア名称（FL_QUEST_AREA_MST.QUEST_AREA_NAME）
		public string QUEST_AREA_NAME;
		//イベント終了時刻（UNIXTIME）
		public int EVENT_END_UNIX_TIME;
		//イベント終了時刻
		public string EVENT_END_DATE;
		//イベント終了までの秒
		public int EVENT_END_LEFT_SEC;
		//フレンドクエスト or ボスクエストを取得（1：ソロボスクエスト、2：シェアボスクエスト、3：フレンドクエスト）
		public int MODE;
		//表示するボスの画像パス
		//※こちらに配信するためにはmemcachedのABとフラグが必要
		public string FILE_PATH;
		//(人型ステータスのエリア表示位置X)エリアタップ画面を10分割し人形を表示するので、そのポイント（FL_QUEST_AREA_MST.POS_X）
		public int POS_X;
		//(人型ステータスのエリア表示位置Y)エリアタップ画面を10分割し人形を表示するので、そのポイント（FL_QUEST_AREA_MST.POS_Y）
		public int POS_Y;
		//フレンドからのリクエスト判定フラグ
		public int FRIEND_FLG;
		//ギルドからのリクエスト判定フラグ
		public int GUILD_FLG;
		//同時戦闘人数（現時点では 1)
		public int BATTLE_USER_CNT;
		//エリアのクリア済フラグ(1：クリア済)
		public int IS_CLEAR;
		//エリアの種類を示す（0：通常、１：レアエリア、3：最難関の三種）
		public int IS_RARE_AREA;
		//0:false 、1：true　※レイドの場合は1
		public int IS_RAID;
		//ボスを倒すための戦闘回数(表示用)
		public int WAVE_COUNT;
		//ステージで出てくるボスの名称(戦闘時には出てこない)
		public string BOSS_CHARA_NAME;
		//ボス ステージ毎の使用画像ファイルパス
		public string BOSS_CHARA_FILE_PATH;
		//ステージ内で使用APを表示するよう。ボスAPと各戦闘の合計AP
		public int USE_AP;
		//1：開催中、0：非開催時
		public int USER_JOIN_FLG;
		//救援参加人数
		public int coopUserCount;
		//ドロップアイテム名(現在は１固定)※穢れた水晶(電王１５周年)
		public string DROP_ITEM_NAME;
		//クリアするとドロップする、ドロップアイテムの画像ファイルパス (FL_ITEM_MST.FILE_PATH)
		public string DROP_ITEM_FILE_PATH;
		//ついでにドロップアイテムの固有枚数も返すようにした。※表示/非表示はクライアント側で
		public int DROP_ITEM_COUNT;
		//イベント開催判定フラグ
		public int OP_FLG;
		/// <summary>
		/// Starts empty; coopUserCount is a separate int and is not computed from this list.
		/// </summary>
		public List<coopUserInfo> coopUserList = new List<coopUserInfo>();
		public List<bossList> BOSS_LIST = new List<bossList>();
	}
    
    /// <summary>
    /// Has the same fields as coopUserInfo in API_maingame_getAreaInfo, except that it has no
    /// YELL_STATUS.
    /// </summary>
    public class coopUserInfo
    {
        //参加ユーザーのクエストID
        public int QUEST_ID;
		//参加ユーザーの現在ターンの取得（複数体の場合は最初）
		public int USER_ID;
		//参加ユーザーの名前
		public string USER_NAME;
		//参加ユーザーのレベル
		public int USER_LEVEL;
		//参加ユーザーの種別（1：一般、2：ゲスト、3：救援）
		public int USER_TYPE;
		//参加ユーザーの連れてきたキャラの表示名称
		public string BOSS_CHARA_NAME;
		//参加ユーザーの連れてきたキャラの体力
		public int COOPERATION_USER_CNT;
		//参加ユーザーの連れてきたキャラの総体力
		public int MAX_HP;
		public string USER_ICON;
		//残消化時間（秒）
		public int DISAPPEARANCE_SEC;
	}
    
    /// <summary>
    /// Holds one boss image path for each entry of BOSS_LIST.
    /// </summary>
    public class bossList
    {
        //ボス画像
        public string FILE_PATH;
	}
    
}
