/*
 * Describes a response as plain public-field classes with no behavior. A result holds a list of
 * yellInfo entries. Each entry has a user id and name, a picture path, a total value, one
 * phantomInfo and one skillInfo. Each skillInfo carries its own list of skillEffectInfo rows.
 */
using System.Collections.Generic;
using P31RestKit;

public class API_maingame_getYell : ApiParserBase
{

	public class result
	{
		/// <summary>
		/// Starts as an empty list, so a freshly built result has zero entries rather than null.
		/// </summary>
		public List<yellInfo> yellList = new List<yellInfo>();
	}


	public class yellInfo
	{
		public int USER_ID;
		public string USER_NAME;
		public string CHARA_FILE_PATH;
		public int TOTAL_PARAM;
		public phantomInfo phantomInfo;
		public skillInfo skillInfo;
	}


	public class phantomInfo
	{
		public int ITEM_CODE;
		public string FILE_PATH;
		public string ITEM_NAME;
		public string RARE_RANK;
		public int HP;
		public int ATK;
		public int SPD;
		public int DEF;
		public int CRIT_PCT;
		public int CRIT_DAMAGE_RATE;
		public int ACCURACY_PCT;
		public int RESISTANCE_PCT;
		public int ATTRIBUTE_CODE;
		public int GENDERCODE;
		public int WEAPON;
		public int COOLDOWN;
	}


	public class skillInfo
	{
		public int SKILL_CODE;
		public int SKILL_DIV;
		public string SKILL_NAME;
		public string SKILL_EFFECT_DETAIL;
		public int MAX_LEVEL;
		public int NOW_LEVEL;
		public string WAKE_EFFECT_CODE;
		public int SKILL_INTERVAL;

		/// <summary>
		/// Starts empty, and each skill keeps its own list of effect rows.
		/// </summary>
		public List<skillEffectInfo> skillEffectList = new List<skillEffectInfo>();
	}


	public class skillEffectInfo
	{
		public int SKILL_EFFECT_CODE;
		public string SKILL_EFFECT_NAME;
		public int SKILL_EFFECT_DIV;
		public int ATK_PCT;
		public int DEF_PCT;
		public int SPD_PCT;
		public int CRIT_PCT;
		public int REGIST_PCT;
		public int HP_PLUS;
		public int HP_PCT;
		public int TARGET_DIV;
		public int TARGET_COUNT;
		public int TARGET_ATTRIBUTE;
		public int OPT_1;
		public int FINISH_TIMING_DIV;
		public int EFFECT_TURN;
		public int CONDITION_DIV;
		public int GAUGE_TARGET_DIV;
		public string ATOUCH_EFFECT_CODE;
	}
}
