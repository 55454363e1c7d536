/*
 * Dialog that clears its label and requests currency info with no parameters on init. The success
 * callback writes the purchased and free counts as two lines and only then marks init complete; OK
 * returns to the previous page.
 */
using UnityEngine;
using System.Collections.Generic;

using WeldaNex;

public class UIPageOption_CurrencyItemDialog : UIPageAppBase {

	[SerializeField]
	private UILabel _lbItemDetail = null;

	protected override void UIInit() {
		_lbItemDetail.text = string.Empty;

		Dictionary<string, string> param = new Dictionary<string, string>();

		CallWebAPI(DRWwwManager.API.OPTION_GETCURRENCYINFO, param);
	}

	protected override void APISuccessCallback(DRWwwBase.Header header) {
		API_option_getCurrencyInfo.result typedResult = header.getResult<API_option_getCurrencyInfo.result> ();

		string strTxt = "購入分 " + typedResult.purchaseCnt + "個\n無料配布分 " + typedResult.freeCnt + "個";
		_lbItemDetail.text = strTxt;

		SetInitComplete ();
	}

	protected override void UIButtonClicked(UIButton btn) {
		if (btn.name == "btOk") {
			OwnerScreenManager.BackPage();
		}
	}
}
