/*
 * Describes a sale response: sold charaInfo entries plus three integers, oldVm, getVm and vm.
 */
using System.Collections.Generic;


public class API_sell_execute : ApiParserBase
{

	public class result
	{

		public List<charaInfo> soldCharaList = new List<charaInfo>();
		public int oldVm;
		public int getVm;
		public int vm;
	}


	public class charaInfo
	{
		public int CHARA_ID;
		public int ITEM_CODE;
		public string ITEM_NAME;
		public string FILE_PATH;
	}
}
