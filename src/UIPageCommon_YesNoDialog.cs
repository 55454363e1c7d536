using UnityEngine;
using WeldaNex;

/// <summary>
/// はい・いいえダイアログ
/// </summary>
public class UIPageCommon_YesNoDialog : SAUIPageBase {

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

		if (_yesText != string.Empty) {
			_yesLabel.text = _yesText;
		}

		if (_noText != string.Empty) {
			_noLabel.text = _noText;
		}

		SetInitComplete();
	}

	/// <summary>
	/// クリックイベント (btYes で true、btNo で false を返して閉じる)
	/// </summary>
	protected override void UIButtonClicked(UIButton btn) {
		if (btn.name != "btYes" && btn.name != "btNo") {
			return;
		}
		OwnerScreenManager.BackPage();
		if (_callback != null) {
			_callback(btn.name == "btYes");
		}
	}


	/// <summary>
	/// はい・いいえダイアログページを開く
	/// </summary>
	public static bool OpenDialog(SAUIContentManager mng, string title, string message, string processingID = "", System.Action<bool> callback = null, string yesText = "", string noText = "") {

		SAUIOverFrameManager overFrameManager = mng as SAUIOverFrameManager;
		bool isSuccess = false;
		if (overFrameManager != null) {
			isSuccess = overFrameManager.PageOpenOverFrame("RES_ID_UIPageCommon_YesNoDialog".ToUpper());
		} else {
			isSuccess = mng.PageOpen("RES_ID_UIPageCommon_YesNoDialog".ToUpper(), true);
		}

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
