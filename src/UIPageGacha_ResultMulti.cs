	/*
	 * Shows the results of a multi-item gacha draw and lets the player draw again with the same
	 * gacha and ticket. UIInit hides the footer navigation, takes the draw result from the
	 * ScreenMoveParam on the stack, requests the gacha list again and loads the thumbnail prefab
	 * in a coroutine. Nothing is displayed until the list response passes CheckErrorGachaGetList.
	 * That response also refreshes the selected gacha and ticket and decides whether the again
	 * button shows. The player steps through each result in a detail view and then sees a
	 * thumbnail grid. A repeat draw goes through a confirm dialog and the execute API, moves the
	 * rarest item to the front, and opens the movie page from UIUpdate once the screen is idle.
	 */
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	using WeldaNex;
	// ガチャ結果ページ
	public class UIPageGacha_ResultMulti : UIPageAppBase
	{
	    public const string PAGE_ID = "65";


	    /// <summary>
	    /// Every thumbnail gets this same name, so UIButtonClicked sends all thumbnail clicks to
	    /// one case and reads the clicked entry from the button's component.
	    /// </summary>
	    private const string THUMB_BUTTON_NAME = "charaThumb";

	    [SerializeField]
	    private GameObject _objDetailRoot;
	    [SerializeField]
	    private UIObjCommon_CharaDetail_switch _prefDetail;
	    /// <summary>
	    /// Instance created from _prefDetail under _objDetailRoot in displayPage; it stays null
	    /// until the list API succeeds, so handlers that use it depend on that having happened.
	    /// </summary>
	    private UIObjCommon_CharaDetail_switch _detail;
	    /// <summary>
	    /// Assigned as a side effect of CheckErrorGachaGetList; it keeps its previous value when
	    /// the response carries no result.
	    /// </summary>
	    private API_gacha_getList2.result _gacha_GetListAPIResult = null;
	    /// <summary>
	    /// Starts empty and is replaced in UIInit by the result passed in the screen-move
	    /// parameter, then again by CheckErrorGachaExecute after a repeat draw.
	    /// </summary>
	    private API_gacha_execute.result _gacha_ExecuteAPIResult = new API_gacha_execute.result ();
	    private UIPageGacha_Top.ScreenMoveParam _screenMoveParam = null;
	    [SerializeField]
	    private GameObject _objUI;
	    [SerializeField]
	    private UISprite _sprTicketItem;
	    [SerializeField]
	    private UILabel _labelGachaTicketNum;
	    [SerializeField]
	    private GameObject _objTicketInfo;
	    [SerializeField]
	    private UIButton _btAgain;
	    [SerializeField]
	    private UILabel _labelGachaTitle;
	    [SerializeField]
	    private UISprite _sprTicketItemBtn;
	    [SerializeField]
	    private UILabel _labelCostNum;
	    /// <summary>
	    /// Set by displayGachaMovie and cleared by UIUpdate after it opens the movie page, so the
	    /// movie opens once per draw.
	    /// </summary>
	    private bool _displayMovieFlg = false;
	    private bool _requestChatMessage = false;
	
	    [SerializeField]
	    private UIGrid _gridUnitListRoot;
	    [SerializeField]
	    private UILabel _labelCurrentPage;
	    /// <summary>
	    /// Index into _charaInfoList of the result in the detail view; it is incremented before the
	    /// bounds check, so stepping past the end leaves it at Count or above.
	    /// </summary>
	    private int _currentDisp;
	    [SerializeField]
	    private GameObject _objUI_before;
	    [SerializeField]
	    private GameObject _objUI_after;
		private List<API_item_getList.charaInfo> _charaInfoList;

	    protected override void UIInit ()
	    {
	        // The footer is disabled, and made fully transparent when it has a UIPanel, while this
	        // page is open.
	        if (UIOverPageFooterGNavi.Instance != null) {
	            UIOverPageFooterGNavi.Instance.SetButtonEnable(false);
				if (UIOverPageFooterGNavi.Instance.gameObject.GetComponent<UIPanel>()) {
					UIOverPageFooterGNavi.Instance.gameObject.GetComponent<UIPanel>().alpha = 0;
				}
	        } else {
	            AppDebug.LogError("UIOverPageFooterGNavi=NULL");
	        }
			// The response is handled in AppPageBaseAPICallback, and the page content is built
			// only there.
			AppPageBaseCallWebAPI (
				DRWwwManager.API.GACHA_GETLIST2,
				new Dictionary<string, string>()
			);
			// The caller must have put the ScreenMoveParam on the stack; its gachaExecuteResult is
			// the set of results this page shows.
			_screenMoveParam = SAStackManager.get<UIPageGacha_Top.ScreenMoveParam> ();
			_gacha_ExecuteAPIResult = _screenMoveParam.gachaExecuteResult;
	        // UI stays hidden and the again button disabled until the list response has been
	        // checked.
	        _objUI.SetActive(false);
	        _btAgain.isEnabled = false;

	        SAAudioManager.StopAllAtType (AUDIO_TYPE.SE);
			// プレハブパラメータなど
			StartCoroutine (LoadObject());
		}

		/// <summary>
		/// オブジェクトのロード
		/// </summary>
		/// <returns>The object.</returns>
		private IEnumerator LoadObject()
		{
			// Polls once per frame until the prefab has loaded, then reports init complete;
			// displayThumbnailList reads this prefab.
			SACB_GetObjectRequest ("RES_ID_UIOBJ_PHANTOMLISTITEM",typeof(GameObject));
			while(SACB_IsPrefabLoadEnd()==false)
			{
				yield return 0;
			}
			SetInitComplete ();

			yield return 0;
		}


		/// <summary>
		/// The base call is still made, but the page always answers false.
		/// </summary>
		protected override bool isPopPageOnStartPage(){
			base.isPopPageOnStartPage ();
			return false;
		}
		public override void UIDeleteTriggerd()
		{
			AppDebug.Log("UIDeleteTriggerd() *******************************************");
			base.UIDeleteTriggerd();
		}

	    private void displayPage()
	    {
	        // Builds the detail view, converts every result to the item-list format, shows the
	        // first result, and starts in the "before" state used for the first walk-through.
	        _detail = SACustomBehaviour.CreateWork(_prefDetail.gameObject, _objDetailRoot.transform).GetComponent<UIObjCommon_CharaDetail_switch>();

			_charaInfoList = new List<API_item_getList.charaInfo>();

			foreach (API_gacha_execute.gachaResultInfo info in _gacha_ExecuteAPIResult.gachaResult.ITEM) {
				API_item_getList.charaInfo charaInfo = ChangeDataInfo(info);
				_charaInfoList.Add(charaInfo);
			}
	        _currentDisp = 0;
	        setUnitDetail(_currentDisp);
	        _objUI_before.SetActive(true);
	        _objUI_after.SetActive(false);
	        displayGachaInfo();
	        updateButtonDelegate();
	    }


	    private void displayThumbnailList()
	    {
			var loadedPrefab = SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJ_PHANTOMLISTITEM");
			foreach (var info in _charaInfoList) {
				// Each call creates one thumbnail per entry under the grid and does not remove
				// thumbnails already there.
				var thumb = SACustomBehaviour.CreateWork(loadedPrefab, _gridUnitListRoot.transform).GetComponent<UIObj_PhantomListItem>();
	            thumb.name = THUMB_BUTTON_NAME;

	            thumb.SetData(OwnerScreenManager, info);
	        }

	        // Lays out the newly created children of the grid.
	        _gridUnitListRoot.Reposition();

	        // Called again after new buttons have been created, as the other display paths also do
	        // after changing which objects are active.
	        updateButtonDelegate();
	    }

	    public void SetGachaExecuteResult()
	    {
	    }


	    protected override void UIButtonClicked (UIButton btn)
	    {
	        // Clicks are routed by the GameObject name of the button.
	        switch (btn.name)
	        {
	            case "btBack":
	            case "btOk":
	                SAUISystemManager.setScreenChange("RES_ID_UISCREENGACHA", "RES_ID_UIPageGacha_Top");
	                break;
	            case "btScreen":
	            case "btNext":
					// btNext always advances; btScreen advances only in the "before" state. With
					// 10 results and _currentDisp 9, btNext makes it 10, which is not below 10, so
					// the detail closes and the thumbnail grid is built. A btScreen tap in the
					// "after" state short-circuits, so there is no increment and the detail is
					// only hidden.
					bool requestNext = btn.name == "btNext" || _objUI_before.activeSelf;
					if (requestNext && ++_currentDisp < _charaInfoList.Count) {
						setUnitDetail(_currentDisp);
					} else {
						closeUnitDetail(requestNext);
					}
					break;
	            case "btSkip": //keep through to next case
	            case "btClose":
					// btSkip ends the walk-through and builds the thumbnails at once; btClose only
					// hides the detail.
					closeUnitDetail(btn.name == "btSkip");
					break;
	            case THUMB_BUTTON_NAME:
					// Shows the tapped thumbnail's data in the "after" state; the page counter is
					// not set here.
					var charaInfo = btn.GetComponent<UIObj_PhantomListItem>().GetCharaInfo();
	                _objUI_before.SetActive(false);
	                _objUI_after.SetActive(true);

	                _objDetailRoot.SetActive(true);
	                _detail.SetData(charaInfo);
	                updateButtonDelegate();
	                break;
	            case "btAgain":
					btExecuteClicked ();
	                break;
	        }
	    }
	    private void setUnitDetail(int dispOrder)
	    {
			_detail.SetData(_charaInfoList[dispOrder]);
			// For example, dispOrder 0 with 10 results gives "1 / 10"; the total comes from the
			// execute result, not from the converted list.
			_labelCurrentPage.text = (1 + dispOrder).ToString() + " / " + _gacha_ExecuteAPIResult.gachaResult.ITEM.Count.ToString();
	    }


		private void closeUnitDetail(bool requestInitThumbList = false)
	    {
	        // Hides the detail and clears the counter; with true it also builds the thumbnail grid
	        // and refreshes the ticket display.
	        _objDetailRoot.SetActive(false);
	        _labelCurrentPage.text = string.Empty;
			if (requestInitThumbList) {
	            displayThumbnailList();
	            displayGachaInfo();
	        }

	    }

	    // 所持チケット表示処理
	    private void displayGachaInfo()
	    {
			// Either selection can be null after the list refresh when its code is no longer in
			// the fresh list; the labels are then left untouched.
			API_gacha_getList2.gachaData gachaData = _screenMoveParam.selectGachaData;
			API_gacha_getList2.ticketData ticketData = _screenMoveParam.selectTicketData;
			if (gachaData != null && ticketData != null) {
				// The ticket count is the one returned with the draw result, that is, what remains
				// after the draw.
				API_gacha_execute.ticketItemInfo ticketItemInfo = _gacha_ExecuteAPIResult.gachaResult.TICKET_ITEM_INFO;
				// The resource ID is built from the upper-cased file path; the sprite is set
				// asynchronously and setSpriteCallback runs when it is done.
				SAResourceManager.SetSprite ("RES_ID_" + ticketItemInfo.FILE_PATH.ToUpper () + "_TICKET", setSpriteCallback, _sprTicketItem); // テクスチャを読み込み
	            _labelGachaTicketNum.text = ticketItemInfo.COUNT.ToString() + ticketData.UNIT_NAME;
	            _labelGachaTitle.text = gachaData.GACHA_NAME;
				// For example, TICKET_NUM 10 gives "×10" followed by the ticket's unit name.
				_labelCostNum.text = "×" + gachaData.TICKET_NUM + ticketData.UNIT_NAME;
	        }

	    }

	    // スプライト設定完了時 
	    private void setSpriteCallback (string resID, object newObj)
	    {
	        // Both sprites become visible only after loading, and the button sprite copies the
	        // atlas and name so both show the same icon.
	        _sprTicketItem.gameObject.SetActive (true);
	        _sprTicketItemBtn.atlas = _sprTicketItem.atlas;
	        _sprTicketItemBtn.spriteName = _sprTicketItem.spriteName;
	        _sprTicketItemBtn.gameObject.SetActive (true);
	    }
	    
	    // 仲魔API情報からソート配列用データに変換
		public API_item_getList.charaInfo ChangeDataInfo(API_gacha_execute.gachaResultInfo gachaResultInfo)
	    {
			// Starts from the defaults in CharaInfoInit, and the level is fixed at 1. The BASE
			// stats come from the result's PLUS fields and the BASE ratios from its TOTAL ratios.
			// Fields not copied keep their defaults, such as CHARA_ID 0 and GET_DATE "-".
			API_item_getList.charaInfo charaInfo = CharaInfoInit ();
			charaInfo.ITEM_CODE = gachaResultInfo.ITEM_CODE;
			charaInfo.LEVEL = 1;
			charaInfo.NEXT_LEVEL_EXP = gachaResultInfo.NEXT_LEVEL_EXP;
			charaInfo.MAX_LEVEL = gachaResultInfo.BASE_MAX_LEVEL;

			charaInfo.BASE_ATTACK = gachaResultInfo.ATTACK_PLUS;
			charaInfo.BASE_DEFENSE = gachaResultInfo.DEFENSE_PLUS;
			charaInfo.BASE_SPEED = gachaResultInfo.SPEED_PLUS;
			charaInfo.BASE_HP = gachaResultInfo.HP_PLUS;

			charaInfo.BASE_SPECIAL_SKILL_OCCURRING_RATIO = gachaResultInfo.TOTAL_SPECIAL_SKILL_OCCURRING_RATIO;
			charaInfo.BASE_UNUSUAL_STATUS_RESISTANT_RATIO = gachaResultInfo.TOTAL_UNUSUAL_STATUS_RESISTANT_RATIO;
			charaInfo.BASE_CRITICAL_OCCURING_RATIO = gachaResultInfo.TOTAL_CRITICAL_OCCURING_RATIO;
			charaInfo.BASE_CRITICAL_DAMAGE_MAGNIFICATION_RATIO = gachaResultInfo.TOTAL_CRITICAL_DAMAGE_MAGNIFICATION_RATIO;

			charaInfo.ATTRIBUTE_CODE = gachaResultInfo.ATTRIBUTE_CODE;
			charaInfo.ITEM_NAME = gachaResultInfo.ITEM_NAME;
			charaInfo.ITEM_DIV_CODE = gachaResultInfo.ITEM_DIV;
			charaInfo.FILE_PATH = gachaResultInfo.FILE_PATH;
			charaInfo.ITEM_DETAIL = gachaResultInfo.ITEM_DETAIL;
			charaInfo.RARE_RANK = gachaResultInfo.RARE_RANK;
			charaInfo.RANK = gachaResultInfo.RANK;
			// Skills are copied field by field into a new list; a null SKILL_INFO would make the
			// foreach throw.
			List<API_item_getList.skillInfo> skillList = new List<API_item_getList.skillInfo>();
			foreach(API_gacha_execute.skillInfo skill in gachaResultInfo.SKILL_INFO) {
				API_item_getList.skillInfo item = new API_item_getList.skillInfo();
				item.LEVEL = skill.LEVEL;
				item.MAX_LEVEL = skill.MAX_LEVEL;
				item.SKILL_DIV = skill.SKILL_DIV;
				item.SKILL_EFFECT_DETAIL = skill.SKILL_EFFECT_DETAIL;
				item.SKILL_NAME = skill.SKILL_NAME;
				skillList.Add (item);
			}
			charaInfo.SKILL_INFO = skillList;

			return charaInfo;
	    }

		// 仲魔API情報のクラスパラメータ初期化
	    public API_item_getList.charaInfo CharaInfoInit()
	    {
			// Every numeric field is set to 0 and every string field to "-".
			API_item_getList.charaInfo charaInfo = new API_item_getList.charaInfo();
			charaInfo.CHARA_ID = 0;
			charaInfo.ITEM_CODE = 0;
			charaInfo.USE_FLG = 0;
			charaInfo.LEVEL = 0;
			charaInfo.TOTAL_EXP = 0;
			charaInfo.NEXT_LEVEL_EXP = 0;
			charaInfo.INTERVAL_GET_EXP = 0;
			charaInfo.MAX_LEVEL = 0;
			charaInfo.TOTAL_ATTACK = 0;
			charaInfo.TOTAL_DEFENSE = 0;
			charaInfo.TOTAL_SPEED = 0;
			charaInfo.TOTAL_HP = 0;
			charaInfo.TOTAL_SPECIAL_SKILL_OCCURRING_RATIO = 0;
			charaInfo.TOTAL_UNUSUAL_STATUS_RESISTANT_RATIO = 0;
			charaInfo.TOTAL_CRITICAL_OCCURING_RATIO = 0;
			charaInfo.TOTAL_CRITICAL_DAMAGE_MAGNIFICATION_RATIO = 0;
			charaInfo.PLUS_ATTACK = 0;
			charaInfo.PLUS_DEFENSE = 0;
			charaInfo.PLUS_SPEED = 0;
			charaInfo.PLUS_HP = 0;
			charaInfo.PLUS_SPECIAL_SKILL_OCCURRING_RATIO = 0;
			charaInfo.PLUS_UNUSUAL_STATUS_RESISTANT_RATIO = 0;
			charaInfo.PLUS_CRITICAL_OCCURING_RATIO = 0;
			charaInfo.PLUS_CRITICAL_DAMAGE_MAGNIFICATION_RATIO = 0;
			charaInfo.BASE_ATTACK = 0;
			charaInfo.BASE_DEFENSE = 0;
			charaInfo.BASE_SPEED = 0;
			charaInfo.BASE_HP = 0;
			charaInfo.BASE_SPECIAL_SKILL_OCCURRING_RATIO = 0;
			charaInfo.BASE_UNUSUAL_STATUS_RESISTANT_RATIO = 0;
			charaInfo.BASE_CRITICAL_OCCURING_RATIO = 0;
			charaInfo.BASE_CRITICAL_DAMAGE_MAGNIFICATION_RATIO = 0;
			charaInfo.GET_DATE = "-";
			charaInfo.LIMIT_BREAK_COUNT = 0;
			charaInfo.SELL_VM = 0;
			charaInfo.FOLDER_CODE = 0;
			charaInfo.BASE_MAX_LEVEL = 0;
			charaInfo.ITEM_COST = 0;
			charaInfo.ATTRIBUTE_CODE = 0;
			charaInfo.ITEM_NAME = "-";
			charaInfo.ITEM_DIV_CODE = 0;
			charaInfo.ITEM_EFFECT_DETAIL = "-";
			charaInfo.FILE_PATH = "-";
			charaInfo.ITEM_DETAIL = "-";
			charaInfo.RARE_RANK = 0;
			charaInfo.DIV_NAME = "-";
			charaInfo.ATTACK_PLUS = 0;
			charaInfo.DEFENSE_PLUS = 0;
			charaInfo.SPEED_PLUS = 0;
			charaInfo.HP_PLUS = 0;
			charaInfo.IS_AROUSAL = 0;
			charaInfo.RANK = 0;
			charaInfo.SALE_VALUE = 0;
			charaInfo.UNSET_VAL = 0;
			charaInfo.ENHANCE_EXP = 0;
			charaInfo.ENHANCE_COST = 0;
			return charaInfo;
	    }

	    public void displayGachaMovie()
	    {
	        // UIUpdate acts on the flag on its next frame with an idle screen.
	        _displayMovieFlg = true;
	        _requestChatMessage = true;
	    }


		//もういっかい
		public void btExecuteClicked()
		{
			// Both selections are dereferenced without a check; the again button is shown only
			// when both were found in the list refresh.
			API_gacha_getList2.gachaData gachaData = _screenMoveParam.selectGachaData;
			API_gacha_getList2.ticketData ticketData = _screenMoveParam.selectTicketData;
			UIPageCommon_YesNoDialog.OpenDialog (
				OwnerScreenManager,
				"購入確認",
				string.Format("{0}を{1}{2}消費して\n[ffff00]{3}[-]を引きます。\nよろしいですか？"
					,ticketData.ITEM_NAME
					,gachaData.TICKET_NUM.ToString()
					,ticketData.UNIT_NAME
					,gachaData.GACHA_NAME
				),
				string.Empty,
				BuyGachaDialogCallback
			);
		}


		protected void BuyGachaDialogCallback( bool dialogResult ){
			// Only a "yes" answer sends the request.
			if (dialogResult) {
				BuyGacha ();
			} 
		}
		public void BuyGacha()
		{
			Dictionary<string ,string > parameters = new Dictionary<string, string>();
			string CheckMsg = "API=";

			// 起動データ格納
			parameters = new Dictionary<string, string>();
			// Everything is taken from the selected gacha: its code, the ticket item code, the
			// ticket count and the gacha hash. The response arrives in AppPageBaseAPICallback
			// under GACHA_EXECUTE.
			parameters.Add("gacha_code", _screenMoveParam.selectGachaData.GACHA_CODE.ToString());
			parameters.Add("use_item_code", _screenMoveParam.selectGachaData.TICKET_ITEM_CODE.ToString());
			parameters.Add("use_item_count", _screenMoveParam.selectGachaData.TICKET_NUM.ToString());
			parameters.Add("gacha_hash", _screenMoveParam.selectGachaData.GACHA_HASH);

			// データログ用
			CheckMsg += "GACHA_EXECUTE\n";

			AppPageBaseCallWebAPI(DRWwwManager.API.GACHA_EXECUTE, parameters);

			//デバッグ用
			foreach (KeyValuePair<string, string> kvp in parameters){
				string temp = CheckMsg;
				CheckMsg = temp + kvp.Key + "=" + kvp.Value + "\n";
			}
			AppDebug.Log("送信パラメータ : "+CheckMsg);
		}

		protected override void Error()
		{

		}

		protected override void AppPageBaseAPICallback( APICallHandler handle, DRWwwBase.Header header)
		{
			AppDebug.Log("AppPageBaseAPICallback()");

			// Any API code other than the two handled below leaves this key unchanged, so it falls
			// to the default case and opens the error dialog.
			string errorKey = "NotCheckError";
			switch(handle.APICode)
			{
				case DRWwwManager.API.GACHA_GETLIST2:
					errorKey = CheckErrorGachaGetList(header);
					if(errorKey.Equals("NotError"))
					{
						// The fresh list is put on the stack for later pages.
						SAStackManager.set<API_gacha_getList2.result>(_gacha_GetListAPIResult);
						int oldGachaCode = _screenMoveParam.selectGachaData.GACHA_CODE;
						// The selection is looked up again by its old code, and Find yields null
						// when the code is gone; selectGachaData must be non-null on entry because
						// its code is read first.
						_screenMoveParam.selectGachaData = _gacha_GetListAPIResult.gachaList.Find((API_gacha_getList2.gachaData info) => { return info.GACHA_CODE == oldGachaCode; });
						bool labelAndButtonVisible = (_screenMoveParam.selectGachaData != null && _screenMoveParam.selectTicketData != null);
						if (_screenMoveParam.selectTicketData != null) {
							int oldTicketCode = _screenMoveParam.selectTicketData.ITEM_CODE;
							_screenMoveParam.selectTicketData = _gacha_GetListAPIResult.ticketItemList.Find((API_gacha_getList2.ticketData info) => { return info.ITEM_CODE == oldTicketCode; });
		
							if (_screenMoveParam.selectGachaData != null) {
								// Enabled when the cost fits the remaining count: cost 10 with 25
								// left enables it, 9 left keeps it disabled. If either selection
								// is missing it stays disabled from UIInit.
								_btAgain.isEnabled = _screenMoveParam.selectGachaData.TICKET_NUM <= _gacha_ExecuteAPIResult.gachaResult.TICKET_ITEM_INFO.COUNT;
							}
						}
						_objTicketInfo.SetActive(labelAndButtonVisible);
						_btAgain.gameObject.SetActive(labelAndButtonVisible);
						_objUI.SetActive(true);
						displayPage();
					}
	                // Sound effects are stopped whether or not the check passed.
	                SAAudioManager.StopAllAtType(AUDIO_TYPE.SE);
					break;

				case DRWwwManager.API.GACHA_EXECUTE:
					// CheckErrorGachaExecute opens its own dialogs, so the key is forced to
					// "NotError" and the shared switch below never shows a second one.
					errorKey = "NotError";
		            if (!CheckErrorGachaExecute(header))
					{
						// Reads ITEM[0], so the result is expected to hold at least one item.
						AppDebug.Log("_gacha_ExecuteAPIResult.gachaResult.ITEM[0].ITEM_NAME = " + _gacha_ExecuteAPIResult.gachaResult.ITEM[0].ITEM_NAME);
						
						// レア度順に並び替え
		                int rareRankIndex = 0;
		                // Finds the first index with the highest RARE_RANK; the strict comparison
		                // keeps the earliest of ties. For ranks [3,5,2,5] it gives index 1, and
		                // ranks of 0 or less leave index 0.
		                int i = 0;
                        int compRareRank = 0;
		                foreach (API_gacha_execute.gachaResultInfo info in _gacha_ExecuteAPIResult.gachaResult.ITEM)
						{
		                    if (compRareRank < info.RARE_RANK)
							{
		                        compRareRank = info.RARE_RANK;
		                        rareRankIndex = i;
		                    }
		                    i++;
		                }
						
						// Swaps that item with item 0, since SelectDrawCharaData reads ITEM[0] to
						// pick what the movie shows; the other items keep their order.
						if (rareRankIndex > 0)
						{
		                    API_gacha_execute.gachaResultInfo gachaResultInfo = _gacha_ExecuteAPIResult.gachaResult.ITEM[0];
		                    _gacha_ExecuteAPIResult.gachaResult.ITEM[0] = _gacha_ExecuteAPIResult.gachaResult.ITEM[rareRankIndex];
		                    _gacha_ExecuteAPIResult.gachaResult.ITEM[rareRankIndex] = gachaResultInfo;
		                }
						// Stored on the stack so the movie page, and the result page it returns
						// to, read the new result.
						_screenMoveParam.gachaExecuteResult = _gacha_ExecuteAPIResult;
						SAStackManager.set<UIPageGacha_Top.ScreenMoveParam>(_screenMoveParam);
						SAStackManager.set<API_gacha_execute.result>(_gacha_ExecuteAPIResult);
						displayGachaMovie();
						ChatManager.checkAndSendGachaResultMessage(_gacha_ExecuteAPIResult.gachaResult.ITEM);
					}
					break;
			}

			// エラーチェック
			switch(errorKey)
			{
			case "NotError":
				break;
			case "NotSold":
				UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, string.Empty, "販売中のアイテムは有りません", true, IsError);
				return;
			default:
				AppDebug.Log(string.Format("通信エラー : データを取得できませんでした。\nエラーコード({0})", errorKey));
				UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "通信エラー", "データを取得できませんでした。\nエラーコード("+errorKey+")", true, IsError);
				return;
			}
	        AppDebug.Log("AppPageBaseAPICallback()_");
		}


		protected override void UIUpdate()
		{
			// 親クラスのヘッダーフッターなどの表示。オーバーライドしない場合は、何も表示されない。
			base.UIUpdate(); 

			// Waits until the owner screen is idle before opening the movie page, and reads the
			// parameter set on the stack by the execute callback.
			if (_displayMovieFlg && OwnerScreenManager.IsStateIdle)
			{
				UIPageGacha_Top.ScreenMoveParam param = SAStackManager.get<UIPageGacha_Top.ScreenMoveParam>();

				Dictionary<string, string> _lwfParam = new Dictionary<string, string>();

				AppDebug.Log("_gacha_ExecuteAPIResult = "+_gacha_ExecuteAPIResult);
				AppDebug.Log("_gacha_ExecuteAPIResult.gachaResult = "+_gacha_ExecuteAPIResult.gachaResult);
				AppDebug.Log("_gacha_ExecuteAPIResult.gachaResult.ITEM = "+_gacha_ExecuteAPIResult.gachaResult.ITEM);

				API_gacha_execute.gachaResultInfo drawCharaInfo = SelectDrawCharaData(param.gachaExecuteResult);
				_lwfParam["GACHA_ITEM_FILE_PATH"] = drawCharaInfo.FILE_PATH;
				_lwfParam["SENARIO_CHARA_ITEM_CODE"] = drawCharaInfo.ITEM_GROUP_CODE.ToString();
				_lwfParam["RARE_RANK"] = drawCharaInfo.RARE_RANK.ToString();
				_lwfParam["PAGE_DIV"] = param.selectGachaData.PAGE_DIV.ToString();
				_lwfParam["RARE_RANK_MIN"] = param.selectGachaData.RARE_RANK_MIN.ToString();
				// Two or more items mark a multi draw, and that choice sets which result page the
				// movie returns to.
				bool IsMultiResult = param.gachaExecuteResult.gachaResult.ITEM.Count >= 2;
				_lwfParam["IS_MULTI"] = IsMultiResult ? "1" : "0";
				_lwfParam["CALLBACK_SCREEN_ID"] = "RES_ID_UIScreenGacha";
				_lwfParam["CALLBACK_PAGE_ID"] = IsMultiResult ? "RES_ID_UIPageGacha_ResultMulti" : "RES_ID_UIPageGacha_ResultSingle";

				// The movie page's parameters are stored on the stack under "lwfParam" before it
				// is opened; the flag is cleared so this happens once.
				SAStackManager.set("lwfParam", _lwfParam);
				OwnerScreenManager.PageOpen("RES_ID_UIPageGacha_Movie", true);
				_displayMovieFlg = false;
			}
		}

		protected override bool AppPageBaseAPIPopOnStartPage(){
			AppDebug.Log("AppPageBaseAPIPopOnStartPage()");
			return false;
		}
	


		// 排出データからムービー再生に必要な情報を取り出す
		public static API_gacha_execute.gachaResultInfo SelectDrawCharaData(API_gacha_execute.result gacha_ExecuteAPIResult)
		{
			// Relies on the sort in the execute callback having moved the rarest item to index 0;
			// an empty ITEM list would throw.
			return gacha_ExecuteAPIResult.gachaResult.ITEM[0];
		}

		
	    /// <summary>
	    /// ガチャ情報配列errが返ってないかチェック
	    /// </summary>
	    public string CheckErrorGachaGetList(DRWwwBase.Header header)
	    {
	        // Returns the key of the first failed check in this order: a missing result, missing
	        // lists, then each gacha, an empty gacha list ("NotSold"), then each ticket and an
	        // empty ticket list. The counter is reused for tickets.
	        int countGacha = 0;
	        if (header.getResult<API_gacha_getList2.result>() != null)
	        {
				_gacha_GetListAPIResult = header.getResult<API_gacha_getList2.result>();
	        }
	        else
	        {
	            return "65_101";
	        }

			if (_gacha_GetListAPIResult.gachaList == null)
	        {
	            return "65_102";
	        }

			if (_gacha_GetListAPIResult.ticketItemList == null)
	        {
	            return "65_103";
	        }

			foreach (API_gacha_getList2.gachaData data in _gacha_GetListAPIResult.gachaList)
	        {
	            if (data.GACHA_CODE < 0)
	            {
	                return "65_201";
	            }
	            if (data.GACHA_NAME == null)
	            {
	                return "65_202";
	            }
	            if (data.CATCH_COPY == null)
	            {
	                return "65_203";
	            }
	            if (data.DETAIL == null)
	            {
	                return "65_204";
	            }
	            countGacha++;
	        }
	        if (countGacha == 0)
	        {
	            return "NotSold";
	        }

	        countGacha = 0;
			foreach (API_gacha_getList2.ticketData ticketData in _gacha_GetListAPIResult.ticketItemList)
	        {

	            if (ticketData.ITEM_CODE < 0)
	            {
	                return "65_301";
	            }
	            if (ticketData.ITEM_NAME == null)
	            {
	                return "65_302";
	            }
				if (ticketData.UNIT_NAME == null)
	            {
	                return "65_303";
	            }
				if (ticketData.FILE_PATH == null)
	            {
					return "65_304";
	            }
				if (ticketData.AMOUNT < 0)
	            {
	                return "65_305";
	            }

	            countGacha++;
	        }
	        if (countGacha <= 0)
	        {
	            return "65_306";
	        }

	        return "NotError";
	    }

	    /// <summary>
	    /// ガチャ実行結果errが返ってないかチェック
	    /// </summary>
	    public bool CheckErrorGachaExecute(DRWwwBase.Header header)
	    {
	        // Returns true after opening its own error dialog. Error code 1001 and a null
	        // gachaResult return to the gacha top through IsErrorTimeOut; a missing result and
	        // code 1002 go through IsError. The field is overwritten before the error codes are
	        // checked, so on error it holds the failed response.
	        if (header.getResult<API_gacha_execute.result>() != null)
	        {
	            _gacha_ExecuteAPIResult = header.getResult<API_gacha_execute.result>();
	        }
	        else
	        {
	            UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "通信エラー", "ただいま回線が大変混雑しています。\nご迷惑をおかけして申し訳ありませんが\n今しばらくお時間を置いてから\n再度アクセスして下さい", true, IsError);
	            return true;
	        }

	        // エラーコードチェック
	        if (_gacha_ExecuteAPIResult.errorCode == 1001)
	        {
				UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "通信エラー", "通信エラーが発生しました。\n再度アクセスしてください。", true, IsErrorTimeOut);
	            return true;
	        }
	        if (_gacha_ExecuteAPIResult.errorCode == 1002)
	        {
	            UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "通信エラー", "ただいま回線が大変混雑しています。\nご迷惑をおかけして申し訳ありませんが\n今しばらくお時間を置いてから\n再度アクセスして下さい", true, IsError);
	            return true;
	        }



	        if (_gacha_ExecuteAPIResult.gachaResult == null)
	        {
	            UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "通信エラー", "通信エラーが発生しました。\n再度アクセスしてください。", true, IsErrorTimeOut);
	            return true;
	        }

	        return false;
	    }

	    public void IsErrorTimeOut()
	    {
			// Returns to the gacha top page.
			SAUISystemManager.setScreenChange("RES_ID_UIScreenGacha", "RES_ID_UIPageGacha_Top");
	    }

	    /// <summary>
	    /// ガチャ終了通知
	    /// </summary>
	    public void IsError()
	    {
	        // Leaves for the my page and puts a fresh ScreenMoveParam on the stack, which drops
	        // the current selection and draw result.
	        SAUISystemManager.setScreenChange("RES_ID_UIScreenMypage");
			SAStackManager.set<UIPageGacha_Top.ScreenMoveParam>(new UIPageGacha_Top.ScreenMoveParam());
	    }
	}
