/*
 * Shows a three-choice dialog whose title, message, button texts and result callback live in
 * static fields that OpenDialog fills only after the page opens, and that UIInit copies onto the
 * labels. A click on "btNo" reports false, "btBack" closes without a report, and any other button
 * reports true. Every path closes the page with BackPage.
 */
using UnityEngine;
using WeldaNex;

/// <summary>
/// 3択ダイアログ
/// </summary>
public class UIPageCommon_ThreeSelectDialog : SAUIPageBase {

	private static string _title = string.Empty;
	private static string _message = string.Empty;
	private static string _processingID = string.Empty;

	private static System.Action<bool> _callback;

	[SerializeField] private UILabel _titleLabel;
	[SerializeField] private UILabel _messageLabel;
	[SerializeField] private UILabel _yesLabel;
	[SerializeField] private UILabel _noLabel;

	private static string _yesText = string.Empty;
	private static string _noText = string.Empty;

	/// <summary>
	/// ページ初期化
	/// </summary>
	protected override void UIInit() {
		_titleLabel.text = _title;
		_messageLabel.text = _message;

		// An empty yes or no text leaves that label's existing text in place.
		if (_yesText != string.Empty) {
			_yesLabel.text = _yesText;
		}

		if (_noText != string.Empty) {
			_noLabel.text = _noText;
		}

		SetInitComplete();
	}

	/// <summary>
	/// クリックイベント
	/// </summary>
	protected override void UIButtonClicked(UIButton btn) {

		if (btn.name == "btNo") {
			if (_callback != null) {
				_callback(false);
			}
			OwnerScreenManager.BackPage();
			return;
		}

		// Back closes without invoking the callback, so the caller gets no result at all.
		if (btn.name == "btBack") {
			OwnerScreenManager.BackPage();
			return;
		}

		// There is no case of its own for any processingID, so every ID reaches default.
		switch (_processingID) {
		default:
			if (_callback != null) {
				_callback(true);
			}
			OwnerScreenManager.BackPage();
			break;
		}
	}


	/// <summary>
	/// 3択ダイアログページを開く
	/// </summary>
	public static bool OpenDialog(SAUIContentManager mng, string title, string message, string processingID = "", System.Action<bool> callback = null, string yesText = "", string noText = "") {

		// A manager of the over-frame kind opens the page over the current frame, and any other
		// manager uses PageOpen.
		SAUIOverFrameManager overFrameManager = mng as SAUIOverFrameManager;
		bool isSuccess = false;
		if (overFrameManager != null) {
			isSuccess = overFrameManager.PageOpenOverFrame("RES_ID_UIPageCommon_ThreeSelectDialog".ToUpper());
		} else {
			isSuccess = mng.PageOpen("RES_ID_UIPageCommon_ThreeSelectDialog".ToUpper(), true);
		}
			
			
		// On failure the statics keep the previous dialog's values.
		if (isSuccess) {
			_title = title;
			_message = message;
			_processingID = processingID;
			_callback = callback;
			_yesText = yesText;
			_noText = noText;
		}
		return isSuccess;

	}
}
