/*
 * Base class for screens with the footer navigation; it keeps a show flag and mirrors it to the
 * footer.
 */
using WeldaNex;

/// <summary>
/// フッターのGナビ (UIOverPageFooterGNavi) を出す画面の基底
/// </summary>
public abstract class UIScreenGNaviBase : SAUIScreenBase
{
	/// <summary>
	/// Shown by default.
	/// </summary>
	private bool _gNaviIsShow = true;

	/// <summary>
	/// Gナビの表示 (非表示の間はボタンも押せない)
	/// </summary>
	public bool GNavi_IsShow
	{
		get { return _gNaviIsShow; }
		set
		{
			_gNaviIsShow = value;
			UIOverPageFooterGNavi gNavi = UIOverPageFooterGNavi.Instance;
			// Without a footer instance only the flag is stored, and the footer is not updated
			// later.
			if (gNavi != null)
			{
				gNavi.SetAnimetorFlg(value);
				gNavi.CanClickButton(value);
			}
		}
	}
}
