namespace MGDef
{
	/// <summary>
	/// タイムライン上の指示の状態
	/// </summary>
	public enum ORDER_MODE
	{
		/// <summary>指示待ちへ進行中</summary>
		DEFAULT = 0,
		/// <summary>指示済み、行動位置へ進行中 (チャージ)</summary>
		ACTION_WAIT,
		/// <summary>行動中</summary>
		ACTION,
	}
}
