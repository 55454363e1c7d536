/*
 * Models a user list response: result wraps a list of userList entries, each holding an id, a
 * name, an icon path and a login date as a string.
 */
using System.Collections.Generic;

//------------------------------------------------------
//発見一覧情報取得
//PP_maingame_getInviteUserList
//------------------------------------------------------
public class API_maingame_getInviteUserList : ApiParserBase
{
    public class result
    {
        /// <summary>
        /// The field and its element type share the name userList, and C# resolves each one by
        /// context.
        /// </summary>
        public List<userList> userList = new List<userList>();
	}
    
    public class userList
    {
        //ユーザーID
        public int USER_ID;
		//ユーザー名
		public string USER_NAME;
		public string ICON_FILE_PATH;
		public string LOGIN_DATE;
	}
    
}
