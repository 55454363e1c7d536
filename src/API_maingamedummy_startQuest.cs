/*
 * Describes a quest-start response shaped like API_maingame_startQuest. The result holds a quest
 * id, a questData, waves of monsterData and formations of phantomInfo. Skills and their effects
 * nest under each phantom. The field sets differ: QUEST_CODE is a string here, monsters carry no
 * skill list, and skillEffectInfo adds fields such as ATK_PLUS, ATK_RATE, MP_PLUS and MP_PCT.
 */
using System.Collections.Generic;
using P31RestKit;

public class API_maingamedummy_startQuest : ApiParserBase
{

	public class result
	{
		public int questId;
		public questData questData;
		public List<waveInfo> waveList = new List<waveInfo>();
		public List<formationInfo> formationList = new List<formationInfo>();
	}


	public class questData
	{
		public string QUEST_CODE;
		public int MAIN_BOSS_CHARA_CODE;
		public int IS_RAID_BATTLE;
		public string DISAPPEARANCE_DATE;
	}


	public class waveInfo
	{
		public int WAVE_NO;
		/// <summary>
		/// Starts empty, and each wave owns its own monster list.
		/// </summary>
		public List<monsterData> monsterList = new List<monsterData>();
	}


	public class monsterData
	{
		public int BOSS_CHARA_CODE;
		public int FILE_PATH;
		public string BOSS_CHARA_NAME;
		public int HP;
		public int ATK;
		public int SPD;
		public int DEF;
		public int CRIT_PCT;
		public int CRIT_DAMAGE_RATE;
		public int ACCURACY_PCT;
		public int RESISTANCE_PCT;
		public int IS_RAID_BATTLE;
	}


	public class formationInfo
	{
		public int ITEM_CODE;
		public int FILE_PATH;
		public string ITEM_NAME;

		/// <summary>
		/// Phantoms nest under their formation and skills under each phantom, all in lists that
		/// start empty.
		/// </summary>
		public List<phantomInfo> phantomList = new List<phantomInfo>();
	}


	public class phantomInfo
	{
		public int CHARA_ID;
		public int ITEM_CODE;
		public int FILE_PATH;
		public int ITEM_NAME;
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

		public List<skillInfo> skillList = new List<skillInfo>();
	}


	public class skillInfo
	{
		public int SKILL_CODE;
		public int SKILL_DIV;
		public string SKILL_NAME;
		public string SKILL_EFFECT_DETAIL;
		public int MAX_LEVEL;
		public int NOW_LEVEL;

		public List<skillEffectInfo> skillEffectList = new List<skillEffectInfo>();
	}


	/// <summary>
	/// None of these nested types are shared with API_maingame_startQuest, so moving data between
	/// them means copying field by field.
	/// </summary>
	public class skillEffectInfo
	{
		public int SKILL_TYPE;
		public int ATK_PLUS;
		public int ATK_RATE;
		public int DEF_PLUS;
		public int DEF_RATE;
		public int DUMMY_PARAM_1;
		public int TARGET_CODE;
		public int WAKEUP_TIMING;
		public int EFFECT_LIMIT_CODE;
		public int SKIL_EFFECT_CODE;
		public string SKILL_EFFECT_NAME;
		public int SKILL_EFFECT_DIV;
		public int ATK_PCT;
		public int DEF_PCT;
		public int SPD_PCT;
		public int CRIT_PCT;
		public int REGIST_PCT;
		public int HP_PLUS;
		public int HP_PCT;
		public int MP_PLUS;
		public int MP_PCT;
		public int TARGET_DIV;
		public int TARGET_COUNT;
		public int TARGET_ATTRIBUTE;
		public int OPT_1;
		public int FINISH_TIMING_DIV;
		public int EFFECT_TURN;
	}
}
