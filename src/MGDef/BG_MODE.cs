namespace MGDef
{
	/// <summary>
	/// 背景の明るさ (MGWaveMaster.BG_COLOR_TARGET の添字)
	/// </summary>
	public enum BG_MODE
	{
		/// <summary>戦闘中 (明るい)</summary>
		BATTLE = 0,
		/// <summary>通常 (BATTLE と同じ)</summary>
		NORMAL = BATTLE,
		/// <summary>演出中 (暗い)</summary>
		DARK = 1,
	}
}
