/*
 * Runs the screen where the player picks up to four units for one folder of a deck, with owned
 * units in a scrollable grid above and the chosen ones in numbered slots below. UIInit requests
 * prefabs and reads the deck summary from SAStackManager; when isPopPageOnStartPage runs, the unit
 * list is reused from the stack or fetched, and DisplayPage builds the grid, restores the saved
 * order into _selectItemList, and sets up sorting, the pager and the slots. Grid and slot taps go
 * through setSelectItemNum, which keeps _selectItemList and each item's number in step, and
 * updateDisplayFormationInfo redraws the slots from that list. The OK button sends the list to the
 * server; _connectState tells the API callbacks which reply arrived, and a finished save leaves
 * BACK_PAGE so the next page start swaps back to the formation page. In tutorial mode one unit is
 * taken out of the list, the grid is sorted ascending, a talk page opens and a unit is clicked in
 * code.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;


//==================================================================
/*!
@brief	ソウルユニット編成変更画面
*/
//==================================================================
[RequireComponent(typeof(UIScrollOverHider))]
public class UIPageCharaFormation_Change : UIPageAppBase
{
    //--- Define --
    public const int TOTAL_DECK_CHARA_NUM = 4;      //編成可能キャラ数
    public const int LINE_PER_PAGE = 99;			//一ページ表示数
    public const int    LOAD_PAGE_NUM = 1;          //ロード先読みページ数

    /// <summary>
    /// The grid and slot prefabs are renamed to these strings after creation, and UIButtonClicked
    /// switches on the button's GameObject name, so changing a value here changes which case a tap
    /// reaches.
    /// </summary>
    public const string STR_FORMATION_ITEM_NAME = "PhantomFormation";  //下の編成エリアのキャラアイテム名
    public const string STR_LIST_ITEM_NAME = "PhantomItem";            //上のリスト部分のキャラアイテム名

    /// <summary>
    /// Caps _selectNum and the slot range; _objCharaCellList needs at least this many entries
    /// because slot N is parented under entry N-1, and the restore array in DisplayPage has this
    /// length, so saved DISP_ORDER values are expected in 1..SELECT_NUM_MAX.
    /// </summary>
    public const int SELECT_NUM_MAX = 4;                //選択可能上限数

    //--- State --
    public enum STATE
    {
        /// <summary>
        /// GET_LIST marks an outstanding unit list request and CHANGE_FOMATION an outstanding
        /// formation save; BACK_PAGE is left after a save reply so isPopPageOnStartPage leaves the
        /// page, and DEFAULT means nothing is pending.
        /// </summary>
        GET_LIST,
        CHANGE_FOMATION,
        BACK_PAGE,
        DEFAULT,
    }

    //--- Variable --
    //キャラ全体画像のオフセット
    public Dictionary<string, Vector2> CHARA_IMG_OFFSET = new Dictionary<string, Vector2>() 
    { 
        { "60100001", new Vector2(-74, 391) } ,
        { "60100002", new Vector2(-43, 359) },
        { "60100003", new Vector2(-58f, 429f) },//ダミー
        { "60100004", new Vector2(-58f, 429f) }//ダミー
    };

    /// <summary>
    /// Slot cells in the lower area, matched to positions by their _dispOrder; created and
    /// destroyed only by initDisplayFormationInfo and updateDisplayFormationInfo.
    /// </summary>
    List<UIObjCharaFormation_CharaCell_Formation> _cellObjects_formation = new List<UIObjCharaFormation_CharaCell_Formation>();
    [SerializeField]
    GameObject _objItemListRoot = null;	//ユニット一覧スクロールViewのルート
    [SerializeField]
    UIScrollView _scrollRoot = null;    //ユニット一致表示用スクロールビュー
    [SerializeField]
    UIGrid _gridRoot = null;            //ユニットボタン用グリッド
    /// <summary>
    /// Built on the first DisplayPage with one item per unit in the current folder; later
    /// DisplayPage calls only refresh these items' data, so the set of items stays as first built.
    /// </summary>
    List<UIObj_PhantomListItem> _cellObjects = null;  //ユニットボタンオブジェクト用リスト
    [SerializeField]
    UISprite _sprTeam = null;   //表示中の編成タグ
    /// <summary>
    /// Shown while a request is in flight; hidden when DisplayPage finishes or a save reply
    /// arrives.
    /// </summary>
    [SerializeField]
    GameObject _LoadLabel = null;
    [SerializeField]
    UISprite _sprMainCharacter;
    [SerializeField]
    UILabel _labelMainCharaName;
    /// <summary>
    /// Anchor objects for the lower slots, indexed by slot number minus one.
    /// </summary>
    [SerializeField]
    GameObject[]    _objCharaCellList = null;
    /// <summary>
    /// Taken from totalCount of the last unit list reply and sent back as the limit of the next
    /// list request; it holds the field default until a reply sets it.
    /// </summary>
    int	_stockPhantomMax;	// 上限
    UIObjCommon_DeckInfo.CharaSummary _charaSummary;
    List<API_item_getList.charaInfo> _allCharaInfoList;
    /// <summary>
    /// Which request is pending; it must be set before the web call so the callback can branch on
    /// it.
    /// </summary>
    STATE _connectState = STATE.DEFAULT;
    /// <summary>
    /// True once the selection changes without being saved; drives the discard dialog on back and
    /// the OK button state after a list reply.
    /// </summary>
    bool _isFormationChanged = false;
    [SerializeField]
    UIButton _btnOK = null;     //決定ボタン
    [SerializeField]
    UILabel _labelBtnOK = null; //決定ボタンのラベル
    /// <summary>
    /// Set by a yes answer in the discard dialog and acted on in isPopPageOnStartPage, which swaps
    /// back to the formation page.
    /// </summary>
    bool _bRequestBack = false;

