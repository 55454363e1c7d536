using System.Collections.Generic;

/// <summary>
/// アチーブメント (ミッション) 一覧
/// </summary>
public class API_mission_getList : ApiParserBase
{
	/// <summary>
	/// The list starts empty, so a response without missions leaves an empty list rather than null.
	/// </summary>
	public class result
	{
		public List<missionInfo> missionInfoList = new List<missionInfo>();
	}

	public class missionInfo
	{
		/// <summary>ミッションコード</summary>
		public int MISSION_CODE;
		/// <summary>ミッション区分 (1:デイリー 2:通常)</summary>
		public string MISSION_DIV;
		public string TITLE;
		public string DESCRIPTION;
		/// <summary>クリア状態 (1:未クリア 2:クリア 3:受取済)</summary>
		public int CLEAR_FLG;
		/// <summary>達成数</summary>
		public int USER_CLEAR_COUNT;
		/// <summary>達成に必要な数</summary>
		public int TOTAL_COUNT;
		/// <summary>
		/// Progress reads as USER_CLEAR_COUNT of TOTAL_COUNT, for example 3 of 5. The reward fields
		/// describe a single item.
		/// </summary>
		public int REWARD_ITEM_CODE;
		public string REWARD_ITEM_NAME;
		public int REWARD_ITEM_AMOUNT;
		public string REWARD_ITEM_FILE_PATH;
	}
}
