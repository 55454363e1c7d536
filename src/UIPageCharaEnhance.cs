/*
 * Lets the user pick one owned unit as the enhancement target and up to SELECT_NUM_MAX material
 * units, shows the gained experience and cost, and passes the choice on to a confirmation page for
 * either an enhance or a rank-up. Start-up runs UIInit, then LoadEndWait, then the polled
 * isPopPageOnStartPage, which requests the unit list; its callback builds the grid in
 * SetCharaListObj and then requests user info. Taps go through UIButtonClicked to SelectItemSet,
 * which updates _enhanceSelectItem, _selectItemList, the labels and the button states. Leaving
 * stores a ScreenMoveParam in SAStackManager, so that UIInit can restore the previous target on
 * return.
 */
using UnityEngine;
using System.Collections.Generic;
using P31RestKit;
using WeldaNex;

public class UIPageCharaEnhance : UIPageAppBase
{
    /// <summary>
    /// Carries the selection between this page and the confirmation page through SAStackManager;
    /// SetScreenMoveParam fills all fields, while UIDeleteTriggerd only refreshes selectCharaInfo
    /// before storing it.
    /// </summary>
    public class ScreenMoveParam
    {
        /// <summary>
        /// Sum of the ENHANCE_EXP of the materials, copied from _getExpAll for an enhance and set
        /// to 0 for a rank-up.
        /// </summary>
        public int getExpAll;
        public int needGoldAll;
        public int haveGold;
        public LOAD_DIV loadDiv;
        public API_enhance_execute.result enhanceExecuteResult = new API_enhance_execute.result();
        public API_evolution_execute.result evolutionExecuteResult = new API_evolution_execute.result();
        /// <summary>
        /// Material infos in selection order, rebuilt from _selectItemList on each
        /// SetScreenMoveParam.
        /// </summary>
        public List<API_item_getList.charaInfo> charaInfoList = new List<API_item_getList.charaInfo>();
        /// <summary>
        /// Read back in UIInit; SetCharaListObj reselects the list cell with the same CHARA_ID as
        /// the target, and a null value means no target is restored.
        /// </summary>
        public API_item_getList.charaInfo selectCharaInfo = new API_item_getList.charaInfo();
    }

    /// <summary>
    /// Saved by UIShowContentTriggerd and read in SetCharaListObj, so the list reopens with the
    /// last chosen sort order.
    /// </summary>
    public class SortParam
    {
        public UIPageCommon_SortMenuDialog.SORT_DIV_LIST sortDiv = UIPageCommon_SortMenuDialog.SORT_DIV_LIST.RARE_DESC;
    }

    /// <summary>
    /// Chooses which request LoadData sends and which branch the API callbacks and Error take;
    /// ENHANCE and EVOLUTION send no request here and only mark the kind of screen move.
    /// </summary>
    public enum LOAD_DIV {
        USER_INFO,
        CHARA_LIST,
        ENHANCE,
        EVOLUTION
    };

    public const string PAGE_ID = "31";
    public const string LIST_OBJ_RES_ID = "RES_ID_UIOBJ_PHANTOMLISTITEM";
    public const string CHARA_LIST_OBJ_NAME = "CharaItem";
    public const string SELECT_CHARA_OBJ_NAME = "SelectCharaItem";
    /// <summary>
    /// Margin above the visible panel area within which list cells stay active; SetScrollViewCell
    /// deactivates cells beyond it.
    /// </summary>
    public const float GRID_OVER_TOP_MAX = 220.0f;
    /// <summary>
    /// Margin below the visible area, counted on top of the view height, within which cells stay
    /// active.
    /// </summary>
    public const float GRID_OVER_UNDER_MAX = 220.0f;
    public const float EXP_BER_WIDTH_MAX = 168.0f;
    public const float EXP_BER_OVER_TOP = 8.0f;
    /// <summary>
    /// Cap on the number of materials, also shown as the denominator of the selection label.
    /// </summary>
    public const int SELECT_NUM_MAX = 5;
    /// <summary>
    /// Once the target's RANK reaches this value, CheckEvolution keeps the rank-up button disabled.
    /// </summary>
    public const int RANK_NUM_MAX = 5;
    public const int HIGH_RARE_RANK = 40;

    [SerializeField]
    private UIGrid _selectCharaGrid;
    [SerializeField]
    private UIGrid _charaListGrid;
    [SerializeField]
    private UIWidget _widget;
    [SerializeField]
    private UIScrollView _scrollRoot;

    [SerializeField]
    private UIButton _btEnhance;
    [SerializeField]
    private UIButton _btEvolution;

    [SerializeField]
    private UILabel _ownedNum;          //所持数
    [SerializeField]
    private UILabel _selectLabel;       //選択数
    [SerializeField]
    private UILabel _needGoldLabel;     //強化費用
    [SerializeField]
    private UILabel _haveGoldLabel;     //所持VM
    [SerializeField]
    private UILabel _enhanceLabel;      //強化ボタン文字color
    [SerializeField]
    private UILabel _evolutionLabel;    //ランクアップボタン文字color
    [SerializeField]
    private List<UILabel> _rankLabelList = new List<UILabel>();

    [SerializeField]
    private UnityEngine.Transform _selectCharaItemPos;
    [SerializeField]
    private UnityEngine.GameObject _loadObj;
    [SerializeField]
    private UnityEngine.GameObject _buttonEffect;

    /// <summary>
    /// Copy of the target shown at _selectCharaItemPos; while it is null, UIUpdate clears the
    /// status panel every frame, and btOK passes it to the sale confirmation.
    /// </summary>
    private UIObj_PhantomListItem _selectDrawItemObj;

    [SerializeField]
    private UIPageCharaEnhance_StatusList _statusList;
    [SerializeField]
    private UIObjCommon_SortMenu _sortMenu;

    /// <summary>
    /// Number of chosen materials; SelectItemNumSet resyncs it from _selectItemList.Count before
    /// changing it.
    /// </summary>
    private int _selectNum = 0;
    /// <summary>
    /// Sum of the ENHANCE_EXP of every selected material, recomputed in full on each material
    /// toggle.
    /// </summary>
    private int _getExpAll = 0;
    /// <summary>
    /// Target ENHANCE_COST times the material count, compared with the user's VM before an enhance
    /// or rank-up is allowed.
    /// </summary>
    private int _needGoldAll = 0;