    /// <summary>
    /// Selected grid items in slot order; the item at index i carries number i+1 and _selectNum
    /// tracks the count, so both change together only through setSelectItemNum or resetSelectItem.
    /// </summary>
    List<UIObj_PhantomListItem> _selectItemList = null;
    int _selectNum = 0;

    [SerializeField]
    GameObject _objPagerGridRoot = null;
    UIObjCommon_Pager _Pager = null;

    [SerializeField]
    GameObject _objSortMenuRoot = null;
    UIObjCommon_SortMenu _scrSortMenu = null;

    UIScrollOverHider scrollOverHider;


    //! チュートリアル中の状態遷移
    enum TUTORIAL_STATE
    {
        NOT_TUTORIAL,                        //!< チュートリアルではない
        WAIT_FOR_DISPLAY_FORMATION_TALK,     //!< 編成チュートリアル会話表示待ち
        WAIT_FOR_CLOSE,                      //!< チュートリアル終了待ち
        DO_NOT_ENTER,                        //!< 未選択状態
    }
    /// <summary>
    /// Starts as NOT_TUTORIAL, the enum's zero value, unless UIInit finds the tutorial flag;
    /// DisplayForTutorial advances it one step per call.
    /// </summary>
    private TUTORIAL_STATE tutorialState;                       //!< 処理進行状態

    /*------------------------------------------------
    初期化
    引数：なし
    ------------------------------------------------ */
    protected override void UIInit()
    {
        // RequireComponent on the class guarantees this component is present.
        scrollOverHider = GetComponent<UIScrollOverHider>();

        AppDebug.Log("UIPageCharaFormation_Change : UIInit()");

        // Prefab loads are only requested here; LoadEndWait waits for all of them before init
        // completes, and later code reads them with SACB_GetLoadedPrefab.
        SACB_GetObjectRequest( "RES_ID_UIOBJCHARAFORMATION_CHARACELL_FORMATION", typeof( GameObject ) );
        SACB_GetObjectRequest("RES_ID_UIOBJ_PHANTOMLISTITEM", typeof(GameObject));
        SACB_GetObjectRequest("RES_ID_UIOBJ_CHARACTERTHUMBNAIL", typeof(GameObject));
        SACB_GetObjectRequest("RES_ID_UIOBJCOMMON_PAGER", typeof(GameObject));
        SACB_GetObjectRequest("RES_ID_UIOBJCOMMON_SORTMENU", typeof(GameObject));

        // チュートリアルから渡された情報であれば、タグバーを非表示にする
        if (((bool?)SAStackManager.get("UIPageTutorialTop::isFormationTutorial")) == true)
        {
            // チュートリアル向け表示開始
            AppDebug.Log("チュートリアル向けの表示Start");
            // The footer navigation buttons are disabled while the formation tutorial runs.
            GameObject.Find("UIOverPageFooterGNavi").GetComponent<UIOverPageFooterGNavi>().SetButtonEnable(false);

            // This state makes the next isPopPageOnStartPage open the tutorial talk page before
            // loading the list.
            tutorialState = TUTORIAL_STATE.WAIT_FOR_DISPLAY_FORMATION_TALK;
        }

        //前画面から持ってきた情報
        _charaSummary = SAStackManager.get("STACK_CURRENT_MAINCHARA_SUMMARY") as UIObjCommon_DeckInfo.CharaSummary;

        // The deck icon number is the deck code plus five, padded by D2: deckCode 1 gives
        // Common_UI_ico_deck_06, deckCode 3 gives Common_UI_ico_deck_08.
        _sprTeam.spriteName = "Common_UI_ico_deck_" + (6 + (_charaSummary.deckCode - 1)).ToString("D2");
        _sprTeam.gameObject.SetActive(true);

        // OK stays disabled until a selection change leaves at least one unit chosen.
        setButtonActive(_btnOK, false);

        // Init completion is deferred to the coroutine, so SetInitComplete runs only after every
        // requested prefab has loaded.
        StartCoroutine(LoadEndWait());
    }

