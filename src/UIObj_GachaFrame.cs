/*
 * Fills one gacha entry in a list from server gacha and ticket data and handles its buttons.
 * SetData must run first, because it stores the manager, gacha data, ticket data and order ID that
 * the click handlers and getters read later. Entries whose ticket item code matches one fixed
 * value get a different frame. Their execute button also asks for confirmation in a yes/no dialog
 * before buying, while other entries buy at once. Buying records the entry's gacha code, pushes a
 * buy request onto the stack manager and starts the gacha page's data load.
 */
using UnityEngine;
using System;
using WeldaNex;

public class UIObj_GachaFrame : SACustomBehaviour
{

	[SerializeField]
	private	UISprite	_sprtBunner;
	[SerializeField]
	private UISprite	_titleBoxSprite;
	[SerializeField]
	private UISprite	_backFrameSprite;
	[SerializeField]
	private UISprite	_cellLineUnder;
	[SerializeField]
	private	UISprite	_needSprite;
	[SerializeField]
	private	UISprite	_haveSprite;
	[SerializeField]
	private	UILabel		_lableEndDate;
	[SerializeField]
	private	UILabel		_lableTitle;
	[SerializeField]
	private	UILabel		_labelDetail;
	[SerializeField]
	private	UILabel		_labelNeedCount;
	[SerializeField]
	private	UILabel		_labelHaveCount;
	[SerializeField]
	private UILabel		_buttonLabel;
	[SerializeField]
	private UIButton	_button;
	[SerializeField]
	private UIButton	_buttonMulti;

	[SerializeField]
	private GameObject _effectObj;