    /// <summary>
    /// Becomes true once a list has been built, so the sort is only saved when the sort menu has
    /// items.
    /// </summary>
    private bool _sortSetFlag = false;
    /// <summary>
    /// Set by Confirmationg when the user accepts the equipment warning; isPopPageOnStartPage
    /// consumes it and opens the confirmation page.
    /// </summary>
    private bool _popPageFlag = false;
    /// <summary>
    /// Set when a request is sent; UIUpdate then keeps trying each frame to hide parts of the
    /// connection dialog until it finds the dialog.
    /// </summary>
    private bool _dialogHideFlag = false;
    /// <summary>
    /// Set after user info arrives through AppPageBaseAPICallback, so that the first-time manual
    /// opens once on the next poll.
    /// </summary>
    private bool _manualFlag = false;

    // 全キャラクターのCharaInfo.charaInfo
    private List<UIObj_PhantomListItem> _cellObjects = new List<UIObj_PhantomListItem>();
    // API_item_getList /item/getList : 2-2.所持アイテムのリスト取得
    private API_item_getList.result _itemAPIResult = new API_item_getList.result();
    // API_user_getUserInfo /user/getUserInfo 3-4. ユーザ詳細情報
    private API_user_getUserInfo.userInfo _userInfo = new API_user_getUserInfo.userInfo();

    // 複数選択
    private List<UIObj_PhantomListItem> _selectItemList = new List<UIObj_PhantomListItem>();
    /// <summary>
    /// Current enhancement target, marked with selection number 99; null when no target is chosen.
    /// </summary>
    private UIObj_PhantomListItem _enhanceSelectItem = new UIObj_PhantomListItem();
    /// <summary>
    /// Material thumbnails placed in _selectCharaGrid, matched to list cells by CHARA_ID when one
    /// is removed.
    /// </summary>
    private List<UnityEngine.GameObject> _drawObjects = new List<UnityEngine.GameObject>();
    private LOAD_DIV _loadDiv = LOAD_DIV.CHARA_LIST;
    private ScreenMoveParam _screenMoveParam = new ScreenMoveParam();
    /// <summary>
    /// Starts true, so that the first isPopPageOnStartPage poll sends the unit list request.
    /// </summary>
    private bool _apiLoadFlag = true;

    /// <summary>
    /// 初期化時
    /// </summary>
    protected override void UIInit()
    {
        // The footer navigation stays disabled until user info arrives or Error runs, both of
        // which enable it again.
        if(UIOverPageFooterGNavi.Instance != null)
            UIOverPageFooterGNavi.Instance.SetButtonEnable(false);
        else
            AppDebug.LogError("UIOverPageFooterGNavi=NULL");

        // The loading object stays visible until the user info response arrives.
        _loadObj.SetActive(true);
        _selectLabel.text = "0/" + SELECT_NUM_MAX;
        _haveGoldLabel.text = string.Empty;
        _needGoldLabel.text = "0";
        // No target is set yet, so ButtonSetActive computes both buttons as disabled.
        ButtonSetActive(CheckEnhance());

        // ソウルユニット強化から戻った時
        if(SAStackManager.get<ScreenMoveParam>() != null)
            _screenMoveParam.selectCharaInfo = SAStackManager.get<ScreenMoveParam>().selectCharaInfo;

        // Clears the status panel until a target is chosen.
        _statusList.SetData(null, 0, false);
        // The page is only marked initialized at the end of LoadEndWait, after the loads it waits
        // for.
        StartCoroutine(LoadEndWait());
    }

    /// <summary>
    /// Requests the list item prefab and the manual status for the page's manual code, then yields
    /// one frame at a time until each has loaded before calling SetInitComplete.
    /// </summary>
    private System.Collections.IEnumerator LoadEndWait()
    {
        SACB_GetObjectRequest(LIST_OBJ_RES_ID, typeof(GameObject));

        UIPageOther_Manual.Status.GetLoadRequest("10003");
        // ロード完了待機ループ
        while(!SACB_IsPrefabLoadEnd())
        {
            yield return 0;
        }
        while(!UIPageOther_Manual.Status.IsLoadEnd("10003"))
        {
            yield return 0;
        }
        AppDebug.Log("通信完了");
        SetInitComplete();
        yield return 0;
    }

    /// <summary>
    /// Polled by the base page; it handles three one-shot flags in order (pending confirmation,
    /// pending request, pending manual) and always returns false.
    /// </summary>
    protected override bool isPopPageOnStartPage()
    {
        if(_popPageFlag)
        {
            _popPageFlag = false;
            //強化実行確認
            OwnerScreenManager.PageOpen("RES_ID_UIPAGECHARAENHANCE_CONFIRMATION", true);
        }

        // The first poll requests the unit list, and AppPageBaseAPICallback sets the flag again so
        // that the next poll requests user info.
        if(_apiLoadFlag)
        {
            _apiLoadFlag = false;
            LoadData(_loadDiv);
        }

        if(_manualFlag)
        {
            _manualFlag = false;
            // The manual opens only when IsDisplayFirstManual reports a first display, passing the
            // code through SAStackManager.
            if(UIPageOther_Manual.Status.IsDisplayFirstManual("10003"))
            {
                SAStackManager.set("UIPageOther_Manual::ManualCode", "10003");
                OwnerScreenManager.PageOpen("RES_ID_UIPageOther_Manual", true);
            }
        }

        return false;
    }

    /// <summary>
    /// Only CHARA_LIST and USER_INFO send a request; any other value just replaces _loadDiv.
    /// </summary>
    public void LoadData(LOAD_DIV loadDiv = LOAD_DIV.CHARA_LIST)
    {
        Dictionary<string, string> postData = new Dictionary<string, string>();
        _loadDiv = loadDiv;
        switch (_loadDiv)
        {
            case LOAD_DIV.CHARA_LIST:
                postData.Add("item_category_div", "1");
                AppPageBaseCallWebAPI(DRWwwManager.API.ITEM_GETLIST, postData);
                _dialogHideFlag = true;
                break;
            case LOAD_DIV.USER_INFO:
                AppPageBaseCallWebAPI(DRWwwManager.API.USER_GET_INFO, postData);
                _dialogHideFlag = true;
                break;
        }
    }

