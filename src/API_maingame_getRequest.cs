/*
 * Models a request list response: result wraps req_list, and each reqInfo entry describes one
 * request with its quest, guild, requesting user and area fields.
 */
using System.Collections.Generic;

//------------------------------------------------------
//リクエスト取得API
//PP_maingame_getRequest
//------------------------------------------------------
public class API_maingame_getRequest : ApiParserBase
{
    public class result
    {
        public List<reqInfo> req_list = new List<reqInfo>();
	}
    
    public class reqInfo
    {
        public int REQUEST_USER;
		public int QUEST_ID;
		public int GUILD_ID;
		/// <summary>
		/// FRIEND_REQ_FLG and WORLD_REQ_FLG are separate ints, so nothing here prevents both being
		/// nonzero at once.
		/// </summary>
		public int FRIEND_REQ_FLG;
		public int WORLD_REQ_FLG;
		//0-ボス、1-シェア、2-フレンド、3-イベント
		public int QUEST_TYPE;
		/// <summary>
		/// LEFT_SEC is a string, so parse it before comparing it numerically, for example "90"
		/// becomes 90.
		/// </summary>
		public string LEFT_SEC;
		public string DISAPPEARANCE_DATE;
		public int COOPERATION_USER_CNT;
		public string USER_NAME;
		public string ICON_FILE_PATH;
		public int LEVEL;
		public string QUEST_AREA_NAME;
		public string MESSAGE;
	}
    
}
