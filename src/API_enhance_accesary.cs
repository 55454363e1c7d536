using System.Collections.Generic;

//------------------------------------------------------
//PP_enhance_accesary
//------------------------------------------------------
public class API_enhance_accesary : ApiParserBase
{
    public class result
    {
        //強化抽選結果 { 0:失敗, 1:成功 }
        public int enhanceLotteryResult;
		//新しいスロットを得たか
		public bool isGetNewSlot;
		//新しく得たスロットの名称
		public string NewSlotName;
		//強化後の所持VM
		public int afterVM;
		public equipInfo equipInfo;
	}
    
    public class equipInfo
    {
        //名称
        public string ITEM_NAME;
		//画像ファイルパス
		public string FILE_PATH;
		//レアリティ
		public int RARE_RANK;
		//装備レベル
		public int LEVEL;
		//HP増加率
		public int HP;
		//アタック増加率
		public int ATK;
		//防御増加率
		public int DEF;
		//スピード増加率
		public int SPD;
		//スキル発動率増加率
		public int SPECIAL_SKILL_OCCURRING_RATIO;
		//状態異常無効化率増加率
		public int UNUSUAL_STATUS_RESISTANT_RATIO;
		//クリティカル発生率増加率
		public int CRITICAL_OCCURING_RATIO;
		//クリティカルダメージ増加率
		public int CRITICAL_DAMAGE_MAGNIFICATION_RATIO;
		//次の強化必要コスト
		public int ACCESARY_LVUP_COST;
	}
    
}
