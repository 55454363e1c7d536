
//------------------------------------------------------
//PP_guild_reject
//------------------------------------------------------
public class API_guild_reject : ApiParserBase
{
    /// <summary>
    /// Unlike the other guild result types, this one holds only reject_result and has no ERR_CODE.
    /// </summary>
    public class result
    {
        public int reject_result;
	}
    
}
