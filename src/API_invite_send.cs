
//------------------------------------------------------
//PP_invite_send
//------------------------------------------------------
public class API_invite_send : ApiParserBase
{
    public class result
    {
        /// <summary>
        /// This is a bool, while the other flag-like fields in these results are ints.
        /// </summary>
        public bool GET_REWARD;
	}
    
}
