/*
 * Shows the issued takeover code and the user ID. The code comes from the parameter that
 * UIPageTitle_TakeOver stored before opening this page. Offers copying both values or closing all
 * pages with BackPageAll.
 */
using UnityEngine;

public class UIPageTitle_RegisterCode : UIPageAppBase
{
	[SerializeField] UILabel _takeOverLabel;
	[SerializeField] UILabel _userIDLabel;

	private string _takeOverID = string.Empty;
	private string _userID = string.Empty;

	protected override void UIInit()
	{
		UIPageTitle_TakeOver.ScreenMoveParam param = WeldaNex.SAStackManager.get<UIPageTitle_TakeOver.ScreenMoveParam>();
		_takeOverID = param.takeoverGetCodeResult.takeOverCode;
		_userID = AccountManager.UserId;

		_takeOverLabel.text = _takeOverID;
		_userIDLabel.text = _userID;

		SetInitComplete();
	}

    protected override void UIButtonClicked(UIButton btn)
    {
        switch (btn.name)
        {
			// コピー
			case "btCopy":
				{
					// Both values go into one two-line clipboard text.
					UIPageInvite_Top.ClipboardHelper.clipBoard = " 引継ぎコード: " + _takeOverID + System.Environment.NewLine + " ユーザID: " + _userID;
				}
				break;
			// OK
		    case "btOK":
				{
					OwnerScreenManager.BackPageAll();
				}
				break;

		}
	}
}
