/*
 * Shows the confirmation step for enhancing or ranking up a selected character with a list of
 * material characters, then sends the matching web API request and moves to the result page on
 * success. A coroutine waits for the thumbnail prefab, reads the transition parameters from
 * SAStackManager, builds one thumbnail for the target and one per material, sets warning flags
 * from them, and fills the title and gold labels. Pressing yes may first open a confirmation
 * dialog; its callback only raises _apiLoadFlag, and UIUpdate sends the request once touch is
 * enabled. Both API callbacks check the response, store the result back into the parameters and
 * change screens, or open an error dialog that leads to the my-page screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;

/// <summary>
/// キャラクター管理 : キャラクター強化確認
/// </summary>
public class UIPageCharaEnhance_Confirmation : UIPageAppBase {

	// プレハブオブジェクト
	public const string LIST_OBJ_RES_ID = "RES_ID_UIOBJ_CHARACTERTHUMBNAIL";
	/// <summary>
	/// Passed as the page identifier to the CharaEnhance_CheckData checks in both API callbacks.
	/// </summary>
	public const string PAGE_ID = "31"; 	// 通信エラー番号用

	/// <summary>
	/// A material whose RARE_RANK is strictly above this value sets _highRareFlag; a value of
	/// exactly 30 does not.
	/// </summary>
	public const int RARE_RANK_BORDER = 30;
	/// <summary>
	/// A material whose RANK is strictly above this value sets _highRankFlag.
	/// </summary>
	public const int RANK_BORDER = 2;

	/// <summary>
	/// Local y position given to the experience label on the enhance screen only; the rank-up
	/// screen keeps the label where the layout puts it.
	/// </summary>
	public const int ENHANCE_EXP_POS = -52;

	// UI参照
	[SerializeField] private UILabel _haveGoldLabel = null;
	[SerializeField] private UILabel _needGoldLabel = null;
	[SerializeField] private UILabel _titleLabel = null;
	[SerializeField] private UIGrid _gridRoot = null;
	[SerializeField] private GameObject _loadObj = null;

	[SerializeField] private GameObject _expLabelObj = null;
	[SerializeField] private GameObject _cautionLabelObj = null;

	[SerializeField] private Transform _selectObjPos = null;
	[SerializeField] private UIPageCharaEnhance_StatusList _statusList = null;
	/// <summary>
	/// Thumbnail of the target character; stays null if the created prefab has no
	/// UIObj_CharacterThumbnail component.
	/// </summary>
	private UIObj_CharacterThumbnail _selectDrawItemObj = null;

	/// <summary>
	/// Holds only material thumbnails that received their data; objects without a thumbnail
	/// component are destroyed and never added.
	/// </summary>
	private List<GameObject> _cellObjects = new List<GameObject>();

	/// <summary>
	/// Replaced by the stacked parameters once the prefab has loaded; LoadData and the callbacks
	/// read loadDiv from it, so they depend on LoadEndWait having run.
	/// </summary>
	UIPageCharaEnhance.ScreenMoveParam _screenMoveParam = new UIPageCharaEnhance.ScreenMoveParam();

	/// <summary>
	/// Raised by the dialog callback and consumed in UIUpdate, which clears it before calling
	/// LoadData so one yes answer sends one request.
	/// </summary>
	private bool _apiLoadFlag = false;
	/// <summary>
	/// Set while scanning materials and only ever switched from false to true; UIButtonClicked
	/// reads it to choose a warning dialog.
	/// </summary>
	private bool _highRareFlag = false;
	/// <summary>
	/// Set only on the enhance screen, when the target's LEVEL has reached MAX_LEVEL.
	/// </summary>
	private bool _levelMaxFlag = false;
	private bool _arousalFlag = false;
	private bool _highRankFlag = false;

	/// <summary>
	/// UI初期化完了時。
	/// </summary>
	override protected void UIInit() {
		_loadObj.SetActive(false);
		// The footer navigation stays disabled until the player backs out or a request fails.
		UIOverPageFooterGNavi.Instance.SetButtonEnable(false);
		// UIスクリプト動的配置完了まで待つ
		StartCoroutine(LoadEndWait());
	}

	//!< UIを動的生成するまで何度も呼ぶ
	IEnumerator LoadEndWait()
	{
		// プレハブの取得要求
		SACB_GetObjectRequest(LIST_OBJ_RES_ID, typeof(GameObject));

		// プレハブが取得完了するまで待つ
		while(!SACB_IsPrefabLoadEnd())
		{
			// Yields one frame per check while the prefab request is still pending.
			yield return 0;
		}

		// 遷移パラメータを取得
		_screenMoveParam = WeldaNex.SAStackManager.get<UIPageCharaEnhance.ScreenMoveParam>();

		// 選択したソウルユニットのオブジェクトを生成
		var selectObj = WeldaNex.SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>(LIST_OBJ_RES_ID), _selectObjPos);
		selectObj.name = "SelectCharaItem";
		// Without the thumbnail component the target is logged and left without data, while the
		// rest of the page is still built.
		if (selectObj.GetComponent<UIObj_CharacterThumbnail>() == null)
		{
			AppDebug.LogError("UIObj_CharacterThumbnail=NULL");
		}
		else
		{
			_selectDrawItemObj = selectObj.GetComponent<UIObj_CharacterThumbnail>();
			_selectDrawItemObj.SetData(OwnerScreenManager, _screenMoveParam.selectCharaInfo);
			_selectDrawItemObj.SetCharaDarkCover(false);
		}
		// The status list gets the target and getExpAll from the parameters whether or not the
		// target thumbnail exists.
		_statusList.SetData(_screenMoveParam.selectCharaInfo, _screenMoveParam.getExpAll, true);

		// 送信するソウルユニットをリストにオブジェクト生成して格納
		for (int i = 0; i < _screenMoveParam.charaInfoList.Count; i++)
		{
			GameObject itemGobj = WeldaNex.SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>(LIST_OBJ_RES_ID), _gridRoot.transform);
			itemGobj.name = "CharaItem";
			// The collider is sized to one grid cell's width and height with zero depth.
			itemGobj.GetComponent<BoxCollider>().size = new Vector3(_gridRoot.cellWidth, _gridRoot.cellHeight, 0);
			itemGobj.transform.localScale = new Vector3(0.84f, 0.84f, 1);

			// Prefab内の特定コンポーネントを取得
			UIObj_CharacterThumbnail co = itemGobj.GetComponent<UIObj_CharacterThumbnail>();
			if (co)
			{
				co.SetData(OwnerScreenManager, _screenMoveParam.charaInfoList[i]);
				_cellObjects.Add(itemGobj);

				// For example, materials with RARE_RANK 30 and then 31 set the flag on the second
				// one; once set, later materials skip the test.
				if (!_highRareFlag && _screenMoveParam.charaInfoList[i].RARE_RANK > RARE_RANK_BORDER)
				{
					_highRareFlag = true;
				}
				if (!_highRankFlag && _screenMoveParam.charaInfoList[i].RANK > RANK_BORDER)
				{
					_highRankFlag = true;
				}
				// Any IS_AROUSAL value above zero counts as an awakened material.
				if (!_arousalFlag && _screenMoveParam.charaInfoList[i].IS_AROUSAL > 0)
				{
					_arousalFlag = true;
				}
			}
			// 取得に失敗したら処理を終了
			else
			{
				AppDebug.LogError("エラー : co == null");

				Object.Destroy(itemGobj);
			}
		}

		// Only the two LOAD_DIV values are handled here; any other value leaves the title and
		// labels as laid out.
		switch (_screenMoveParam.loadDiv)
		{
			case UIPageCharaEnhance.LOAD_DIV.ENHANCE:
				_titleLabel.text = "強化確認";
				if (_cautionLabelObj != null)
				{
					_cautionLabelObj.SetActive(false);
				}
				if (_expLabelObj != null)
				{
					_expLabelObj.transform.localPosition = new Vector3(0, ENHANCE_EXP_POS, 0);
				}
				// The max-level warning is checked only for enhance; on rank-up _levelMaxFlag
				// stays false.
				if (_screenMoveParam.selectCharaInfo.LEVEL >= _screenMoveParam.selectCharaInfo.MAX_LEVEL)
				{
					_levelMaxFlag = true;
				}
				break;
			case UIPageCharaEnhance.LOAD_DIV.EVOLUTION:
				_titleLabel.text = "ランクアップ確認";
				break;
		}
		_haveGoldLabel.text = _screenMoveParam.haveGold.ToString();
		_needGoldLabel.text = _screenMoveParam.needGoldAll.ToString();

		// Called after all cells are created so the grid lays out the final set.
		_gridRoot.Reposition();

		// ボタンのイベント登録
		updateButtonDelegate();

		// ロード完了
		SetInitComplete();

		yield return 0;
	}

	/// <summary>
	/// 初期化終了時。
	/// </summary>
	override protected void UIInitEnd() {
		base.UIInitEnd();
	}

	/// <summary>
	/// 更新処理。
	/// </summary>
	override protected void UIUpdate() {
		base.UIUpdate();

		// Waits until touch is enabled after the dialog closes, then sends the request once per
		// raised flag.
		if (_apiLoadFlag && IsTouchEnable)
		{
			_apiLoadFlag = false;
			LoadData();
		}
	}

	/// <summary>
	/// ボタン押下時。
	/// </summary>
	/// <param name='btn'>ボタン</param>
	override protected void UIButtonClicked(UIButton btn) {
		switch (btn.name)
		{
			//ポジティブ
			case "btYes":
				// At most one dialog opens per press, chosen in this order: max level, high
				// rarity, awakened material; with none set the request goes out directly.
				if (_levelMaxFlag)
				{
					UIPageCommon_YesNoDialog.OpenDialog(OwnerScreenManager, "確認", "最大レベルのソウルユニットはスキル強化のみでき\n経験値を獲得できません。\nソウルユニットの強化を行いますか？", string.Empty, Confirmationg, string.Empty, string.Empty);
					return;
				}
				if (_highRareFlag)
				{
					UIPageCommon_YesNoDialog.OpenDialog(OwnerScreenManager, "確認", "★4以上のソウルユニットが含まれています。\n本当に強化を実行しますか?", string.Empty, Confirmationg, string.Empty, string.Empty);
					return;
				}
				if (_arousalFlag)
				{
					UIPageCommon_YesNoDialog.OpenDialog(OwnerScreenManager, "確認", "覚醒済みのソウルユニットが素材に含まれています。\n強化を行いますか？", string.Empty, Confirmationg, string.Empty, string.Empty);
					return;
				}
				LoadData();
				break;
			//ネガティブ
			case "btNO":
				// Re-enables the footer disabled in UIInit before returning to the previous page.
				UIOverPageFooterGNavi.Instance.SetButtonEnable(true);
				OwnerScreenManager.BackPage();
				break;
			default:
				break;
		}
	}

	// (ダイアログ用) ok ・ NOのコールバック
	private void Confirmationg(bool dialogResult)
	{
		// A no answer leaves the flag clear, so nothing is sent and the page stays as it is.
		if (dialogResult)
		{
			_apiLoadFlag = true;
		}
	}

	/// <summary>
	/// ページスタック : 起動フラグ
	/// </summary>
	protected override bool isPopPageOnStartPage()
	{
		return false;
	}
		
	/// <summary>
	/// If you use UIShowContentTriggerd.
	/// </summary>
	protected override void UIShowContentTriggerd(){
		base.UIShowContentTriggerd ();
	}

	/// <summary>
	/// If you use UITouchEnableTriggerd.
	/// </summary>
	protected override bool UITouchEnableTriggerd(){
		return base.UITouchEnableTriggerd ();
	}

	/// <summary>
	/// If you use UITouchDisableTriggerd.
	/// </summary>
	protected override void UITouchDisableTriggerd(){
		base.UITouchDisableTriggerd ();
	}
	
	/// <summary>
	/// If you use UIHideContentTriggerd.
	/// </summary>
	protected override void UIHideContentTriggerd(){
		base.UIHideContentTriggerd ();
	}
	
	/// <summary>
	/// If you use UIDeleteTriggerd.
	/// </summary>
	public override void UIDeleteTriggerd(){
		base.UIDeleteTriggerd ();
	}

	/// <summary>
	/// 通信処理
	/// </summary>
	public void LoadData()
	{
		UIOverPageFooterGNavi.Instance.SetButtonEnable(false);

		// リクエストパラメータ(POST)
		Dictionary<string, string> requestParamDict = new Dictionary<string, string>();
		// Keys are numbered from 1 in list order; for example two materials with ids 7 and 9 give
		// lost_chara_id1=7 and lost_chara_id2=9 with lost_chara_count=2.
		int i = 0;

		switch (_screenMoveParam.loadDiv)
		{
			case UIPageCharaEnhance.LOAD_DIV.ENHANCE:
				requestParamDict.Add("enhance_chara_id", _screenMoveParam.selectCharaInfo.CHARA_ID.ToString());
				requestParamDict.Add("lost_chara_count", _screenMoveParam.charaInfoList.Count.ToString());
				foreach (API_item_getList.charaInfo cd in _screenMoveParam.charaInfoList)
				{
					i += 1;
					requestParamDict.Add("lost_chara_id" + i, cd.CHARA_ID.ToString());
				}
				AppPageBaseCallWebAPI(DRWwwManager.API.ENHANCE_EXECUTE, requestParamDict);
				break;
			case UIPageCharaEnhance.LOAD_DIV.EVOLUTION:
				requestParamDict.Add("enhance_chara_id", _screenMoveParam.selectCharaInfo.CHARA_ID.ToString());
				// Rank-up sends each material's CHARA_ID under use_item_code keys, numbered from 1
				// the same way.
				requestParamDict.Add("use_item_count", _screenMoveParam.charaInfoList.Count.ToString());
				foreach (API_item_getList.charaInfo cd in _screenMoveParam.charaInfoList)
				{
					i += 1;
					requestParamDict.Add("use_item_code" + i, cd.CHARA_ID.ToString());
				}
				AppPageBaseCallWebAPI(DRWwwManager.API.EVOLUTION_EXECUTE, requestParamDict);
				break;
			// Any other loadDiv sends nothing and leaves the footer disabled.
			default:
				break;
		}
	}
	
	/// <summary>
	/// APIからエラー時に呼ばれるコールバック
	/// </summary>
	protected override void Error()
	{
		// Hides the loading object and gives the footer back so the player can leave the page.
		_loadObj.SetActive(false);
		UIOverPageFooterGNavi.Instance.SetButtonEnable(true);
	}

	/// <summary>
	/// APIから成功時(結果:APIResponseBody.SUCCESS)に呼ばれるコールバック
	/// </summary>
	/// <param name='header'> callback parameter.</param>
	protected override void APISuccessCallback(DRWwwBase.Header header)
	{
		_loadObj.SetActive(false);
		// Stays NotCheckError if loadDiv matches neither case, which then reaches the error dialog
		// below with that code.
		string checkErrorMsg = "NotCheckError";	// CheckDataErrorの返り値

		switch (_screenMoveParam.loadDiv)
		{
			case UIPageCharaEnhance.LOAD_DIV.ENHANCE:
				checkErrorMsg = CharaEnhance_CheckData.EnhanceExecute(header, PAGE_ID);
		
				// Only the exact string NotError counts as success; the result is stored in the
				// parameters before they are pushed back to SAStackManager for the result page.
				if (checkErrorMsg.Equals("NotError"))
				{
					var result = header.getResult<API_enhance_execute.result>();
					_screenMoveParam.enhanceExecuteResult = result;
					SAStackManager.set(_screenMoveParam);
					WeldaNex.SAUISystemManager.setScreenChange("RES_ID_UIScreenEnhance", "RES_ID_UIPageCharaEnhance_Result");
				}
				break;
			case UIPageCharaEnhance.LOAD_DIV.EVOLUTION:
				checkErrorMsg = CharaEnhance_CheckData.EvolutionExecute(header, PAGE_ID);

				if (checkErrorMsg.Equals("NotError"))
				{
					var result = header.getResult<API_evolution_execute.result>();
					_screenMoveParam.evolutionExecuteResult = result;
					SAStackManager.set(_screenMoveParam);
					WeldaNex.SAUISystemManager.setScreenChange("RES_ID_UIScreenEnhance", "RES_ID_UIPageCharaEnhance_Result");
				}
				break;
			default:
				break;
		}

		// Every value other than NotError logs the code and opens an OK dialog whose callback is
		// IsError.
		switch (checkErrorMsg)
		{
			case "NotError":
				break;

			default:
				AppDebug.LogError(string.Format("通信エラー : データを取得できませんでした。\nエラーコード({0})", checkErrorMsg));
				UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager,
					"通信エラー",
					"データを取得できませんでした。\nエラーコード(" + checkErrorMsg + ")",
					true, IsError, string.Empty
					);
				return;
		}
	}

	/// <summary>
	/// APIコールバック
	/// </summary>
	/// <param name="handle">APIのハンドル</param>
	/// <param name="header">DRWwwBase.Header</param>
	protected override void AppPageBaseAPICallback(APICallHandler handle, DRWwwBase.Header header)
	{

		// Same handling as APISuccessCallback: check by loadDiv, store the result and change
		// screen, or show the error dialog.
		_loadObj.SetActive(false);
		string checkErrorMsg = "NotCheckError";	// CheckDataErrorの返り値

		switch (_screenMoveParam.loadDiv)
		{
			case UIPageCharaEnhance.LOAD_DIV.ENHANCE:
				checkErrorMsg = CharaEnhance_CheckData.EnhanceExecute(header, PAGE_ID);
		
				if (checkErrorMsg.Equals("NotError"))
				{
					var result = header.getResult<API_enhance_execute.result>();
					_screenMoveParam.enhanceExecuteResult = result;
					SAStackManager.set(_screenMoveParam);
					WeldaNex.SAUISystemManager.setScreenChange("RES_ID_UIScreenEnhance", "RES_ID_UIPageCharaEnhance_Result");
				}
				break;
			case UIPageCharaEnhance.LOAD_DIV.EVOLUTION:
				checkErrorMsg = CharaEnhance_CheckData.EvolutionExecute(header, PAGE_ID);

				if (checkErrorMsg.Equals("NotError"))
				{
					var result = header.getResult<API_evolution_execute.result>();
					_screenMoveParam.evolutionExecuteResult = result;
					SAStackManager.set(_screenMoveParam);
					WeldaNex.SAUISystemManager.setScreenChange("RES_ID_UIScreenEnhance", "RES_ID_UIPageCharaEnhance_Result");
				}
				break;
			default:
				break;
		}

		switch (checkErrorMsg)
		{
			case "NotError":
				break;

			default:
				AppDebug.LogError(string.Format("通信エラー : データを取得できませんでした。\nエラーコード({0})", checkErrorMsg));
				UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager,
					"通信エラー",
					"データを取得できませんでした。\nエラーコード(" + checkErrorMsg + ")",
					true, IsError, string.Empty
					);
				return;
		}
	}

	/// <summary>
	/// Leaves the enhance flow for the my-page screen once the error dialog calls back.
	/// </summary>
	public void IsError()
	{
		SAUISystemManager.setScreenChange("RES_ID_UIScreenMypage");
	}
}
