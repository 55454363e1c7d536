/*
 * Holds the response shape for an API that returns only an error code.
 */
using UnityEngine;

public class API_user_updateCmCondition : ApiParserBase {
	
	// API結果格納データクラス
	public	class	result{
		public int ERR_CODE;
	}
	
}
