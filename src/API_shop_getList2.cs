/*
 * Describes a shop listing response. The result holds shopItemInfo entries, bannerInfo entries and
 * two maximum counts. Each shop item carries a CONTENTS list of itemarr entries with a name, count
 * and path.
 */
using System.Collections.Generic;
using P31RestKit;

public class API_shop_getList2 : ApiParserBase
{

	public class result
	{
		public List<shopItemInfo> shopItem = new List<shopItemInfo>();
		public List<bannerInfo> bannerList = new List<bannerInfo>();
		public int maxTotalCharaCount;
		public int maxTotalEquipCount;
	}


	public class shopItemInfo
	{
		public int SHOP_ITEM_CODE;
		public int SHOP_DIV_CODE;
		public string PLATFORM_ITEM_CODE;
		public int ITEM_CODE;
		public string ITEM_NAME;
		public string FILE_PATH;
		public int AMOUNT;
		public string UNIT_NAME;
		public int BONUS_AMOUNT;
		public string CATCH_COPY;
		public int PRICE;
		public string TICKET_ITEM_NAME;
		public int TICKET_AMOUNT;
		public string TICKET_UNIT_NAME;
		public string TICKET_FILE_PATH;
		public string START_DATE;
		public string END_DATE;
		public int LIMIT_SALE_DIV;
		public int LIMIT_SALE_COUNT;
		public int LIMIT_SALE_PRICE;
		public int RECOMMEND_FLG;
		public int MAX_TOTAL_BUY_COUNT;
		public int TOTAL_BUY_COUNT;
		public int HAS_AMOUNT;
		public string END_DATE_STR;

		/// <summary>
		/// Starts empty, so an item with no bundled contents loops zero times.
		/// </summary>
		public List<itemarr> CONTENTS = new List<itemarr>();
	}


	/// <summary>
	/// Inherits every member of API_user_login.bannerInfo and adds TITLE and BANNER_DIV.
	/// </summary>
	public class bannerInfo : API_user_login.bannerInfo
	{
		public string TITLE;
		public int BANNER_DIV;
	}


	public class itemarr
	{
		public string NAME;
		public int COUNT;
		public string FILE_PATH;
	}
}
