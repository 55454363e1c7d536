/*
 * Friend search result: current friend count and its limit, plus one friendInfo per matched user
 * with name, icon, last login text, status, level and TOTAL_PARAM.
 */
using System.Collections.Generic;

//------------------------------------------------------
//PP_friends_search
//------------------------------------------------------
public class API_friends_search : ApiParserBase
{
    public class result
    {
        public int FRIEND_COUNT;
		public int LIMIT_COUNT;
	    public List<friendInfo> friendList = new List<friendInfo>();
	}
    
    public class friendInfo
    {
        public int USER_ID;
		public string USER_NAME;
		public string ICON_FILE_PATH;
		public string LOGIN_DATE;
		public int STATUS;
		public int LEVEL;
		public int TOTAL_PARAM;
	}
    
}
