/*
 * Settings page that loads the player's BGM and SE volumes, five preset message texts and a web
 * view choice from AccountManager into its widgets, then writes each back by its own route. Slider
 * handlers apply a volume to playback and store it at once. The popup handler stores the chosen
 * index only after init is complete. Message inputs are filtered on every change and on submit,
 * but they are saved to AccountManager only when the page is deleted.
 */
using UnityEngine;
using System.Collections.Generic;

using WeldaNex;

public class UIPageOption : UIPageAppBase {
	/// <summary>
	/// Length limit passed to both CheckNGWord and CheckSetWord for all five message inputs.
	/// </summary>
	private const int WORD_LENGTH_MAX = 30;	// 文字列の上限	

	[SerializeField]
	private UISlider _scrollBerBGM = null;
	[SerializeField]
	private UISlider _scrollBerSE = null;

	[SerializeField]
	private UIInput _userRraidWordInput = null;
	[SerializeField]
	private UIInput _userShapeChangeWordInput = null;
	[SerializeField]
	private UIInput _userEscapeWordInput = null;
	[SerializeField]
	private UIInput _userWinWordInput = null;
	[SerializeField]
	private UIInput _userReliefWordInput = null;

	[SerializeField]
	private UIPopupList _webViewSettting = null;

    private bool _setDataFlag = false; //ユーザーネーム変更時は再度データのセットを行う

	protected override void UIInit() {
		// Volume
		_scrollBerBGM.value = AccountManager.UserVolumeBGM;
		_scrollBerSE.value = AccountManager.UserVolumeSE;

		// 定型文章の設定 (AccountManager)
		_userRraidWordInput.value = AccountManager.getFixMessage(AppDef.FIX_MESSAGE.JOIN_RAID);
		_userShapeChangeWordInput.value = AccountManager.getFixMessage(AppDef.FIX_MESSAGE.SHAPE_CHANGE);
		_userEscapeWordInput.value = AccountManager.getFixMessage(AppDef.FIX_MESSAGE.ESCAPE_BATTLE);
		_userWinWordInput.value = AccountManager.getFixMessage(AppDef.FIX_MESSAGE.WIN_BATTLE);
		_userReliefWordInput.value = AccountManager.getFixMessage(AppDef.FIX_MESSAGE.CALL_HELP);

		// Init is marked complete before the popup gets its value, so from here on
		// OnWebViewSettingUpdate stores the index of whatever the popup shows.
		SetInitComplete();

		// The stored WebViewSetting is used as an index into the popup items; for example, a
		// stored 1 selects the second item.
		_webViewSettting.value = _webViewSettting.items[AccountManager.WebViewSetting];
	}

	protected override bool isPopPageOnStartPage() {
		// ユーザーネーム設定からの戻り　なら更新する
		if (_setDataFlag) {
			// Cleared before the call so the refresh runs once per return, not on every later
			// start.
			_setDataFlag = false;
			ChangeUserName();
		}

		return base.isPopPageOnStartPage();
	}

	// ユーザーネーム変更処理
	// param ... UIPageOption_ChangeUserNameダイアログで決定時の渡される値
	public void ChangeUserName(Dictionary<string, string> param = null) {
	    AppDebug.Log("処理分け用ID : " + SAStackManager.get<string>());
		switch( SAStackManager.get<string>() ) { 

		default:
			break;
		}
	}

	protected override void APISuccessCallback(DRWwwBase.Header header) {
	}

	public void ScrollBerBGM() {
		// Applies the slider value to live playback and persists the same value in one call.
		SAAudioManager.SetVolumeAtType( AUDIO_TYPE.BGM, _scrollBerBGM.value );
		AccountManager.UserVolumeBGM = _scrollBerBGM.value;
	}

	public void ScrollBerSE() {
		SAAudioManager.SetVolumeAtType(AUDIO_TYPE.SE, _scrollBerSE.value );
		AccountManager.UserVolumeSE = _scrollBerSE.value;
	}

	protected override void UIButtonClicked( UIButton btn ) {
		switch( btn.name ) {
		case "btBack" :
			// その他TOPへ戻る
			SAUISystemManager.setScreenChange( "RES_ID_UIScreenOther", "RES_ID_UIPageOther_Top" );
			break;

		case "btEnter":
			// 課金アイテム　所持件数を表示するダイアログ表示
			OwnerScreenManager.PageOpen( "RES_ID_UIPageOption_CurrencyItemDialog", true );
			break;

		case "btChange" :
			// ユーザーネーム変更
			ChangeUserName();
			break;
		}
	}

