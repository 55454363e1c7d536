
//------------------------------------------------------
//PP_guild_quit
//------------------------------------------------------
public class API_guild_quit : ApiParserBase
{
    /// <summary>
    /// Same two fields as API_guild_forceQuit.result, but a separate nested type, so the two are
    /// not interchangeable.
    /// </summary>
    public class result
    {
        public int QUIT_RESULT;
		public int ERR_CODE;
	}
    
}
