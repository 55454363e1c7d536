using System.Collections.Generic;

//------------------------------------------------------
//PP_item_getList
//------------------------------------------------------
public class API_item_getList : ApiParserBase
{
    public class result
    {
        public int totalCount;
        public int maxTotalCharaCount;
        public int maxTotalEquipCount;
        public List<charaInfo> charaList = new List<charaInfo>();
        public List<equipInfo> equipList = new List<equipInfo>();
        public List<itemInfo> itemList = new List<itemInfo>();
        public List<accesaryMst> accesaryMst = new List<accesaryMst>();
    }
    
    public class charaInfo
    {
        //アイテム識別コード（FL_CHA_MST.ITEM_CODE)
        public int CHARA_ID;
		//アイテム共通コード（FL_ITEM_MST.ITEM_CODE)
		public int ITEM_CODE;
		public int USE_FLG;
		//フェムレベル（FL_CHA_MST_EXP.LEVEL)
		public int LEVEL;
		//現在の経験値（FL_CHA_MST_EXP.TOTAL_EXP)
		public int TOTAL_EXP;
		//次レベルまでの必要経験値（FL_CHA_MST_EXP.NEXT_LEVEL_EXP)
		public int NEXT_LEVEL_EXP;
		//次使用OK時間までの時間（単位：秒）
		public int INTERVAL_GET_EXP;
		//最大レベル
		public int MAX_LEVEL;
		//現在のアタック値（計算値：アイテムのアタック値＋レベルによるアタック値合計）
		public int TOTAL_ATTACK;
		//現在の防御値（計算値：アイテムの防御値＋レベルによる防御値合計）
		public int TOTAL_DEFENSE;
		//現在のスピード値（現在のスピード値＋レベルによるスピード値合計）
		public int TOTAL_SPEED;
		//現在のHP値（計算値：アイテムのHP値＋レベルによるHP値合計）
		public int TOTAL_HP;
		//現在のスキル発動率（フェムマスタ＋アイテム＋レベルマスタ）
		public int TOTAL_SPECIAL_SKILL_OCCURRING_RATIO;
		//現在の状態異常無効化率（フェムマスタ＋アイテム＋レベルマスタ）
		public int TOTAL_UNUSUAL_STATUS_RESISTANT_RATIO;
		//現在のクリティカル発生率（フェムマスタ＋アイテム＋レベルマスタ）
		public int TOTAL_CRITICAL_OCCURING_RATIO;
		//現在のクリティカル倍率（フェムマスタ＋アイテム＋レベルマスタ）
		public int TOTAL_CRITICAL_DAMAGE_MAGNIFICATION_RATIO;
		//アイテムプラスパラメータ（アタック値）
		public int PLUS_ATTACK;
		//アイテムプラスパラメータ（防御値）
		public int PLUS_DEFENSE;
		//アイテムプラスパラメータ（スピード値）
		public int PLUS_SPEED;
		//アイテムプラスパラメータ（HP値）
		public int PLUS_HP;
		//アイテムプラスパラメータ（スキル発動率）
		public int PLUS_SPECIAL_SKILL_OCCURRING_RATIO;
		//アイテムプラスパラメータ（状態異常無効化率）
		public int PLUS_UNUSUAL_STATUS_RESISTANT_RATIO;
		//アイテムプラスパラメータ（クリティカル発生率）
		public int PLUS_CRITICAL_OCCURING_RATIO;
		//アイテムプラスパラメータ（クリルティカル倍率）
		public int PLUS_CRITICAL_DAMAGE_MAGNIFICATION_RATIO;
		//ベースパラメータ（フェムのデフォルト値）
		public int BASE_ATTACK;
		//ベースパラメータ（フェムのデフォルト値）
		public int BASE_DEFENSE;
		//ベースパラメータ（フェムのデフォルト値）
		public int BASE_SPEED;
		//ベースパラメータ（フェムのデフォルト値）
		public int BASE_HP;
		//ベースパラメータ（フェムのデフォルト値）
		public int BASE_SPECIAL_SKILL_OCCURRING_RATIO;
		//ベースパラメータ（フェムのデフォルト値）
		public int BASE_UNUSUAL_STATUS_RESISTANT_RATIO;
		//ベースパラメータ（フェムのデフォルト値）
		public int BASE_CRITICAL_OCCURING_RATIO;
		//ベースパラメータ（フェムのデフォルト値）
		public int BASE_CRITICAL_DAMAGE_MAGNIFICATION_RATIO;
		//アイテムGETした年月日
		public string GET_DATE;
		//現在の限界突破した数
		public int LIMIT_BREAK_COUNT;
		//売却価格
		public int SELL_VM;
		//フォルダーコード（FL_FOLDER_MST.FOLDER_CODE）
		public int FOLDER_CODE;
		//基礎アイテムの最大レベル
		public int BASE_MAX_LEVEL;
		//売却価格（売却価格）
		public int ITEM_COST;
		//所属属性（0：無、1：火、2：水、3：風、4：光、5：闇）
		public int ATTRIBUTE_CODE;
		//名称
		public string ITEM_NAME;
		//ジャンルコード（1：キャラ、2：装備、3：アイテム）
		public int ITEM_DIV_CODE;
		//説明文
		public string ITEM_EFFECT_DETAIL;
		//画像ファイルパス
		public string FILE_PATH;
		//詳細説明
		public string ITEM_DETAIL;
		//レアリティ1-5 { 1:N, 2:R, 3:SR, 4:SSR, 5:UR }
		public int RARE_RANK;
		//属性名
		public string DIV_NAME;
		//アタックプラス値
		public int ATTACK_PLUS;
		//ディフェンスプラス値
		public int DEFENSE_PLUS;
		//スピードプラス値
		public int SPEED_PLUS;
		//HPプラス値
		public int HP_PLUS;
		//覚醒済みかどうか { 0:false, 1:true }
		public int IS_AROUSAL;
		//フェムのランク。転生の数
		public int RANK;
		//譲渡に出した時の電王VM価格
		public int SALE_VALUE;
		//対応譲渡のアンセット電王VM価格
		public int UNSET_VAL;
		//強化によって得られる経験値
		public int ENHANCE_EXP;
		//強化素材にした場合の消費コイン
		public int ENHANCE_COST;
		//強化素材にした場合に影響するグループコード。 SKILL_INFOを複数持つ場合に、対応するLVが入る
		public int SKILL_LVUP_GROUP_CODE;
		//強化素材に出来るかどうか。{ 0:false, 1:true } 
		public int IS_ENHANCE_MATERIAL;
		public List<skillInfo> SKILL_INFO = new List<skillInfo>();
		public List<charaEquipInfo> EQUIP_INFO = new List<charaEquipInfo>();
		public List<setBonusInfo> setBonusInfo = new List<setBonusInfo>();
	}
    
