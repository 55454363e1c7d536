/// <summary>
/// メインゲーム (クエスト・結果画面) の定数
/// </summary>
public static class MaingameConstants
{
}
