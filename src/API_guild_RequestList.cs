/*
 * A list of users, one userDetail each with name, icon, last login text, status, level and TOTAL.
 * REG_ID identifies the entry itself, apart from USER_ID.
 */
using System.Collections.Generic;

//------------------------------------------------------
//PP_guild_RequestList
//------------------------------------------------------
public class API_guild_RequestList : ApiParserBase
{
    public class result
    {
        public List<userDetail> REQUEST_INFO = new List<userDetail>();
	}
    
    public class userDetail
    {
        public int REG_ID;
		public int USER_ID;
		public string USER_NAME;
		public string ICON_FILE_PATH;
		public string LOGIN_DATE;
		public int STATUS;
		public int LEVEL;
		public int TOTAL;
	}
    
}