	/// <summary>
	/// Set only by SetData, and every handler and getter below reads them, so calling those earlier
	/// finds null or zero.
	/// </summary>
	private	SAUIContentManager	_manager;
	private	API_gacha_getList2.gachaData _gachaData;
	private	API_gacha_getList2.ticketData _gachaTicket;
	private	int	_gachaOrderID;


	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="manager">UIマネージャー.</param>
	/// <param name="data">ガチャデータ.</param>
	/// <param name="ticket">チケットデータ.</param>
	/// <param name="orderID">フレームID</param>
	public void SetData(SAUIContentManager manager, API_gacha_getList2.gachaData data, API_gacha_getList2.ticketData ticket, int orderID)
	{
		_manager		=	manager;
		_gachaData		=	data;
		_gachaTicket	=	ticket;
		_gachaOrderID	=	orderID;
		// The resource ID is the upper-cased FILE_PATH. The banner object is activated by the load
		// callback, and it is hidden if SetSprite throws.
		if (_sprtBunner != null && data.FILE_PATH != null) {
			string	filePath	=	data.FILE_PATH;
			filePath			=	data.FILE_PATH.ToUpper();
			try {
				SAResourceManager.SetSprite("RES_ID_" + filePath, ImageBunnerCallback, _sprtBunner);
			} catch {
				_sprtBunner.gameObject.SetActive(false);
			}
		}

		if (_backFrameSprite != null &&  _cellLineUnder != null && _titleBoxSprite != null)
		{
			// Only gold-frame entries change here, and only when all three sprites are assigned.
			// The underline must carry a UIObj_LoadResourceTex, whose texture ID is set before
			// LoadTex runs.
			if(isGoldFrame())
			{
				_titleBoxSprite.spriteName = "Common_UI_tit_common_07";
				_backFrameSprite.spriteName = "Common_UI_bg_common_18";
				UIObj_LoadResourceTex loader = _cellLineUnder.GetComponent<UIObj_LoadResourceTex>();
				loader._resId = "RES_ID_GachaScreen_tit_gacha_02";
				loader.LoadTex();
				if(_effectObj != null)
				{
					_effectObj.SetActive(true);
				}
			}
		}

		if (_lableEndDate != null) {
			_lableEndDate.text		=	string.Empty;
			// END_DATE is split by position. The first '-' ends the year, the last '-' ends the
			// month, the first space ends the day, and the time runs to the last ':'. Month and
			// day go through int.Parse to drop leading zeros, so '03' shows as '3', and a time
			// part '12:30:00' shows as '12:30'.
			if(string.IsNullOrEmpty(data.END_DATE)==false)
			{
				int startyearIndex = data.END_DATE.IndexOf("-");
				int startmonthIndex = data.END_DATE.LastIndexOf("-");
				int starttImeIndex = data.END_DATE.IndexOf(" ");
				//終了年
				string endyear = data.END_DATE.Substring(0, startyearIndex);
				//終了月
				string endmonth = null;
				int _tempmonth;
				_tempmonth = int.Parse(data.END_DATE.Substring(startyearIndex+1, startmonthIndex-(startyearIndex+1)));
				endmonth= _tempmonth.ToString();
				//終了日
				string endday = null;
				int _tempday;
				_tempday = int.Parse(data.END_DATE.Substring(startmonthIndex+1, starttImeIndex-(startmonthIndex+1)));
				endday= _tempday.ToString();
				//終了時間
				string endtime = data.END_DATE.Substring(starttImeIndex+1, data.END_DATE.LastIndexOf(":")-(starttImeIndex+1));

				//年が違ったら年から、同じなら月から
				if(!data.START_DATE.Substring(0, startyearIndex).Equals(data.END_DATE.Substring(0, startyearIndex)))
				{
					// The year is shown only when START_DATE's leading characters, cut to the
					// length of END_DATE's year, differ from END_DATE's year; otherwise the text
					// starts at the month.
					_lableEndDate.text	=	endyear + "年";
				}
				_lableEndDate.text += endmonth + "月" + endday + "日" + endtime + " まで";
			}
		}

		// ガチャ名称
		if (_lableTitle != null && data.GACHA_NAME != null) {
			_lableTitle.text	=	data.GACHA_NAME;
		}

		// ガチャ説明
		if (_labelDetail != null && data.DETAIL != null) {
			_labelDetail.text	=	data.DETAIL;
		}

		if (_labelNeedCount != null) {
			if (ticket.UNIT_NAME != null) {
				_labelNeedCount.text	=	data.TICKET_NUM.ToString() + ticket.UNIT_NAME;
			} else {
				_labelNeedCount.text	=	string.Empty;
			}
		}
		if (_labelHaveCount != null) {
			if (ticket != null && ticket.UNIT_NAME != null) {
				_labelHaveCount.text	=	ticket.AMOUNT.ToString() + ticket.UNIT_NAME;
			} else {
				_labelHaveCount.text	=	string.Empty;
			}
		}

		if (_needSprite != null && _haveSprite != null) {
			// Both icons use the same ticket resource ID, and each is revealed by its own
			// callback.
			SAResourceManager.SetSprite("RES_ID_" + ticket.FILE_PATH.ToUpper() + "_TICKET", ImageNeedIconCallback, _needSprite);
			SAResourceManager.SetSprite("RES_ID_" + ticket.FILE_PATH.ToUpper() + "_TICKET", ImageHaveIconCallback, _haveSprite);
		}
		// The execute button is enabled only when both counts are positive and the held amount
		// covers the cost. Needing 5 with 3 held disables it, and so does a cost of 0.
		if(data.TICKET_NUM > 0 && ticket.AMOUNT > 0)
		{
			_button.isEnabled		=	(data.TICKET_NUM <= ticket.AMOUNT);
		}
		else
		{
			_button.isEnabled		=	false;
		}

		// Without a BUTTON_TITLE the label keeps whatever text it already had.
		if (string.IsNullOrEmpty(data.BUTTON_TITLE) == false) {
			_buttonLabel.text		=	data.BUTTON_TITLE;
		}
	}

	/// <summary>
	/// Each resource-load callback only re-activates its sprite's object and ignores the loaded
	/// object.
	/// </summary>
	public void ImageBunnerCallback(string resID, object newObj) {
		_sprtBunner.gameObject.SetActive(true);
	}

	public void ImageNeedIconCallback(string resID, object newObj) {
		_needSprite.gameObject.SetActive(true);
	}

	public void ImageHaveIconCallback(string resID, object newObj) {
		_haveSprite.gameObject.SetActive(true);
	}

	public void btGachaInfoClicked()
	{
		// Opens the gacha's info page in a web view, using a URL built from the current API base
		// URL and the gacha code; negative codes do nothing.
		if (_gachaData != null && _gachaData.GACHA_CODE >= 0)
		{
			string			baseUrl 	= SAGameSettings.Instance.GetCurrentApiBaseURL();
			string 			tmpUrl 		= baseUrl + "web/gacha/index?gacha_code=" + _gachaData.GACHA_CODE;

			UIPageCommon_WebViewDialog.openDialog(_manager, "", tmpUrl, null);
		}
	}

