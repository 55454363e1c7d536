using WeldaNex;

/// <summary>
/// ゲーム内チャット
/// </summary>
public class ChatManager : SAManagerBase<ChatManager>
{
	/// <summary>チャットにつながっているか</summary>
	public bool ConnectFlg { get; set; }
}
