/*
 * Base for a screen-covering fader; setFaderModeFill stores whether to cover (true) or uncover,
 * and clears the idle flag.
 */
namespace WeldaNex
{
	/// <summary>
	/// 画面を覆うフェーダーの基底 (覆う・開けるの指定と、動きが終わったか)
	/// </summary>
	public abstract class SAUIFaderObjectBase : SACustomBehaviour
	{
		protected bool _faderModeFill;
		protected bool _faderIsIdle = true;

		/// <summary>表示リクエスト (true で覆う)</summary>
		public virtual void setFaderModeFill(bool mode)
		{
			_faderModeFill = mode;
			_faderIsIdle = false;
		}
	}
}
