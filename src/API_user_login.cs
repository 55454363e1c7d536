using System.Collections.Generic;

/// <summary>
/// ログイン (ログインボーナス・告知・バナー)
/// </summary>
public class API_user_login : ApiParserBase
{
	/// <summary>
	/// The bonus object and both lists start non-null and empty, so a login without bonus, CM or
	/// banners leaves them empty. getRewardPos indexes bonusItem: 0 is the first day's entry, and
	/// the list must be longer than that index to hold today's reward. CUR_PRESENT_COUNT defaults
	/// to 0.
	/// </summary>
	public class result
	{
		/// <summary>
		/// ログインボーナス
		/// </summary>
		public loginBonus loginBonus = new loginBonus();
		/// <summary>
		/// ログイン時の告知 (CM)
		/// </summary>
		public List<cmInfo> cmList = new List<cmInfo>();
		/// <summary>
		/// マイページのバナー
		/// </summary>
		public List<bannerInfo> bannerList = new List<bannerInfo>();
		/// <summary>
		/// 現在のプレゼント数
		/// </summary>
		public int CUR_PRESENT_COUNT;
	}

	/// <summary>
	/// ログインボーナス
	/// </summary>
	public class loginBonus
	{
		/// <summary>
		/// 今日受け取った報酬の位置 (0 始まりの日数)
		/// </summary>
		public int getRewardPos;
		/// <summary>
		/// 日ごとの報酬
		/// </summary>
		public List<bonusItem> bonusItem = new List<bonusItem>();
	}

	/// <summary>
	/// ログインボーナスの報酬
	/// </summary>
	public class bonusItem
	{
		/// <summary>
		/// アイテム名
		/// </summary>
		public string ITEM_NAME;
		/// <summary>
		/// 個数
		/// </summary>
		public int AMOUNT;
		/// <summary>
		/// アイコンファイルパス
		/// </summary>
		public string FILE_PATH;
	}

	/// <summary>
	/// 告知 (CM)
	/// </summary>
	public class cmInfo
	{
		/// <summary>
		/// CMコード
		/// </summary>
		public int CM_CODE;
		/// <summary>
		/// タイトル
		/// </summary>
		public string TITLE;
		/// <summary>
		/// 画像の下の文章
		/// </summary>
		public string LOWER_TEXT;
		/// <summary>
		/// 画像ファイルパス
		/// </summary>
		public string FILE_PATH;
		/// <summary>
		/// 遷移先区分
		/// </summary>
		public int LINK_DIV;
		/// <summary>
		/// 遷移先URL
		/// </summary>
		public string TRANSITION_URL;
		/// <summary>
		/// 遷移先の詳細 (ガチャIDなど)
		/// </summary>
		public int LINK_DETAIL;
	}

	/// <summary>
	/// バナー
	/// </summary>
	public class bannerInfo
	{
		/// <summary>
		/// バナー画像ファイルパス
		/// </summary>
		public string FILE_PATH;
		/// <summary>
		/// 遷移先区分
		/// </summary>
		public int LINK_DIV;
		/// <summary>
		/// 遷移先URL
		/// </summary>
		public string TRANSITION_URL;
		/// <summary>
		/// 遷移先の詳細 (ガチャIDなど)
		/// </summary>
		public int LINK_DETAIL;
	}
}
