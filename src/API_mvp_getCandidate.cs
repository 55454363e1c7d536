/*
 * Describes a candidate list: userInfo entries with id, name, icon path and total damage.
 */
using System.Collections.Generic;
using P31RestKit;

public class API_mvp_getCandidate : ApiParserBase
{

	public class result
	{
		public List<userInfo> candidateList = new List<userInfo>();
	}


	public class userInfo
	{
		public int USER_ID;
		public string USER_NAME;
		public string ICON_FILE_PATH;
		public int TOTAL_DAMAGE;
	}
}
