namespace MGDef
{
	/// <summary>
	/// 行動の種類 (戦闘ログ・指示の記録)
	/// </summary>
	public enum ATTACKLOG
	{
		/// <summary>なし</summary>
		NONE = 0,
		/// <summary>通常攻撃</summary>
		NORMAL_ATTACK,
		/// <summary>必殺技 (フィニッシュブロー)</summary>
		SPECIAL_ATTACK,
		/// <summary>魂装衣変身</summary>
		CHANGE,
		/// <summary>スペシャルコンボ</summary>
		SPECIAL_COMBO,
	}
}
