
//------------------------------------------------------
//引き継ぎコード発行API
//PP_takeover_getCode
//------------------------------------------------------
public class API_takeover_getCode : ApiParserBase
{
	/// <summary>
	/// The call's entire result is the one string in takeOverCode.
	/// </summary>
	public class result
	{
		//発行された引き継ぎコード
		public string takeOverCode;
	}
}
