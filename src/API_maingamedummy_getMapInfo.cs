/*
 * Describes a map-listing response as nested data. The result holds mapInfo entries, and each map
 * holds areaInfo entries. Each area holds both stageInfo entries and coopUserInfo entries.
 */
using System.Collections.Generic;
using P31RestKit;

public class API_maingamedummy_getMapInfo : ApiParserBase
{

	public class result
	{
		public List<mapInfo> mapInfoList = new List<mapInfo>();
	}


	public class mapInfo
	{
		public int MAP_DIV;
		public int QUEST_MAP_CODE;
		public string QUEST_MAP_NAME;
		public string QUEST_MAP_FILE_PATH;
		public string END_DATE;

		public List<areaInfo> areaList = new List<areaInfo>();
	}


	public class areaInfo
	{
		public int QUEST_AREA_CODE;
		public string QUEST_AREA_NAME;
		public string FILE_PATH;
		public int POS_X;
		public int POS_Y;
		public int IS_CLEAR;
		public int WAVE_COUNT;
		public string BOSS_CHARA_NAME;
		public string BOSS_CHARA_FILE_PATH;
		public int USE_AP;
		/// <summary>
		/// Kept apart from coopBattleList below, and nothing here keeps it equal to that list's
		/// Count.
		/// </summary>
		public int coopBattleCount;

		/// <summary>
		/// Both lists start empty, so an area built without data has no stages and no co-op
		/// entries.
		/// </summary>
		public List<stageInfo> stageInfoList = new List<stageInfo>();
		public List<coopUserInfo> coopBattleList = new List<coopUserInfo>();
	}


	public class stageInfo
	{
		public int QUEST_STAGE_CODE;
		public string QUEST_STAGE_NAME;
		public int IS_CLEAR;
	}


	public class coopUserInfo
	{
		public int QUEST_ID;
		public int USER＿ID;
		public int USER_NAME;
		public int USER_LEVEL;
		public int USER_TYPE;
		public string BOSS_CHARA_NAME;
		public int COOPERATION_USER_CNT;
		public int MAX_HP;
		public string QUEST_STAGE_NAME;
		public int IS_CLEAR;
	}
}
