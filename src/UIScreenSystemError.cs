/*
 * Standalone error screen. On Start it fills its labels from SystemErrorManager and routes child
 * button clicks through ButtonClickedBase to UIButtonClicked. For btOk, that opens
 * SystemErrorManager.Url when it holds non-blank text and quits the application otherwise.
 */
using UnityEngine;
using System;

/// <summary>
/// エラー一発表示するための画面
/// </summary>
public class UIScreenSystemError : MonoBehaviour
{
	[SerializeField] private UILabel _labelTitle;
	[SerializeField] private UILabel _labelMessage;

	private void Start ()
	{
		if (_labelTitle != null) _labelTitle.text = SystemErrorManager.Title;
		if (_labelMessage != null) _labelMessage.text = SystemErrorManager.Message;
		_setUIButtonClickHandler ();
	}


	/// <summary>
	/// OKボタン押下時に呼ばれる
	/// </summary>
	/// <param name="btn">ボタンオブジェクト</param>
	protected void UIButtonClicked (UIButton btn)
	{

		if (btn.name == "btOk") {

			// A URL made only of whitespace counts as absent, so the app quits.
			if ((SystemErrorManager.Url != null) && (SystemErrorManager.Url.Trim ().Length > 0)) {
				AppDebug.Log ("webサイトをオープンします:" + SystemErrorManager.Url);
				Application.OpenURL (SystemErrorManager.Url);
			} else {
				AppDebug.Log ("アプリを終了します");
				Application.Quit ();
			}
		}
	}

	/// <summary>
	/// 子供のボタンを検索し、ボタン押下ハンドラの登録を行います
	/// </summary>
	private void _setUIButtonClickHandler ()
	{
		UIButton[] childButton = GetComponentsInChildren<UIButton> ();

		foreach (UIButton uibtn in childButton) {
			// Buttons that already have click handlers are left untouched. The handler is bound by
			// method name, so renaming ButtonClickedBase breaks the wiring.
			if (uibtn.onClick.Count == 0) {
				uibtn.onClick.Add (new EventDelegate (this, "ButtonClickedBase"));
			}
		}
	}

	protected void ButtonClickedBase ()
	{
		UIButtonClicked (UIButton.current);
	}
}
