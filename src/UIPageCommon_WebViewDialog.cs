/*
 * Shows a web page address in a dialog, or passes the address to the external browser when the
 * account's web view setting is 1. openDialog picks the path. The browser path runs the close
 * callback at once and opens no page. The dialog path gives a Sender to the page manager. UIInit
 * copies that Sender into the labels, and any button press goes back and then runs the callback.
 */
using UnityEngine;
using WeldaNex;

/// <summary>
/// Webページの表示ダイアログ (外部ブラウザの設定なら外部ブラウザで開く)
/// </summary>
public class UIPageCommon_WebViewDialog : UIPageAppBase
{
	public class Sender : SAUIContentBase.SenderBase
	{
		public string _title;
		public string _url;
		public System.Action _closeCallback;

		public Sender(string title, string url, System.Action closeCallback)
		{
			_title = title;
			_url = url;
			_closeCallback = closeCallback;
		}
	}

	[SerializeField] private UILabel _titleLabel;
	[SerializeField] private UILabel _urlLabel;

	private Sender _sender;

	/// <summary>
	/// Webページのダイアログを開く
	/// </summary>
	public static bool openDialog(SAUIContentManager mng, string title, string url, System.Action closeCallback = null)
	{
		Sender sender = new Sender(title, url, closeCallback);
		if (AccountManager.WebViewSetting == 1)
		{
			// 外部ブラウザで開く
			Application.OpenURL(url);
			if (closeCallback != null)
			{
				closeCallback();
			}
			// Returns true without opening a page, so callers see success on the browser path too.
			return true;
		}
		return mng.PageOpen("RES_ID_UIPAGECOMMON_WEBVIEWDIALOG", sender, true);
	}

	protected override void UIInit()
	{
		_sender = GetSenderObject<Sender>();
		_titleLabel.text = _sender._title;
		_urlLabel.text = _sender._url;
		// Webビューの代わりに表示するページのアドレスを出す
		Debug.Log("WebView: " + _sender._url);

		SetInitComplete();
	}

	protected override void UIButtonClicked(UIButton btn)
	{
		// どのボタンでも閉じる
		OwnerScreenManager.BackPage();
		if (_sender._closeCallback != null)
		{
			_sender._closeCallback();
		}
	}
}
