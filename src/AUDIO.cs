/// <summary>
/// 音のリソースID
/// </summary>
public static class AUDIO
{
	/// <summary>
	/// BGM and SE split the IDs by kind.
	/// </summary>
	public static class BGM
	{
		/// <summary>
		/// Values are resource ID strings, not file paths.
		/// </summary>
		public const string BGM_0004 = "RES_ID_BGM_0004";
	}

	public static class SE
	{
		public const string SE_0003 = "RES_ID_SE_0003";
		public const string SE_0012 = "RES_ID_SE_0012";
		public const string SE_1405 = "RES_ID_SE_1405";
	}
}
