/*
 * One gachaItem per item a gacha can drop, with code, name, image and RARE_RANK; the list starts
 * empty.
 */
using System.Collections.Generic;

//------------------------------------------------------
// ガチャのラインナップ (排出されるアイテム)
//------------------------------------------------------
public class API_gacha_itemLineup : ApiParserBase
{

	public class result
	{
		public List<gachaItem> gachaItemList = new List<gachaItem>();
	}


	public class gachaItem
	{
		public int ITEM_CODE;
		public string ITEM_NAME;
		public string FILE_PATH;
		public int RARE_RANK;
	}
}
