/*
 * Content placed over the page frame. It takes touch only while its over-frame manager has no
 * pending page request and no screen change is waiting.
 */
namespace WeldaNex
{
	/// <summary>
	/// ページの枠の上に常に出ているもの (メニューなど)。ページが開いていない間だけタッチを受ける
	/// </summary>
	public abstract class SAUIOverFrameBase : SAUIContentBase
	{
		public new SAUIOverFrameManager OwnerScreenManager
		{
			get { return base.OwnerScreenManager as SAUIOverFrameManager; }
		}

		protected override bool IsTouchRequested()
		{
			return OwnerScreenManager != null && OwnerScreenManager.IsStateIdle && !SAUISystemManager.IsExecOpenReqest;
		}
	}
}
