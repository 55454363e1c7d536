/*
 * The other menu page opens info, options, the library screen, take-over code issue, or a contact
 * web view, depending on which button is pressed.
 */
using UnityEngine;
using WeldaNex;

/// <summary>
/// その他メニュー
/// </summary>
public class UIPageOther_Top : UIPageAppBase
{
	protected override void UIInit()
	{
		SetInitComplete();
	}

	protected override bool isPopPageOnStartPage()
	{
		// メニューに戻ったらGナビを押せるようにする
		if (UIOverPageFooterGNavi.Instance != null)
		{
			// Coming back to this menu enables the footer navigation buttons again, if the footer
			// exists.
			UIOverPageFooterGNavi.Instance.SetButtonEnable(true);
		}
		return base.isPopPageOnStartPage();
	}

	protected override void UIButtonClicked(UIButton btn)
	{
		switch (btn.name)
		{
		// お知らせ
		case "btInfo":
			OwnerScreenManager.PageOpen("RES_ID_UIPageInfo_Top", true);
			break;

		// オプション (戻る時はその他画面を開き直す)
		case "btOption":
			// Unlike the other pages this one is opened without the true flag.
			OwnerScreenManager.PageOpen("RES_ID_UIPageOption");
			break;

		// 図鑑
		case "btLibrary":
			SAUISystemManager.setScreenChange("RES_ID_UIScreenLibrary");
			break;

		// 引き継ぎコードの発行
		case "btTakeOver":
			OwnerScreenManager.PageOpen("RES_ID_UIPageTitle_TakeOver", true);
			break;

		// お問い合わせ
		case "btContact":
			// The contact URL gets the user info query starting with "?", since it is the first
			// parameter.
			UIPageCommon_WebViewDialog.openDialog(OwnerScreenManager, "お問い合わせ", URL_LIST.CONTACT_US + URL_LIST.GetUserInfoParam(true));
			break;
		}
	}
}
