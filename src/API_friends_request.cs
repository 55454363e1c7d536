//------------------------------------------------------
//PP_friends_request
//------------------------------------------------------
public class API_friends_request : ApiParserBase
{
    public class result
    {
		/// <summary>
		/// The request's outcome comes back solely as this error code.
		/// </summary>
		public int ERR_CODE;
	}
    
}
