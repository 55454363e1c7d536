
//------------------------------------------------------
//PP_guild_invite
//------------------------------------------------------
public class API_guild_invite : ApiParserBase
{
    /// <summary>
    /// Holds request_result and ERR_CODE, and both ints default to 0 on a new instance.
    /// </summary>
    public class result
    {
        public int request_result;
		public int ERR_CODE;
	}
    
}
