/*
 * OK dialog page whose content lives in static fields. OpenDialog opens the page, over the frame
 * when the manager supports it, and stores the title, message, callback and follow-up page only if
 * opening succeeded. UIInit shows the stored text. Any button closes the dialog, runs the
 * callback, then opens the follow-up page if one was given.
 */
using UnityEngine;
using WeldaNex;

/// <summary>
/// OKダイアログ
/// </summary>
public class UIPageCommon_OkDialog : SAUIPageBase {

	/// <summary>
	/// Static, so they hold the values of the most recent successful OpenDialog and are what UIInit
	/// shows.
	/// </summary>
	private static string _title = string.Empty;
	private static string _message = string.Empty;
	private static bool _isSystem;
	private static System.Action _callback;
	private static string _nextResID = string.Empty;

	[SerializeField] private UILabel _titleLabel;
	[SerializeField] private UILabel _messageLabel;

	/// <summary>
	/// ページ初期化
	/// </summary>
	protected override void UIInit() {
		_titleLabel.text = _title;
		_messageLabel.text = _message;

		SetInitComplete();
	}

	/// <summary>
	/// クリックイベント (どのボタンでも閉じる)
	/// </summary>
	protected override void UIButtonClicked(UIButton btn) {
		// The callback and next page are copied first because the callback may open another dialog
		// and overwrite the statics.
		System.Action callback = _callback;
		string nextResID = _nextResID;
		OwnerScreenManager.BackPage();
		if (callback != null) {
			callback();
		}
		// The follow-up page opens only after the dialog is closed and the callback has run.
		if (!string.IsNullOrEmpty(nextResID)) {
			OwnerScreenManager.PageOpen(nextResID);
		}
	}


	/// <summary>
	/// OKダイアログページを開く (nextResID: 閉じた後に開くページ)
	/// </summary>
	public static bool OpenDialog(SAUIContentManager mng, string title, string message, bool isSystem = false, System.Action callback = null, string nextResID = "") {

		// A manager that supports over-frame pages opens the dialog over the frame; any other
		// manager uses PageOpen with true.
		SAUIOverFrameManager overFrameManager = mng as SAUIOverFrameManager;
		bool isSuccess = false;
		if (overFrameManager != null) {
			isSuccess = overFrameManager.PageOpenOverFrame("RES_ID_UIPageCommon_OkDialog".ToUpper());
		} else {
			isSuccess = mng.PageOpen("RES_ID_UIPageCommon_OkDialog".ToUpper(), true);
		}

		// A failed open leaves the previous dialog's values untouched.
		if (isSuccess) {
			_title = title;
			_message = message;
			_isSystem = isSystem;
			_callback = callback;
			_nextResID = nextResID;
		}
		return isSuccess;
	}
}
