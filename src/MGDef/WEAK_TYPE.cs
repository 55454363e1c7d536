namespace MGDef
{
	/// <summary>
	/// 属性の相性 (攻撃を受ける側から見て)
	/// </summary>
	public enum WEAK_TYPE
	{
		/// <summary>相性なし</summary>
		NONE = 0,
		/// <summary>通常 (NONE と同じ)</summary>
		NORMAL = NONE,
		/// <summary>相手の属性に強い (被ダメージ減)</summary>
		STRONG,
		/// <summary>相手の属性に弱い (被ダメージ増)</summary>
		WEAK,
	}
}
