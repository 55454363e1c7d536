
//------------------------------------------------------
//108.クエスト情報取得API
//PP_maingame_getQuestDetail
//------------------------------------------------------
public class API_maingame_getQuestDetail : ApiParserBase
{
    /// <summary>
    /// One quest's detail as flat fields, with the dates kept as strings, so any time arithmetic
    /// must parse them first.
    /// </summary>
    public class result
    {
        public string BOSS_NAME;
		public string BOSS_CHARA_FILE_PATH;
		public int BOSS_LEVEL;
		public string END_DATE;
		public string QUEST_END_DATE;
		public int JOIN_USER_CNT;
		public int MAX_USER_CNT;
		public int QUEST_ID;
		public int MODE;
		public string AREA_NAME;
		public int USE_AP;
		public int DISAPPEARANCE_SEC;
		/// <summary>
		/// IS_RAID_FLG and IS_TIMEOVER_FLG are ints, not bools, so test them against a value.
		/// </summary>
		public int IS_RAID_FLG;
		public int IS_TIMEOVER_FLG;
	}
    
}
