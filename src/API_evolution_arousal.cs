/*
 * Result of awakening a character. result.charaInfo carries the item code, image path and stats
 * after awakening, and its beforeInfo nests the earlier image path and stats, pairing the two
 * snapshots for comparison.
 */
using System.Collections.Generic;

//------------------------------------------------------
//PP_evolution_arousal
//------------------------------------------------------
public class API_evolution_arousal : ApiParserBase
{
    public class result
    {
        /// <summary>
        /// Not initialised, unlike the list fields in these results, so it stays null unless
        /// filled.
        /// </summary>
        public charaEquipInfo charaInfo;
	}
    
    public class charaEquipInfo
    {
        //アイテム共通コード（FL_ITEM_MST.ITEM_CODE)
        public int ITEM_CODE;
		//名称
		public string ITEM_NAME;
		//覚醒後の画像ファイルパス
		public string FILE_PATH;
		//レアリティ
		public int RARE_RANK;
		//覚醒後のパラメータ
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
		//覚醒前のパラメータ
		public paramInfo beforeInfo;
	}
    
    /// <summary>
    /// Earlier snapshot; unlike the rank-up paramInfo it has its own FILE_PATH, since the image
    /// differs before and after awakening.
    /// </summary>
    public class paramInfo
    {
        //覚醒前の画像ファイルパス
        public string FILE_PATH;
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
    
}
