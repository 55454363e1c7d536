/// <summary>
/// システムエラー画面 (systemError シーン) に出す内容
/// </summary>
public static class SystemErrorManager
{
	public static string Title;
	public static string Message;
	public static string Url;
}
