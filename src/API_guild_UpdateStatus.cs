//------------------------------------------------------
//PP_guild_UpdateStatus
//------------------------------------------------------
public class API_guild_UpdateStatus : ApiParserBase
{
    public class result
    {
        /// <summary>
        /// UPDATE_RESULT carries the update's outcome and ERR_CODE the error, if any.
        /// </summary>
        public int UPDATE_RESULT;
		public int ERR_CODE;
	}
    
}
