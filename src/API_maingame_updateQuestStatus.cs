/*
 * Describes a status-update response. The result holds one bossCharaInfo with MAX_HP and HP and a
 * list of skillInfo entries, each with its own skillEffectInfo rows. It also has an isWin integer,
 * an isError flag and an errorCode.
 */
using System.Collections.Generic;
using P31RestKit;

public class API_maingame_updateQuestStatus : ApiParserBase
{

	public class result
	{
		public bossCharaInfo bossCharaInfo;
		/// <summary>
		/// Starts empty, while bossCharaInfo has no initializer and stays null until assigned.
		/// </summary>
		public List<skillInfo> skillList = new List<skillInfo>();
		public int isWin;
		public bool isError;
		public int errorCode;
	}


	public class bossCharaInfo
	{
		public int MAX_HP;
		public int HP;
	}


	/// <summary>
	/// Distinct from the same-named class in API_maingame_startQuest despite identical fields.
	/// </summary>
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
