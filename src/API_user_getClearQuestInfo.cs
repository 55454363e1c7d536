/*
 * Describes a list of quest areas, each with a tab division, area code and area name.
 */
using System.Collections.Generic;


public class API_user_getClearQuestInfo : ApiParserBase
{
	public class result
	{
        public List<questAreaInfo> questAreaInfo = new List<questAreaInfo>();
	}
	public class questAreaInfo
	{
		public int TAB_DIV;
		public int QUEST_AREA_CODE;
		public string QUEST_AREA_NAME;
	}

}
