/*
 * Describes a receive response: a list of receivedPresentInfo entries, each with id, name, count,
 * unit, path and division code.
 */
using System.Collections.Generic;
using P31RestKit;

public class API_mvp_receivePresent : ApiParserBase
{
	public class result
	{
		public List<receivedPresentInfo> receivedPresentList = new List<receivedPresentInfo>();
	}


	public class receivedPresentInfo
	{
		public int PRESENT_REG_ID;
		public string ITEM_NAME;
		public int COUNT;
		public string UNIT_NAME;
		public string FILE_PATH;
		public int ITEM_DIV_CODE;
	}
}
