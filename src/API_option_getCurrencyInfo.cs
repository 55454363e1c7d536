/// <summary>
/// 課金アイテム (ソウルジェム) の所持数
/// </summary>
public class API_option_getCurrencyInfo : ApiParserBase
{
	public class result
	{
		/// <summary>購入分</summary>
		public int purchaseCnt;
		/// <summary>無料配布分</summary>
		public int freeCnt;
	}
}
