/*
 * Result shape for a gem-use API response, holding AP state, gem balance and an error code.
 */
using UnityEngine;

public class API_user_useGem : ApiParserBase {
	
	// API結果格納データクラス
	public	class	result{
		public int 	useResult;
		public int 	AP;
		public int 	MAX_AP;
		public int 	AP_MAX_RECOVERY_TIME;
		public int 	GEM;
		public int 	apRecoveryTime;
		public int	ERR_CODE;
	}
	
}
