/*
 * Sell confirmation page for a list of equipment items. UIInit reads the item list and user info
 * from SAStackManager and waits for the thumbnail prefab. UIInitEnd then builds one thumbnail per
 * item, sums the sell price and checks the rarity. The yes button sells at once, or first asks
 * again when an item is rare. A successful sell sets _swapFlag, and isPopPageOnStartPage then
 * leaves the page and reports true through the static callback given to OpenDialog. The no button
 * leaves and reports false.
 */
using UnityEngine;
using System.Collections;
using WeldaNex;

public class UIPageCharaFormation_SellConfirmation : UIPageAppBase
{
	public enum STATE
	{
		SELL_EXECUTE,
		DEFAULT,
	}

    public const string LIST_OBJ_RES_ID = "RES_ID_UIOBJ_MAGICSTONETHUMBNAIL";
    /// <summary>
    /// The rarity check is strict: RARE_RANK 30 passes silently, while 31 triggers the extra
    /// confirmation.
    /// </summary>
    public const int RARE_RANK_BORDER = 30;

    [SerializeField]
    private UILabel _labelPrice;
    [SerializeField]
    private UILabel _labelTotal;
    [SerializeField]
    private UIGrid _gridRoot_icons;
    [SerializeField]
    private UIButton[] _allBtArray;

    private System.Collections.Generic.List<GameObject> _cellObjects = new System.Collections.Generic.List<GameObject>();
    private API_user_getUserInfo.result _userInfoResult;
    /// <summary>
    /// Set by a successful sell and consumed once by isPopPageOnStartPage.
    /// </summary>
    private bool _swapFlag = false;
    private bool _highRareFlag = false;
    private System.Collections.Generic.List<API_item_getList.equipInfo> _itemInfoList = new System.Collections.Generic.List<API_item_getList.equipInfo>();
    
    /// <summary>
    /// 現接続ステート.
    /// </summary>
    private STATE _connectState = STATE.DEFAULT;

    //-------------------------------------------------------------------

    /// <summary>
    /// UIイニシャライズ.
    /// </summary>
    protected override void UIInit() 
    {
        SACB_GetObjectRequest(LIST_OBJ_RES_ID, typeof(GameObject));
	    // Both values are taken from the stack before the load wait. setData later dereferences
	    // them, so the opener must have stored them.
	    _itemInfoList = SAStackManager.get("STACK_SELL_ITEM_LIST") as System.Collections.Generic.List<API_item_getList.equipInfo>;
	    _userInfoResult = SAStackManager.get("STACK_USERINFO_RESULT") as API_user_getUserInfo.result;
	    StartCoroutine(LoadEndWait());
	}

    /// <summary>
    /// Polls once per frame until the requested prefab has loaded, then signals completion so
    /// UIInitEnd can build the cells.
    /// </summary>
    private IEnumerator LoadEndWait()
    {
        while (!SACB_IsPrefabLoadEnd())
        {
            yield return 0;
        }

        SetInitComplete();
        yield return 0;
    }

    protected override void APISuccessCallback(DRWwwBase.Header header)
    {
		AppDebug.Log("UIPageCharaFormation_Change : APISuccessCallback");
		AppDebug.Log("_connectState = " + _connectState);

		switch( _connectState )
		{
		case STATE.SELL_EXECUTE:
			_swapFlag = true;
            UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "売却完了", "売却が完了しました。");
			break;
		default: break;
		}

