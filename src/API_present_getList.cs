/*
 * One page of presents: presentInfoList with offset and limit describe the page, totalPresentCount
 * counts every present, and the two max counts cap characters and equipment.
 */
using System.Collections.Generic;

public class API_present_getList : ApiParserBase
{

	public class result
	{
		public List<presentInfo> presentInfoList = new List<presentInfo>();
		public int totalPresentCount;
		public int offset;
		public int limit;
		public int maxTotalCharaCount;
		public int maxTotalEquipCount;
	}


	public class presentInfo
	{
		public int PRESENT_REG_ID;
		public int ITEM_CODE;
		public int ITEM_DIV_CODE;
		public string ITEM_NAME;
		public int COUNT;
		public string UNIT_NAME;
		public string FILE_PATH;
		public string MESSAGE;
		public string SEND_DATE;
		public bool LIMIT_OVER;
	}
}
