/*
 * Result of a rank-up. result.charaInfo holds the character after the rank-up, with beforeInfo
 * nesting the earlier stats, level and experience. result.skillInfo lists each skill with its
 * level before and after. Unlike the awakening result, paramInfo here has no image path, so both
 * views share charaInfo.FILE_PATH.
 */
using System.Collections.Generic;

//------------------------------------------------------
//PP_evolution_execute
//------------------------------------------------------
public class API_evolution_execute : ApiParserBase
{
    public class result
    {
        public charaEquipInfo charaInfo;
		/// <summary>
		/// Starts empty; compare BEFORE_LEVEL with AFTER_LEVEL per entry to find skills that rose,
		/// e.g. 3 and 4 means one level gained.
		/// </summary>
		public List<skillInfo> skillInfo = new List<skillInfo>();
	}
    
    public class charaEquipInfo
    {
        //アイテム共通コード（FL_ITEM_MST.ITEM_CODE)
        public int ITEM_CODE;
		//名称
		public string ITEM_NAME;
		//画像ファイルパス
		public string FILE_PATH;
		//レアリティ
		public int RARE_RANK;
		//ランクアップ後のランク
		public int RANK;
		//ランクアップ後のパラメータ
		public int HP;
		public int ATK;
		public int DEF;
		public int SPD;
		//所属属性
		public int ATTRIBUTE_CODE;
		//経験値
		public int EXP;
		//次のレベルまでの経験値
		public int NEXT_EXP;
		//レベル
		public int LEVEL;
		//最大レベル
		public int MAX_LEVEL;
		//ランクアップ前のパラメータ
		public paramInfo beforeInfo;
	}
    
    public class paramInfo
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
		//ランクアップ前スキルレベル
		public int BEFORE_LEVEL;
		//ランクアップ後スキルレベル
		public int AFTER_LEVEL;
		//最大スキルレベル
		public int MAX_LEVEL;
	}
    
}
