/*
 * Result of changing a deck's settings; its only field reports success as an int flag.
 */
using System.Collections.Generic;

//------------------------------------------------------
//PP_formation_changeDeckInfo
//------------------------------------------------------
public class API_formation_changeDeckInfo : ApiParserBase
{
    public class result
    {
        //リーダー変更に成功したか { 0:false, 1:true }
        public int IS_SUCCESS;
	}
    
}
