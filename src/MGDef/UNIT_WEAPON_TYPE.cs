namespace MGDef
{
	/// <summary>
	/// 武器の種類 (ユニットの WEAPON)
	/// </summary>
	public enum UNIT_WEAPON_TYPE
	{
		SWORD = 1,
		AXE,
		ROD,
		RANCE,
		MAGIC,
		BOW,
		BERSERK,
		KICK,
		DUAL,
		GUN,
		SIREN,
		DUALGUN,
		FIGHTER,
		HEAVYGUN,
		SUMMON,
		THROW,
		BOARD,
	}
}
