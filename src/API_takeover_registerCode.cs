
//------------------------------------------------------
//引き継ぎコード入力API
//PP_takeover_registerCode
//------------------------------------------------------
public class API_takeover_registerCode : ApiParserBase
{
	/// <summary>
	/// When no user is received, the string fields keep their null defaults alongside -1.
	/// </summary>
	public class result
	{
		//引き継いだユーザーID(受け取れなければ -1)
		public int USER_ID = -1;
		//ユーザー名
		public string USER_NAME;
		//パスワード
		public string PASSWORD;
		//ユーザーデータ(暗号化したもの)
		public string CTX;
	}
}
