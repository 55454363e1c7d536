/*
 * Models a quest reward response built around one result object. Besides flat quest, player and
 * gain fields, result nests a questEstimate object and four lists: rewards, folders, player
 * level-ups and joined users. Per-character growth is reached through
 * result.folderInfo[i].phantomInfo[j].phantomLevelUpInfo[k].
 */
using System.Collections.Generic;

//------------------------------------------------------
//クエスト終了API
//PP_maingame_getReward
//------------------------------------------------------
public class API_maingame_getReward : ApiParserBase
{
    public class result
    {
        public string endlessRushText;
        public string freeTextTitle;
        public string freeText;
        public int point;
        public int isReceived;
        public int QUEST_MODE;
		//クエストエリアID
		public int QUEST_AREA_CODE;
		//クエストエリアネーム
		public string QUEST_AREA_NAME;
		//終了時間
		public string FINISH_TIME;
		//ボス名
		public string BOSS_NAME;
		//次レベルまでに必要な経験値
		public int NEXT_EXP;
		//ボスレベル
		public int BOSS_LEVEL;
		//ボスのファィル画像名
		public string BOSS_FILE_NAME;
		//演算前のプレイヤーレベル
		public int PRE_LEVEL;
		//演算前のプレイヤーの経験値範囲
		public int PRE_EXP_MIN;
		//演算前のプレイヤーの経験値範囲
		public int PRE_EXP_MAX;
		//演算前の経験値
		public int PRE_EXP;
		public int PRE_AP;
		public int PRE_MAX_AP;
		//獲得価値
		public int GET_MONEY;
		//獲得ランキングポイント
		public int GET_RANKING_POINT;
		//プレイヤーのEXP
		public int playerExp;
		//クエストEXP
		public int questExp;
		//ランキングで増加率
		public int RANKING_BONUS;
		//合計獲得ランキングポイント
		public int SUM_RANKING_POINT;
		public int isRaid;
		/// <summary>
		/// Unlike the lists, this field has no initializer and stays null until assigned, so guard
		/// any read of its fields.
		/// </summary>
		public questEstimate questEstimate;
		public int edFlg;
		/// <summary>
		/// Each of the four lists starts empty, so a new result can be looped over without null
		/// checks.
		/// </summary>
		public List<rewardInfo> rewardList = new List<rewardInfo>();
		public List<folderInfo> folderInfo = new List<folderInfo>();
		public List<playerLevelUpInfo> playerLevelUpInfo = new List<playerLevelUpInfo>();
		public List<joinUserList> joinUserList = new List<joinUserList>();
	}
    
    /// <summary>
    /// UNIT_NAME is a string even though the copied comment lists numbered categories, so compare
    /// it as text.
    /// </summary>
    public class rewardInfo
    {
        //ITEM_CODE
        public int ITEM_CODE;
		//ITEMの個数
		public int AMOUNT;
		//ITEMのファィル画像名
		public string FILE_PATH;
		//ITEM名
		public string ITEM_NAME;
		//レアリティ1-5
		public int RARE_RANK;
		//アイテム表示区分(1：経験値、2：売却価値、3：素材、4：初回ミッション進行形など)
		public string UNIT_NAME;
	}
    
    /// <summary>
    /// Ten ratio strings split by suffix d, c, b, a and s, each paired with separate exp and vm
    /// values. Parse them to numbers before any arithmetic, unlike the int _terms and ratio fields.
    /// </summary>
    public class questEstimate
    {
        public int resign_terms;
		public int combo_terms;
		public int cancel_terms;
		public int damage_terms;
		public int survival_1_terms;
		public int survival_2_terms;
		public int survival_3_terms;
		public int survival_4_terms;
		public int speed_terms;
		public int exp_ratio;
		public int vm_ratio;
		//算出された点数
		public int estimate_score;
		public string base_exp_bonus_ratio_d;
		public string base_vm_bonus_ratio_d;
		public string base_exp_bonus_ratio_c;
		public string base_vm_bonus_ratio_c;
		public string base_exp_bonus_ratio_b;
		public string base_vm_bonus_ratio_b;
		public string base_exp_bonus_ratio_a;
		public string base_vm_bonus_ratio_a;
		public string base_exp_bonus_ratio_s;
		public string base_vm_bonus_ratio_s;
	}
    
    public class phantomInfo
    {
        public int RANK;
		public int RARE_RANK;
		public int IS_AROUSAL_FLG;
		//演算前のレベル
		public int PRE_LEVEL;
		//演算前のExpの範囲
		public int PRE_EXP_MIN;
		//演算前のExpの範囲
		public int PRE_EXP_MAX;
		//演算前のExp
		public int PRE_EXP;
		//演算後のNextExp
		public int NEXT_EXP;
		//プレイヤーフェムフォルダにあるキャラ
		public int CHARA_ID;
		//プレイヤーフェムフォルダにあるキャラ共通コード
		public int ITEM_CODE;
		//キャラファイル画像名
		public string FILE_PATH;
		//キャラ名
		public string ITEM_NAME;
		//レベルアップした後での現在の経験値
		public int CURRENT_LV_EXP;
		//レベルアップした後での現在の経験値
		public int NEXT_LV_EXP;
		/// <summary>
		/// Empty on a new phantomInfo. Its entries carry only LEVEL and EXP_MAX, without the MAX_AP
		/// that playerLevelUpInfo has.
		/// </summary>
		public List<phantomLevelUpInfo> phantomLevelUpInfo = new List<phantomLevelUpInfo>();
		//レベルアップした後での現在のレベル
		public int CURRENT_LEVEL;
	}
    
    public class playerLevelUpInfo
    {
        //レベル
        public int LEVEL;
		//プレイヤーの次レベルまでの範囲
		public int EXP_MAX;
		//MaxAP
		public int MAX_AP;
	}
    
    public class phantomLevelUpInfo
    {
        //レベル
        public int LEVEL;
		//プレイヤーのキャラ（フェム）の次レベルまでの範囲
		public int EXP_MAX;
	}
    
    /// <summary>
    /// IS_FRIEND and CHARA_IS_AROUSAL_FLG are ints, so compare them with values rather than using
    /// them as bools.
    /// </summary>
    public class joinUserList
    {
        //ユーザーのID
        public int USER_ID;
		//ユーザーの名前
		public string USER_NAME;
		//ユーザーのアイコン
		public string ICON_FILE_PATH;
		//ユーザーのダメージ
		public int TOTAL_DAMAGE;
		//ユーザーのレベル
		public int USER_LEVEL;
		//ユーザーのフレンドかどうです。0 - 違う　1 - フレーン
		public int IS_FRIEND;
		public int RANKING;
		//ユーザーのキャラのレア
		public int CHARA_RARE_RANK;
		//ユーザーのキャラの解放状態
		public int CHARA_IS_AROUSAL_FLG;
		//ユーザーのキャラのレベル
		public int CHARA_LEVEL;
		//ユーザーのキャラのランク
		public int CHARA_RANK;
	}
    
    /// <summary>
    /// Groups phantomInfo entries under a FOLDER_CODE with a DISP_ORDER. Nothing here sorts by
    /// DISP_ORDER, so display order must be applied by the reader.
    /// </summary>
    public class folderInfo
    {
        public int FOLDER_CODE;
		public int DISP_ORDER;
		/// <summary>
		/// Starts empty, so a folder with no characters loops zero times.
		/// </summary>
		public List<phantomInfo> phantomInfo = new List<phantomInfo>();
	}
    
}
