/// <summary>
/// スキルの区分
/// </summary>
public static class SkillDataTable
{
	/// <summary>
	/// スキル区分 (SKILL_DIV_CODE)
	/// </summary>
	public enum SKILL_TYPE
	{
		MAXHP_UP			= 1,	// HPセット
		MAXATP_UP			= 2,	// ATPセット
		COOIDOWN_SHORTEN	= 3,	// CT短縮
	}
}
