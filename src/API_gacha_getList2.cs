/*
 * Each gachaData names the item it consumes through TICKET_ITEM_CODE and the count per pull
 * through TICKET_NUM, while ticketData entries carry ITEM_CODE and AMOUNT. Matching the two by
 * code gives how many pulls are possible, e.g. AMOUNT 25 with TICKET_NUM 10 allows 25 / 10 = 2.
 */
using System.Collections.Generic;

//------------------------------------------------------
// ガチャ一覧 (販売中のガチャと、引くのに使うチケットの所持数)
//------------------------------------------------------
public class API_gacha_getList2 : ApiParserBase
{

	public class result
	{
		public List<gachaData> gachaList = new List<gachaData>();
		public List<ticketData> ticketItemList = new List<ticketData>();
	}


	public class gachaData
	{
		public int GACHA_CODE;
		public string GACHA_NAME;
		public string FILE_PATH;
		public string CATCH_COPY;
		public string DETAIL;
		public string BUTTON_TITLE;
		//引くのに使うアイテム (チケット、ソウルジェム)
		public int TICKET_ITEM_CODE;
		//1回に使う数
		public int TICKET_NUM;
		public string START_DATE;
		public string END_DATE;
		public string GACHA_HASH;
		//演出の区分 1:10連目 2:11～20連目 3:21～30連目
		public int PAGE_DIV;
		//排出レア度の下限
		public int RARE_RANK_MIN;
	}


	public class ticketData
	{
		public int ITEM_CODE;
		public string ITEM_NAME;
		public string UNIT_NAME;
		public string FILE_PATH;
		//所持数
		public int AMOUNT;
	}
}
