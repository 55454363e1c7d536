/*
 * Base for app pages that call the web API, with two paths. AppPageBaseCallWebAPI blocks touch
 * while the call is in flight, hands a success to AppPageBaseAPICallback, and later lets the
 * subclass leave the page through AppPageBaseAPIPopOnStartPage once touch returns. CallWebAPI does
 * not block touch and reports through APISuccessCallback or, after the error dialog is closed,
 * Error. On either path errors open an OK dialog.
 */
using System.Collections.Generic;
using WeldaNex;

/// <summary>
/// アプリのページの基底: APIの呼び出し (通信中はタッチ不可) とエラー表示
/// </summary>
public abstract class UIPageAppBase : SAUIPageBase
{
	/// <summary>
	/// Only set on success, so after an error it still names the previous successful call.
	/// </summary>
	private APICallHandler _apiLastCallhandler;
	private bool _isAPIConnecting;
	/// <summary>
	/// Raised on success and consumed once by isPopPageOnStartPage, so the pop hook runs once per
	/// successful call.
	/// </summary>
	private bool _isAPIResultPending;

	/// <summary>最後に結果を受け取ったAPI</summary>
	protected APICallHandler APILastCallhandler
	{
		get { return _apiLastCallhandler; }
	}

	protected override bool IsTouchRequested()
	{
		// While a blocking call is in flight the page refuses touch, whatever the base class says.
		return !_isAPIConnecting && base.IsTouchRequested();
	}

	/// <summary>
	/// APIを呼ぶ。結果は AppPageBaseAPICallback に来て、タッチが戻った時に AppPageBaseAPIPopOnStartPage が呼ばれる
	/// </summary>
	protected void AppPageBaseCallWebAPI(DRWwwManager.API api, Dictionary<string, string> param)
	{
		APICallHandler handler = new APICallHandler(api);
		_isAPIConnecting = true;
		DRWwwManager.Instance.callWebAPI2(api, delegate(DRWwwBase.Header header) {
			// The flag is cleared before the error check, so touch comes back even when the call
			// fails.
			_isAPIConnecting = false;
			if (header._errorCode != DRWwwBase.ERROR_CODE.NO_ERROR)
			{
				openErrorDialog(header);
				return;
			}
			_apiLastCallhandler = handler;
			_isAPIResultPending = true;
			AppPageBaseAPICallback(handler, header);
		}, param);
	}

	/// <summary>
	/// APIを呼ぶ。結果は APICallbackFunc から APISuccessCallback か Error に来る
	/// </summary>
	protected void CallWebAPI(DRWwwManager.API api, Dictionary<string, string> param)
	{
		// No connecting flag is set on this path, so the page stays touchable during the call.
		DRWwwManager.Instance.callWebAPI2(api, APICallbackFunc, param);
	}

	protected void APICallbackFunc(DRWwwBase.Header header)
	{
		if (header._errorCode != DRWwwBase.ERROR_CODE.NO_ERROR)
		{
			// Error runs only when the dialog closes, not when the error is received.
			openErrorDialog(header, Error);
			return;
		}
		APISuccessCallback(header);
	}

	/// <summary>エラーのダイアログ (閉じた時に onClose)</summary>
	private void openErrorDialog(DRWwwBase.Header header, System.Action onClose = null)
	{
		WeldaNexDebug.LogWarning("API error : " + header._errorCode + " " + header.errorMessage);
		// The server's own title and message are used only for MESSAGE_ERROR with a non-empty
		// message; every other failure shows the generic network-error text.
		if (header._errorCode == DRWwwBase.ERROR_CODE.MESSAGE_ERROR && !string.IsNullOrEmpty(header.errorMessage))
		{
			UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, header.errorTitle, header.errorMessage, false, onClose);
		}
		else
		{
			UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "通信エラー", "通信に失敗しました\n\n通信状況をご確認ください", false, onClose);
		}
	}

	protected override bool isPopPageOnStartPage()
	{
		if (_isAPIResultPending)
		{
			_isAPIResultPending = false;
			// Clearing the flag first means a later check returns false unless another call
			// succeeds.
			return AppPageBaseAPIPopOnStartPage();
		}
		return false;
	}

	/// <summary>AppPageBaseCallWebAPI の結果</summary>
	protected virtual void AppPageBaseAPICallback(APICallHandler handle, DRWwwBase.Header header)
	{
	}

	/// <summary>AppPageBaseCallWebAPI の結果を受けた後、タッチが戻った時 (true ならページを抜ける処理をした)</summary>
	protected virtual bool AppPageBaseAPIPopOnStartPage()
	{
		return false;
	}

	/// <summary>CallWebAPI の成功</summary>
	protected virtual void APISuccessCallback(DRWwwBase.Header header)
	{
	}

	/// <summary>CallWebAPI の失敗</summary>
	protected virtual void Error()
	{
	}
}
