
//------------------------------------------------------
//ユーザー登録キー取得API
//PP_user_getRegisterKey
//------------------------------------------------------
public class API_user_getRegisterKey : ApiParserBase
{
	/// <summary>
	/// The call returns nothing but this key string.
	/// </summary>
	public class result
	{
		//ユーザー登録用のキー(暗号化して registerUser に渡す)
		public string REGISTER_KEY;
	}
}
