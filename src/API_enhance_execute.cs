using System.Collections.Generic;

//------------------------------------------------------
//PP_enhance_execute
//------------------------------------------------------
public class API_enhance_execute : ApiParserBase
{
    public class result
    {
        //強化抽選結果 { 1:成功, 2:超成功, 3:大成功 }
        public int enhanceLotteryResult;
		//獲得経験値
		public int addExp;
		public charaInfo charaInfo;
		public List<skillInfo> skillInfo = new List<skillInfo>();
	}
    
    public class charaInfo
    {
        //アイテム共通コード（FL_ITEM_MST.ITEM_CODE)
        public int ITEM_CODE;
		//名称
		public string ITEM_NAME;
		//画像ファイルパス
		public string FILE_PATH;
		//レアリティ
		public int RARE_RANK;
		//覚醒済みかどうか { 0:false, 1:true }
		public int IS_AROUSAL;
		//ランク
		public int RANK;
		//強化後のパラメータ
		public int HP;
		public int ATK;
		public int DEF;
		public int SPD;
		//所属属性
		public int ATTRIBUTE_CODE;
		//限界突破レベル
		public int LEVEL_LEVEL;
		//経験値
		public int EXP;
		//次のレベルまでの経験値
		public int NEXT_EXP;
		//レベル
		public int LEVEL;
		//最大レベル
		public int MAX_LEVEL;
		//強化前のパラメータ
		public beforeEnhanceInfo beforeEnhanceInfo;
	}
    
    public class beforeEnhanceInfo
    {
        public int HP;
		public int ATK;
		public int DEF;
		public int SPD;
		//経験値
		public int EXP;
		//次のレベルまでの経験値
		public int NEXT_EXP;
		//レベル
		public int LEVEL;
	}
    
    public class skillInfo
    {
        //スキルコード
        public int SKILL_CODE;
		//スキル区分
		public int SKILL_DIV_CODE;
		//表示スキル名
		public string SKILL_NAME;
		//強化前スキルレベル
		public int BEFORE_LEVEL;
		//強化後スキルレベル
		public int AFTER_LEVEL;
		//最大スキルレベル
		public int MAX_LEVEL;
	}
    
}