    IEnumerator LoadEndWait()
    {
        //初期化完了待ち
        while (SACB_IsPrefabLoadEnd() == false)
        {
            // Yielding 0 waits one frame between polls.
            yield return 0;
        }

        //キャラクターサムネイルオブジェクトをスタックに登録
        SAStackManager.set("STACK_RES_UIOBJ_CHARACTERTHUMBNAIL", SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJ_CHARACTERTHUMBNAIL"));

        SetInitComplete();
        yield return 0;
    }

    /*------------------------------------------------
    API通信成功時の処理
    引数：header		APIで取得した結果
    ------------------------------------------------ */
    protected override void APISuccessCallback(DRWwwBase.Header header)
    {
        AppDebug.Log("_connectState = " + _connectState);
        // Both API callbacks branch the same way: a list reply falls through to reset the state to
        // DEFAULT and set OK from _isFormationChanged, while a save reply returns early so the
        // state stays BACK_PAGE.
        switch (_connectState)
        {
            case STATE.GET_LIST:
                _allCharaInfoList = header.getResult<API_item_getList.result>().charaList;
                SAStackManager.set("STACK_ALL_CHARAINFOLIST", _allCharaInfoList);
                // totalCount becomes the limit for the next list request.
                _stockPhantomMax = header.getResult<API_item_getList.result>().totalCount;
                // Clearing the shared refresh flag lets a later LoadFormationInfo reuse
                // STACK_ALL_CHARAINFOLIST without calling the server.
                SAStackManager.set("STACK_REQUEST_UPDATE_DATA_CHARAINFO", false);
                DisplayPage();
                break;
            case STATE.CHANGE_FOMATION:

                int folderCode = _charaSummary.deckCode;                //置き換え用の フォルダCD
                API_formation_getList.result[] args = SAStackManager.get("STACK_ALL_CHARAFORMATION") as API_formation_getList.result[];
                // Cached formations are indexed by deck code minus one, so deckCode 2 nulls entry
                // 1 of STACK_ALL_CHARAFORMATION; the formation update flag is raised alongside it.
                args[folderCode - 1] = null;
                SAStackManager.set("STACK_ALL_CHARAFORMATION", args);  //アクセス前に再取得するように削除
                SAStackManager.set("STACK_REQUEST_UPDATE_DATA_FORMATION", true);//編成はキャラ毎に編成情報を持っているので、編成変更を行われたら刷新フラグONにする
                _LoadLabel.SetActive(false);
                _isFormationChanged = false;
                // BACK_PAGE is consumed by isPopPageOnStartPage, which swaps to the formation
                // page.
                _connectState = STATE.BACK_PAGE;
                return;
        }
        _connectState = STATE.DEFAULT;
        setButtonActive(_btnOK, _isFormationChanged);
    }
    /// <summary>
    /// Repeats APISuccessCallback's branches exactly, so both callback paths leave the same state;
    /// an edit to one needs the same edit in the other.
    /// </summary>
    protected override void AppPageBaseAPICallback(APICallHandler handle, DRWwwBase.Header header)
    {
        AppDebug.Log("AppPageBaseAPICallback() : " + handle.APICode);
        AppDebug.Log("_connectState = " + _connectState);

        switch (_connectState)
        {
            case STATE.GET_LIST:
                _allCharaInfoList = header.getResult<API_item_getList.result>().charaList;
                SAStackManager.set("STACK_ALL_CHARAINFOLIST", _allCharaInfoList);
                _stockPhantomMax = header.getResult<API_item_getList.result>().totalCount;
                SAStackManager.set("STACK_REQUEST_UPDATE_DATA_CHARAINFO", false);

                DisplayPage();
                break;
            case STATE.CHANGE_FOMATION:

                int folderCode = _charaSummary.deckCode;                //置き換え用の フォルダCD
                API_formation_getList.result[] args = SAStackManager.get("STACK_ALL_CHARAFORMATION") as API_formation_getList.result[];
                args[folderCode - 1] = null;
                SAStackManager.set("STACK_ALL_CHARAFORMATION", args);  //アクセス前に再取得するように削除
                SAStackManager.set("STACK_REQUEST_UPDATE_DATA_FORMATION", true);//編成はキャラ毎に編成情報を持っているので、編成変更を行われたら刷新フラグONにする
                _LoadLabel.SetActive(false);
                _isFormationChanged = false;
                _connectState = STATE.BACK_PAGE;
                return;
        }
        _connectState = STATE.DEFAULT;
        setButtonActive(_btnOK, _isFormationChanged);
    }

    /*----------------------------------------------------------------
     編成に必要なキャラ情報の取得
	 ----------------------------------------------------------------*/
    void LoadFormationInfo()
    {
        AppDebug.Log("LoadFormationInfo()");

        // A missing flag counts as a request, so with no flag on the stack the list is always
        // fetched; only an explicit false reuses the cached list.
        bool bRequest = SAStackManager.get("STACK_REQUEST_UPDATE_DATA_CHARAINFO") == null || (bool)SAStackManager.get("STACK_REQUEST_UPDATE_DATA_CHARAINFO");

        //未取得か、取得情報が常用しているAPIと違うので)
        if (bRequest == false)
        {
            // Reuses the list stored by the last GET_LIST reply.
            _allCharaInfoList = SAStackManager.get("STACK_ALL_CHARAINFOLIST") as List<API_item_getList.charaInfo>;
            DisplayPage();
        }
        else
        {
            _LoadLabel.SetActive(true);
            // State is set before the call so the reply is handled as a unit list.
            _connectState = STATE.GET_LIST;
            Dictionary<string, string> body = new Dictionary<string, string>();
            body["item_category_div"] = 1.ToString();
            body["filter_attr"] = "rare_desc";
            body["op"] = "equipDetail";
            body["offset"] = 0.ToString();
            body["limit"] = _stockPhantomMax.ToString();
            DRWwwManager.Instance.callWebAPI2(DRWwwManager.API.ITEM_GETLIST, APICallbackFunc, body);

            AppDebug.Log("LoadFormationInfo()_");
        }
    }

    /*------------------------------------------------
    画面を更新表示
    引数：なし
    ------------------------------------------------ */
    void	DisplayPage()
    {
        AppDebug.Log("DisplayPage()");

        // During the formation tutorial the unit with this item code is taken out of the list
        // before any grid item is built; if several match, the last one found is removed.
        if (((bool?)SAStackManager.get("UIPageTutorialTop::isFormationTutorial")) == true)
        {
            API_item_getList.charaInfo info = null;
            foreach (var item in _allCharaInfoList)
            {
                if (item.ITEM_CODE == 50110051)
                {
                    info = item;
                }
            }
            _allCharaInfoList.Remove(info);
        }

        // Only units whose FOLDER_CODE equals the summary's folder code get a grid item.
        int phantomId = _charaSummary.folderInfo.FOLDER_CODE;
        int lineCount = 0;

        displayCharacterImage();

        // First pass: the scroll hider is finalized before items are built and initialized again
        // after the grid is laid out.
        if (_cellObjects == null)
        {
            scrollOverHider.finalizeItem();
            _cellObjects = new List<UIObj_PhantomListItem>();
            foreach (API_item_getList.charaInfo charaInfo in _allCharaInfoList)
            {
                //フォルダコード指定
                if (charaInfo.FOLDER_CODE == phantomId)
                {
                    GameObject obj = SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJ_PHANTOMLISTITEM"), _gridRoot.transform);
                    obj.name = STR_LIST_ITEM_NAME;
                    UIObj_PhantomListItem cell = obj.GetComponent<UIObj_PhantomListItem>();
                    AppDebug.Log("cell = " + cell);
                    if (cell)
                    {
                        // The long-tap callback opens the unit detail overlay.
                        cell.SetData(OwnerScreenManager, charaInfo, unitLongtapCallback);
                    }
                    _cellObjects.Add(cell);
                    lineCount++;
                }
            }
            AppDebug.Log("_cellObjects.Count = " + _cellObjects.Count);
            // Reposition lays the new children out and ResetPosition returns the scroll view to
            // its start.
            _gridRoot.Reposition();
            _scrollRoot.ResetPosition();
            updateButtonDelegate();
            scrollOverHider.initItem();
        }
        else
        {
            // Later passes keep the same items and look up fresh data by CHARA_ID; a unit absent
            // from the new list passes null data to SetData.
            foreach (UIObj_PhantomListItem cell in _cellObjects)
            {
                UIObj_PhantomListItem target = cell;
                target.SetData(OwnerScreenManager, _allCharaInfoList.Find(info => info.CHARA_ID == target._item_charaInfo.CHARA_ID), unitLongtapCallback);
            }
        }

        /*
		 * 編成済みの情報を元に、選択中のキャラリストを作る
		 */
        if (_selectItemList == null)
        {
            _selectItemList = new List<UIObj_PhantomListItem>();
            AppDebug.Log("_selectItemList = " + _selectItemList);

            // Restores the saved formation: each unit is placed at index DISP_ORDER minus one,
            // then the filled entries are selected in index order, so gaps close up; saved orders
            // 1 and 3 become selection numbers 1 and 2.
            UIObj_PhantomListItem[] listItems = new UIObj_PhantomListItem[SELECT_NUM_MAX];
            AppDebug.Log("_charaSummary.charaInfoList = " + _charaSummary.charaInfoList);
            foreach (API_formation_getList.charaInfo info in _charaSummary.charaInfoList)
            {
                if (info.DISP_ORDER <= 0)
                {
                    Debug.LogError("指定されたDISP_ORDERが不正です DISP_ORDER=" + info.DISP_ORDER + ", ITEM_CODE= " + info.ITEM_CODE + ", CHARA_ID=" + info.CHARA_ID);
                }

                int targetCharaId = info.CHARA_ID;
                int dispOrder = info.DISP_ORDER - 1;

                AppDebug.Log("dispOrder = " + dispOrder);
                // Null when no grid item has this CHARA_ID, for example a unit from another
                // folder; null entries are skipped below.
                listItems[dispOrder] = _cellObjects.Find(listItem => listItem.GetCharaInfo().CHARA_ID == targetCharaId);
            }
            AppDebug.Log("listItems = " + listItems);
            foreach (UIObj_PhantomListItem listItem in listItems)
            {
                if (listItem != null)
                {
                    setSelectItemNum(listItem);
                }
            }
        }

        /*
		 * ソート、ページャの初期化
		 */
        if (_scrSortMenu == null)
        {
            // The sort menu is created once and sorts the grid at once, rarity descending normally
            // and ascending in the tutorial; its callback reinitializes the scroll hider after
            // each sort.
            _scrSortMenu = SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJCOMMON_SORTMENU"), _objSortMenuRoot.transform).GetComponent<UIObjCommon_SortMenu>();
            _scrSortMenu.SetListItem(OwnerScreenManager, _cellObjects, _scrollRoot, _gridRoot, -1, false);
            _scrSortMenu.addCallback(scrollOverHider.initItem);

            if (tutorialState == TUTORIAL_STATE.NOT_TUTORIAL)
            {
                _scrSortMenu.ListSort(UIPageCommon_SortMenuDialog.SORT_DIV_LIST.RARE_DESC);
            }
            else
            {
                _scrSortMenu.ListSort(UIPageCommon_SortMenuDialog.SORT_DIV_LIST.RARE_ASC);
            } 
        }
        else
        {
            // Later passes hand the sort menu the same item list again.
            _scrSortMenu.SetListItem(OwnerScreenManager, _cellObjects, _scrollRoot, _gridRoot, -1, false);
        }

        // The pager shows TOTAL_DECK_CHARA_NUM pages with the folder's zero-based position
        // current; DISP_ORDER 2 selects page index 1.
        int currentFolderNumber = _charaSummary.folderInfo.DISP_ORDER;
        if (_Pager == null)
        {
            GameObject objWork = SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJCOMMON_PAGER"), _objPagerGridRoot.transform);
            _Pager = objWork.GetComponent<UIObjCommon_Pager>();
            _Pager.init(currentFolderNumber - 1, TOTAL_DECK_CHARA_NUM);
        }
        else
        {
            _Pager.setCurrentPage(currentFolderNumber - 1);
        }

        /*
		 * 下の編成部分の表示リストに反映
		 */
        initDisplayFormationInfo(_charaSummary);

        // The list root is shown only after the grid, selection, sort menu, pager and slots are
        // set up.
        _objItemListRoot.SetActive(true);
        updateButtonDelegate();
        _LoadLabel.SetActive(false);

        AppDebug.Log("DisplayPage()_");
    }

    /*----------------------------------------------------------------
    UIボタン押下時のコールバック関数
    引数：btn		[in]	押下したUIボタンの参照
    戻値：なし
    ----------------------------------------------------------------*/
    protected override void UIButtonClicked(UIButton btn)
    {
        AppDebug.Log("UIPageCharaFormation_Change : UIButtonClicked(" + btn.name + ")");
        switch (btn.name)
        {
            case "bt_Back":
                // Unsaved changes open a yes/no dialog whose answer goes to
                // changeFormationCallback; the page swap then happens in isPopPageOnStartPage.
                if (_isFormationChanged)
                {
                    UIPageCommon_YesNoDialog.OpenDialog(OwnerScreenManager,
                        "確認",
                        "変更内容が確定されていません。\n変更を取り消して前の画面に戻りますか？\n\n※変更を確定するには\n1体以上のソウルユニットを選択して\n「確定」ボタンをタップしてください。",
                        string.Empty,
                        changeFormationCallback,
                        string.Empty, string.Empty);
                }
                else
                {
                    OwnerScreenManager.SwapPage("RES_ID_UIPAGECHARAFORMATION", string.Empty);
                }
                break;
            case "bt_OK":   //決定
                // Sends the current selection as the new formation; see connectChangeFormation.
                connectChangeFormation();
                break;
            case STR_FORMATION_ITEM_NAME:
                {
                    AppDebug.Log("**************PhantomFormation");
                    UIObj_PhantomListItem listItem = null;
                    {
                        // A slot tap maps back to the grid item with the same CHARA_ID and toggles
                        // it through setSelectItemNum, the same path a grid tap uses.
                        UIObjCharaFormation_CharaCell_Formation formationItem = btn.gameObject.GetComponent<UIObjCharaFormation_CharaCell_Formation>();
                        int targetCharaId = formationItem._item_charaInfo.CHARA_ID;
                        listItem = _cellObjects.Find(listItem2 => listItem2.GetCharaInfo().CHARA_ID == targetCharaId);
                    }
                    bool isChanged = setSelectItemNum(listItem);
                    AppDebug.Log("isChanged = " + isChanged);

                    // On a change the slots are redrawn, the unsaved flag is set and OK is enabled
                    // only while at least one unit remains selected.
                    if (isChanged)
                    {
                        updateDisplayFormationInfo(_selectItemList);
                        _isFormationChanged = true;
                        setButtonActive(_btnOK, getFormationPhantomNum() > 0);
                    }
                    AppDebug.Log("**************_PhantomFormation");
                }
                break;
            case STR_LIST_ITEM_NAME:
                {
                    AppDebug.Log("**************PhantomItem");
                    // setSelectItemNum returns false only when adding to a full selection, so
                    // false here means every slot is taken.
                    bool isChanged = setSelectItemNum(btn.gameObject.GetComponent<UIObj_PhantomListItem>());
                    AppDebug.Log("isChanged = " + isChanged);

                    if (isChanged)
                    {
                        updateDisplayFormationInfo(_selectItemList);
                        _isFormationChanged = true;
                        setButtonActive(_btnOK, getFormationPhantomNum() > 0);
                    }
                    else
                    {
                        // selectに失敗してら枠数に空きが無いと判断できるので、ダイアログ表示
                        UIPageCommon_OkDialog.OpenDialog(
                            OwnerScreenManager,
                            "確認",
                            "ソウルユニット編成枠に空きがありません。",
                            false,
                            null
                        );
                    }
                    AppDebug.Log("**************_PhantomItem");
                }
                break;
        }
        AppDebug.Log("UIPageCharaFormation_Change : UIButtonClicked(" + btn.name + ")_");
    }

    /// <summary>
    /// Only a yes answer acts; no leaves the page and selection unchanged.
    /// </summary>
    void changeFormationCallback(bool dialogResult)
    {
        AppDebug.Log("changeFormationCallback(" + dialogResult + ")");

        if (dialogResult)
        {
            _bRequestBack = true;
        }
    }

    /// <summary>
    /// Bottomと同期を取る処理
    /// 成功したらtrueを返す
    /// 仮に枠満席でだめだった場合はfalse
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public bool setSelectItemNum(UIObj_PhantomListItem item)
    {
        AppDebug.Log("SelectItemNumSet(" + item.name + ")");

        bool isChanged = false;//今回の操作で、選択情報が変わるかどうか

        // Selecting appends the item and gives it the incremented _selectNum, so numbers match
        // list positions plus one; with SELECT_NUM_MAX items already chosen nothing changes and
        // false is returned.
        if (!item.GetSelectFlag())    //未選択な場合の操作
        {
            AppDebug.Log("未選択なので選択状態へ");
            if (_selectNum < SELECT_NUM_MAX)//選択枠数を超える数までは編成に含める
            {
                _selectNum++;
                item.SetSelectNum(_selectNum, true);

                _selectItemList.Add(item);

                isChanged = true;
            }
            else
            {
                AppDebug.Log("編成可能枠が全て埋まっている");
            }
        }
        else //選択中の場合の操作
        {
            AppDebug.Log("選択中なので選択を解除");
            // Deselecting uses the item's number minus one as its list index, removes it, then
            // renumbers the rest from 1; with A, B, C numbered 1, 2, 3, tapping B removes index 1,
            // leaving A as 1 and C renumbered to 2.
            _selectNum--;

            _selectItemList[item.GetNumber() - 1].ReSetSelectFlag();
            _selectItemList.RemoveAt(item.GetNumber() - 1);
            for (int i = 0; i < _selectItemList.Count; i++)
            {
                _selectItemList[i].SetNumber(i + 1);
            }


            isChanged = true;
        }

        return isChanged;

    }

    /// <summary>
    /// 編成可能枠に追加選択されたリストを解除する
    /// </summary>
    public void resetSelectItem()
    {
        // Every selected item's flag is cleared before the list is emptied, leaving both
        // _selectNum and the list at zero.
        for (int i = 0; i < _selectItemList.Count; i++)
        {
            _selectItemList[i].ReSetSelectFlag();
        }
        _selectNum = 0;
        _selectItemList.Clear();
    }

    //! 再描画時に呼ばれるメソッド
    protected override bool isPopPageOnStartPage()
    {
        AppDebug.Log("UIPageCharaFormation_Change : isPopPageOnStartPage()");
        // After a save reply the page goes straight back to the formation page and loads nothing.
        if (_connectState == STATE.BACK_PAGE)
        {
            OwnerScreenManager.SwapPage("RES_ID_UIPAGECHARAFORMATION", string.Empty);
            return false;
        }
        // The short-circuit keeps DisplayForTutorial from running outside the tutorial; when it
        // returns true the list still loads and true is returned.
        if((tutorialState != TUTORIAL_STATE.NOT_TUTORIAL) && DisplayForTutorial())
        {
            LoadFormationInfo();
            return true;
        }
        else if (_bRequestBack)
        {
            // A yes answer in the discard dialog takes effect here.
            OwnerScreenManager.SwapPage("RES_ID_UIPAGECHARAFORMATION", string.Empty);
        }
        LoadFormationInfo();

        return false;
    }

    public override void UIDeleteTriggerd()
    {
        base.UIDeleteTriggerd();
    }

    //! UIのUpdate
    protected override void UIUpdate()
    {
        base.UIUpdate();

    }

    //! UIの初期化完了タイミング
    protected override void UIInitEnd()
    {
        base.UIInitEnd();
    }

    /*----------------------------------------------------------------
    キャラクターの画像を更新
	 ----------------------------------------------------------------*/
    void displayCharacterImage()
    {
        // The character sprite name ends with the folder code, so folder code 12 gives
        // CharaFormationScreen_thum_chara_02_i12; the sprite's TweenAlpha is enabled again on
        // every call.
        string phantomNo = _charaSummary.folderInfo.FOLDER_CODE.ToString();

        _sprMainCharacter.spriteName = "CharaFormationScreen_thum_chara_02_i"+phantomNo;
            _sprMainCharacter.gameObject.SetActive(true);
        _sprMainCharacter.gameObject.GetComponent<TweenAlpha>().enabled = true;
    }

    /*!-----------------------------------------------------------------
    @brief	編成表示の初期化
	-----------------------------------------------------------------*/
    public void initDisplayFormationInfo(UIObjCommon_DeckInfo.CharaSummary charaSummary)
    {
        AppDebug.Log("initDisplayFormationInfo()");

        _labelMainCharaName.text = charaSummary.folderInfo.FOLDER_NAME;

        //既存のキャラ編成情報オブジェクトを全て削除
        foreach (UIObjCharaFormation_CharaCell_Formation formationItem in _cellObjects_formation)
        {
            // Detaching first takes the cell out of the hierarchy at once, since Unity's Destroy
            // only takes effect at the end of the frame.
            formationItem.transform.parent = null;
            Destroy(formationItem.gameObject);
        }

        AppDebug.Log("initDisplayFormationInfo-");

        // The emptied list means every slot is created fresh by updateDisplayFormationInfo.
        _cellObjects_formation = new List<UIObjCharaFormation_CharaCell_Formation>();

        updateDisplayFormationInfo(_selectItemList);

        AppDebug.Log("initDisplayFormationInfo()_");
    }

    /*!-----------------------------------------------------------------
    @brief	編成表示の更新
	-----------------------------------------------------------------*/
    public void updateDisplayFormationInfo(List<UIObj_PhantomListItem> selectItemList)
    {
        AppDebug.Log("updateDisplayFormationInfo()");
        // A null list skips the slot rebuild but still refreshes button delegates.
        if (selectItemList != null)
        {
            int index = 1;
            AppDebug.Log("selectItemList.Count = " + selectItemList.Count);
            foreach (UIObj_PhantomListItem listItem in selectItemList)
            {
                // Slots are matched by _dispOrder, not list position; a missing slot is created
                // under _objCharaCellList[index-1] and named so taps reach the PhantomFormation
                // case, while an existing one just gets the new unit.
                UIObjCharaFormation_CharaCell_Formation cell = _cellObjects_formation.Find(info => info._dispOrder == index);
                AppDebug.Log("index = " + index);
                AppDebug.Log("listItem = " + listItem);
                AppDebug.Log("cell = " + cell);
                if (listItem != null)
                {
                    if (cell == null)
                    {
                        GameObject work = SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJCHARAFORMATION_CHARACELL_FORMATION"), _objCharaCellList[index - 1].transform);
                        work.name = STR_FORMATION_ITEM_NAME;
                        cell = work.GetComponent<UIObjCharaFormation_CharaCell_Formation>();
                        cell.SetData(OwnerScreenManager, listItem.GetCharaInfo(), index);
                        _cellObjects_formation.Add(cell);
                    }
                    else
                    {
                        cell.SetData(OwnerScreenManager, listItem.GetCharaInfo(), index);
                    }

                }



                index++;
            }

            // Slots past the new selection count are removed; with three slots and two units
            // selected, i takes only the value 3 and slot 3 is destroyed.
            for (int i = selectItemList.Count + 1; i <= _cellObjects_formation.Count; i++)
            {
                UIObjCharaFormation_CharaCell_Formation cell = _cellObjects_formation.Find(info => info._dispOrder == i);
                if (cell != null)
                {
                    _cellObjects_formation.Remove(cell);
                    cell.transform.parent = null;
                    Destroy(cell.gameObject);
                }
            }
        }

        updateButtonDelegate();

        AppDebug.Log("updateDisplayFormationInfo()_");
    }

    /// <summary>
    /// ソウルユニット編成変更通信を要求
    /// </summary>
    public void connectChangeFormation()
    {
        // State is set first so the reply is handled as a save.
        _connectState = STATE.CHANGE_FOMATION;
        _LoadLabel.SetActive(true);
        Dictionary<string, string> body = new Dictionary<string, string>();
        body["deck_code"] = _charaSummary.deckCode.ToString();
        body["folder_code"] = _charaSummary.folderInfo.FOLDER_CODE.ToString();

        // Units are numbered from 1 in selection order, with chara_codeN and posN per unit and
        // chara_count as the total; two units give chara_code1, pos1=1, chara_code2, pos2=2 and
        // chara_count=2.
        int pos = 1;
        foreach (UIObj_PhantomListItem listItem in _selectItemList)
        {
            if (listItem != null)
            {
                API_item_getList.charaInfo charaInfo = listItem.GetCharaInfo();
                body["chara_code" + pos] = charaInfo.CHARA_ID.ToString();
                body["pos" + pos] = pos.ToString();
                pos++;
            }
        }
        body["chara_count"] = (pos - 1).ToString();      


        AppPageBaseCallWebAPI(DRWwwManager.API.FORMATION_CHANGE, body);
    }


    /*!-----------------------------------------------------------------
	@brief	ボタンの押下設定
	-----------------------------------------------------------------*/
    private void setButtonActive(UIButton btn, bool enable)
    {
        btn.isEnabled = enable;
    }




    /*!-----------------------------------------------------------------
	@brief	編成に設定されているキャラ数の取得
	-----------------------------------------------------------------*/
    private int getFormationPhantomNum()
    {
        // Counts non-null entries of _selectItemList; a count of 0 disables OK after a change.
        int result = 0;
        foreach (UIObj_PhantomListItem listItem in _selectItemList)
        {
            if (listItem != null)
            {
                result++;
            }
        }
        return result;
    }


    /*!-----------------------------------------------------------------
	@brief	ソウルユニットの長押し時のコールバック
	-----------------------------------------------------------------*/
    private void unitLongtapCallback(API_item_getList.charaInfo charaInfo)
    {
        // The unit is put on the stack before the detail overlay opens.
        SAStackManager.set("STACK_CURRENT_PHANTOM_INFO", charaInfo);
        ((SAUIOverFrameManager)OwnerScreenManager).PageOpenOverFrame("RES_ID_UIPAGECHARAFORMATION_DETAIL");
    }


    //! チュートリアルの表示を行う
    //! 戻り値は処理を終了して良いかどうか
    public bool DisplayForTutorial()
    {
        // Each call advances one step: the first opens the talk page and moves to WAIT_FOR_CLOSE,
        // the next marks the formation step done and changes to the tutorial screen; any other
        // state logs an error and returns false.
        switch (tutorialState)
        {
            case TUTORIAL_STATE.WAIT_FOR_DISPLAY_FORMATION_TALK:
                tutorialState = TUTORIAL_STATE.WAIT_FOR_CLOSE;
                // Talk settings go on the stack before the talk page opens, including
                // OnChangeTutorialSceneNo as the scene-change callback.
                SAStackManager.set("UIPageCommon_Talk::isHideSkipButton", true);
                SAStackManager.set("UIPageCommon_Talk::talkJsonResID", "talk_tutorial_610_formation_json");
                SAStackManager.set("UIPageCommon_Talk::onChangeSceneNo", new UIPageCommon_Talk.OnChangeTalkStep(OnChangeTutorialSceneNo));
                ((SAUIOverFrameManager)OwnerScreenManager).PageOpenOverFrame("RES_ID_UIPageCommon_Talk");
                return true;
            case TUTORIAL_STATE.WAIT_FOR_CLOSE:
                // チュートリアルが終了したので、チュートリアルフラグを落とします
                UIPageTutorial_Top.ProgressTutorialStep(UIPageTutorial_Top.TUTORIAL_STATE.STEP_60_FORMATION);
                SAUISystemManager.setScreenChange( "RES_ID_UIScreenTutorial" );
                return true;
            default:
                AppDebug.LogError("想定外の状態です state=" + tutorialState);
                break;
        }
        return false;
    }

    public void OnChangeTutorialSceneNo(string sceneNo)
    {
        // At talk scene "30" the first unselected grid item is clicked in code; its name is
        // STR_LIST_ITEM_NAME, so it takes the same selection path as a player tap.
        if (sceneNo == "30")
        {
            UIButton btn = _cellObjects.Find(info => !info.GetSelectFlag()).GetComponent<UIButton>();
            UIButtonClicked(btn);
        }
    }
}
