/*
 * Shows the result of one gacha draw and lets the player draw again with the same gacha and
 * ticket. On init it reads the screen-move parameter that the previous page left on
 * SAStackManager, then requests the gacha list. The selected gacha and ticket are refreshed, the
 * UI is shown and the character detail is built only after that list passes validation. Pressing
 * again asks for confirmation and then calls the execute API; a valid reply is reordered so the
 * rarest item comes first, is written back to the stack, and UIUpdate opens the movie page once
 * the screen manager is idle. When the stack flags a gacha tutorial, the page instead runs a
 * two-step tutorial state machine driven from isPopPageOnStartPage.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using WeldaNex;

/// <summary>
/// UIPageGacha_ResultSingleクラス
/// </summary>
public class UIPageGacha_ResultSingle : UIPageAppBase {
	/// <summary>
	/// ページID
	/// </summary>
	public new const string PAGE_ID = "65";

//////////////////////////////////////////////////////////////////////////////////////////////////////////////////
// 表示・非表示

	/// <summary>
	/// キャラ詳細情報
	/// </summary>
	[SerializeField]
	private GameObject						_objDetailRoot;

	/// <summary>
	/// 詳細のプレハブ
	/// </summary>
	[SerializeField]
	private UIObjCommon_CharaDetail_switch	_prefDetail;

	/// <summary>
	/// キャラ詳細
	/// </summary>
	private UIObjCommon_CharaDetail_switch 	_detail;

	/// <summary>
	/// UI全体
	/// </summary>
	[SerializeField]
	private GameObject						_objUI;

	/// <summary>
	/// チケットアイテム
	/// </summary>
	[SerializeField]
	private UISprite						_sprTicketItem;

	/// <summary>
	/// ガチャチケットの所持数
	/// </summary>
	[SerializeField]
	private UILabel							_labelGachaTicketNum;

	/// <summary>
	/// ガチャチケット情報外枠
	/// </summary>
	[SerializeField]
	private GameObject						_objTicketInfo;

	/// <summary>
	/// もう一回ボタン
	/// </summary>
	[SerializeField]
	private UIButton						_btAgain;

	/// <summary>
	/// ガチャタイトル
	/// </summary>
	[SerializeField]
	private UILabel							_labelGachaTitle;

	/// <summary>
	/// ガチャチケットのボタン
	/// </summary>
	[SerializeField]
	private UISprite						_sprTicketItemBtn;

	/// <summary>
	/// ガチャの値段
	/// </summary>
	[SerializeField]
	private UILabel							_labelCostNum;

	/// <summary>
	/// ガチャMovieを表示するかどうか
	/// </summary>
	private bool							_displayMovieFlg = false;

	/// <summary>
	/// チャットのメッセージを送信するかどうか
	/// </summary>
	private bool							_requestChatMessage = false;

	/// <summary>
	/// チュートリアル用
	/// </summary>
	private enum TUTORIAL_STATE {
		/// <summary>
		/// チュートリアルでは無い
		/// </summary>
		NOT_TUTORIAL = 0,
		/// <summary>
		/// 説明開始
		/// </summary>
		WAIT_FOR_DISPLAY_TALK1,
		/// <summary>
		/// 終了待ち
		/// </summary>
		WAIT_FOR_FINISH,
	}

	/// <summary>
	/// ガチャチケットの画像
	/// </summary>
	/// <param name="resID">resID</param>
	/// <param name="newObj">newObj</param>
	void setSpriteCallback(string resID, object newObj) {
		// Runs when the ticket sprite load finishes. The atlas and sprite name loaded into
		// _sprTicketItem are copied to the button sprite so both show the same ticket image, and
		// both objects are switched on here.
		_sprTicketItem.gameObject.SetActive(true);
		_sprTicketItemBtn.atlas = _sprTicketItem.atlas;
		_sprTicketItemBtn.spriteName = _sprTicketItem.spriteName;
		_sprTicketItemBtn.gameObject.SetActive(true);

	}

	/// <summary>
	/// The base result is discarded. The page reports a pop only while a tutorial state is set and
	/// DisplayForTutorial handled it, so outside the tutorial this returns false.
	/// </summary>
	protected override bool isPopPageOnStartPage() {
		base.isPopPageOnStartPage();
		if (tutorialState != 0) {
			if (DisplayForTutorial()) {
				return true;
			}

		}

		return false;
	}

	public bool DisplayForTutorial() {

		// Each call advances one step. From WAIT_FOR_DISPLAY_TALK1 it moves to WAIT_FOR_FINISH,
		// fills the detail and opens the talk overframe. From WAIT_FOR_FINISH it hands control
		// back to the tutorial screen. NOT_TUTORIAL falls to default and returns false.
		switch(tutorialState) {
		case TUTORIAL_STATE.WAIT_FOR_DISPLAY_TALK1:
			tutorialState = TUTORIAL_STATE.WAIT_FOR_FINISH;
			API_item_getList.charaInfo info =  SAStackManager.get ("UIPageTutorsialTop::TutorialGachaResult") as API_item_getList.charaInfo;
			// _detail must already exist; displayPage creates it before it sets
			// WAIT_FOR_DISPLAY_TALK1.
			_detail.SetData(info);
			// These two stack keys are set before the talk page is opened, so it can read its
			// skip-button setting and script resource ID.
			SAStackManager.set ("UIPageCommon_Talk::isHideSkipButton",true);
			SAStackManager.set ("UIPageCommon_Talk::talkJsonResID","talk_tutorial_510_gacha_json");
			((SAUIOverFrameManager)OwnerScreenManager).PageOpenOverFrame ("RES_ID_UIPageCommon_Talk");
			return true;
		case TUTORIAL_STATE.WAIT_FOR_FINISH:
			AppDebug.Log("チュートリアルに制御を戻す");
			// Tutorial progress is recorded before the screen change to the tutorial screen is
			// requested.
			UIPageTutorial_Top.ProgressTutorialStep(UIPageTutorial_Top.TUTORIAL_STATE.STEP_50_GACHA);
			SAUISystemManager.setScreenChange("RES_ID_UIScreenTutorial");
			return true;
		default:
			AppDebug.LogError("想定外の状態です state=" + TUTORIAL_STATE.WAIT_FOR_FINISH);
			break;
		}
		return false;
	}

	/// <summary>
	/// Starts at NOT_TUTORIAL and is set to WAIT_FOR_DISPLAY_TALK1 only in displayPage, when the
	/// stacked tutorial flag is true.
	/// </summary>
	private TUTORIAL_STATE tutorialState = UIPageGacha_ResultSingle.TUTORIAL_STATE.NOT_TUTORIAL;

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void UIInit() {
		// The footer navigation is disabled and made fully transparent while the result is shown.
		// A missing instance is only logged, and init continues.
		if(UIOverPageFooterGNavi.Instance != null){
			UIOverPageFooterGNavi.Instance.SetButtonEnable(false);
			if(UIOverPageFooterGNavi.Instance.gameObject.GetComponent<UIPanel>()){
				UIOverPageFooterGNavi.Instance.gameObject.GetComponent<UIPanel>().alpha = 0.0f;
			}
		}else{
			AppDebug.LogError("UIOverPageFooterGNavi=NULL");
		}

		// The reply is handled in AppPageBaseAPICallback, which reads _screenMoveParam and
		// _gacha_ExecuteAPIResult, both assigned just below.
		AppPageBaseCallWebAPI( DRWwwManager.API.GACHA_GETLIST2, new Dictionary<string, string>());
		// This parameter carries the selected gacha, the selected ticket and the execute result
		// this page displays.
		_screenMoveParam = SAStackManager.get<UIPageGacha_Top.ScreenMoveParam>();
		_gacha_ExecuteAPIResult = _screenMoveParam.gachaExecuteResult;
		// The UI stays hidden and the again button disabled until the gacha list reply has been
		// validated.
		_objUI.SetActive(false);
		_btAgain.isEnabled = false;
		SAAudioManager.StopAllAtType(AUDIO_TYPE.SE, false, 2.0f);
		// Init is reported complete here without waiting for the list reply.
		this.SetInitComplete();
	}

	/// <summary>
	/// ページ表示
	/// </summary>
	private void displayPage() {
		/*
		 * ガチャで当てたアイテムの情報を取ってきて
		 * キャラ情報に変換して表示
		 */
		_detail = SACustomBehaviour.CreateWork(_prefDetail.gameObject, _objDetailRoot.transform).GetComponent<UIObjCommon_CharaDetail_switch>();
		// The stack value is null-checked before the cast because the key may be unset; only a
		// stored true enters the tutorial path.
		if(SAStackManager.get("UIPageTutorialTop::isGachaTutorial") != null && (bool)SAStackManager.get("UIPageTutorialTop::isGachaTutorial")) {
			AppDebug.Log("チュートリアル向けの表示Start");
			tutorialState = TUTORIAL_STATE.WAIT_FOR_DISPLAY_TALK1;
			this.SetInitComplete();
		} else {
			List<API_item_getList.charaInfo> charaInfos = new List<API_item_getList.charaInfo>();
			// Each result item is converted into the charaInfo shape that the detail widget
			// accepts.
			foreach(API_gacha_execute.gachaResultInfo gachaResultInfo in _gacha_ExecuteAPIResult.gachaResult.ITEM) {
				charaInfos.Add (ChangeDataInfo(gachaResultInfo));
			}
			//ソートは現状キャラIDで行う
			charaInfos.Sort (delegate(API_item_getList.charaInfo item1, API_item_getList.charaInfo item2){
				return item2.CHARA_ID-item1.CHARA_ID;
			});
			//ソートは現状ITEM_CODEで行う
			charaInfos.Sort (delegate(API_item_getList.charaInfo item1, API_item_getList.charaInfo item2){
				return item2.ITEM_CODE-item1.ITEM_CODE;
			});
			// Only the first element after sorting goes into the detail.
			_detail.SetData(charaInfos[0]);
			displayGachaInfo();
			updateButtonDelegate();
		}
	}

	/// <summary>
	/// ページ情報表示
	/// </summary>
	private void displayGachaInfo() {
		// Ticket info is filled only when both selections survived the list refresh in
		// AppPageBaseAPICallback. Either one is null if the new list no longer holds it.
		API_gacha_getList2.gachaData selectGachaData = _screenMoveParam.selectGachaData;
		API_gacha_getList2.ticketData selectTicketData = _screenMoveParam.selectTicketData;
		if (selectGachaData != null && selectTicketData != null) {
			API_gacha_execute.ticketItemInfo ticketItemInfo = _gacha_ExecuteAPIResult.gachaResult.TICKET_ITEM_INFO;
			// The resource ID is built from the ticket's file path; for example, FILE_PATH "abc"
			// gives "RES_ID_ABC_TICKET". setSpriteCallback then mirrors the sprite onto the
			// button.
			SAResourceManager.SetSprite( "RES_ID_" + ticketItemInfo.FILE_PATH.ToUpper() + "_TICKET", new SAResourceManager.getObjectCallback( setSpriteCallback ), _sprTicketItem, false);
			// The held count comes from the execute result's ticket info, not from the refreshed
			// list.
			_labelGachaTicketNum.text = ticketItemInfo.COUNT.ToString() + selectTicketData.UNIT_NAME;
			_labelGachaTitle.text = selectGachaData.GACHA_NAME;
			// For example, TICKET_NUM 5 with UNIT_NAME "pcs" gives "×5pcs".
			_labelCostNum.text = "×" + selectGachaData.TICKET_NUM + selectTicketData.UNIT_NAME;
		}
	}

	public void SetGachaExecuteResult() {

	}

	/// <summary>
	/// ボタンが押された時
	/// </summary>
	/// <param name="btn">btn</param>
	protected override void UIButtonClicked( UIButton btn) {
		// Buttons are matched by GameObject name; any other name is ignored.
		switch (btn.name) {
		case "btBack":
		case "btOk":
			// Back and OK both return to the gacha top page on the gacha screen.
			SAUISystemManager.setScreenChange("RES_ID_UISCREENGACHA", "RES_ID_UIPageGacha_Top");
			break;
		case "btAgain":
			btExecuteClicked();
			break;
		}
	}

	/// <summary>
	/// 返ってきたDataをキャラ情報に変換
	/// </summary>
	/// <returns>The data info.</returns>
	/// <param name="gachaResultInfo">Gacha result info.</param>
	public API_item_getList.charaInfo ChangeDataInfo(API_gacha_execute.gachaResultInfo gachaResultInfo) {
		// Starts from the CharaInfoInit defaults, so any field not copied here keeps 0 or "-",
		// CHARA_ID included.
		API_item_getList.charaInfo info = CharaInfoInit ();
		info.ITEM_CODE = gachaResultInfo.ITEM_CODE;
		info.LEVEL = 1;
		info.NEXT_LEVEL_EXP = gachaResultInfo.NEXT_LEVEL_EXP;
		info.MAX_LEVEL = gachaResultInfo.BASE_MAX_LEVEL;
		// The result's *_PLUS and TOTAL_* values are stored in the BASE_* fields of the character
		// info.
		info.BASE_ATTACK = gachaResultInfo.ATTACK_PLUS;
		info.BASE_DEFENSE = gachaResultInfo.DEFENSE_PLUS;
		info.BASE_SPEED = gachaResultInfo.SPEED_PLUS;
		info.BASE_HP = gachaResultInfo.HP_PLUS;
		info.BASE_SPECIAL_SKILL_OCCURRING_RATIO = gachaResultInfo.TOTAL_SPECIAL_SKILL_OCCURRING_RATIO;
		info.BASE_UNUSUAL_STATUS_RESISTANT_RATIO = gachaResultInfo.TOTAL_UNUSUAL_STATUS_RESISTANT_RATIO;
		info.BASE_CRITICAL_OCCURING_RATIO = gachaResultInfo.TOTAL_CRITICAL_OCCURING_RATIO;
		info.BASE_CRITICAL_DAMAGE_MAGNIFICATION_RATIO = gachaResultInfo.TOTAL_CRITICAL_DAMAGE_MAGNIFICATION_RATIO;
		info.ATTRIBUTE_CODE = gachaResultInfo.ATTRIBUTE_CODE;
		info.ITEM_NAME = gachaResultInfo.ITEM_NAME;
		info.ITEM_DIV_CODE = gachaResultInfo.ITEM_DIV;
		info.FILE_PATH = gachaResultInfo.FILE_PATH;
		info.ITEM_DETAIL = gachaResultInfo.ITEM_DETAIL;
		info.RARE_RANK = gachaResultInfo.RARE_RANK;
		info.RANK = gachaResultInfo.RANK;
		List<API_item_getList.skillInfo> skillInfos = new List<API_item_getList.skillInfo>();
		// SKILL_INFO is iterated directly, so it must be non-null. Each skill is copied field by
		// field into the item-list skill type.
		foreach(API_gacha_execute.skillInfo skillInfo in gachaResultInfo.SKILL_INFO) {
			API_item_getList.skillInfo skillInfo1 = new API_item_getList.skillInfo();
			skillInfo1.LEVEL = skillInfo.LEVEL;
			skillInfo1.MAX_LEVEL = skillInfo.MAX_LEVEL;
			skillInfo1.SKILL_DIV = skillInfo.SKILL_DIV;
			skillInfo1.SKILL_EFFECT_DETAIL = skillInfo.SKILL_EFFECT_DETAIL;
			skillInfo1.SKILL_NAME = skillInfo.SKILL_NAME;
			skillInfos.Add (skillInfo1);
		}
		info.SKILL_INFO = skillInfos;

		return info;
	}

	/// <summary>
	/// データの初期化
	/// </summary>
	/// <returns>The init.</returns>
	public API_item_getList.charaInfo CharaInfoInit () {
		// Every numeric field listed here gets 0 and every string gets "-", so ChangeDataInfo only
		// overwrites what the gacha result supplies.
		API_item_getList.charaInfo info = new API_item_getList.charaInfo ();
		info.CHARA_ID = 0;
		info.ITEM_CODE = 0;
		info.USE_FLG = 0;
		info.LEVEL = 0;
		info.TOTAL_EXP = 0;
		info.NEXT_LEVEL_EXP = 0;
		info.INTERVAL_GET_EXP = 0;
		info.MAX_LEVEL = 0;
		info.TOTAL_ATTACK = 0;
		info.TOTAL_DEFENSE = 0;
		info.TOTAL_SPEED = 0;
		info.TOTAL_HP = 0;
		info.TOTAL_SPECIAL_SKILL_OCCURRING_RATIO = 0;
		info.TOTAL_UNUSUAL_STATUS_RESISTANT_RATIO = 0;
		info.TOTAL_CRITICAL_OCCURING_RATIO = 0;
		info.TOTAL_CRITICAL_DAMAGE_MAGNIFICATION_RATIO = 0;
		info.PLUS_ATTACK = 0;
		info.PLUS_DEFENSE = 0;
		info.PLUS_SPEED = 0;
		info.PLUS_HP = 0;
		info.PLUS_SPECIAL_SKILL_OCCURRING_RATIO = 0;
		info.PLUS_UNUSUAL_STATUS_RESISTANT_RATIO = 0;
		info.PLUS_CRITICAL_OCCURING_RATIO = 0;
		info.PLUS_CRITICAL_DAMAGE_MAGNIFICATION_RATIO = 0;
		info.BASE_ATTACK = 0;
		info.BASE_DEFENSE = 0;
		info.BASE_SPEED = 0;
		info.BASE_HP = 0;
		info.BASE_SPECIAL_SKILL_OCCURRING_RATIO = 0;
		info.BASE_UNUSUAL_STATUS_RESISTANT_RATIO = 0;
		info.BASE_CRITICAL_OCCURING_RATIO = 0;
		info.BASE_CRITICAL_DAMAGE_MAGNIFICATION_RATIO = 0;
		info.GET_DATE = "-";
		info.LIMIT_BREAK_COUNT = 0;
		info.SELL_VM = 0;
		info.FOLDER_CODE = 0;
		info.BASE_MAX_LEVEL = 0;
		info.ITEM_COST = 0;
		info.ATTRIBUTE_CODE = 0;
		info.ITEM_NAME = "-";
		info.ITEM_DIV_CODE = 0;
		info.ITEM_EFFECT_DETAIL = "-";
		info.FILE_PATH = "-";
		info.ITEM_DETAIL = "-";
		info.RARE_RANK = 0;
		info.DIV_NAME = "-";
		info.ATTACK_PLUS = 0;
		info.DEFENSE_PLUS = 0;
		info.SPEED_PLUS = 0;
		info.HP_PLUS = 0;
		info.IS_AROUSAL = 0;
		info.RANK = 0;
		info.SALE_VALUE = 0;
		info.UNSET_VAL = 0;
		info.ENHANCE_EXP = 0;
		info.ENHANCE_COST = 0;
		return info;
	}

