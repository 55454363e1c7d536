
//------------------------------------------------------
//PP_maingame_endQuest
//------------------------------------------------------
public class API_maingame_endQuest : ApiParserBase
{
    public class result
    {
        /// <summary>
        /// The only field, and it reads 0 on a new instance until assigned.
        /// </summary>
        public int selectResult;
	}
    
}