	/// <summary>
	/// ガチャ実行が押された時
	/// </summary>
	public void btExecuteClicked()
	{
		// Gold-frame entries buy only after a yes in the dialog, through BuyGachaDialogCallback,
		// while other entries buy immediately.
		if(isGoldFrame())
		{
			UIPageCommon_YesNoDialog.OpenDialog(this._manager,
				"購入確認",
				 string.Format("{0}を{1}{2}消費して\n[ffff00]{3}[-]を引きます。\nよろしいですか？",_gachaTicket.ITEM_NAME, _gachaData.TICKET_NUM.ToString(),_gachaTicket.UNIT_NAME, _gachaData.GACHA_NAME),
				 string.Empty,
				this.BuyGachaDialogCallback,
				 "",
				 "");
			
		}
		else
		{
			BuyGacha();
		}

		// The footer navigation is disabled on both paths, and in this class only a 'no' in the
		// dialog re-enables it.
		if(UIOverPageFooterGNavi.Instance!=null)
		{
			UIOverPageFooterGNavi.Instance.SetButtonEnable(false);
		}
		else
		{
			AppDebug.LogError("UIOverPageFooterGNavi=NULL");
		}
	}
	
	protected void BuyGachaDialogCallback(bool dialogResult)
	{
		if (dialogResult) {
			BuyGacha();
		} else {
			if(UIOverPageFooterGNavi.Instance!=null)
			{
				UIOverPageFooterGNavi.Instance.SetButtonEnable(true);
			}
			else
			{
				AppDebug.LogError("UIOverPageFooterGNavi=NULL");
			}
		}
	}

	/// <summary>
	/// ガチャを引く
	/// </summary>
	public void BuyGacha()
	{
		// The scroll offset and the stack parameter are set before APILoadData, so this entry's
		// data is already in place when the load starts.
		UIPageGacha_Top.SetScrollViewOffsetID(this._gachaData.GACHA_CODE);
		SAStackManager.set	(	new UIPageGacha_Top.ScreenMoveParam()
		                     	{
			loadDiv				=	UIPageGacha_Top.LOAD_DIV.BUY_GACHA,
			selectGachaData		=	_gachaData
		}
		);
		UIPageGacha_Top.APILoadData();

	}
	public void SetButtonColor(bool flag)
	{
		// Switches only the single-draw button's enabled state; _buttonMulti is not touched.
		if(flag)
		{
			_button.isEnabled		=	true;
		}
		else
		{
			_button.isEnabled		=	false;
		}
	}

	/// <summary>
	/// ラインナップ確認
	/// </summary>
	public void	btLineupClicked() 
	{
	}


	public API_gacha_getList2.gachaData GetGachaData()
	{
		return _gachaData;
	}
	
	public	API_gacha_getList2.ticketData GetGachaTicket()
	{
		return _gachaTicket;
	}

	public int GetGachaOrderID()
	{
		return _gachaOrderID;
	}

	private void _displayGachaMovie ()
		{
		// Finds the gacha page by the object name 'UIPageGacha_Top' and plays its movie, logging
		// and returning if either the object or its component is missing.
		GameObject tUIPageGacha_Top = GameObject.Find("UIPageGacha_Top");
		if( tUIPageGacha_Top == null )
			{
			AppDebug.Log ("GameObjectが取得できませんでした:UIPageGacha_Top");
			return;
			}
		UIPageGacha_Top comp_UIPageGacha_Top = (UIPageGacha_Top) tUIPageGacha_Top.GetComponent<UIPageGacha_Top>();
		if (comp_UIPageGacha_Top == null)
			{			
			AppDebug.Log ("コンポーネントが取得できませんでした:UIPageGacha_Top.cs");
			return;
			}			
		comp_UIPageGacha_Top.displayGachaMovie();
	}

	private bool isGoldFrame()
	{
		// A single fixed ticket item code marks the gold frame, read from _gachaData, so SetData
		// must have run first.
		return (_gachaData.TICKET_ITEM_CODE == 40500001);
	}


}
