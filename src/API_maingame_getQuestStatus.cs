/*
 * Models a quest status response as four independent lists: quest records, cooperating users,
 * damage entries and invites. The lists hold no references to one another and relate only through
 * matching QUEST_ID and USER_ID values. Joining them, for example picking one quest's cooperating
 * users and their damage, is left to the reader.
 */
using System.Collections.Generic;

//------------------------------------------------------
//PP_maingame_getQuestStatus
//------------------------------------------------------
public class API_maingame_getQuestStatus : ApiParserBase
{
    /// <summary>
    /// Each list starts empty rather than null on a new instance.
    /// </summary>
    public class result
    {
        public List<questRecordInfo> questRecordInfo = new List<questRecordInfo>();
		public List<coopUserInfo> coopUserInfo = new List<coopUserInfo>();
		public List<damageInfo> damageInfo = new List<damageInfo>();
		public List<inviteInfo> inviteInfo = new List<inviteInfo>();
	}
    
    public class questRecordInfo
    {
        public int QUEST_ID;
		public int USER_ID;
		public int QUEST_CODE;
		public int BOSS_CODE;
		public int BOSS_LEVEL;
		public string CHECK_DATE;
		public string DISAPPEARANCE_DATE;
		public string END_DATE;
		public int STATUS_DIV;
		public int VICTORY_DIV;
		public int APPROVAL_FLG;
		public int COOPERATION_USER_CNT;
		public int ABANDONMENT_FLG;
		public string UPD_DATE;
	}
    
    public class coopUserInfo
    {
        public int QUEST_ID;
		public int USER_ID;
		public int LEVEL;
		public string COOPERATION_DATE;
		public int TRIGGER_FLG;
		public int COOPERATION_FLG;
		public int SECESSION_FLG;
		public int REPORT_COMPLETE_FLG;
		public int INVITE_FLG;
		public int COUNT_UP_FLG;
		public string UPD_DATE;
	}
    
    public class damageInfo
    {
        /// <summary>
        /// Nothing here keeps USER_ID unique within damageInfo, so a per-user total has to be
        /// summed: entries of 300 and 200 for one user give 500.
        /// </summary>
        public int ATTACK_ID;
		public int USER_ID;
		public int QUEST_ID;
		public int ATTACK_DAMAGE;
		public string UPD_DATE;
	}
    
    /// <summary>
    /// Carries its own APPROVAL_FLG, which is separate from the one in questRecordInfo, so the two
    /// can differ.
    /// </summary>
    public class inviteInfo
    {
        public int USER_ID;
		public int QUEST_ID;
		public int INVITE_FROM_USER_ID;
		public int INVITE_DIV;
		public int APPROVAL_FLG;
		public string INVITE_DATE;
		public string UPD_DATE;
	}
    
}