    public class equipInfo
    {
        //装備識別コード（FL_EQU_MST.EQUIPMENT_ID)
        public int EQUIPMENT_ID;
		//アイテム共通コード（FL_ITEM_MST.ITEM_CODE)
		public int ITEM_CODE;
		public int USE_FLG;
		//装備レベル（FL_EQU_MST_EXP.LEVEL)
		public int LEVEL;
		//売却価格
		public int SELL_VM;
		//最大レベル
		public int MAX_LEVEL;
		//HP増加率（％）
		public int HP_ADD_VAL;
		//アタック増加率（％）
		public int ATK_ADD_VAL;
		//防御増加率（％）
		public int DEF_ADD_VAL;
		//スピード増加率（％）
		public int SPEED_ADD_VAL;
		//スキル発動率増加率（％）
		public int SPECIAL_SKILL_OCCURRING_RATIO;
		//状態異常無効化率増加率（％）
		public int UNUSUAL_STATUS_RESISTANT_RATIO;
		//クリティカル発生率増加率（％）
		public int CRITICAL_OCCURING_RATIO;
		//クリティカルダメージ増加率（％）
		public int CRITICAL_DAMAGE_MAGNIFICATION_RATIO;
		//アイテムGETした年月日
		public string GET_DATE;
		//所属属性（0：無、1：火、2：水、3：風、4：光、5：闇）
		public int ATTRIBUTE_CODE;
		//名称
		public string ITEM_NAME;
		//ジャンルコード（1：キャラ、2：装備、3：アイテム）
		public int ITEM_DIV_CODE;
		//対象箇所
		public int ACCESARY_DIV;
		//説明文
		public string ITEM_EFFECT_DETAIL;
		//画像ファイルパス
		public string FILE_PATH;
		//詳細説明
		public string ITEM_DETAIL;
		//レアリティ1-5 { 1:N, 2:R, 3:SR, 4:SSR, 5:UR }
		public int RARE_RANK;
		//属性名
		public string DIV_NAME;
		//Summon スロット
		public string MAIN_SLOT;
		//Subスロット1
		public string SUB1_SLOT;
		//Subスロット2
		public string SUB2_SLOT;
		//Subスロット3
		public string SUB3_SLOT;
		//譲渡出来ないアイテムの電王VM価格
		public int UNSET_VAL;
		//強化必要コスト
		public int ACCESARY_LVUP_COST;
		//{ 0:false, 1:true } が movefloatとなる
		public int ACCESARY_IS_RATIO_FLG;
	}
    
    public class itemInfo
    {
        //アイテム共通コード（FL_ITEM_MST.ITEM_CODE)
        public int ITEM_CODE;
		//名称
		public string ITEM_NAME;
		//説明文
		public string ITEM_EFFECT_DETAIL;
		//画像ファイルパス
		public string FILE_PATH;
		//アイテム表示区分(1：経験値、2：売却価値、3：素材、4：初回ミッション進行形など)
		public int DIV_NAME;
		//所持している個数
		public int COUNT;
		//標準売却価格
		public int SELL_VM;
		//ジャンルコード（1：キャラ、2：装備、3：アイテム）
		public int ITEM_DIV_CODE;
		//レアリティ1-5
		public int RARE_RANK;
	}
    
    public class skillInfo
    {
        //スキルレベル
        public int LEVEL;
		//スキル区分（1：アクティブ、2：リーダー、3：サポート、4：パッシブ）
		public int SKILL_DIV;
		//最大スキルレベル
		public int MAX_LEVEL;
		//スキルコード
		public int SKILL_CODE;
		//表示スキル名
		public string SKILL_NAME;
		//スキル効果説明文
		public string SKILL_EFFECT_DETAIL;
	}
    
    public class charaEquipInfo
    {
        //装備識別コード（FL_EQU_MST.EQUIPMENT_ID)
        public int EQUIPMENT_ID;
		//装備表示番号（1-6）
		public int DISP_ORDER;
	}
    
    public class accesaryMst
    {
        //アクセサリ対象箇所種別コード
        public int ACCESARY_DIV;
		//変化する属性値 { 1:攻撃力, 2:HP, 3:防御, 4:敏捷, 5:スキル発動率, 6:クリティカル率, 7:クリティカルダメージ率, 8:状態異常無効化率 }
		public string DIV_NAME;
		//変化する属性値詳細
		public string DIV_DETAIL;
		//変化する属性値文章
		public string DIV_VAL;
	}
    
    public class setBonusInfo
    {
        //スロットに設定されているアクセサリ対象箇所種別。empty は スロットが空の場合
        public int ACCESARY_DIV;
	}
    
}
