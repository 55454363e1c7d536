/// <summary>
/// APIに渡す区分値
/// </summary>
public static class SystemEnum
{
	/// <summary>
	/// アイテムの種別 (item_category_div)
	/// </summary>
	public enum ITEM_CATEGORY_DIV
	{
		CHARACTER	= 1,
		EQUIP		= 2,
	}

	/// <summary>
	/// アクセサリ対象箇所 (ACCESARY_DIV、0 は全て)
	/// </summary>
	public enum ACCESARY_DIV
	{
		ALL			= 0,
	}

	/// <summary>
	/// 装備変更の操作 (op)
	/// </summary>
	public enum EQUIP_OP
	{
		EQUIP		= 1,
		REMOVE		= 2,
	}
}