//////////////////////////////////////////////////////////////////////////////////////////////////////////////////
// 通信

	private API_gacha_getList2.result _gacha_GetListAPIResult;

	/// <summary>
	/// The execute result being displayed. UIInit takes it first from the stacked parameter, and
	/// CheckErrorGachaExecute replaces it when a new draw's reply arrives, even if that reply then
	/// fails its checks.
	/// </summary>
	private API_gacha_execute.result _gacha_ExecuteAPIResult;

	/// <summary>
	/// Shared with other pages through SAStackManager. AppPageBaseAPICallback swaps its selections
	/// for refreshed list entries and writes it back after a new draw.
	/// </summary>
	private UIPageGacha_Top.ScreenMoveParam _screenMoveParam;

	/// <summary>
	/// ガチャ動画を表示する
	/// </summary>
	public void displayGachaMovie() {
		// UIUpdate checks this flag every frame and opens the movie once the screen manager is
		// idle.
		_displayMovieFlg = true;
		_requestChatMessage = true;
	}

	/// <summary>
	/// もう一回ボタン処理
	/// </summary>
	public void btExecuteClicked() {
		// Both selections are dereferenced here, so they must be non-null.
		API_gacha_getList2.gachaData selectGachaData = _screenMoveParam.selectGachaData;
		API_gacha_getList2.ticketData selectTicketData = _screenMoveParam.selectTicketData;
		// The message shows the ticket name, ticket count and unit, then the gacha name coloured
		// yellow by the [ffff00]…[-] tags.
		UIPageCommon_YesNoDialog.OpenDialog( OwnerScreenManager, "購入確認", string.Format("{0}を{1}{2}消費して\n[ffff00]{3}[-]を引きます。\nよろしいですか？", selectTicketData.ITEM_NAME, selectGachaData.TICKET_NUM.ToString(), selectTicketData.UNIT_NAME, selectGachaData.GACHA_NAME), string.Empty, new System.Action<bool>(BuyGachaDialogCallback), string.Empty, string.Empty);
	}

	/// <summary>
	/// ガチャ購入ダイアログ
	/// </summary>
	/// <param name="dialogResult">dialogResult</param>
	protected void BuyGachaDialogCallback(bool dialogResult) {
		// Only a yes answer calls the execute API; no does nothing.
		if (dialogResult)
		{
			BuyGacha();
		}
	}

	/// <summary>
	/// もう一回ボタン処理
	/// </summary>
	public void BuyGacha() {
		Dictionary<string,string> parameters = new Dictionary<string, string>();
		string errorStr = "API=";
		parameters = new Dictionary<string, string>();
		// The request sends the selected gacha's code, ticket item code, ticket count and hash,
		// all taken from the refreshed list entry.
		parameters.Add("gacha_code",_screenMoveParam.selectGachaData.GACHA_CODE.ToString());
		parameters.Add("use_item_code",_screenMoveParam.selectGachaData.TICKET_ITEM_CODE.ToString());
		parameters.Add("use_item_count",_screenMoveParam.selectGachaData.TICKET_NUM.ToString());
		parameters.Add("gacha_hash",_screenMoveParam.selectGachaData.GACHA_HASH);
		// errorStr here only builds a log line of the sent parameters and is never checked.
		errorStr += "GACHA_EXECUTE\n";
		AppPageBaseCallWebAPI( DRWwwManager.API.GACHA_EXECUTE, parameters);
		foreach(KeyValuePair<string, string> pair in parameters) {
			errorStr += pair.Key + "=" + pair.Value + "\n";
		}
		AppDebug.Log( "送信パラメータ : " + errorStr );
	}

	/// <summary>
	/// 通信エラー
	/// </summary>
	protected override void  Error(){
	}

	/// <summary>
	/// API通信後に呼ばれる.
	/// </summary>
	/// <param name="handle">Handle.</param>
	/// <param name="header">Header.</param>
	protected override void AppPageBaseAPICallback(APICallHandler handle, DRWwwBase.Header header) {
		AppDebug.Log("AppPageBaseAPICallback()");
		string errorStr = "NotCheckError";
		// errorStr stays "NotCheckError" for any API code other than the two below, and that value
		// reaches the default branch of the second switch, which opens the error dialog.
		switch (handle.APICode) {
		case DRWwwManager.API.GACHA_GETLIST2:
			errorStr = CheckErrorGachaGetList(header);
			if (errorStr.Equals("NotError")) {
				// The validated list is pushed onto the stack.
				SAStackManager.set<API_gacha_getList2.result>(_gacha_GetListAPIResult);
				int oldGachaCode  = _screenMoveParam.selectGachaData.GACHA_CODE;
				// Selections are replaced by the entries with the same code in the fresh list.
				// Find returns null when an entry is gone, which hides the ticket info and the
				// again button.
				_screenMoveParam.selectGachaData = _gacha_GetListAPIResult.gachaList.Find(info => info.GACHA_CODE == oldGachaCode);
				// displayTicketInfo uses the ticket selection as it was before its refresh just
				// below.
				bool displayTicketInfo = (_screenMoveParam.selectGachaData != null && _screenMoveParam.selectTicketData != null);
				if (_screenMoveParam.selectTicketData != null) {
					int oldTicketCode = _screenMoveParam.selectTicketData.ITEM_CODE;
					_screenMoveParam.selectTicketData = _gacha_GetListAPIResult.ticketItemList.Find(info => info.ITEM_CODE == oldTicketCode);
					if (_screenMoveParam.selectGachaData != null) {
						// Again is enabled only when the held count from the last execute result
						// covers the cost; for example, TICKET_NUM 10 with COUNT 8 stays disabled.
						_btAgain.isEnabled = _screenMoveParam.selectGachaData.TICKET_NUM <= _gacha_ExecuteAPIResult.gachaResult.TICKET_ITEM_INFO.COUNT;
					}
				}

				_objTicketInfo.SetActive(displayTicketInfo);
				_btAgain.gameObject.SetActive(displayTicketInfo);
				// The UI is shown and the page is built only after the list passed every check.
				_objUI.SetActive(true);
				displayPage();
			}
			// Sound effects are faded out whether or not the list was valid.
			SAAudioManager.StopAllAtType(AUDIO_TYPE.SE, false, 2.0f);
			break;
		case DRWwwManager.API.GACHA_EXECUTE:
			// CheckErrorGachaExecute opens its own dialogs, so errorStr is set to NotError to keep
			// the second switch from opening another one.
			errorStr = "NotError";
			if (! CheckErrorGachaExecute(header)) {
				AppDebug.Log("_gacha_ExecuteAPIResult.gachaResult.ITEM[0].ITEM_NAME = " + _gacha_ExecuteAPIResult.gachaResult.ITEM[0].ITEM_NAME);
				//一枚目にレア度の一番高いアイテム情報を持ってくる
				int selectHighRarity = 0;
				// The strict < keeps the first index of the highest RARE_RANK. For example, ranks
				// 2, 5, 3, 5 give index 1, and the swap yields 5, 2, 3, 5. If every rank is 0 or
				// less, the index stays 0 and nothing moves.
				int loopIndex = 0;
				int rareRankMax = 0;
				foreach(API_gacha_execute.gachaResultInfo gachaResultInfo in _gacha_ExecuteAPIResult.gachaResult.ITEM) {
					if(rareRankMax < gachaResultInfo.RARE_RANK) {
						rareRankMax = gachaResultInfo.RARE_RANK;
						selectHighRarity = loopIndex;
					}
					loopIndex++;
				}
				if(selectHighRarity > 0) {
					API_gacha_execute.gachaResultInfo temp = _gacha_ExecuteAPIResult.gachaResult.ITEM[0];
					_gacha_ExecuteAPIResult.gachaResult.ITEM[0] = _gacha_ExecuteAPIResult.gachaResult.ITEM[selectHighRarity];
					_gacha_ExecuteAPIResult.gachaResult.ITEM[selectHighRarity] = temp;
				}

				// The reordered result is written back because UIUpdate reads the stacked
				// parameter and takes item 0 for the movie.
				_screenMoveParam.gachaExecuteResult = _gacha_ExecuteAPIResult;
				SAStackManager.set<UIPageGacha_Top.ScreenMoveParam>(_screenMoveParam);
				SAStackManager.set<API_gacha_execute.result>(_gacha_ExecuteAPIResult);
				displayGachaMovie();
				//チャットの送信　動画表示のメソッド側で動画表示判定を行っていており、その後にチャットに情報を送信する必要があるため、
				//ここで呼び出す。
				ChatManager.checkAndSendGachaResultMessage(_gacha_ExecuteAPIResult.gachaResult.ITEM);
			}
			break;
		}

		// NotSold and error codes open an OK dialog that runs IsError on close, and they return
		// before the closing log line.
		switch (errorStr) {
		case "NotError" :
			break;
		case "NotSold" :
			UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, string.Empty, "販売中のアイテムは有りません", true, new System.Action(IsError), string.Empty);
			return;
		default :
			AppDebug.Log(string.Format("通信エラー : データを取得できませんでした。\nエラーコード({0})", errorStr));
			UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "通信エラー", "データを取得できませんでした。\nエラーコード(" + errorStr + ")", true, new System.Action(IsError), string.Empty);
			return;
		}
		AppDebug.Log("AppPageBaseAPICallback()_");
	}

