/// <summary>
/// タイムライン: キャラクターは時間とともに指示位置 (COMMAND_POINT) まで進み、
/// 指示を受けると行動位置 (ACTION_POINT) まで進んで行動する。キャンセルされると後ろへ戻される
/// </summary>
public class MGTimeline
{
	/// <summary>指示位置</summary>
	public const int COMMAND_POINT = 10000;

	/// <summary>行動位置</summary>
	public const int ACTION_POINT = 15000;

	/// <summary>キャンセルで戻される量</summary>
	public const int CANCEL_KNOCK_BACK = 3000;

	/// <summary>
	/// キャンセルされた (倒された) キャラクターをタイムラインの後ろへ戻す
	/// </summary>
	public void setCancel(MGChrParam prm)
	{
		if (prm.IsDead)
		{
			prm.Order.Reset(0);
			return;
		}
		prm.Order.Reset(prm.Order.TimeCount - CANCEL_KNOCK_BACK);
	}
}
