//------------------------------------------------------
//PP_guild_ChangeGuildMaster
//------------------------------------------------------
public class API_guild_ChangeGuildMaster : ApiParserBase
{
    public class result
    {
        /// <summary>
        /// CHANGE_RES carries the handover's outcome and ERR_CODE the error, if any.
        /// </summary>
        public int CHANGE_RES;
		public int ERR_CODE;
	}
    
}
