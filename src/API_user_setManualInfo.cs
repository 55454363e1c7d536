/// <summary>
/// マニュアルを閲覧済みにする
/// </summary>
public class API_user_setManualInfo : ApiParserBase
{
	public class result
	{
		public int MANUAL_CODE;
	}
}
