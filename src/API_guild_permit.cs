
//------------------------------------------------------
//PP_guild_permit
//------------------------------------------------------
public class API_guild_permit : ApiParserBase
{
    /// <summary>
    /// Holds permit_result and ERR_CODE, and both ints default to 0 on a new instance.
    /// </summary>
    public class result
    {
        public int permit_result;
		public int ERR_CODE;
	}
    
}
