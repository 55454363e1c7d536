namespace WeldaNex
{
	/// <summary>
	/// 音の種類
	/// </summary>
	public enum AUDIO_TYPE
	{
		BGM,
		SE,
	}
}