	public override void UIDeleteTriggerd () {
		// Base teardown runs first, then all five inputs are saved, so message edits reach
		// AccountManager only when the page is deleted, not as they are typed.
		base.UIDeleteTriggerd ();

		// 登録
		AccountManager.setFixMessage(AppDef.FIX_MESSAGE.JOIN_RAID, _userRraidWordInput.value);
		AccountManager.setFixMessage(AppDef.FIX_MESSAGE.SHAPE_CHANGE, _userShapeChangeWordInput.value);
		AccountManager.setFixMessage(AppDef.FIX_MESSAGE.ESCAPE_BATTLE, _userEscapeWordInput.value);
		AccountManager.setFixMessage(AppDef.FIX_MESSAGE.WIN_BATTLE, _userWinWordInput.value);
		AccountManager.setFixMessage(AppDef.FIX_MESSAGE.CALL_HELP, _userReliefWordInput.value);
	}

	/// <summary>入力項目の文字間違いが来たら弾く部分　始め--------------------------------------------------</summary>
	/// レイド参加時の一言
	public void OnSubmitRraid() {
		// On submit the input is passed to CheckSetWord together with the currently stored
		// message, and whatever it returns replaces the input text.
		_userRraidWordInput.value = UIPageCommon_Manager.CheckSetWord(_userRraidWordInput.value, AccountManager.getFixMessage(AppDef.FIX_MESSAGE.JOIN_RAID), WORD_LENGTH_MAX);
	}
	public void OnChangeRraid() {
		// Runs on each edit; the text CheckNGWord returns under the 30-character limit overwrites
		// the input.
		_userRraidWordInput.value = UIPageCommon_Manager.CheckNGWord(_userRraidWordInput.value, WORD_LENGTH_MAX);
	}

	/// ソウルチェンジの一言
	public void OnSubmitShapeChange() {
		_userShapeChangeWordInput.value = UIPageCommon_Manager.CheckSetWord(_userShapeChangeWordInput.value, AccountManager.getFixMessage(AppDef.FIX_MESSAGE.SHAPE_CHANGE), WORD_LENGTH_MAX);
	}
	public void OnChangeShapeChange() {
		_userShapeChangeWordInput.value = UIPageCommon_Manager.CheckNGWord(_userShapeChangeWordInput.value, WORD_LENGTH_MAX);
	}

	/// 逃げる時の一言
	public void OnSubmitEscape() {
		_userEscapeWordInput.value = UIPageCommon_Manager.CheckSetWord(_userEscapeWordInput.value, AccountManager.getFixMessage(AppDef.FIX_MESSAGE.ESCAPE_BATTLE), WORD_LENGTH_MAX);
	}
	public void OnChangeEscape() {
		_userEscapeWordInput.value = UIPageCommon_Manager.CheckNGWord(_userEscapeWordInput.value, WORD_LENGTH_MAX);
	}

	/// 勝利の一言
	public void OnSubmitWin() {
		_userWinWordInput.value = UIPageCommon_Manager.CheckSetWord(_userWinWordInput.value, AccountManager.getFixMessage(AppDef.FIX_MESSAGE.WIN_BATTLE), WORD_LENGTH_MAX);
	}
	public void OnChangeWin() {
		_userWinWordInput.value = UIPageCommon_Manager.CheckNGWord(_userWinWordInput.value, WORD_LENGTH_MAX);
	}

	/// 救援要請の一言
	public void OnSubmitRelief() {
		_userReliefWordInput.value = UIPageCommon_Manager.CheckSetWord(_userReliefWordInput.value, AccountManager.getFixMessage(AppDef.FIX_MESSAGE.CALL_HELP), WORD_LENGTH_MAX);
	}
	public void OnChangeRelief() {
		_userReliefWordInput.value = UIPageCommon_Manager.CheckNGWord(_userReliefWordInput.value, WORD_LENGTH_MAX);
	}
	/// <summary>入力項目の文字間違いが来たら弾く部分　終わり--------------------------------------------------</summary>

	public void OnWebViewSettingUpdate() {
		if (IsInitComplete) {
			// Stores the zero-based position of the selected text in the popup items, so a value
			// equal to items[2] stores 2; IndexOf gives -1 if the text is not in the list.
			AccountManager.WebViewSetting = _webViewSettting.items.IndexOf(_webViewSettting.value);
		}
	}
}
