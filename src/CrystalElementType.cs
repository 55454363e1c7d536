
/// <summary>
/// クリスタルエリアの属性 (エリア名の番号 "n-属性" の属性)
/// </summary>
public enum CrystalElementType
{
	Fire = 1,
	Tornado = 2,
	Earth = 3,
	Water = 4,
}
