/*
 * Holds a rare battle schedule: result wraps timeTable entries, each pairing an int day with a
 * single time_div string.
 */
using System.Collections.Generic;

//------------------------------------------------------
//レアバトル開催情報取得
//PP_maingame_getRareBattleInfo
//------------------------------------------------------
public class API_maingame_getRareBattleInfo : ApiParserBase
{
    public class result
    {
        public List<timeTable> timeTable = new List<timeTable>();
	}
    
    /// <summary>
    /// Compare API_maingame_getRareQuestTimeTbl.time_table, which keeps a list of time codes per
    /// day instead of one string.
    /// </summary>
    public class timeTable
    {
        //0:カイ 1:ツバサ 2:デネブ 3:アルタイル 4:カンズ
        public int day;
		//時間帯
		public string time_div;
	}
    
}