//////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// 更新(MonoBehaviour.Updateから呼ばれる)
	/// </summary>
	protected override void UIUpdate() {
		// The flag stays set across frames until the screen manager is idle, then is cleared, so
		// the movie opens once per displayGachaMovie call.
		base.UIUpdate();
		if (_displayMovieFlg)
		{
			if (OwnerScreenManager.IsStateIdle)
			{
				UIPageGacha_Top.ScreenMoveParam screenMoveParam = SAStackManager.get<UIPageGacha_Top.ScreenMoveParam>();
				Dictionary<string, string> lwfParam = new Dictionary<string, string>();
				AppDebug.Log("_gacha_ExecuteAPIResult = " + _gacha_ExecuteAPIResult);
				AppDebug.Log("_gacha_ExecuteAPIResult.gachaResult = " + _gacha_ExecuteAPIResult.gachaResult);
				AppDebug.Log("_gacha_ExecuteAPIResult.gachaResult.ITEM = " + _gacha_ExecuteAPIResult.gachaResult.ITEM);
				// The movie uses item 0, which the execute handler moved to the rarest entry.
				API_gacha_execute.gachaResultInfo gachaResultInfo = SelectDrawCharaData(screenMoveParam.gachaExecuteResult);
				lwfParam["GACHA_ITEM_FILE_PATH"] = gachaResultInfo.FILE_PATH;
				lwfParam["SENARIO_CHARA_ITEM_CODE"] = gachaResultInfo.ITEM_GROUP_CODE.ToString();
				lwfParam["RARE_RANK"] = gachaResultInfo.RARE_RANK.ToString();
				lwfParam["PAGE_DIV"] = screenMoveParam.selectGachaData.PAGE_DIV.ToString();
				lwfParam["RARE_RANK_MIN"] = screenMoveParam.selectGachaData.RARE_RANK_MIN.ToString();
				// Two or more items mark a multi draw. This also picks the page the movie returns
				// to, so a multi draw started here lands on ResultMulti.
				bool isMulti = screenMoveParam.gachaExecuteResult.gachaResult.ITEM.Count >= 2;
				lwfParam["IS_MULTI"] = isMulti ? "1":"0";
				//ガチャの結果を表示したいので、アニメーションから戻ってくる先を切り替える。
				lwfParam["CALLBACK_SCREEN_ID"] = "RES_ID_UIScreenGacha";
				lwfParam["CALLBACK_PAGE_ID"] = isMulti ? "RES_ID_UIPageGacha_ResultMulti":"RES_ID_UIPageGacha_ResultSingle";
				// The parameters reach the movie page through the stack under the key "lwfParam".
				SAStackManager.set ( "lwfParam", lwfParam);
				OwnerScreenManager.PageOpen("RES_ID_UIPageGacha_Movie", true);

				_displayMovieFlg = false;
			}
		}
	}

	/// <summary>
	/// API通信後ページ切り替え可能処理.
	/// </summary>
	protected override bool AppPageBaseAPIPopOnStartPage() {
		AppDebug.Log("AppPageBaseAPIPopOnStartPage()");
		return false;
	}

	/// <summary>
	/// ガチャ結果から取り出したレアの一番最初のデータを表示用に持ってきます。
	/// </summary>
	/// <returns>The draw chara data.</returns>
	/// <param name="gacha_ExecuteAPIResult">Gacha execute API result.</param>
	public static API_gacha_execute.gachaResultInfo SelectDrawCharaData(API_gacha_execute.result gacha_ExecuteAPIResult) {
		// Returns item 0 without checks, so the list must not be empty. Callers rely on the
		// execute handler having moved the rarest item there.
		return gacha_ExecuteAPIResult.gachaResult.ITEM[0];
	}

	/// <summary>
	/// 通信 : エラーチェック GACHA_GETLIST
	/// </summary>
	/// <returns>string</returns>
	/// <param name="header">DRWwwBase.Header</param>
	public string CheckErrorGachaGetList(DRWwwBase.Header header) {
		// Checks run in order and return the first failing code. The result field is stored before
		// any check, so it is updated even when a later check fails.
		int sold = 0;
		if (header.getResult<API_gacha_getList2.result>() != null) {
			_gacha_GetListAPIResult = header.getResult<API_gacha_getList2.result>();
		} else {
			return "65_101";
		}
		if (_gacha_GetListAPIResult.gachaList == null) {
			return "65_102";
		}
		if (_gacha_GetListAPIResult.ticketItemList == null) {
			return "65_103";
		}
		// Each gacha needs a non-negative code and a non-null name, catch copy and detail. An
		// empty list gives "NotSold", which the caller shows as a no-items dialog instead of an
		// error code.
		foreach (API_gacha_getList2.gachaData gachaData in _gacha_GetListAPIResult.gachaList) {
			if (gachaData.GACHA_CODE < 0) {
				return "65_201";
			}
			if (gachaData.GACHA_NAME == null) {
				return "65_202";
			}
			if (gachaData.CATCH_COPY == null) {
				return "65_203";
			}
			if (gachaData.DETAIL == null) {
				return "65_204";
			}
			sold++;
		}
		if (sold == 0) {
			return "NotSold";
		} else {
			// The counter is reset and reused for tickets; an empty ticket list gives "65_306".
			sold = 0;
		}
		// Each ticket needs a non-negative code and amount and a non-null name, unit and file
		// path.
		foreach (API_gacha_getList2.ticketData ticketData in _gacha_GetListAPIResult.ticketItemList) {
			if (ticketData.ITEM_CODE < 0) {
				return "65_301";
			}
			if (ticketData.ITEM_NAME == null) {
				return "65_302";
			}
			if (ticketData.UNIT_NAME == null) {
				return "65_303";
			}
			if (ticketData.FILE_PATH == null) {
				return "65_304";
			}
			if (ticketData.AMOUNT < 0) {
				return "65_305";
			}
			sold++;
		}
		if (sold <= 0) {
			return "65_306";
		}
		return "NotError";
	}

	/// <summary>
	/// 通信 : エラーチェック GACHA_EXECUTE
	/// </summary>
	/// <returns>bool.</returns>
	/// <param name="header">DRWwwBase.Header</param>
	public bool CheckErrorGachaExecute(DRWwwBase.Header header) {
		// Returns true on failure after opening its own dialog; the caller continues only on
		// false.
		if (header.getResult<API_gacha_execute.result>() != null) {
			_gacha_ExecuteAPIResult = header.getResult<API_gacha_execute.result>();
		} else {
			UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "通信エラー", "ただいま回線が大変混雑しています。\nご迷惑をおかけして申し訳ありませんが\n今しばらくお時間を置いてから\n再度アクセスして下さい", true, new System.Action(IsError), string.Empty);
			return true;
		}
		// Code 1001 and a missing gachaResult return to the gacha top on close. A missing result
		// and code 1002 go to IsError instead.
		if (_gacha_ExecuteAPIResult.errorCode == 1001) {
			UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "通信エラー", "通信エラーが発生しました。\n再度アクセスしてください。", true, new System.Action(IsErrorTimeOut), string.Empty);
			return true;
		}
		if (_gacha_ExecuteAPIResult.errorCode == 1002) {
			UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "通信エラー", "ただいま回線が大変混雑しています。\nご迷惑をおかけして申し訳ありませんが\n今しばらくお時間を置いてから\n再度アクセスして下さい", true, new System.Action(IsError), string.Empty);
			return true;
		}
		if (_gacha_ExecuteAPIResult.gachaResult == null) {
			UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "通信エラー", "通信エラーが発生しました。\n再度アクセスしてください。", true, new System.Action(IsErrorTimeOut), string.Empty);
			return true;
		}
		return false;
	}

	/// <summary>
	/// 通信エラーのダイヤログ
	/// </summary>
	public void IsErrorTimeOut() {
		// Dialog close handler that returns to the gacha top page on the gacha screen.
		SAUISystemManager.setScreenChange("RES_ID_UIScreenGacha", "RES_ID_UIPageGacha_Top");
	}

	/// <summary>
	/// 通信エラーのダイヤログ
	/// </summary>
	public void IsError() {
		// Leaves for the my page screen and replaces the stacked parameter with a new empty
		// instance.
		SAUISystemManager.setScreenChange("RES_ID_UIScreenMypage");
		SAStackManager.set<UIPageGacha_Top.ScreenMoveParam>(new UIPageGacha_Top.ScreenMoveParam());
	}
}