		// Reset for every success, so a later unrelated success will not set _swapFlag again.
		_connectState = STATE.DEFAULT;
    }

    /// <summary>
    /// Runs from UIInitEnd. The price label shows the summed SELL_VM, e.g. 100 and 250 give 350.
    /// The total label shows the user's VM exactly as stored, without the sale added.
    /// </summary>
    public void setData()
    {
        int sellVm = 0;

        AppDebug.Log("_itemInfoList = " + _itemInfoList);
        AppDebug.Log("_itemInfoList.Count = " + _itemInfoList.Count);

        foreach ( API_item_getList.equipInfo info in _itemInfoList )
        {
            //compObj
            GameObject compObj = SACustomBehaviour.CreateWork( SACB_GetLoadedPrefab<GameObject>( LIST_OBJ_RES_ID ), _gridRoot_icons.transform );
            compObj.name = "CharaItem";
            // The collider is sized to one grid cell so that the whole cell receives touches.
            compObj.GetComponent<BoxCollider>().size = new Vector3( _gridRoot_icons.cellWidth, _gridRoot_icons.cellHeight, 0 );
            UIObj_MagicStoneThumbnail co = compObj.GetComponent<UIObj_MagicStoneThumbnail>();

			AppDebug.Log("equipInfo = " + info);
			AppDebug.Log("co = " + co);
			co.SetData( info );
            _cellObjects.Add( compObj );
            sellVm += info.SELL_VM;
            //レアチェック
            if ( info.RARE_RANK > RARE_RANK_BORDER )
            {
                // Once set, the flag stays true for the rest of the page.
                _highRareFlag = true;
            }
        }
        _gridRoot_icons.Reposition();

		//値段
        _labelPrice.text = sellVm.ToString();
        _labelTotal.text = _userInfoResult.userInfo.VM.ToString();
        this.updateButtonDelegate();
    }

    protected override void UIInitEnd()
    {
        setData();
        base.UIInitEnd();
    }

    protected override void UIUpdate()
    {
        base.UIUpdate();
    }

    /// <summary>
    /// ボタンダイアログ.
    /// </summary>
    /// <param name="btn">Button.</param>
    protected override void UIButtonClicked(UIButton btn)
    {
        switch (btn.name)
        {
            case "btYes":
                //売却
                if ( _highRareFlag )
                {
                    // The sale proceeds only through HighRareConfirmationCallback with a true
                    // result.
                    UIPageCommon_YesNoDialog.OpenDialog(OwnerScreenManager, "注意", "レアリティの高いアイテムが含まれています。\n本当に売却しますか?", System.String.Empty, HighRareConfirmationCallback);
                } else
                {
                    sellExecute();
                }
                break;
            case "btNO":
                OwnerScreenManager.BackPage();
                // The static callback is invoked without a null check, so OpenDialog must have
                // stored one.
                _callback(false);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 売却実行.
    /// </summary>
    private void sellExecute()
    {
        // All buttons are disabled first, so the request cannot be sent twice.
        setAllButtonEnable(false);
	    _connectState = STATE.SELL_EXECUTE;

        // The list-update flag is set before the request and regardless of its result.
        SAStackManager.set( "STACK_IS_LIST_UPDATE", true );
        System.Collections.Generic.Dictionary<string, string> dic = new System.Collections.Generic.Dictionary<string, string>();
        dic.Add( "sell_equip_count", _itemInfoList.Count.ToString() );
        for( int i = 0; i < _itemInfoList.Count; i++)
        {
            // Ids are numbered from 1, e.g. two items give sell_equip_count "2", sell_equip_id1
            // and sell_equip_id2.
            dic.Add( "sell_equip_id" + ( i + 1 ), _itemInfoList[ i ].EQUIPMENT_ID.ToString() );
        }
        DRWwwManager.Instance.callWebAPI2( DRWwwManager.API.SELL_EQUIPEXECUTE, APICallbackFunc, dic );
    }

    /// <summary>
    /// 高レア売却確認の結果.
    /// </summary>
    /// <param name="dialogResult">dialogResult.</param>
    private void HighRareConfirmationCallback( bool dialogResult )
    {
        if ( dialogResult )
        {
            sellExecute();
        }
    }

    //-------------------------------------------------------------------
    #region ページ戻り復帰処理

    /// <summary>
    /// スタックを消す.
    /// </summary>
    protected override bool isPopPageOnStartPage()
    {
        // The flag is cleared before BackPage, so the back navigation and the true callback each
        // happen once per sale.
        if( _swapFlag )
        {
            _swapFlag = false;
            OwnerScreenManager.BackPage();
            _callback(true);
        }

        return false;
    }

    #endregion

    #region 外部から利用する関数

    /// <summary>
    /// This field is static and shared by every instance. Each successful OpenDialog replaces it.
    /// </summary>
    private static System.Action<bool> _callback = null;

    /// <summary>
    /// 売却確認ダイアログを開く.
    /// </summary>
    public static bool OpenDialog(SAUIContentManager mng, System.Action<bool> callback)
    {
        // The callback is stored only when the page actually opened. A failed open keeps the
        // previous callback.
        var bRes = mng.PageOpen("RES_ID_UIPAGECHARAFORMATION_SELLCONFIRMATION", true);
        if (bRes)
        {
            _callback = callback;
        }

        return bRes;
    }

    #endregion
        
    /// <summary>
    /// 全ボタン操作無効化.
    /// </summary>
    /// <param name="isEnable">反転する.</param>
    private void setAllButtonEnable(bool isEnable)
    {
        //1つずつ確認
        foreach ( UIButton tempButton in _allBtArray )
        {
            setButtonEnable(tempButton, isEnable);
        }
    }

    /// <summary>
    /// ボタン操作無効化.
    /// </summary>
    /// <param name="targetButton">対象ボタン.</param>
    /// <param name="isEnable">反転する.</param>
    private void setButtonEnable(UIButton targetButton, bool isEnable)
    {
        //ボタンの有効化処理
        targetButton.isEnabled = isEnable;
        // An enabled button gets a gray label and a disabled one a white label.
        targetButton.gameObject.GetComponentInChildren<UILabel>().color = isEnable ? Color.gray : Color.white;
    }

    #region スクリーン切替時のイベント

    protected override void UIShowContentTriggerd() { base.UIShowContentTriggerd(); }

    protected override bool UITouchEnableTriggerd() { return base.UITouchEnableTriggerd(); }

    protected override void UITouchDisableTriggerd() { base.UITouchDisableTriggerd(); }

    protected override void UIHideContentTriggerd() { base.UIHideContentTriggerd(); }

    public override void UIDeleteTriggerd() { base.UIDeleteTriggerd(); }

    #endregion
}
