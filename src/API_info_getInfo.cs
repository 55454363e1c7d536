using System.Collections.Generic;

/// <summary>
/// お知らせ一覧
/// </summary>
public class API_info_getInfo : ApiParserBase
{
	public class result
	{
		public int offset;
		public List<messageInfo> messageInfoList = new List<messageInfo>();
	}

	public class messageInfo
	{
		/// <summary>お知らせの登録ID</summary>
		public int REG_ID;
		/// <summary>インフォメーション区分 (10:お知らせ 20:イベント 30:ガチャ 40:ショップ 50:不具合)</summary>
		public int INFORMATION_DIV;
		/// <summary>遷移先区分 (0ならインフォメーション区分)</summary>
		public int LINK_DIV;
		/// <summary>遷移先の詳細</summary>
		public int LINK_DETAIL;
		/// <summary>遷移先URL</summary>
		public string TRANSITION_URL;
		/// <summary>バナー画像</summary>
		public string UPPER_IMAGE_URL;
		/// <summary>バナーボタンの画像</summary>
		public string PRESENT_FILE_PATH;
		/// <summary>表示日時 (yyyy-MM-dd HH:mm:ss)</summary>
		public string DISP_DATE;
		public string TITLE;
		public string DETAIL;
		/// <summary>既読 (0:未読)</summary>
		public int IS_READ;
	}
}
