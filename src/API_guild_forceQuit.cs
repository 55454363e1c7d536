
//------------------------------------------------------
//PP_guild_forceQuit
//------------------------------------------------------
public class API_guild_forceQuit : ApiParserBase
{
    /// <summary>
    /// Holds two int outcome fields, and both read 0 on a new instance until assigned.
    /// </summary>
    public class result
    {
        public int QUIT_RESULT;
		public int ERR_CODE;
	}
    
}
