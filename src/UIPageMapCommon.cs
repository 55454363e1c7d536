
/// <summary>
/// マップ系ページの共通定義 (ページ間で受け渡す値のキー)
/// </summary>
public class UIPageMapCommon
{
	/// <summary>詳細を見るユーザーのID</summary>
	public const string STACK_USERDETAIL_ID = "STACK_USERDETAIL_ID";
	/// <summary>詳細を見るギルドのID</summary>
	public const string STACK_GUILDDETAIL_ID = "STACK_GUILDDETAIL_ID";
}
