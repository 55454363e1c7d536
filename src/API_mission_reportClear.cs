/// <summary>
/// アチーブメント (ミッション) のクリア報告と報酬の受け取り
/// </summary>
public class API_mission_reportClear : ApiParserBase
{
	public class result
	{
		/// <summary>受け取り結果 (1以上で成功)</summary>
		public int clearResult;
	}
}
