/// <summary>
/// アプリ共通の定義
/// </summary>
public static class AppDef
{
	/// <summary>
	/// PlayerPrefs のキー
	/// </summary>
	public enum PREFS_HASH
	{
		VERSION_UPDATED_FLG,
	}

	/// <summary>
	/// 画像の種類 (AppManager.GetFilePathToResourceID でリソースIDにする)
	/// </summary>
	public enum RESOURCE_TYPE
	{
		CHR_FULL,
		CHR_TALK,
		CHR_EYE1,
		CHR_EYE2,
		CHR_EYE3,
		NPC_TALK,
		NPC_EYE1,
		NPC_EYE2,
		NPC_EYE3,
		UNIT_FULL,
		UNIT_ICON,
		UNIT_BTBACK,
		UNIT_BTICON,
		UNIT_CUTIN,
		UNIT_TEX,
		UNIT_UV,
		ENEMY_FULL,
		ENEMY_ICON,
		ENEMY_BTICON,
		ENEMY_TEX,
		ENEMY_BTSTART,
		ITEM_FULL,
		ITEM_ICON,
		ITEM_EQUIP,
		BG_MYPAGE,
		BG_TALK,
		BG_BATTLE,
	}

	/// <summary>
	/// バトル中の定型メッセージ
	/// </summary>
	public enum FIX_MESSAGE
	{
		JOIN_RAID,
		SHAPE_CHANGE,
		ESCAPE_BATTLE,
		WIN_BATTLE,
		CALL_HELP,
	}

	/// <summary>
	/// 属性 (ビットの値。REVERSE_OWNER は持ち主の逆属性)
	/// </summary>
	public enum Element
	{
		REVERSE_OWNER = -1,
		NONE = 0,
		FIRE = 1,
		EARTH = 2,
		WIND = 4,
		WATER = 8,
	}

	/// <summary>
	/// クエストの終わり方
	/// </summary>
	public enum QUEST_STATUS
	{
		LOSE = DRWwwManager.QuestState.QS_LOSE,
		TIME_OVER = DRWwwManager.QuestState.QS_TIME_OVER,
	}
}
