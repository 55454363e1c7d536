/*
 * Holds a rare quest time table nested two levels deep: result.timeTbl lists day entries, and each
 * day's div list holds timeDiv entries with one time_code string.
 */
using System.Collections.Generic;

//------------------------------------------------------
//PP_maingame_getRareQuestTimeTbl
//------------------------------------------------------
public class API_maingame_getRareQuestTimeTbl : ApiParserBase
{
    public class result
    {
        public List<time_table> timeTbl = new List<time_table>();
	}
    
    public class time_table
    {
        //0:カイ 1:ツバサ 2:デネブ 3:アルタイル 4:カンズ
        public int day;
		/// <summary>
		/// Empty on a new day entry, so a day with no slots loops zero times instead of failing on
		/// null.
		/// </summary>
		public List<timeDiv> div = new List<timeDiv>();
	}
    
    public class timeDiv
    {
        public string time_code;
	}
    
}
