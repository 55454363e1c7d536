/// <summary>
/// マニュアルの閲覧状況
/// </summary>
public class API_user_getManualInfo : ApiParserBase
{
	public class result
	{
		public int MANUAL_CODE;
		/// <summary>表示済み (0:未表示)</summary>
		public int IS_SHOWN;
	}
}
