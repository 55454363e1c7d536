/*
 * Models received invitations: result wraps requestForInviteList entries. Each entry names the
 * inviting user and the quest, and carries one nested questInfo with the quest's times, helper
 * count, boss name and HP values.
 */
using System.Collections.Generic;

//------------------------------------------------------
//発見一覧情報取得
//PP_maingame_getRequestForInviteList
//------------------------------------------------------
public class API_maingame_getRequestForInviteList : ApiParserBase
{
    public class result
    {
        public List<requestForInviteList> requestForInviteList = new List<requestForInviteList>();
	}
    
    public class requestForInviteList
    {
        //クエストID
        public int QUEST_ID;
		//招待してくれたユーザーのユーザーID
		public int INVITE_FROM_USER_ID;
		//招待してくれたユーザーのユーザー名
		public string INVITE_FROM_USER_NAME;
		//招待してくれたユーザーの画像ファイルパス
		public string INVITE_FROM_USER_ICON_FILE_PATH;
		//招待の区分（2.フレンド、3.エリア内のユーザー）
		public int INVITE_DIV;
		//招待日
		public string INVITE_DATE;
		/// <summary>
		/// Has no initializer, so it stays null on a new entry until assigned. Check it before
		/// reading its fields.
		/// </summary>
		public questInfo questInfo;
	}
    
    public class questInfo
    {
        //クエスト開始時間
        public string CHECK_DATE;
		//クエスト終了時間（救援要請ボタンを押した場合は待機が継続する時間）
		public string DISAPPEARANCE_DATE;
		//救援の参加人数
		public int COOPERATION_USER_CNT;
		//ボスの名称
		public string BOSS_CHARA_NAME;
		//ボスの最大HP
		public int MAX_HP;
		//0:まだ救援要請ボタンをおしていない, 1:救援要請ボタンをおしている
		public int HP;
	}
    
}
