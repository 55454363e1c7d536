/*
 * A list of guilds, one guildDetail each with name, icon, join setting, type, detail and ID.
 * MEMBER_COUNT against MAX_MEMBER_CNT gives the room left, e.g. 18 of 20 leaves 2.
 */
using System.Collections.Generic;

//------------------------------------------------------
//PP_guild_MyRequest
//------------------------------------------------------
public class API_guild_MyRequest : ApiParserBase
{
    public class result
    {
        public List<guildDetail> GUILD_INFO = new List<guildDetail>();
	}
    
    public class guildDetail
    {
        public string GUILD_NAME;
		public string ICON_FILE_PATH;
		public int JOIN_SETTING;
		public int GUILD_TYPE;
		public string DETAIL;
		public int GUILD_ID;
		public int MEMBER_COUNT;
		public int MAX_MEMBER_CNT;
	}
    
}
