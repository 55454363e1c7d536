/// <summary>
/// ゲーム共通の定数
/// </summary>
public static class SMConstants
{
	/// <summary>
	/// 属性 (ATTRIBUTE_CODE)
	/// </summary>
	public enum ATTRIBUTE_TYPE
	{
		FIRE	= 1,
		LIGHT	= 2,
		GRASS	= 4,
		WATER	= 8,
	}
}
