/*
 * Builds a screen for choosing up to ten units to sell. On init it clears any earlier sale
 * parameters, disables the footer navigation and shows a loading overlay until the list prefab has
 * loaded. The first time the page becomes the start page, it requests the item list. The API
 * callback rebuilds one cell per unit, sorts the cells and re-enables the footer. Taps toggle
 * selection and refresh the numbering, count and total price. OK stores the chosen units in a
 * ScreenMoveParam for the confirmation page, and UIUpdate hides cells that are scrolled well out
 * of view every frame.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;

public class UIPageSale_Top : UIPageAppBase
{
	/// <summary>
	/// Selection cap, also shown as the denominator of the "n/10" counter.
	/// </summary>
	public const int SELECT_NUM_MAX = 10;
	/// <summary>
	/// Margin above the visible area within which cells stay active during culling.
	/// </summary>
	public const float GRID_OVER_TOP_MAX = 330f;
	/// <summary>
	/// Margin below the visible area within which cells stay active during culling.
	/// </summary>
	public const float GRID_OVER_UNDER_MAX = 110f;
	public const string LIST_OBJ_RES_ID = "RES_ID_UIOBJ_PHANTOMLISTITEM";
	public const string LIST_OBJ_NAME = "CharaItem";

	[SerializeField] private UIGrid _gridRoot;
	[SerializeField] private UIScrollView _scrollRoot;
	[SerializeField] private GameObject _loadScreenObj;
	[SerializeField] private UIWidget _widget;
	[SerializeField] private UIButton _btOk;
	[SerializeField] private UIButton _btClear;
	[SerializeField] private UILabel _okLabel;
	[SerializeField] private UILabel _clearLabel;
	[SerializeField] private UILabel _selectCountNum;
	[SerializeField] private UILabel _ownedNum;
	[SerializeField] private UILabel _tatalPriceNum;
	[SerializeField] private UIObjCommon_SortMenu _sortMenu;

	/// <summary>
	/// Cells built from the latest API result; all are destroyed and rebuilt on each callback.
	/// </summary>
	private List<UIObj_PhantomListItem> _cellObjects = new List<UIObj_PhantomListItem>();
	private API_item_getList.result _itemAPIResult = new API_item_getList.result();
	/// <summary>
	/// Selection order matters: each cell's displayed number is its index here plus one.
	/// </summary>
	private List<API_item_getList.charaInfo> _selectCharaInfo = new List<API_item_getList.charaInfo>();
	private int _selectNum = 0;
	/// <summary>
	/// Becomes true once a list has been sorted, so the current sort is saved only after there is a
	/// sort to save.
	/// </summary>
	private bool _sortSetFlag = false;
	/// <summary>
	/// Set by a Yes on the equip warning and consumed the next time this page is the start page,
	/// which then opens the confirmation page.
	/// </summary>
	private bool _popPageFlag = false;
	/// <summary>
	/// Starts true so the item list is requested only on the first start-page check.
	/// </summary>
	private bool _apiLoadFlag = true;
	/// <summary>
	/// Tells UIUpdate to hide the API connect dialog's board and loading graphics after a request
	/// is sent.
	/// </summary>
	private bool _dialogHideFlag = false;

	public class ScreenMoveParam
	{
		public string screen_res_id;
		public List<API_item_getList.charaInfo> selectCharaInfo = new List<API_item_getList.charaInfo>();
	}
	public class SortParam
	{
		public UIPageCommon_SortMenuDialog.SORT_DIV_LIST sortDiv;
	}

	protected override void UIInit()
	{
		ScreenMoveParam param = new ScreenMoveParam();
		// Overwrites any stacked ScreenMoveParam so a selection from an earlier visit is not
		// carried into the confirmation page.
		SAStackManager.set<ScreenMoveParam>(param);

		if (UIOverPageFooterGNavi.Instance != null)
		{
			UIOverPageFooterGNavi.Instance.SetButtonEnable(false);
		}
		else
		{
			AppDebug.LogError("UIOverPageFooterGNavi=NULL");
		}

		_loadScreenObj.SetActive(true);
		_selectCountNum.text = "0" + "/" + SELECT_NUM_MAX.ToString();
		_ownedNum.text = string.Empty;
		_tatalPriceNum.text = "0";
		ButtonActiveChange(_okLabel, _btOk, false);
		ButtonActiveChange(_clearLabel, _btClear, false);

		StartCoroutine(LoadEndWait());
	}

	private IEnumerator LoadEndWait()
	{
		// Requests the list-item prefab and polls it once per frame; init is marked complete only
		// after it has loaded, because the API callback instantiates it.
		SACB_GetObjectRequest(LIST_OBJ_RES_ID, typeof(GameObject));
		while (!SACB_IsPrefabLoadEnd())
		{
			yield return 0;
		}
		SetInitComplete();
		yield return 0;
	}

	protected override bool isPopPageOnStartPage()
	{
		if (_popPageFlag)
		{
			_popPageFlag = false;
			OwnerScreenManager.PageOpen("RES_ID_UIPAGESALE_CONFIRMATION", true);
		}
		if (_apiLoadFlag)
		{
			_apiLoadFlag = false;
			LoadData(null);
		}
		// Always returns false, whether or not a page was opened or a load started.
		return false;
	}

	public void LoadData(Dictionary<string, string> param = null)
	{
		if (param == null)
		{
			// With no parameters the list loads with item_category_div 1; SetListDraw sends 1 or
			// 2.
			param = new Dictionary<string, string>();
			param.Add("item_category_div", "" + 1);
		}
		AppPageBaseCallWebAPI(DRWwwManager.API.ITEM_GETLIST, param);

		_dialogHideFlag = true;
		string msg = string.Empty;
		msg += "API=ITEM_GETLIST" + "\n";
		foreach (KeyValuePair<string, string> pair in param)
		{
			msg += pair.Key + "=" + pair.Value;
		}
		AppDebug.Log("送信パラメータ : " + msg);
	}

	protected override void APISuccessCallback(DRWwwBase.Header header)
	{
		return;
	}

	protected override void AppPageBaseAPICallback(APICallHandler handle, DRWwwBase.Header header)
	{
		// If the loading overlay has already been destroyed, the page was left during loading, so
		// the result is dropped.
		if (_loadScreenObj == null)
		{
			AppDebug.Log("ロード中に遷移 : _loadLabel == null");
			return;
		}

		if (_cellObjects != null)
		{
			foreach (UIObj_PhantomListItem pCell in _cellObjects)
			{
				pCell.gameObject.transform.parent = null;
				Destroy(pCell.gameObject);
			}
			_cellObjects.Clear();
		}

		_itemAPIResult = header.getResult<API_item_getList.result>();
		int i = 0;
		foreach (API_item_getList.charaInfo pInfo in _itemAPIResult.charaList)
		{
			i++;
			GameObject obj = SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>(LIST_OBJ_RES_ID), _gridRoot.transform);
			obj.name = LIST_OBJ_NAME;
			// Sizes the collider to the grid cell so the whole cell receives taps.
			obj.GetComponent<BoxCollider>().size = new Vector3(_gridRoot.cellWidth, _gridRoot.cellHeight);
			UIObj_PhantomListItem comp = obj.GetComponent<UIObj_PhantomListItem>();
			if (comp)
			{
				// A long tap on a cell opens that unit's detail page through unitLongtapCallback.
				comp.SetData(OwnerScreenManager, pInfo, charaInfo => unitLongtapCallback(charaInfo), true);
				var thumb = UIObj_CharacterThumbnail.GetCharacterThumbnail(comp);
				thumb.SetFormationScreenFlag(false);
				thumb.SetFormationDarkCover(false);
				thumb.SetFormationIconDraw(true);
				_cellObjects.Add(comp);
			}
			else
			{
				AppDebug.LogError("エラー : co == null");
				Destroy(obj);
				i--;
			}
		}

		_sortMenu.SetListItem(OwnerScreenManager, _cellObjects, _scrollRoot, _gridRoot, _itemAPIResult.maxTotalCharaCount, false);
		// Reuses the sort saved on an earlier show of this page, or falls back to rarity
		// ascending.
		SortParam param = SAStackManager.get<SortParam>();
		_sortSetFlag = true;
		if (param != null)
		{
			_sortMenu.ListSort(param.sortDiv);
		}
		else
		{
			_sortMenu.ListSort(UIPageCommon_SortMenuDialog.SORT_DIV_LIST.RARE_ASC);
		}
		_gridRoot.Reposition();
		_scrollRoot.ResetPosition();

		updateButtonDelegate();
		SetScrollViewCell(_cellObjects, true);

		_selectNum = 0;
		// Shows the loaded count against the server's maximum, for example "25/100".
		_ownedNum.text = _cellObjects.Count.ToString() + "/" + _itemAPIResult.maxTotalCharaCount;

		if (UIOverPageFooterGNavi.Instance != null)
		{
			UIOverPageFooterGNavi.Instance.SetButtonEnable(true);
		}
		else
		{
			AppDebug.LogError("UIOverPageFooterGNavi=NULL");
		}
		_loadScreenObj.SetActive(false);
	}

	protected override void UIInitEnd()
	{
		base.UIInitEnd();

		// 未選択状態にしておく
		ReSetSelectItem();
	}
	
	protected override void UIButtonClicked(UIButton btn)
	{
		switch (btn.name)
		{
			case "btBack":
				SAUISystemManager.setScreenChange("RES_ID_UISCREENMYPAGE");
				break;
			case "btOK":
				// OK does nothing while nothing is selected.
				if (_selectCharaInfo.Count <= 0)
					return;
				bool isEquip = false;
				List<API_item_getList.charaInfo> charaInfo = new List<API_item_getList.charaInfo>();
				foreach (API_item_getList.charaInfo pInfo in _selectCharaInfo)
				{
					// If any selected unit has equipment, a warning dialog is shown before the
					// sale instead of going straight to confirmation.
					if (pInfo.EQUIP_INFO != null && pInfo.EQUIP_INFO.Count > 0)
					{
						isEquip = true;
					}
					charaInfo.Add(pInfo);
				}
				ScreenMoveParam param = new ScreenMoveParam();
				param.screen_res_id = "RES_ID_UIPAGESALE_TOP";
				param.selectCharaInfo = charaInfo;
				SAStackManager.set<ScreenMoveParam>(param);

				if (isEquip)
				{
					UIPageCommon_YesNoDialog.OpenDialog(OwnerScreenManager, 
					                                    "確認",
                                                        "売却するソウルユニットは、\nマジックストーンを装備中です。\n装備中のマジックストーンは破棄されますが\n本当に売却を実行しますか？",
					                                    string.Empty, Confirmationg, string.Empty, string.Empty);
				}
				else
				{
					OwnerScreenManager.PageOpen("RES_ID_UIPAGESALE_CONFIRMATION", true);
				}
				break;
			case LIST_OBJ_NAME:
				// List cells are all named LIST_OBJ_NAME, so a tap on any cell is routed here.
				SelectItemSet(btn.gameObject);
				break;
			case "btClearSelection":
				ReSetSelectItem();
				break;
		}
	}

	private void Confirmationg(bool dialogResult)
	{
		if (dialogResult)
		{
			_popPageFlag = true;
		}
		else
		{
			_popPageFlag = false;
		}
	}

	public void SelectItemSet(GameObject obj)
	{
		UIObj_PhantomListItem parentObj = obj.GetComponent<UIObj_PhantomListItem>();
		// Cells whose USE_FLG is 1 cannot be selected and are ignored.
		if (parentObj.GetCharaInfo().USE_FLG == 1)
		{
			return;
		}

		int tatalPriceNum = 0;
		// Buttons are enabled here first; SelectItemNumSet turns them off again if the toggle
		// leaves nothing selected.
		ButtonActiveChange(_okLabel, _btOk, true);
		ButtonActiveChange(_clearLabel, _btClear, true);
		SelectItemNumSet(parentObj);

		if (_selectCharaInfo.Count <= 0)
		{
			_tatalPriceNum.text = "0";
		}
		else
		{
			// Sums SELL_VM over the current selection, for example 100 and 250 give "350".
			foreach(API_item_getList.charaInfo info in _selectCharaInfo)
			{
				tatalPriceNum += info.SELL_VM;
				_tatalPriceNum.text = tatalPriceNum.ToString();
			}
		}
	}

	public void SelectItemNumSet(UIObj_PhantomListItem item)
	{
		if (_selectCharaInfo == null)
		{
			AppDebug.LogError("選択アイテムのデータがありません");
			return;
		}
		// Resyncs the counter to the list size before the toggle adjusts it.
		_selectNum = _selectCharaInfo.Count;

		API_item_getList.charaInfo charaInfo = item.GetCharaInfo();
		// Tapping a selected unit removes it; an unselected unit is added only below the cap, so
		// an eleventh tap is ignored.
		if (_selectCharaInfo.Contains(charaInfo))
		{
			_selectNum--;
			_selectCharaInfo.Remove(charaInfo);
		}
		else
		{
			if (SELECT_NUM_MAX > _selectNum)
			{
				_selectNum++;
				_selectCharaInfo.Add(charaInfo);
				item.SetSelectNum(_selectNum, true);
			}
		}

		// Renumbers every cell from the list order, for example selecting A, B, C and then
		// removing B leaves A as 1 and C as 2.
		for (int i = 0; i < _cellObjects.Count; i++)
		{
			UIObj_PhantomListItem comp = _cellObjects[i].GetComponent<UIObj_PhantomListItem>();
			if (comp.GetCharaInfo() == null)
			{
				AppDebug.LogError("サムネイルのソウルユニット情報取得に失敗しました i=" + i);
			}
			comp.ReSetSelectFlag();
			for (int l = 0; l < _selectCharaInfo.Count; l++)
			{
				// Matches cells to selections by CHARA_ID.
				if (_selectCharaInfo[l].CHARA_ID == comp.GetCharaInfo().CHARA_ID)
				{
					comp.SetSelectNum(l + 1, true);
				}
			}
		}
		if (_selectNum <= 0)
		{
			ButtonActiveChange(_okLabel, _btOk, false);
			ButtonActiveChange(_clearLabel, _btClear, false);
		}
		_selectCountNum.text = _selectNum.ToString() + "/" + SELECT_NUM_MAX.ToString();
		return;
	}

	public void ReSetSelectItem()
	{
		_selectNum = 0;
		ButtonActiveChange(_okLabel, _btOk, false);
		ButtonActiveChange(_clearLabel, _btClear, false);
		for (int i = 0; i < _cellObjects.Count; i++)
		{
			UIObj_PhantomListItem comp = _cellObjects[i].GetComponent<UIObj_PhantomListItem>();
			comp.ReSetSelectFlag();
		}
		_selectCharaInfo.Clear();
		_selectCountNum.text = "0" + "/" + SELECT_NUM_MAX.ToString();
		_tatalPriceNum.text = "0";
	}

	public void SetListDraw(bool flag)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();

		// Clears the selection before switching category, because the reload replaces every cell.
		ReSetSelectItem();
		if (flag)
		{
			param.Add("item_category_div", "" + 1);
		}
		else
		{
			param.Add("item_category_div", "" + 2);
		}
		LoadData(param);
	}

	public void ButtonActiveChange(UILabel label, UIButton btn, bool isActive)
	{
		if (isActive)
		{
			btn.isEnabled = true;

			label.color = COLOR_CODE_LIST.LABEL_CENTER_ON;
			// The clear button uses a pink outline; every other button uses blue.
			if (btn.name == "btClearSelection")
			{
				label.effectColor = COLOR_CODE_LIST.PINK_BUTTON_LABEL_OUT_LINE_ON;
			}
			else
			{
				label.effectColor = COLOR_CODE_LIST.BLUE_BUTTON_LABEL_OUT_LINE_ON;
			}
		}
		else
		{
			label.color = COLOR_CODE_LIST.LABEL_CENTER_OFF;
			if (btn.name == "btClearSelection")
			{
				label.effectColor = COLOR_CODE_LIST.PINK_BUTTON_LABEL_OUT_LINE_OFF;
			}
			else
			{
				label.effectColor = COLOR_CODE_LIST.BLUE_BUTTON_LABEL_OUT_LINE_OFF;
			}
			btn.isEnabled = false;
		}
	}

	protected override void UIUpdate()
	{
		base.UIUpdate();
		// Culls off-screen cells every frame as the scroll view moves.
		SetScrollViewCell(_cellObjects);

		if (_dialogHideFlag)
		{
			// The API connect dialog is looked up among the siblings of this page, under its
			// parent.
			GameObject nowDialogObj = this.gameObject.transform.parent.gameObject;
			if (nowDialogObj.transform.FindChild("UIPageCommon_APIConnectDialog") != null)
			{
				_dialogHideFlag = false;
				GameObject dialogObj = nowDialogObj.transform.FindChild("UIPageCommon_APIConnectDialog").gameObject;
				(dialogObj.transform.FindChild("board")).gameObject.SetActive(false);
				(dialogObj.transform.FindChild("NowLoading")).gameObject.SetActive(false);
			}
			else
			{
				AppDebug.LogWarning("parentObj=NULL");
			}
		}
	}

	private void SetScrollViewCell(List<UIObj_PhantomListItem> cellObjList, bool stertFlag = false)
	{
		// Rows are whole rows plus one for any remainder: 23 cells at 5 per line gives 4 rows, the
		// remainder of 3 adds a fifth, so the height is 5 cell heights.
		float height = _gridRoot.cellHeight * (cellObjList.Count / _gridRoot.maxPerLine);
		float width = _gridRoot.cellWidth * _gridRoot.maxPerLine;
		float screenHeight = _scrollRoot.GetComponent<UIPanel>().GetViewSize().y;
		float offsetHeight = _scrollRoot.GetComponent<UIPanel>().clipOffset.y;

		if ((cellObjList.Count % _gridRoot.maxPerLine) > 0)
		{
			height += _gridRoot.cellHeight;
		}

		// Only when the list is first built, the background widget is resized to cover the whole
		// grid.
		if (stertFlag)
		{
			// UIWidgetの幅と高さを変更
			float posY = -height / 2 + _gridRoot.transform.localPosition.y + (_gridRoot.cellHeight / 2);
			_widget.height = (int)height;
			_widget.width = (int)width;
			_widget.transform.localPosition = new Vector3(0, posY, 0);
			_widget.gameObject.SetActive(true);
		}

		int i = 0;
		foreach (UIObj_PhantomListItem pObj in cellObjList)
		{
			i++;
			GameObject obj = pObj.gameObject;
			// A cell stays active only if its y lies between offset minus the lower margin minus
			// the view height and offset plus the upper margin; with offset 0 and a view 800 high,
			// that is -910 to 330.
			if (obj.transform.localPosition.y <= (offsetHeight + GRID_OVER_TOP_MAX))
			{
				if (obj.transform.localPosition.y >= (offsetHeight - GRID_OVER_UNDER_MAX - screenHeight))
				{
					obj.SetActive(true);
				}
				else
				{
					obj.SetActive(false);
				}
			}
			else
			{
				obj.SetActive(false);
			}
		}
	}

	protected override void UIShowContentTriggerd()
	{
		base.UIShowContentTriggerd();
		// Saves the current sort so returning to this page re-applies it in the API callback.
		if (_sortSetFlag)
		{
			SortParam sortParam = new SortParam();
			sortParam.sortDiv = _sortMenu.GetNowSortDiv();
			SAStackManager.set<SortParam>(sortParam);
		}
	}

	protected override bool UITouchEnableTriggerd()
	{
		return base.UITouchEnableTriggerd();
	}

	protected override void UITouchDisableTriggerd()
	{
		base.UITouchDisableTriggerd();
	}

	protected override void UIHideContentTriggerd()
	{
		base.UIHideContentTriggerd();
	}
	
	public override void UIDeleteTriggerd()
	{
		base.UIDeleteTriggerd();
	}

	private void unitLongtapCallback(API_item_getList.charaInfo charaInfo)
	{
		// Passes the unit to the detail page through the stack manager under a fixed key, then
		// opens that page over the frame.
		SAStackManager.set("STACK_CURRENT_PHANTOM_INFO", (object)charaInfo); 
		((SAUIOverFrameManager)OwnerScreenManager).PageOpenOverFrame("RES_ID_UIPAGECHARAFORMATION_DETAIL");
	}
}
