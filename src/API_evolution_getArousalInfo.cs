/*
 * Awakening requirements: whether the character is already awakened and, in materialInfo, each
 * material item with the AMOUNT needed.
 */
using System.Collections.Generic;

//------------------------------------------------------
//PP_evolution_getArousalInfo
//------------------------------------------------------
public class API_evolution_getArousalInfo : ApiParserBase
{
    /// <summary>
    /// is_arousal is an int flag, so test it against 1 rather than as a bool.
    /// </summary>
    public class result
    {
        //覚醒済みかどうか { 0:false, 1:true }
        public int is_arousal;
		//覚醒に必要な素材
		public List<material> materialInfo = new List<material>();
	}
    
    public class material
    {
        //アイテム共通コード（FL_ITEM_MST.ITEM_CODE)
        public int ITEM_CODE;
		//名称
		public string ITEM_NAME;
		//画像ファイルパス
		public string FILE_PATH;
		//レアリティ
		public int RARE_RANK;
		//必要な個数
		public int AMOUNT;
	}
    
}
