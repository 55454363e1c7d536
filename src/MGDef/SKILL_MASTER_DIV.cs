namespace MGDef
{
	/// <summary>
	/// スキルの区分 (SKILL_DIV)
	/// </summary>
	public enum SKILL_MASTER_DIV
	{
		/// <summary>通常攻撃</summary>
		NONE = 0,
		/// <summary>必殺技 (フィニッシュブロー)</summary>
		SPECIAL = 1,
		/// <summary>魂装衣変身時に発動</summary>
		SHAPE_CHANGE = 2,
		/// <summary>アビリティ (常時発動のパッシブ)</summary>
		ABILITY = 3,
	}
}
