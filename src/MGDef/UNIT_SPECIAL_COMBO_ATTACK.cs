namespace MGDef
{
	/// <summary>
	/// スペシャルコンボ (フィニッシュブローの連続による複合攻撃)
	/// </summary>
	public enum UNIT_SPECIAL_COMBO_ATTACK
	{
		NONE = 0,
		/// <summary>水→水</summary>
		WAVE,
		/// <summary>水→火</summary>
		SPLASH_BOM,
		/// <summary>火→火</summary>
		BLAZE,
		/// <summary>火→風</summary>
		FLARE,
		/// <summary>風→風</summary>
		STORM,
		/// <summary>風→地</summary>
		THUNDER_BREAK,
		/// <summary>地→地</summary>
		EARTH_BREAK,
		/// <summary>地→水</summary>
		ABSOLUTE_CORE,
	}
}
