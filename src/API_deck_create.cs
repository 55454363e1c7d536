/*
 * Result of the deck-create call: result.cardInfoList holds one cardInfo per card, each tying a
 * character and item to a folder and a slot in it.
 */
using System.Collections.Generic;

//------------------------------------------------------
//PP_deck_create
//------------------------------------------------------
public class API_deck_create : ApiParserBase
{
    public class result
    {
        /// <summary>
        /// Starts as an empty list, so an untouched result has zero cards rather than null.
        /// </summary>
        public List<cardInfo> cardInfoList = new List<cardInfo>();
    }
    
    public class cardInfo
    {
        //キャラ識別コード
        public int CHARA_ID;
		//アイテム共通コード（FL_ITEM_MST.ITEM_CODE)
		public int ITEM_CODE;
		//所属フォルダーコード
		public int FOLDER_CODE;
		//フォルダー内の表示順（1-4）
		public int DISP_ORDER;
	}
    
}
