/*
 * Describes the quest map view. result holds a list of maps and two lists of area groups, both of
 * the areaDict type. Maps and area groups each own a list of areaInfo entries, and each area owns
 * its cooperating users and boss images. areaDict adds a region given by lower-left and
 * lower-right corners, an area type, a group code and image, and a play count. All types only hold
 * fields, and each list starts empty on construction.
 */
using System.Collections.Generic;

//------------------------------------------------------
//クリスタル記録取得API
//PP_maingame_getMapInfo
//------------------------------------------------------
public class API_maingame_getMapInfo : ApiParserBase
{
    public class result
    {
        /// <summary>
        /// The quest id and status sit at result level, as in the other area responses.
        /// </summary>
        public int questId;
		public int questStatus;
		public List<mapInfo> mapInfoList = new List<mapInfo>();
		/// <summary>
		/// Same element type as areaDict below; the two lists differ only in which field holds
		/// them.
		/// </summary>
		public List<areaDict> crystalAreaDict = new List<areaDict>();
		public List<areaDict> areaDict = new List<areaDict>();
	}
    
    /// <summary>
    /// An area group with a corner-based region, its reachability type and the areas inside it.
    /// </summary>
    public class areaDict
    {
        //エリア識別コード
        public string QUEST_AREA_GROUP_NAME;
		//エリアグループに付与された位置のX座標(未使用)
		public int POS_X;
		//エリアグループに付与された位置のY座標(未使用)
		public int POS_Y;
		//対象範囲の左下X座標
		public int LD_X;
		//対象範囲の左下Y座標
		public int LD_Y;
		//対象範囲の右下X座標
		public int RD_X;
		//対象範囲の右下Y座標
		public int RD_Y;
		//クリア済みか否か 0:未クリア 1 クリア済
		public int IS_CLEAR;
		//エリアの種類  0:一般 1:レアエリア 2:最難関
		public int IS_RARE_AREA;
		//1:次エリア 2:到達不可エリア 3:エリア取得可能
		public int AREA_TYPE;
		/// <summary>
		/// These three clear flags have no comments here; the event areaDict documents the same
		/// names as 1 for cleared and 0 for not cleared.
		/// </summary>
		public int NORMAL_AREA_CLEAR_FLG;
		public int HARD_AREA_CLEAR_FLG;
		public int VERY_HARD_AREA_CLEAR_FLG;
		//エリアグループコード
		public int QUEST_AREA_GROUP_CODE;
		//エリアグループイメージパス
		public string QUEST_AREA_GROUP_FILE_PATH;
		//挑戦回数
		public int PLAY_COUNT;
		//リレーションエリアコード
		public int RELATION_QUEST_AREA_CODE;
		//エリア
		public List<areaInfo> areaList = new List<areaInfo>();
	}
    
    /// <summary>
    /// One map, identified by QUEST_MAP_CODE, with its name, image, end date and the areas it
    /// holds.
    /// </summary>
    public class mapInfo
    {
        //マップ区分
        public int MAP_DIV;
		//クエストマップコード
		public int QUEST_MAP_CODE;
		//マップ名
		public string QUEST_MAP_NAME;
		//マップ画像ファイルパス
		public string QUEST_MAP_FILE_PATH;
		//終了日
		public string END_DATE;
		//エリア
		public List<areaInfo> areaList = new List<areaInfo>();
	}
    
    /// <summary>
    /// A per-area record like the event areaInfo, but without a map code or event end fields.
    /// </summary>
    public class areaInfo
    {
        //クエストエリア識別コード（FL_QUEST_AREA_MST.QUEST_AREA_CODE)
        public int QUEST_AREA_CODE;
		//クエストエリア識別コーd（FL_QUEST_AREA_MST.QUEST_CODE)
		public int QUEST_CODE;
		//地図データのパス（FL_QUEST_AREA_MST.BG_FILE_PATH)
		public string BG_FILE_PATH;
		//クエストエリア名称（FL_QUEST_AREA_MST.QUEST_AREA_NAME)
		public string QUEST_AREA_NAME;
		//フレンドクエスト or ボスクエストを取得（1：ソロボスクエスト、2：シェアボスクエスト、3：フレンドクエスト）
		public int MODE;
		//表示するボスの画像パス（memcachedのAB&フラグが必要）(FL_BOSS_MST.FILE_PATH)
		public string FILE_PATH;
		//(人型ステータスのエリア表示位置X)エリアタップ画面を10分割し人形を表示するので、そのポイント(FL_QUEST_AREA_MST.POS_X)
		public int POS_X;
		//(人型ステータスのエリア表示位置Y)エリアタップ画面を10分割し人形を表示するので、そのポイント(FL_QUEST_AREA_MST.POS_Y)
		public int POS_Y;
		//クリア状態を示す (0:未クリア、1：クリア済)
		public int IS_CLEAR;
		//エリアの種類を示す（0：通常、１：レアエリア、2：最難関）
		public int IS_RARE_AREA;
		//0:false 、1：true　※レイドの場合は1(FL_QUEST_MST.IS_RAID)
		public int IS_RAID;
		//フレンドからのリクエスト判定フラグ
		public int FRIEND_FLG;
		//ギルドからのリクエスト判定フラグ
		public int GUILD_FLG;
		//同時戦闘人数（現時点では 1)
		public int BATTLE_USER_CNT;
		//ボスを倒すための戦闘回数(表示用)(FL_QUEST_MST.BATTLE_COUNT)
		public int WAVE_COUNT;
		//ステージで出てくるボスの名称(戦闘時には出てこない)(FL_CHA_MST.ITEM_NAME)
		public string BOSS_CHARA_NAME;
		//ボス ステージ毎の使用画像ファイルパス(FL_BOSS_MST.FILE_PATH)
		public string BOSS_CHARA_FILE_PATH;
		//ステージ内で使用APを表示するよう。ボスAPと各戦闘の合計AP(FL_QUEST_MST.USE_AP)
		public int USE_AP;
		//1 参加
		public int USER_JOIN_FLG;
		//参加者数
		public int coopUserCount;
		//ドロップアイテム名(現在は１固定)※穢れた水晶(電王１５周年)(FL_ITEM_MST.ITEM_NAME)
		public string DROP_ITEM_NAME;
		//クリアするとドロップする、ドロップアイテムの画像ファイルパス (FL_ITEM_MST.FILE_PATH)
		public string DROP_ITEM_FILE_PATH;
		//ついでにドロップアイテムの固有枚数も返すようにした。※表示/非表示はクライアント側で(FL_QUEST_BACK_MST.BACK_COUNT)
		public int DROP_ITEM_COUNT;
		//参加者
		public List<coopUserInfo> coopUserList = new List<coopUserInfo>();
		public List<bossList> BOSS_LIST = new List<bossList>();
		/// <summary>
		/// Has no comment here; the other area types label OP_FLG as the event-running flag.
		/// </summary>
		public int OP_FLG;
	}
    
    /// <summary>
    /// Has the same fields as the event coopUserInfo.
    /// </summary>
    public class coopUserInfo
    {
        //参加ユーザーのクエストID
        public int QUEST_ID;
		//参加ユーザーの取得（複数体の場合は最初）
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
		//ユーザー画像
		public string USER_ICON;
		//残消化時間（秒）
		public int DISAPPEARANCE_SEC;
	}
    
    public class bossList
    {
        /// <summary>
        /// One boss image path for each entry in an area's BOSS_LIST.
        /// </summary>
        public string FILE_PATH;
	}
    
}