    /// <summary>
    /// On the unit list branch the response is checked by CharaEnhance_CheckData.ItemGetList; on
    /// "NotError" the grid is built and user info is requested at once, and this callback runs
    /// again on the USER_INFO branch. Any result other than "NotError", including the
    /// "NotCheckError" default when _loadDiv is ENHANCE or EVOLUTION, opens an error dialog whose
    /// OK calls Error.
    /// </summary>
    protected override void APISuccessCallback(DRWwwBase.Header header)
    {
        string checkErrResult = "NotCheckError";
        switch (_loadDiv)
        {
            case LOAD_DIV.USER_INFO:
                checkErrResult = "NotError";
                _userInfo = header.getResult<API_user_getUserInfo.result>().userInfo;
                _haveGoldLabel.text = _userInfo.VM.ToString();
				_loadObj.SetActive(false);
                if(UIOverPageFooterGNavi.Instance != null)
                    UIOverPageFooterGNavi.Instance.SetButtonEnable(true);
                else
                    AppDebug.LogError("UIOverPageFooterGNavi=NULL");

                if(UIPageOther_Manual.Status.IsDisplayFirstManual("10003"))
                {
                    SAStackManager.set("UIPageOther_Manual::ManualCode", "10003");
                    OwnerScreenManager.PageOpen("RES_ID_UIPageOther_Manual", true);
                }
            break;
            
            case LOAD_DIV.CHARA_LIST:
                checkErrResult = CharaEnhance_CheckData.ItemGetList(header, PAGE_ID);
                if(checkErrResult.Equals("NotError"))
                {
                    _itemAPIResult = header.getResult<API_item_getList.result>();
                    SetCharaListObj(_itemAPIResult);
                    LoadData(LOAD_DIV.USER_INFO);
                }
            break;
        }
        switch(checkErrResult)
        {
            case "NotError":
                break;
            default:
                AppDebug.LogError(string.Format("通信エラー : データを取得できませんでした。\nエラーコード({0})", checkErrResult));
                UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "通信エラー", "データを取得できませんでした。\nエラーコード(" + checkErrResult + ")", true, new System.Action(this.Error), string.Empty);
                return;
        }
    }

    /// <summary>
    /// A second response path: after the unit list it sets _apiLoadFlag instead of calling
    /// LoadData, so user info is requested on the next isPopPageOnStartPage poll, and the manual is
    /// deferred through _manualFlag; only a null unit list result raises the busy-line dialog.
    /// </summary>
    protected override void AppPageBaseAPICallback(APICallHandler handle, DRWwwBase.Header header)
    {
        bool errorFlag = false;
        switch(_loadDiv)
        {
            case LOAD_DIV.CHARA_LIST:
                if(header.getResult<API_item_getList.result>() == null)
                {
                    errorFlag = true;
                }
                else
                {
                    _itemAPIResult = header.getResult<API_item_getList.result>();
                    SetCharaListObj(_itemAPIResult);
                    _loadDiv = LOAD_DIV.USER_INFO;
                    _apiLoadFlag = true;
                }
                break;
            case LOAD_DIV.USER_INFO:
                _userInfo = header.getResult<API_user_getUserInfo.result>().userInfo;
                _haveGoldLabel.text = _userInfo.VM.ToString();
				_loadObj.SetActive(false);
                if(UIOverPageFooterGNavi.Instance != null)
                    UIOverPageFooterGNavi.Instance.SetButtonEnable(true);
                else
                    AppDebug.LogError("UIOverPageFooterGNavi=NULL");
                _manualFlag = true;
                break;
        }
        if(errorFlag)
        {
            UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "通信エラー", "ただいま回線が大変混雑しています。\nご迷惑をおかけして申し訳ありませんが\n今しばらくお時間を置いてから\n再度アクセスして下さい", false, new System.Action(this.Error), string.Empty);
        }
    }

    /// <summary>
    /// Enables the footer again, and returns to the my page screen unless the current _loadDiv is
    /// ENHANCE.
    /// </summary>
    protected override void Error()
    {
        if(UIOverPageFooterGNavi.Instance != null)
            UIOverPageFooterGNavi.Instance.SetButtonEnable(true);
        else
            AppDebug.LogError("UIOverPageFooterGNavi=NULL");

        switch (_loadDiv)
        {
            case LOAD_DIV.ENHANCE:
                break;
            default:
                SAUISystemManager.setScreenChange("RES_ID_UIScreenMypage");
                break;
        }                
    }
    
    /// <summary>
    /// タイルを敷き詰める処理
    /// </summary>
    /// <param name="itemAPIResult"></param>
    public void SetCharaListObj(API_item_getList.result itemAPIResult)
    {
        // 既存フォーメーションオブジェクトの削除
        // 全てタイル要素を削除
        foreach(UIObj_PhantomListItem destroyCell in _cellObjects)
        {
            // Detaching before Destroy takes the cell out of the grid at once, since Unity only
            // destroys the object at the end of the frame and Reposition would still count it.
            destroyCell.gameObject.transform.parent = null;
            Destroy(destroyCell.gameObject);
        }
        _cellObjects = new List<UIObj_PhantomListItem>();

        // タイル要素を追加
        bool clearSetFlag = (_screenMoveParam.selectCharaInfo != null)? true: false;
        UIObj_PhantomListItem redSetCharaObj = null;
        foreach (API_item_getList.charaInfo phantom in itemAPIResult.charaList)
        {
            UnityEngine.GameObject co = SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>(LIST_OBJ_RES_ID), _charaListGrid.transform);
            co.name = CHARA_LIST_OBJ_NAME;
            // Sizes the tap collider to one grid cell so that the whole tile reacts to taps.
            co.GetComponent<BoxCollider>().size = new Vector3(_charaListGrid.cellWidth, _charaListGrid.cellHeight, 0.0f);
            UIObj_PhantomListItem uipl = co.GetComponent<UIObj_PhantomListItem>();
            if(uipl)
            {
                uipl.SetData(OwnerScreenManager, phantom, unitLongtapCallback, true);

                UIObj_CharacterThumbnail uict = UIObj_CharacterThumbnail.GetCharacterThumbnail(uipl);
                uict.SetFormationScreenFlag(false);
                uict.SetFormationIconDraw(true);

                // When a target is being restored the cover is off, the state
                // SetThumbnailDarkCover uses while a target is selected.
                if(_screenMoveParam.selectCharaInfo != null)
                {
                    uict.SetFormationDarkCover(false);
                    if(uipl.GetCharaInfo().CHARA_ID == _screenMoveParam.selectCharaInfo.CHARA_ID)
                    {
                        redSetCharaObj = uipl;
                        clearSetFlag = false;
                    }
                }
                else
                {
                    uict.SetFormationDarkCover(true);                    
                }
                
                // Units with IS_ENHANCE_MATERIAL above 0 are dimmed, because SelectItemSet refuses
                // them as targets.
                if(phantom.IS_ENHANCE_MATERIAL > 0)
                {
                    uict.SetDerkFlag(true);
                }
                _cellObjects.Add(uipl);
            }
            else
            {
                AppDebug.LogError("エラー : co == null");
                Destroy(co);
            }
        }
        if(redSetCharaObj != null)
        {
            // Reselects the remembered target through the normal selection path, before the
            // material list is reset below.
            SelectItemSet(redSetCharaObj);
        }

        if(clearSetFlag == true)
        {
            foreach(UIObj_PhantomListItem obj in _cellObjects)
            {
                UIObj_CharacterThumbnail uict = UIObj_CharacterThumbnail.GetCharacterThumbnail(obj);
                uict.SetFormationDarkCover(true);
            }
        }

        _sortMenu.SetListItem(OwnerScreenManager, _cellObjects, _scrollRoot, _charaListGrid);
        _sortSetFlag = true;
        // Applies the saved sort if one exists, otherwise the sort menu's default, and then
        // repositions the grid and scroll view to match the new order.
        if(SAStackManager.get<SortParam>() != null)
        {
            SortParam sortParam = SAStackManager.get<SortParam>();
            _sortMenu.ListSort(sortParam.sortDiv);
        }
        else
        {
            _sortMenu.ListSort();
        }
        _charaListGrid.Reposition();
        _scrollRoot.ResetPosition();
        updateButtonDelegate();

        // 初期設定
        SetScrollViewCell(_cellObjects, true);

        // Materials are never restored, so the material list and count always start empty after a
        // rebuild.
        _selectItemList = new List<UIObj_PhantomListItem>();
        _selectNum = 0;

        // 所持数の表示
        _ownedNum.text = _cellObjects.Count.ToString() + "/" + _itemAPIResult.maxTotalCharaCount.ToString();
    }

    /// <summary>
    /// ボタンが押された時
    /// </summary>
    /// <param name="btn">Button name.</param>
    protected override void UIButtonClicked(UIButton btn)
    {
        // Dispatches on the button object's name: list cells are named CHARA_LIST_OBJ_NAME, and
        // both the target copy and the material thumbnails are named SELECT_CHARA_OBJ_NAME.
        switch(btn.name)
        {
            //確認
            case "btOK":
                if(_selectItemList.Count > 0)
                {
                    // 売却確認モーダルに渡す値
                    SAStackManager.set<List<GameObject>>(new List<GameObject>(){_selectDrawItemObj.gameObject});
                    OwnerScreenManager.PageOpen("RES_ID_UIPAGESALE_CONFIRMATION", true);
                }
                break;
            case CHARA_LIST_OBJ_NAME:
                UIObj_PhantomListItem charaItem = btn.GetComponent<UIObj_PhantomListItem>();
                SelectItemSet(charaItem);
                break;
            // A tapped copy is mapped back to the list cell with the same CHARA_ID and toggled
            // there, so the copy and the cell change together.
            case SELECT_CHARA_OBJ_NAME:
                // 処理を確認
                UIObj_PhantomListItem selectCharaItem = btn.GetComponent<UIObj_PhantomListItem>();
                if(selectCharaItem == null) return;
                UIObj_CharacterThumbnail selectUnitThumnail = UIObj_CharacterThumbnail.GetCharacterThumbnail(selectCharaItem);
                if(selectUnitThumnail == null) return;
                API_item_getList.charaInfo charaInfo = selectUnitThumnail.GetCharaInfo();
                foreach(var cellObj in _cellObjects)
                {
                    API_item_getList.charaInfo cellChara = cellObj.GetCharaInfo();
                    if(cellChara.CHARA_ID == charaInfo.CHARA_ID)
                    {
                        SelectItemSet(cellObj);
                        return;
                    }
                }
                break;
            case "btEvolution":
                // Each check opens its own warning dialog when it fails; only on success is the
                // parameter stored and the confirmation flow started.
                if(!CheckEvolutionImpossible())
                {
                    SetScreenMoveParam(LOAD_DIV.EVOLUTION);
                    CheckOpenDialog(_selectItemList);
                }
                break;
            case "btEnhance":
                if(!CheckEnhanceImpossible())
                {
                    SetScreenMoveParam(LOAD_DIV.ENHANCE);
                    CheckOpenDialog(_selectItemList);
                }
                break;
            case "btBack":
                SAUISystemManager.setScreenChange("RES_ID_UIScreenMypage");
                break;
            case "btTips":
                SAStackManager.set("UIPageOther_Manual::ManualCode", "10003");
                OwnerScreenManager.PageOpen("RES_ID_UIPageOther_Manual", true);
                break;
        }
    }

    /// <summary>
    /// If any material has equipment, a yes/no warning opens and the confirmation page waits for
    /// Confirmationg and the next isPopPageOnStartPage poll; otherwise the confirmation page opens
    /// at once.
    /// </summary>
    public void CheckOpenDialog(List<UIObj_PhantomListItem> selectItemList)
    {
        // マジックストーン装備素材を選択していた場合
        if(CheckEquipMagicStone(_selectItemList) == true)
        {
            if(_screenMoveParam.loadDiv == LOAD_DIV.ENHANCE)
            {
                UIPageCommon_YesNoDialog.OpenDialog(OwnerScreenManager, "確認", "選択された素材ソウルユニットは、\nマジックストーンを装備中です。\n装備中のマジックストーンは破棄されますが\n本当に強化を実行しますか？", string.Empty, new System.Action<bool>(this.Confirmationg), string.Empty, string.Empty);
            }
            else
            {
                UIPageCommon_YesNoDialog.OpenDialog(OwnerScreenManager, "確認", "選択された素材ソウルユニットは、\nマジックストーンを装備中です。\n装備中のマジックストーンは破棄されますが\n本当にランクアップを実行しますか?", string.Empty, new System.Action<bool>(this.Confirmationg), string.Empty, string.Empty);
            }
        }
        else
        {
            //強化実行確認
            OwnerScreenManager.PageOpen("RES_ID_UIPAGECHARAENHANCE_CONFIRMATION", true);
        }
    }

    /// <summary>
    /// A yes answer queues the confirmation page through _popPageFlag; a no answer clears any
    /// pending request.
    /// </summary>
    private void Confirmationg(bool dialogResult)
    {
        if(dialogResult == true)
        {
            _popPageFlag = true;
        }
        else
        {
            _popPageFlag = false;
        }
    }

    /// <summary>
    /// True as soon as one material has a non-null, non-empty EQUIP_INFO; an empty list gives
    /// false.
    /// </summary>
    public bool CheckEquipMagicStone(List<UIObj_PhantomListItem> selectItemList)
    {
        foreach(var setPhantomInfo in selectItemList)
        {
            var setCharaInfo = setPhantomInfo.GetCharaInfo();
            if((setCharaInfo.EQUIP_INFO != null) && (setCharaInfo.EQUIP_INFO.Count > 0))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Must run before the confirmation page opens, since that page reads the stored
    /// ScreenMoveParam; a rank-up stores 0 for exp and gold.
    /// </summary>
    public void SetScreenMoveParam(LOAD_DIV loadDiv)
    {
        _screenMoveParam.charaInfoList = new List<API_item_getList.charaInfo>();
        _screenMoveParam.selectCharaInfo = _enhanceSelectItem.GetCharaInfo();
        switch(loadDiv)
        {
            case LOAD_DIV.ENHANCE:
                _screenMoveParam.getExpAll = _getExpAll;
                _screenMoveParam.needGoldAll = _needGoldAll;
                break;
            case LOAD_DIV.EVOLUTION:
                _screenMoveParam.getExpAll = 0;
                _screenMoveParam.needGoldAll = 0;
            break;
        }
        _screenMoveParam.haveGold = _userInfo.VM;
        _screenMoveParam.loadDiv = loadDiv;
        foreach(var charaInfo in _selectItemList)
        {
            _screenMoveParam.charaInfoList.Add(charaInfo.GetCharaInfo());
        }
        SAStackManager.set<ScreenMoveParam>(_screenMoveParam);
    }

    // ランクアップ条件を満たしているか確認
    public bool CheckEvolutionImpossible()
    {
        if(_needGoldAll > _userInfo.VM)
        {
            UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "注意", "所持ディールが足りないためランクアップできません。", false);
            return true;
        }

        if(_selectItemList == null)
        {
            OpenEvolutionImpossibleDialog();
            return true;
        }

        if(_selectItemList.Count <= 0)
        {
            OpenEvolutionImpossibleDialog();
            return true;
        }

        //選択中の強化対象より一つ下のランクか
        if(_enhanceSelectItem.GetCharaInfo().RANK+1 != _selectItemList.Count)
        {
            OpenEvolutionImpossibleDialog();
            return true;
        }

        //選択中の素材が全て、選択中の強化対象と同ランクーか
        foreach(var setItem in _selectItemList)
        {
            if(setItem.GetCharaInfo().RANK != _enhanceSelectItem.GetCharaInfo().RANK)
            {
                OpenEvolutionImpossibleDialog();
                return true;
            }

        }

        return false;
    }

    public void OpenEvolutionImpossibleDialog()
    {
        // Embeds RANK+1 both as the rank text and as the count, wrapped in NGUI color tags.
        UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "注意", "ランクアップさせるとレベルの上限を\n解放することができます。\n\nランクアップさせるには[00ffb9]RANK" + (_enhanceSelectItem.GetCharaInfo().RANK + 1).ToString() + "[-]のソウルユニットを\n[00ffb9]" + (_enhanceSelectItem.GetCharaInfo().RANK + 1).ToString() + "体[-]素材として選択してください。", false);
    }

    // 強化条件を満たしているか確認
    public bool CheckEnhanceImpossible()
    {
        if(_needGoldAll > _userInfo.VM)
        {
            UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "注意", "所持ディールが足りないため強化できません。", false);
            return true;
        }

        //選択している強化対象のレベルが最大なら
        //スキルがマックス、強化できるスキルが選択している素材が持ってるスキルである事
        if(_enhanceSelectItem.GetCharaInfo().LEVEL >= _enhanceSelectItem.GetCharaInfo().MAX_LEVEL)
        {
            //スキルレベルマックスではない
            if(_enhanceSelectItem.GetCharaInfo().SKILL_INFO.Count <= 0)
            {
                UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "注意", "レベルが最大のため強化できません。", false);
                return true;
            }

            bool slillMaxFlag = true;
            bool slillLevelUpNgFlag = false;
            int slillLevelUpFeasibleMatNum = 0;//スキルが強化できた素材の数
            int slillLevelUpFeasibleNum = 0;//スキルが強化する余地があった数
            int idx = 0;
            //素材に使うか選択したキャラを回し
            foreach(var skillInfo in _enhanceSelectItem.GetCharaInfo().SKILL_INFO)
            {
                if(skillInfo.LEVEL < skillInfo.MAX_LEVEL)
                {
                    slillMaxFlag = false;
                    // Adds up the remaining skill levels; for example, skills at 3/5 and 4/5 give
                    // 3.
                    slillLevelUpFeasibleNum += skillInfo.MAX_LEVEL - skillInfo.LEVEL;
                }
            }

            if(slillMaxFlag == true)
            {
                UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "注意", "レベルとスキルレベルが最大のため強化できません。", false);
                return true;
            }

            //素材にしたいのの何番目か
            foreach(var setItem in _selectItemList)
            {
                idx++;

                // A material counts as usable when its SKILL_LVUP_GROUP_CODE equals the target's
                // or is -1.
                if((setItem.GetCharaInfo().SKILL_LVUP_GROUP_CODE != _enhanceSelectItem.GetCharaInfo().SKILL_LVUP_GROUP_CODE) && (setItem.GetCharaInfo().SKILL_LVUP_GROUP_CODE != -1))
                {                
                    slillLevelUpNgFlag = true;
                }
                else
                {
                    slillLevelUpFeasibleMatNum++;
                }
            }

            if(slillLevelUpFeasibleMatNum != idx)
            {
                slillLevelUpNgFlag = true;
            }

            // More materials than remaining skill levels are rejected; with 3 remaining levels, 4
            // usable materials are blocked and 3 pass.
            if(slillLevelUpFeasibleNum < idx)
            {
                slillLevelUpNgFlag = true;
            }
            AppDebug.LogWarning("slillLevelUpFeasibleMatNum=" + slillLevelUpFeasibleMatNum + " : slillLevelUpFeasibleNum=" + slillLevelUpFeasibleNum + " : idx=" + idx);
            
            if(slillLevelUpNgFlag == true)
            {
                UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "注意", "スキルレベルアップに\n不要な素材が選択されているため強化できません。", false);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 選択処理
    /// </summary>
    /// <param name="charaItem">Chara item.</param>
    public void SelectItemSet(UIObj_PhantomListItem charaItem)
    {
        //強化対象が決まってない時　素材キャラでもない
        API_item_getList.charaInfo charaInfo = charaItem.GetCharaInfo();
        // Because && binds tighter than ||, the tap changes the target when no target is set and
        // the item is unnumbered, or when the item is the target itself (99); any other tap
        // toggles a material numbered 1 to SELECT_NUM_MAX.
        if((_enhanceSelectItem == null)&&(charaItem.GetNumber() == 0)||(charaItem.GetNumber() == 99))
        {
            if(charaInfo.IS_ENHANCE_MATERIAL > 0)
            {
                AppDebug.Log("強化専用素材です。");
                return;
            }
            EnhanceSelectItemSet(charaItem);
        }
        else
        {
            // Units with USE_FLG above 0 cannot be materials.
            if(charaInfo.USE_FLG > 0)
            {
                AppDebug.Log("編成中です。");
                return;
            }
            SelectItemNumSet(charaItem);
        }
    }

    // 強化対象設定
    public void EnhanceSelectItemSet(UIObj_PhantomListItem item)
    {
        UIObj_CharacterThumbnail selectUnitThumnail = UIObj_CharacterThumbnail.GetCharacterThumbnail(item);
        if(!item.GetSelectFlag())
        {
            //強化対象：99
            item.SetSelectNum(99);
            _enhanceSelectItem = item;

            UnityEngine.GameObject co = SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>(LIST_OBJ_RES_ID), _selectCharaItemPos);
            co.name = SELECT_CHARA_OBJ_NAME;
            UIObj_PhantomListItem uipl = co.GetComponent<UIObj_PhantomListItem>();
            if(uipl)
            {
                _selectDrawItemObj = uipl;
                uipl.SetData(OwnerScreenManager, item.GetCharaInfo(), unitLongtapCallback, true);
            }

            UIObj_CharacterThumbnail selectDrawUnitThumnail = UIObj_CharacterThumbnail.GetCharacterThumbnail(_selectDrawItemObj);
            if(selectDrawUnitThumnail != null)
            {
                selectDrawUnitThumnail.SetFormationDarkCover(true);
            }

            selectUnitThumnail.SetBaseIconDraw(true);
            _statusList.SetData(item.GetCharaInfo(), _getExpAll,false);
            SetNeedGold(item);
        }
        else
        {
            item.SetNumber(0);
            item.ReSetSelectFlag();
            _enhanceSelectItem = null;
            Destroy(_selectDrawItemObj.gameObject);
            selectUnitThumnail.SetBaseIconDraw(false);
            _statusList.SetData(null, 0, false);
            SetNeedGold();
        }
        // Refreshes cell dimming and buttons, since both depend on whether a target exists.
        SetThumbnailDarkCover();
        ButtonSetActive(CheckEnhance());
        updateButtonDelegate();

    }

    /// <summary>
    /// With a target, the cover is off, all cells dim once SELECT_NUM_MAX materials are chosen,
    /// enhance-only units are undimmed and in-use units are dimmed; with no target the cover is on,
    /// enhance-only units are dimmed and in-use units are undimmed.
    /// </summary>
    public void SetThumbnailDarkCover()
    {
        bool darkCoverFlag = false;
        if(_enhanceSelectItem != null)
        {
            darkCoverFlag = true;
        }
        foreach(var obj in _cellObjects)
        {
            UIObj_CharacterThumbnail uict = UIObj_CharacterThumbnail.GetCharacterThumbnail(obj);
            //素材選択
            uict.SetFormationDarkCover(!darkCoverFlag);

            if((_selectNum >= SELECT_NUM_MAX)&&(darkCoverFlag == true))
            {
                uict.SetDerkFlag(true);
            }
            //強化専用選択不可設定
            else if(uict.GetCharaInfo().IS_ENHANCE_MATERIAL > 0)
            {
                uict.SetDerkFlag(!darkCoverFlag);
            }
            //強化対象選択時、編成中のみ
            else if(uict.GetCharaInfo().USE_FLG > 0)
            {
                uict.SetDerkFlag(darkCoverFlag);
            }
            else
            {
                uict.SetDerkFlag(false);            
            }
        }
    }

    /// <summary>
    /// For example, an ENHANCE_COST of 300 with 4 materials gives 1200; a null item resets the cost
    /// to 0.
    /// </summary>
    public void SetNeedGold(UIObj_PhantomListItem item = null)
    {
        if(item != null)
        {
            _needGoldAll = item.GetCharaInfo().ENHANCE_COST * _selectItemList.Count;
            _needGoldLabel.text = _needGoldAll.ToString();
        }
        else
        {
            _needGoldAll = 0;
            _needGoldLabel.text = "0";
        }
    }

    // 強化キャラの選択設定
    // 複数選択
    public void SelectItemNumSet(UIObj_PhantomListItem item)
    {
        // Resyncs the count from the list so that numbering stays tied to list positions.
        _selectNum = _selectItemList.Count;
        if(!item.GetSelectFlag())
        {
            if(_selectNum < SELECT_NUM_MAX)
            {
                _selectNum++;
                item.SetSelectNum(_selectNum);
                _selectItemList.Add(item);
                SetDrawListItem(item, true);
            }
        }
        else
        {
            _selectNum--;
            // Each material's number is its list index plus 1, so it is removed by that index and
            // the rest are renumbered; removing #2 from A1, B2, C3 leaves A1, C2.
            _selectItemList.RemoveAt(item.GetNumber() -1);
            item.SetNumber(0);
            item.ReSetSelectFlag();
            for(int idx = 0; idx < _selectItemList.Count; idx++)
            {
                _selectItemList[idx].SetNumber(idx+1);
            }

            foreach(UIObj_PhantomListItem obj in _cellObjects)
            {
                // Clears every dim flag before SetThumbnailDarkCover recomputes them, so the
                // full-selection dimming lifts once a slot frees up.
                UIObj_CharacterThumbnail uict = UIObj_CharacterThumbnail.GetCharacterThumbnail(obj);
                uict.SetDerkFlag(false);
            }
            SetDrawListItem(item, false);
        }
        SetThumbnailDarkCover();
        //獲得経験値取得
        _getExpAll = 0;
        // For example, materials with ENHANCE_EXP 100 and 250 give 350, shown against the target
        // in the status panel.
        foreach(UIObj_PhantomListItem obj in _selectItemList)
        {
            _getExpAll += obj.GetCharaInfo().ENHANCE_EXP;
        }

        //強化番号が存在していたらラベル更新
        if(_enhanceSelectItem != null)
        {
            _statusList.SetEXPLabel(_enhanceSelectItem.GetCharaInfo(), _getExpAll);
        }

        //強化費用
        SetNeedGold(_enhanceSelectItem);
        //選択数
        _selectLabel.text = _selectNum + "/" + SELECT_NUM_MAX;
        ButtonSetActive(CheckEnhance());
    }

    //進化ボタンを表示させるか
    public bool CheckEvolution()
    {
        if(_enhanceSelectItem == null)
        {
            return false;
        }
        if(_enhanceSelectItem.GetCharaInfo().RANK >= RANK_NUM_MAX)
        {
            return false;
        }
        if(_enhanceSelectItem.GetCharaInfo().LEVEL < _enhanceSelectItem.GetCharaInfo().MAX_LEVEL)
        {
            return false;
        }

        return true;
    }

    //強化ボタンを表示させるか
    public bool CheckEnhance()
    {
        if(_enhanceSelectItem == null)
        {
            return false;
        }
        if(_selectItemList == null)
        {
            return false;
        }
        if(_selectItemList.Count <= 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Removing destroys the first thumbnail with the same CHARA_ID; the break is required because
    /// the list changes during the foreach, and continuing would throw. Adding creates a scaled
    /// copy in the select grid.
    /// </summary>
    public void SetDrawListItem(UIObj_PhantomListItem phantomListItem, bool selectAddFlag)
    {
        if(!selectAddFlag)
        {
            foreach(UnityEngine.GameObject obj in _drawObjects)
            {
                UIObj_PhantomListItem totalCharaList = obj.GetComponent<UIObj_PhantomListItem>();
                if(totalCharaList.GetCharaInfo().CHARA_ID == phantomListItem.GetCharaInfo().CHARA_ID)
                {
                    obj.transform.parent = null;
                    _drawObjects.Remove(obj);
                    Destroy(obj);
                    break;
                }
            }
        }
        else
        {
            UnityEngine.GameObject co = SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>(LIST_OBJ_RES_ID), _selectCharaGrid.transform);
            co.name = SELECT_CHARA_OBJ_NAME;
            co.transform.localScale = new Vector3(0.84f, 0.84f, 1.0f);
            UIObj_PhantomListItem uipl = co.GetComponent<UIObj_PhantomListItem>();
            if(uipl)
            {
                uipl.SetData(OwnerScreenManager, phantomListItem.GetCharaInfo(), unitLongtapCallback, true);
                _drawObjects.Add(co);
            }
            else
            {
                AppDebug.LogError("エラー : co == null");
                Destroy(co);
            }
        }
        _selectCharaGrid.Reposition();
        updateButtonDelegate();
    }

    /// <summary>
    /// Clears the selection flags and empties the list of chosen materials.
    /// </summary>
    public void ReSetSelectItem()
    {
        _selectNum = 0;
        ButtonSetActive(CheckEnhance());
        for(int i = 0; i < _selectItemList.Count; i++)
        {
            _selectItemList[i].ReSetSelectFlag();
        }

        _selectItemList.Clear();
    }

    /// <summary>
    /// ボタンのActive設定
    /// </summary>
    /// <param name="isActive">If set to <c>true</c> Button is active.</param>
    public void ButtonSetActive(bool isActive)
    {
        bool evolutionActive = CheckEvolution();
        ButtonActiveChange(_enhanceLabel, _btEnhance, CheckEnhance());
        ButtonActiveChange(_evolutionLabel, _btEvolution, evolutionActive);
            _buttonEffect.SetActive(evolutionActive);

        if(evolutionActive)
        {
            _buttonEffect.GetComponent<TweenAlpha>().ResetToBeginning();
            _buttonEffect.GetComponent<TweenWidth>().ResetToBeginning();
            _buttonEffect.GetComponent<TweenHeight>().ResetToBeginning();

            if(_rankLabelList == null)
            {
                AppDebug.LogError("_rankLabelList=NULL");
                return;
            }
            // Labels 0 through RANK are written, so the list needs more entries than RANK; for
            // example, RANK 2 sets labels 0 to 2 to "RANK3".
            if(_rankLabelList.Count <= _enhanceSelectItem.GetCharaInfo().RANK)
            {
                AppDebug.Log("LabelCount <= RANK");
                return;
            }

            for(int i = 0; i <= _enhanceSelectItem.GetCharaInfo().RANK; i++)
            {
                _rankLabelList[i].text = "RANK" + (_enhanceSelectItem.GetCharaInfo().RANK + 1).ToString();
                _rankLabelList[i].gameObject.SetActive(true);
            }
        }
        else
        {
            if(_rankLabelList == null)
            {
                AppDebug.LogError("_rankLabelList=NULL");
                return;
            }
            for(int i = 0; i < _rankLabelList.Count; i++)
            {
                _rankLabelList[i].gameObject.SetActive(false);
            }
        }
    }

    public void ButtonActiveChange(UILabel label, UIButton btn, bool isActive)
    {
        if(isActive)
        {
            btn.isEnabled = true;
            label.color = COLOR_CODE_LIST.LABEL_CENTER_ON;
            label.effectColor = COLOR_CODE_LIST.BLUE_BUTTON_LABEL_OUT_LINE_ON;
        }
        else
        {
            label.color = COLOR_CODE_LIST.LABEL_CENTER_OFF;
            label.effectColor = COLOR_CODE_LIST.BLUE_BUTTON_LABEL_OUT_LINE_OFF;
            btn.isEnabled = false;
        }
    }

    /// <summary>
    /// Runs every frame: it clears the status panel when no target copy exists, culls off-screen
    /// cells and hides parts of the connection dialog.
    /// </summary>
    protected override void UIUpdate()
    {
        base.UIUpdate();

        if(_selectDrawItemObj == null)
        {
            _statusList.SetData(null, 0, false);
        }

        // 画面外のグリッドアイテムの表示を無効化
        SetScrollViewCell(_cellObjects);

        //Dialog非表示
        if(_dialogHideFlag == true)
        {
            // Looks for the dialog as a sibling under the page's parent; the flag stays set until
            // it is found, so the lookup repeats each frame.
            var parentObj = this.gameObject.transform.parent.gameObject;
            if(parentObj.transform.FindChild("UIPageCommon_APIConnectDialog") != null)
            {
                _dialogHideFlag = false;
                var hideObj = parentObj.transform.FindChild("UIPageCommon_APIConnectDialog").gameObject;
                hideObj.transform.FindChild("board").gameObject.SetActive(false);
                hideObj.transform.FindChild("NowLoading").gameObject.SetActive(false);
            }
            else
            {
                AppDebug.LogWarning("parentObj=NULL");
            }
        }
    }

    private void SetScrollViewCell(List<UIObj_PhantomListItem> cellObjList, bool stertFlag = false)
    {
        // Integer division counts the full rows, and the remainder check adds a partial row; for
        // example, 23 cells at 5 per line give 4 + 1 = 5 rows.
        float gridHeight = _charaListGrid.cellHeight * (cellObjList.Count / _charaListGrid.maxPerLine);
        float gridWidth = _charaListGrid.cellWidth * _charaListGrid.maxPerLine;
        var viewCompornent = _scrollRoot.GetComponent<UIPanel>();
        float viewheight = viewCompornent.GetViewSize().y;
        float viewOffsetTop = viewCompornent.clipOffset.y;

        if(cellObjList.Count  % _charaListGrid.maxPerLine > 0)
        {
            gridHeight += _charaListGrid.cellHeight;
        }

        if(stertFlag)
        {
            // Shifts the widget down by half the grid height from the grid origin, then by half a
            // cell, so that it covers all rows.
            float wY = (-gridHeight/2.0f) + _charaListGrid.transform.localPosition.y + _charaListGrid.cellHeight/2.0f;
            _widget.height = (int)gridHeight;
            _widget.width = (int)gridWidth;
            _widget.transform.localPosition = new Vector3(0,wY,0);
            _widget.gameObject.SetActive(true);
        }

        foreach(UIObj_PhantomListItem cellObject in cellObjList)
        {
            UnityEngine.GameObject co = cellObject.gameObject;
            // A cell stays active only when its y lies between viewOffsetTop - GRID_OVER_UNDER_MAX
            // - viewheight and viewOffsetTop + GRID_OVER_TOP_MAX.
            if((co.transform.localPosition.y) > (viewOffsetTop + GRID_OVER_TOP_MAX) || (co.transform.localPosition.y) < (viewOffsetTop - GRID_OVER_UNDER_MAX -viewheight))
            {
                co.SetActive(false);
                continue;
            }
            co.SetActive(true);
        }
    }

    protected override void UIShowContentTriggerd()
    {
        base.UIShowContentTriggerd();
        // The sort is saved only after a list exists, for SetCharaListObj to restore on the next
        // visit.
        if(_sortSetFlag)
        {
            SAStackManager.set<SortParam>(new SortParam(){sortDiv = _sortMenu.GetNowSortDiv()});
        }
    }

    protected override void UIHideContentTriggerd()
    {
        base.UIHideContentTriggerd();
    }

    protected override void UITouchDisableTriggerd()
    {
        base.UITouchDisableTriggerd();
    }

    /// <summary>
    /// Stores the current target, or null, so the next UIInit can reselect it.
    /// </summary>
    public override void UIDeleteTriggerd()
    {
        if(_enhanceSelectItem == null)
        {
            _screenMoveParam.selectCharaInfo = null;
        }
        else
        {
            _screenMoveParam.selectCharaInfo = _enhanceSelectItem.GetCharaInfo();
        }
        SAStackManager.set<ScreenMoveParam>(_screenMoveParam);
    }

    /// <summary>
    /// A long tap stores the unit info under a stack key and opens the detail page over this frame;
    /// the cast requires OwnerScreenManager to be a SAUIOverFrameManager, and any other type makes
    /// it throw.
    /// </summary>
    private void unitLongtapCallback(API_item_getList.charaInfo charaInfo)
    {
        //キャラ詳細画面に飛ぶ
        SAStackManager.set("STACK_CURRENT_PHANTOM_INFO", charaInfo);
        ((SAUIOverFrameManager)OwnerScreenManager).PageOpenOverFrame("RES_ID_UIPAGECHARAFORMATION_DETAIL");
    }
}
