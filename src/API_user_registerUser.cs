
//------------------------------------------------------
//ユーザー登録API
//PP_user_registerUser
//------------------------------------------------------
public class API_user_registerUser : ApiParserBase
{
	/// <summary>
	/// USER_ID defaults to 0 here, unlike the -1 used by the takeover result.
	/// </summary>
	public class result
	{
		//登録されたユーザーID
		public int USER_ID;
		//パスワード
		public string PASSWORD;
	}
}
