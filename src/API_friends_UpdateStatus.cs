//------------------------------------------------------
//PP_friends_UpdateStatus
//------------------------------------------------------
public class API_friends_UpdateStatus : ApiParserBase
{
    public class result
    {
		/// <summary>
		/// The result's only field; the call reports its outcome through this code.
		/// </summary>
		public int ERR_CODE;
	}
    
}
