/*
 * Models the guild detail response as plain public fields: result holds guild-level settings and
 * counts plus a MEMBER_INFO list, and each member entry carries one user's profile, level and role
 * flags.
 */
using System.Collections.Generic;

//------------------------------------------------------
//PP_guild_detail
//------------------------------------------------------
public class API_guild_detail : ApiParserBase
{
    public class result
    {
        public string GUILD_NAME;
		public string ICON_FILE_PATH;
		public int JOIN_SETTING;
		public int GUILD_TYPE;
		public int GUILD_MASTER_ID;
		public int GUILD_ID;
		public int MAX_MEMBER_CNT;
		public string COMMENT;
	    public List<member> MEMBER_INFO = new List<member>();
	}
    
    public class member
    {
        public int USER_ID;
		public string USER_NAME;
		public string ICON_FILE_PATH;
		public string LOGIN_DATE;
		/// <summary>
		/// The two role flags are separate ints, so nothing here stops both being nonzero for one
		/// member.
		/// </summary>
		public int IS_GUILD_MASTER;
		public int IS_SUB_GUILD_MASTER;
		public int TOTAL_PARAM;
		public int LEVEL;
	}
    
}
