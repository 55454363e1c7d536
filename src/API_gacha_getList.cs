/*
 * Two lists: gachaList gives each gacha's code, name, image, detail and tickets per pull, and
 * ticketItemList each ticket's unit name, image and owned amount. Ticket entries carry no
 * ITEM_CODE, so they cannot be matched to a gacha by code.
 */
using System.Collections.Generic;

//------------------------------------------------------
// ガチャ一覧 (チュートリアルガチャ、ラインナップページの受け渡し)
//------------------------------------------------------
public class API_gacha_getList : ApiParserBase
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
		public string DETAIL;
		public int TICKET_NUM;
	}


	public class ticketData
	{
		public string UNIT_NAME;
		public string FILE_PATH;
		public int AMOUNT;
	}
}
