//------------------------------------------------------
//PP_guild_create
//------------------------------------------------------
public class API_guild_create : ApiParserBase
{
    public class result
    {
        /// <summary>
        /// Identifier returned for the new guild; ERR_CODE reports a failed creation.
        /// </summary>
        public int GUILD_ID;
		public int ERR_CODE;
	}
    
}
