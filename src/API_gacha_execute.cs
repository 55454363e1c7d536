/*
 * Result of a gacha pull: errorCode, and in gachaResult the dropped items plus the ticket's image
 * and remaining count. Each item carries stats, rarity and skills;
 * ChatManager.checkAndSendGachaResultMessage reads ITEM_NAME and RARE_RANK from these entries.
 */
using System.Collections.Generic;

//------------------------------------------------------
// ガチャ実行 (排出されたアイテムと、使ったチケットの残り)
//------------------------------------------------------
public class API_gacha_execute : ApiParserBase
{

	public class result
	{
		//1001:タイムアウト 1002:混雑
		public int errorCode;
		/// <summary>
		/// Not initialised, so it stays null unless filled; check it before reading ITEM.
		/// </summary>
		public gachaResult gachaResult;
	}


	public class gachaResult
	{
		public List<gachaResultInfo> ITEM = new List<gachaResultInfo>();
		public ticketItemInfo TICKET_ITEM_INFO;
	}


	public class ticketItemInfo
	{
		public string FILE_PATH;
		//引いた後の所持数
		public int COUNT;
	}


	public class gachaResultInfo
	{
		public int ITEM_CODE;
		public int ITEM_GROUP_CODE;
		public string ITEM_NAME;
		public int ITEM_DIV;
		public string FILE_PATH;
		public string ITEM_DETAIL;
		/// <summary>
		/// ChatManager announces items at 40 or above and shows RARE_RANK / 10 stars, e.g. 45 as
		/// ★4.
		/// </summary>
		public int RARE_RANK;
		public int RANK;
		public int ATTRIBUTE_CODE;
		public int BASE_MAX_LEVEL;
		public int NEXT_LEVEL_EXP;
		public int ATTACK_PLUS;
		public int DEFENSE_PLUS;
		public int SPEED_PLUS;
		public int HP_PLUS;
		public int TOTAL_SPECIAL_SKILL_OCCURRING_RATIO;
		public int TOTAL_UNUSUAL_STATUS_RESISTANT_RATIO;
		public int TOTAL_CRITICAL_OCCURING_RATIO;
		public int TOTAL_CRITICAL_DAMAGE_MAGNIFICATION_RATIO;
		public List<skillInfo> SKILL_INFO = new List<skillInfo>();
	}


	public class skillInfo
	{
		public int LEVEL;
		public int MAX_LEVEL;
		public int SKILL_DIV;
		public string SKILL_NAME;
		public string SKILL_EFFECT_DETAIL;
	}
}
