/*
 * Describes a ranking response. The result holds the user's own level, points, rank and reward
 * border rank. It also holds a list of rankingInfo rows and a list of rewardList tiers, each tier
 * carrying an itemList of rewards.
 */
using System.Collections.Generic;

public class API_ranking_getRankingInfo : ApiParserBase
{
	public class result
	{
		public int MY_LEVEL;
		public int GET_POINT;
		public int REWARD_GET_BORDER_RANK;
		public int RANK;
		public List<rankingInfo> rankingInfo = new List<rankingInfo>();
		public List<rewardList> rewardList = new List<rewardList>();
	}
	public class rankingInfo
	{
		public int USER_ID;
		public string USER_NAME;
		public string ICON_FILE_PATH;
		public int CHARA_RARE_RANK;
		public int CHARA_RANK;
		public int CHARA_LEVEL;
		public int IS_AROUSAL;
		public int USER_LEVEL;
		public int GET_POINT;
		public int RANK;
	}
	public class rewardList
	{
		public int UPPER_RANK;
		public int LOWER_RANK;
		public int BORDER_POINT;
		/// <summary>
		/// Each tier owns its own item list, which starts empty.
		/// </summary>
		public List<itemList> itemList = new List<itemList>();
	}
	public class itemList
	{
		public string ITEM_NAME;
		public int COUNT;
		public string UNIT_NAME;
		public string FILE_PATH;
		public int RARE_RANK;
	}
	
}
