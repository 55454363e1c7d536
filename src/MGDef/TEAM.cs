namespace MGDef
{
	/// <summary>
	/// 陣営
	/// </summary>
	public enum TEAM
	{
		/// <summary>味方と敵</summary>
		ALL = 0,
		/// <summary>味方</summary>
		PLAYER,
		/// <summary>敵</summary>
		ENEMY,
		/// <summary>味方 (PLAYER と同じ)</summary>
		MYPARTY = PLAYER,
	}
}
