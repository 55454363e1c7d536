/*
 * Requests a takeover code. OK shows the loading object, disables the footer navigation and sends
 * the user context. On a result, the footer is re-enabled and the result is stored through the
 * stack manager. The code display page then opens and reads the result back.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPageTitle_TakeOver : UIPageAppBase
{
	[SerializeField]GameObject _loadObj;

	protected override void UIInit () {

		// The loading object is hidden at start and shown only while the takeover request is
		// pending.
		_loadObj.SetActive(false);

		if (UIOverPageFooterGNavi.Instance != null) {
			UIOverPageFooterGNavi.Instance.SetButtonEnable(true);
		} else {
			AppDebug.LogError("UIOverPageFooterGNavi=NULL");
		}


		SetInitComplete();
	}

	protected override void UIButtonClicked(UIButton btn)
	{
		switch (btn.name)
		{
			// 決定ボタン
			case "btOk":
			{
				// ロード画像を表示してボタンを押せなくする(押させない) ※APIエラーを防ぐ
				_loadObj.SetActive(true);

				if (UIOverPageFooterGNavi.Instance != null) {
					UIOverPageFooterGNavi.Instance.SetButtonEnable(false);
				} else {
					AppDebug.LogError("UIOverPageFooterGNavi=NULL");
				}

				// APIリクエストパラメータ「引き継ぎコード発行」
				Dictionary<string, string> param = new Dictionary<string, string>();
				param["ctx"] = AccountManager.GetUserContext();

				// APIリクエスト「引き継ぎによる引き継ぎコード発行」
				DRWwwManager.Instance.callWebAPI2(DRWwwManager.API.TAKEOVER_GETCODE, APICallbackFunc, param);
				break;
			}
			// 閉じるボタン
			case "btNo":
			{
				OwnerScreenManager.BackPage();
				break;
			}
		}
	}

	protected override void APISuccessCallback(DRWwwBase.Header header) 
	{
		// APIリクエスト「引き継ぎコード発行」獲得パラメータ
		if (header.getResult<API_takeover_getCode.result>() != null)
		{
			if (UIOverPageFooterGNavi.Instance != null) {
				UIOverPageFooterGNavi.Instance.SetButtonEnable(true);
			} else {
				AppDebug.LogError("UIOverPageFooterGNavi=NULL");
			}

			_loadObj.SetActive(false);

			ScreenMoveParam screenMoveParam = new ScreenMoveParam();
			screenMoveParam.takeoverGetCodeResult = header.getResult<API_takeover_getCode.result>();
			// Must be stored before PageOpen, because UIPageTitle_RegisterCode reads it in its
			// UIInit.
			WeldaNex.SAStackManager.set(screenMoveParam);

			AppDebug.LogWarning("takeOverCode issued");

			OwnerScreenManager.PageOpen("RES_ID_UIPageTitle_RegisterCode", true);
		}
	}

	// ページ間パラメータ保存クラス
	public class ScreenMoveParam
	{
		/// <summary>
		/// Initialised so the field is never null before a result is assigned.
		/// </summary>
		public API_takeover_getCode.result takeoverGetCodeResult = new API_takeover_getCode.result();
	}

}
