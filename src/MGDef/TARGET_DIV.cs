namespace MGDef
{
	/// <summary>
	/// スキル効果の対象区分 (TARGET_DIV)
	/// </summary>
	public enum TARGET_DIV
	{
		/// <summary>攻撃の対象に続く</summary>
		FOLLOW = 0,
		/// <summary>相手の陣営</summary>
		ENEMY_1 = 1,
		/// <summary>自分の陣営</summary>
		MY_1 = 2,
		/// <summary>戦場全体</summary>
		ALL = 3,
		/// <summary>自分</summary>
		ME = 4,
		/// <summary>攻撃目標の敵単体</summary>
		ATACK_BIT = 5,
	}
}
