
//------------------------------------------------------
//PP_guild_request
//------------------------------------------------------
public class API_guild_request : ApiParserBase
{
    /// <summary>
    /// Returns join and ERR_CODE together with a JOIN_SETTING field named the same as the one in
    /// API_guild_detail.result.
    /// </summary>
    public class result
    {
        public int join;
		public int ERR_CODE;
		public int JOIN_SETTING;
	}
    
}
