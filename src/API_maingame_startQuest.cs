/*
 * Describes the quest-start response as nested data. The result holds the quest id, a questInfo, a
 * list of waves and a list of formations. Each wave holds monsterInfo entries and each formation
 * holds phantomInfo entries. Monsters and phantoms each carry their own skillInfo lists, and each
 * skill carries skillEffectInfo rows, so the tree runs result, wave or formation, unit, skill,
 * effect. The result also has an isError flag and an errorCode next to the data.
 */
using System.Collections.Generic;
using P31RestKit;

public class API_maingame_startQuest : ApiParserBase
{

	public class result
	{
		public int questId;
		public questInfo questInfo;
		/// <summary>
		/// Both lists start empty, so code looping over a new instance runs zero times instead of
		/// hitting null.
		/// </summary>
		public List<waveInfo> waveList = new List<waveInfo>();
		public List<formationInfo> formationList = new List<formationInfo>();
		public bool isError;
		public int IS_TRIGGER_USER;
		public int errorCode;
	}


	public class questInfo
	{
		public int QUEST_CODE;
		public int MAIN_BOSS_CHARA_CODE;
		public int IS_RAID_BATTLE;
		public string DISAPPEARANCE_DATE;
		public string BG_FILE_PATH;
	}


	public class waveInfo
	{
		public int WAVE_NO;
		public List<monsterInfo> monsterList = new List<monsterInfo>();
	}


	public class monsterInfo
	{
		public int BOSS_CHARA_CODE;
		public string FILE_PATH;
		public int SIZE;
		public string BOSS_CHARA_NAME;
		public int HP;
		public int RES_HP;
		public int ATK;
		public int SPD;
		public int DEF;
		public int CRIT_PCT;
		public int CRIT_DAMAGE_RATE;
		public int ACCURACY_PCT;
		public int RESISTANCE_PCT;
		public int IS_RAID_BATTLE;
		public int ATTRIBUTE_CODE;
		public int AI_CODE;

		public List<skillInfo> skillList = new List<skillInfo>();
	}


	public class formationInfo
	{

		public int ITEM_CODE;
		public string FILE_PATH;
		public string ITEM_NAME;
		public int LEADER_FLG;

		/// <summary>
		/// Each formation owns its own phantom list, which starts empty.
		/// </summary>
		public List<phantomInfo> phantomList = new List<phantomInfo>();
	}


	public class phantomInfo
	{
		public int CHARA_ID;
		public int LEVEL;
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
		public int IS_AROUSAL;
		public int RANK;
		public int WEAPON;
		public int COOLDOWN;

		public List<skillInfo> skillList = new List<skillInfo>();
	}


	/// <summary>
	/// This is a separate type from the like-named skill classes nested in the other API classes,
	/// even where the fields match. Instances cannot be passed across without copying field by
	/// field.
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
