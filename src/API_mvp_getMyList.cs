/*
 * Describes a paged present list: presentInfo entries plus totalPresentCount, offset and limit.
 */
using System.Collections.Generic;
using P31RestKit;

public class API_mvp_getMyList : ApiParserBase
{

	public class result
	{
		public List<presentInfo> presentInfoList = new List<presentInfo>();
		/// <summary>
		/// Sits beside the list, and nothing here ties it to the list's Count.
		/// </summary>
		public int totalPresentCount;
		public int offset;
		public int limit;
	}


	public class presentInfo
	{
		public int PRESENT_REG_ID;
		public int ITEM_CODE;
		public string ITEM_NAME;
		public int COUNT;
		public string UNIT_NAME;
		public string FILE_PATH;
		public string SEND_DATE;
	}
}
