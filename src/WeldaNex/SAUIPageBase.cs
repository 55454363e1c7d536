/*
 * Page content that is shown while only stacked pages lie above it. It takes touch only as the
 * front page, with its manager idle and no screen change waiting.
 */
namespace WeldaNex
{
	/// <summary>
	/// ページ: 画面のページスタックに積まれ、いちばん上の時だけタッチを受ける
	/// </summary>
	public abstract class SAUIPageBase : SAUIContentBase
	{
		protected override bool IsShowRequested()
		{
			return OwnerScreenManager != null && OwnerScreenManager.IsShowPage(this);
		}

		protected override bool IsTouchRequested()
		{
			return OwnerScreenManager != null && OwnerScreenManager.IsFrontPage(this) && OwnerScreenManager.IsStateIdle && !SAUISystemManager.IsExecOpenReqest;
		}
	}
}
