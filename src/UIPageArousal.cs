/*
 * Runs a Unity page where the player picks one owned character and sees which materials its
 * arousal needs and how many of each they hold. Loading is a chain: UIInit waits for the thumbnail
 * prefabs and the "10004" manual status, then isPopPageOnStartPage requests the character list,
 * whose callback queues the held-item request, whose callback queues the manual check. Selecting a
 * character requests its material list, or reuses one cached on its thumbnail, and
 * MaterialListObjCreate draws it and enables the arousal button only when every amount is covered.
 * The selection, the material data and the sort order reach other pages through SAStackManager.
 */
using WeldaNex;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPageArousal : UIPageAppBase
{
    /// <summary>
    /// Also appears as the "43_" prefix of every error code returned by the CheckError methods.
    /// </summary>
    public const string PAGE_ID = "43";
    public const string LIST_OBJ_RES_ID = "RES_ID_UIOBJ_CHARACTERTHUMBNAIL";
    public const string MATERIAL_OBJ_RES_ID = "RES_ID_UIOBJ_MATERIALTHUMBNAIL";
    public const string CHARA_LIST_OBJ_NAME = "CharaItem";
    /// <summary>
    /// Margins, in grid units, above and below the visible clip area within which list cells stay
    /// active; SetScrollViewCell deactivates everything outside them.
    /// </summary>
    public const float GRID_OVER_TOP_MAX = 110f;
    public const float GRID_OVER_UNDER_MAX = 110f;
    public const int SELECT_NUM_MAX = 5;
    public const int ITEM_NUM_MAX = 100;
    public const int HIGH_RARE_RANK = 40;

    /// <summary>
    /// Each serialized field must be assigned on the prefab, because the methods below dereference
    /// them without null checks.
    /// </summary>
    [SerializeField]
    private UIGrid _materialGrid;
    [SerializeField]
    private UIGrid _charaListGrid;
    [SerializeField]
    private UIWidget _widget;
    [SerializeField]
    private UIScrollView _scrollRoot;
    [SerializeField]
    private GameObject _loadLabel;
    [SerializeField]
    private GameObject _loadScreenObj;
    [SerializeField]
    private UIButton _btArousal;
    [SerializeField]
    private UILabel _ownedNum;
    [SerializeField]
    private UILabel _labelArousal;
    [SerializeField]
    private Color _labelColor_On;
    [SerializeField]
    private Color _labelColor_Off;
    [SerializeField]
    private Transform _selectCharaItemPos;
    [SerializeField]
    private UIObjCommon_SortMenu _sortMenu;
    /// <summary>
    /// Copy of the selected character drawn at _selectCharaItemPos; SelectRemove destroys it and
    /// ArousalSelectItemSet creates a new one.
    /// </summary>
    private UIObj_CharacterThumbnail _selectDrawItemObj;
    private API_item_getList.result _itemAPIResult;
    /// <summary>
    /// Held materials (item category "4"); MaterialListObjCreate looks up owned counts here by
    /// ITEM_CODE, so it must be loaded before any material list is drawn.
    /// </summary>
    private List<API_item_getList.itemInfo> _haveMaterialAPIResult;
    private API_evolution_getArousalInfo.result _evolutionGetArousalInfoAPIResult;
    private API_evolution_arousal.result _evolutionArousalAPIResult;
    /// <summary>
    /// List thumbnail currently chosen as the arousal base, or null when nothing is selected.
    /// </summary>
    private UIObj_CharacterThumbnail _charaSelectItem;
    /// <summary>
    /// Starts at CHARA_LIST, the enum's first value, so the first LoadData call from
    /// isPopPageOnStartPage fetches the character list.
    /// </summary>
    private UIPageArousal.LOAD_DIV _loadDiv;
    [SerializeField]
    private List<UILabel> _haveMaterialLabelList = new List<UILabel>();
    private List<UIObj_CharacterThumbnail> _cellObjects = new List<UIObj_CharacterThumbnail>();
    private List<UIObj_MaterialThumbnail> _materialObjList = new List<UIObj_MaterialThumbnail>();
    /// <summary>
    /// Reused across selections; MaterialListObjCreate replaces its held-count list and the
    /// btArousal handler fills in the character and materials before pushing it onto the stack.
    /// </summary>
    private UIPageArousal.ScreenMoveParam _screenMoveParam = new UIPageArousal.ScreenMoveParam();
    /// <summary>
    /// CHARA_ID of the character whose materials were last requested; APISuccessCallback compares
    /// against it to drop a response for a character that is no longer selected.
    /// </summary>
    private int _itemID;
    private bool _sortSetFlag;
    private bool _selectObjdrawFlag;
    /// <summary>
    /// True at start so the first isPopPageOnStartPage call starts loading; the CHARA_LIST callback
    /// sets it again to queue the held-item request.
    /// </summary>
    private bool _apiLoadFlag = true;
    /// <summary>
    /// Set when a list request goes through the base API call; UIUpdate clears it once it has
    /// hidden the connect dialog's board and loading parts.
    /// </summary>
    private bool _dialogHideFlag;
    /// <summary>
    /// Set when held items arrive; isPopPageOnStartPage consumes it to open the manual page on
    /// first display.
    /// </summary>
    private bool _manualFlag;

    protected override void UIInit()
    {
        // Keeps the page hidden behind _loadScreenObj with the footer and the arousal button
        // disabled until the load chain finishes; the HAVE_MATERIAL_LIST callback or Error
        // re-enables the footer.
        this.SetMatLoadObjActive(false);
        if (null != UIOverPageFooterGNavi.Instance)
        {
            UIOverPageFooterGNavi.Instance.SetButtonEnable(false);
        }
        else
        {
            AppDebug.LogError("UIOverPageFooterGNavi=NULL");
        }
        this._loadScreenObj.SetActive(true);
        this._widget.gameObject.SetActive(false);
        this.ButtonSetActive(false);
        base.StartCoroutine(this.LoadEndWait());
    }

    /// <summary>
    /// Both prefabs must be loaded before SetInitComplete, because SetCharaListObj,
    /// MaterialListObjCreate and ArousalSelectItemSet instantiate them with SACB_GetLoadedPrefab
    /// and no load check.
    /// </summary>
    private IEnumerator LoadEndWait()
    {
        UIPageOther_Manual.Status.GetLoadRequest("10004");
        this.SACB_GetObjectRequest(LIST_OBJ_RES_ID, typeof(GameObject));
        this.SACB_GetObjectRequest(MATERIAL_OBJ_RES_ID, typeof(GameObject));
        while (!this.SACB_IsPrefabLoadEnd())
        {
            yield return 0;
        }
        while (!UIPageOther_Manual.Status.IsLoadEnd("10004"))
        {
            yield return 0;
        }
        AppDebug.Log("通信完了");
        this.SetInitComplete();
        yield return 0;
    }

    /// <summary>
    /// Drives the load chain one step per call: each pending _apiLoadFlag issues one LoadData for
    /// the current _loadDiv, and a pending _manualFlag opens the manual once. Always returns false.
    /// </summary>
    protected override bool isPopPageOnStartPage()
    {
        if (this._apiLoadFlag)
        {
            this._apiLoadFlag = false;
            // Uses the stored _loadDiv, which the CHARA_LIST callback has advanced to
            // HAVE_MATERIAL_LIST on the second pass.
            this.LoadData(this._loadDiv);
        }
        if (this._manualFlag)
        {
            this._manualFlag = false;
            // The manual page opens only if the status says it is due for display; either way
            // _manualFlag is already cleared, so the check runs once per load.
            if (UIPageOther_Manual.Status.IsDisplayFirstManual("10004"))
            {
                SAStackManager.set("UIPageOther_Manual::ManualCode", "10004");
                base.OwnerScreenManager.PageOpen("RES_ID_UIPageOther_Manual", true);
            }
        }
        return false;
    }

    /// <summary>
    /// Records loadDiv first so the callbacks and Error know which request is answering. The two
    /// item-list cases go through the base API call and arm _dialogHideFlag; the material case
    /// calls DRWwwManager directly with APICallbackFunc and shows the small loading label.
    /// </summary>
    public void LoadData(UIPageArousal.LOAD_DIV loadDiv = UIPageArousal.LOAD_DIV.CHARA_LIST)
    {
        this._loadDiv = loadDiv;
        Dictionary<string, string> exist = new Dictionary<string, string>();
        switch (loadDiv)
        {
            case UIPageArousal.LOAD_DIV.CHARA_LIST:
                exist.Add("item_category_div", "1");
                base.AppPageBaseCallWebAPI(DRWwwManager.API.ITEM_GETLIST, exist);
                this._dialogHideFlag = true;
                return;
            case UIPageArousal.LOAD_DIV.NEED_MATERIAL_LIST:
                this.SetMatLoadObjActive(true);
                // Needs _charaSelectItem set; ArousalSelectItemSet assigns it just before taking
                // this path.
                exist.Add("arousal_chara_id", this._charaSelectItem.GetCharaInfo().CHARA_ID.ToString());
                DRWwwManager.Instance.callWebAPI2(DRWwwManager.API.EVOLUTION_GETAROUSALINFO, new DRWwwBase.WWWCallback(this.APICallbackFunc), exist);
                return;
            case UIPageArousal.LOAD_DIV.HAVE_MATERIAL_LIST:
                exist.Add("item_category_div", "4");
                base.AppPageBaseCallWebAPI(DRWwwManager.API.ITEM_GETLIST, exist);
                this._dialogHideFlag = true;
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Used as the OK-dialog callback for list failures. A failed list load leaves the page for the
    /// my-page screen, while a failed NEED_MATERIAL_LIST load only hides the loading label and
    /// keeps the page open.
    /// </summary>
    protected override void Error()
    {
        this.SetMatLoadObjActive(false);
        if (null != UIOverPageFooterGNavi.Instance)
        {
            UIOverPageFooterGNavi.Instance.SetButtonEnable(true);
        }
        else
        {
            AppDebug.LogError("UIOverPageFooterGNavi=NULL");
        }
        switch (this._loadDiv)
        {
            case UIPageArousal.LOAD_DIV.CHARA_LIST:
            case UIPageArousal.LOAD_DIV.HAVE_MATERIAL_LIST:
                SAUISystemManager.setScreenChange("RES_ID_UIScreenMypage");
                break;
        }
    }

    /// <summary>
    /// Handles the NEED_MATERIAL_LIST response. Any other _loadDiv leaves verification at
    /// "NotCheckError", which falls into the dialog branch. An error code opens a dialog whose OK
    /// calls IsError and returns to the my page.
    /// </summary>
    protected override void APISuccessCallback(DRWwwBase.Header header)
    {
        // A destroyed _loadLabel compares equal to null in Unity, which the code treats as the
        // page having been left during the load, so nothing is touched.
        if (this._loadLabel == null)
        {
            AppDebug.Log("ロード中に遷移 : _loadLabel == null");
            return;
        }
        string verification = "NotCheckError";
        UIPageArousal.LOAD_DIV loadDiv = this._loadDiv;
        if (loadDiv == UIPageArousal.LOAD_DIV.NEED_MATERIAL_LIST)
        {
            verification = this.CheckErrorGetArousalInfo(header);
            if (verification.Equals("NotError"))
            {
                // If the player picked another character while the request was pending, _itemID no
                // longer matches and the result is not drawn. For example, request for 12, then
                // select 15: _itemID is 15, so the response for 12 is dropped.
                if (this._charaSelectItem != null && this._charaSelectItem.GetCharaInfo().CHARA_ID == this._itemID)
                {
                    // Caches the materials on the thumbnail so reselecting this character skips
                    // the request in ArousalSelectItemSet.
                    this._charaSelectItem.SetMaterial(this._evolutionGetArousalInfoAPIResult);
                    this.MaterialListObjCreate(this._evolutionGetArousalInfoAPIResult);
                }
                else
                {
                    AppDebug.Log("ロード中に遷移");
                }
            }
        }
        switch (verification)
        {
            case "NotError":
                break;
            default:
                AppDebug.LogError(string.Format("通信エラー : データを取得できませんでした。\nエラーコード({0})", verification));
                UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "通信エラー", "データを取得できませんでした。\nエラーコード(" + verification + ")", true, new Action(IsError), string.Empty);
                break;
        }
    }

    /// <summary>
    /// Handles responses from the base API call. CHARA_LIST builds the list and queues the
    /// held-item step; HAVE_MATERIAL_LIST ends the loading screen and stores held items. Either
    /// failure opens a congestion dialog whose OK runs Error.
    /// </summary>
    protected override void AppPageBaseAPICallback(APICallHandler handle, DRWwwBase.Header header)
    {
        bool isError = false;
        switch (this._loadDiv)
        {
            case UIPageArousal.LOAD_DIV.CHARA_LIST:
                if (header.getResult<API_item_getList.result>() == null)
                {
                    AppDebug.LogError("API_item_getList=NULL");
                    isError = true;
                }
                else
                {
                    this._itemAPIResult = header.getResult<API_item_getList.result>();
                    this.SetCharaListObj(this._itemAPIResult);
                    // Advancing _loadDiv and raising _apiLoadFlag makes the next
                    // isPopPageOnStartPage call request the held materials.
                    this._loadDiv = UIPageArousal.LOAD_DIV.HAVE_MATERIAL_LIST;
                    this._apiLoadFlag = true;
                }
                break;
            case UIPageArousal.LOAD_DIV.HAVE_MATERIAL_LIST:
                if (null != UIOverPageFooterGNavi.Instance)
                {
                    UIOverPageFooterGNavi.Instance.SetButtonEnable(true);
                }
                else
                {
                    AppDebug.LogError("UIOverPageFooterGNavi=NULL");
                }
                // The loading screen is hidden before the result is checked, so it also clears
                // when this request fails.
                this._loadScreenObj.SetActive(false);
                if (header.getResult<API_item_getList.result>() == null)
                {
                    isError = true;
                }
                else
                {
                    if (header.getResult<API_item_getList.result>().itemList == null)
                    {
                        isError = true;
                    }
                    else
                    {
                        this._haveMaterialAPIResult = header.getResult<API_item_getList.result>().itemList;
                        this._manualFlag = true;
                    }
                }
                break;
        }
        if (isError)
        {
            UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "通信エラー", "ただいま回線が大変混雑しています。\nご迷惑をおかけして申し訳ありませんが\n今しばらくお時間を置いてから\n再度アクセスして下さい", false, new Action(Error), string.Empty);
        }
    }

    /// <summary>
    /// Rebuilds the material row. Previous thumbnails and held-count labels are cleared first; with
    /// null data that is all it does, apart from repositioning the grid and hiding the loading
    /// label, and the button state stays as it was. With data, each material gets a thumbnail, a
    /// held-count label and an entry in selectMaterialHaveList, in the same order.
    /// </summary>
    public void MaterialListObjCreate(API_evolution_getArousalInfo.result materialListData = null)
    {
        foreach (UIObj_MaterialThumbnail current in this._materialObjList)
        {
            // Detaching before Destroy keeps the old objects out of the grid's Reposition call,
            // since Unity destroys them only at the end of the frame.
            current.gameObject.transform.parent = null;
            UnityEngine.Object.Destroy(current.gameObject);
        }
        this._materialObjList = new List<UIObj_MaterialThumbnail>();
        foreach (UILabel label in this._haveMaterialLabelList)
        {
            label.text = string.Empty;
        }
        if (materialListData != null)
        {
            bool confirmationFlag = true;
            int materialNum = 0;
            this._screenMoveParam.selectMaterialHaveList = new List<int>();
            
            foreach (API_evolution_getArousalInfo.material material in materialListData.materialInfo)
            {
                materialNum++;
                // Collider is sized to one grid cell so the whole cell receives taps; the
                // thumbnail is then scaled to 0.84 to fit the row.
                GameObject obj = SACustomBehaviour.CreateWork(base.SACB_GetLoadedPrefab<GameObject>(MATERIAL_OBJ_RES_ID), this._materialGrid.transform);
                obj.name = "MaterialObj";
                obj.GetComponent<BoxCollider>().size = new Vector3(this._materialGrid.cellWidth, this._materialGrid.cellHeight, 0f);
                obj.transform.localScale = new Vector3(0.84f, 0.84f, 1f);
                UIObj_MaterialThumbnail component = obj.GetComponent<UIObj_MaterialThumbnail>();
                if (component)
                {
                    component.SetData(material);
                    this._materialObjList.Add(component);
                }
                else
                {
                    AppDebug.LogError("エラー : co == null");
                    UnityEngine.Object.Destroy(obj);
                    // Rolling back the counter keeps materialNum equal to the number of drawn
                    // thumbnails, which is also the label index used below.
                    materialNum--;
                    continue;
                }
                int haveCount = 0;
                string haveCountText = "-";
                
                // Takes the first held entry with the same ITEM_CODE; a material the player has
                // none of keeps haveCount at 0.
                foreach (API_item_getList.itemInfo haveItem in this._haveMaterialAPIResult)
                {
                    if (material.ITEM_CODE == haveItem.ITEM_CODE)
                    {
                        haveCount = haveItem.COUNT;
                        break;
                    }
                }
                // Any material short of its AMOUNT darkens its thumbnail and keeps the button
                // disabled. For example, AMOUNT 3 with 2 held darkens it and shows "2"; AMOUNT 3
                // with 5 held leaves it lit.
                if (haveCount < material.AMOUNT)
                {
                    confirmationFlag = false;
                    component.SetDarkCover(true);
                }
                // Zero held shows "-" instead of "0".
                if (haveCount > 0)
                {
                    haveCountText = haveCount.ToString();
                }
                this._haveMaterialLabelList[materialNum - 1].text = string.Format("所持数\n{0}", haveCountText);
                this._screenMoveParam.selectMaterialHaveList.Add(haveCount);
            }
            // An empty material list also leaves the button disabled.
            if (materialNum <= 0)
            {
                confirmationFlag = false;
            }
            this.ButtonSetActive(confirmationFlag);
        }
        this._materialGrid.Reposition();
        this.SetMatLoadObjActive(false);
    }

    /// <summary>
    /// Validates a character-list response field by field and returns the first failing code, or
    /// "NotError". The result is stored in _itemAPIResult as soon as it is non-null, so it stays
    /// set even when a later check fails.
    /// </summary>
    public string CheckErrorItemGetList(DRWwwBase.Header header)
    {
        if (header.getResult<API_item_getList.result>() != null)
        {
            this._itemAPIResult = header.getResult<API_item_getList.result>();
        }
        else
        {
            return "43_101";
        }
        if (this._itemAPIResult.charaList == null)
        {
            return "43_102";
        }
        if (this._itemAPIResult.totalCount < 0)
        {
            return "43_103";
        }
        
        foreach (API_item_getList.charaInfo current in this._itemAPIResult.charaList)
        {
            if (current.CHARA_ID < 0)
            {
                return "43_201";
            }
            if (current.ITEM_CODE < 0)
            {
                return "43_202";
            }
            // USE_FLG must be exactly 0 or 1; any other value fails.
            if (current.USE_FLG != 0 && current.USE_FLG != 1)
            {
                return "43_203";
            }
            if (current.LEVEL < 0)
            {
                return "43_204";
            }
            if (current.TOTAL_EXP < 0)
            {
                return "43_205";
            }
            if (current.NEXT_LEVEL_EXP < 0)
            {
                return "43_206";
            }
            if (current.INTERVAL_GET_EXP < 0)
            {
                return "43_207";
            }
            if (current.MAX_LEVEL < 0)
            {
                return "43_208";
            }
            if (current.TOTAL_ATTACK < 0)
            {
                return "43_209";
            }
            if (current.TOTAL_DEFENSE < 0)
            {
                return "43_210";
            }
            if (current.TOTAL_SPEED < 0)
            {
                return "43_211";
            }
            if (current.GET_DATE == null)
            {
                return "43_212";
            }
            if (current.LIMIT_BREAK_COUNT < 0)
            {
                return "43_213";
            }
            if (current.SELL_VM < 0)
            {
                return "43_214";
            }
            if (current.FOLDER_CODE < 0)
            {
                return "43_215";
            }
            if (current.ATTACK_PLUS < 0)
            {
                return "43_216";
            }
            if (current.DEFENSE_PLUS < 0)
            {
                return "43_217";
            }
            if (current.SPEED_PLUS < 0)
            {
                return "43_218";
            }
            if (current.SKILL_INFO == null)
            {
                return "43_220";
            }
            if (current.EQUIP_INFO == null)
            {
                return "43_221";
            }
        }
        return "NotError";
    }

    /// <summary>
    /// Validates the arousal result's character info and then its beforeInfo, returning the first
    /// failing code or "NotError". Codes 43_30x cover the top level, 43_4xx the character fields
    /// and 43_5xx the before-state fields.
    /// </summary>
    public string CheckErrorEvolutionArousal(DRWwwBase.Header header)
    {
        if (header.getResult<API_evolution_execute.result>() != null)
        {
            this._evolutionArousalAPIResult = header.getResult<API_evolution_arousal.result>();
        }
        else
        {
            return "43_301";
        }
        if (this._evolutionArousalAPIResult.charaInfo == null)
        {
            return "43_302";
        }
        API_evolution_arousal.charaEquipInfo charaInfo = this._evolutionArousalAPIResult.charaInfo;
        if (charaInfo.ITEM_CODE < 0)
        {
            return "43_401";
        }
        if (charaInfo.ITEM_NAME == null)
        {
            return "43_402";
        }
        if (charaInfo.FILE_PATH == null)
        {
            return "43_403";
        }
        if (charaInfo.RARE_RANK < 0)
        {
            return "43_404";
        }
        if (charaInfo.ATK < 0)
        {
            return "43_405";
        }
        if (charaInfo.SPD < 0)
        {
            return "43_406";
        }
        if (charaInfo.DEF < 0)
        {
            return "43_407";
        }
        if (charaInfo.ATTRIBUTE_CODE < 0)
        {
            return "43_408";
        }
        if (charaInfo.EXP < 0)
        {
            return "43_409";
        }
        if (charaInfo.NEXT_EXP < 0)
        {
            return "43_410";
        }
        if (charaInfo.LEVEL < 0)
        {
            return "43_411";
        }
        if (charaInfo.MAX_LEVEL < 0)
        {
            return "43_412";
        }
        if (charaInfo.beforeInfo == null)
        {
            return "43_413";
        }
        API_evolution_arousal.paramInfo beforeInfo = charaInfo.beforeInfo;
        if (beforeInfo.FILE_PATH == null)
        {
            return "43_501";
        }
        if (beforeInfo.ATK < 0)
        {
            return "43_502";
        }
        if (beforeInfo.DEF < 0)
        {
            return "43_503";
        }
        if (beforeInfo.SPD < 0)
        {
            return "43_504";
        }
        if (beforeInfo.EXP < 0)
        {
            return "43_505";
        }
        if (beforeInfo.NEXT_EXP < 0)
        {
            return "43_506";
        }
        if (beforeInfo.LEVEL < 0)
        {
            return "43_507";
        }
        return "NotError";
    }

    /// <summary>
    /// Validates the material-info response and returns the first failing code or "NotError". The
    /// result is stored before the checks, but APISuccessCallback applies it only when this returns
    /// "NotError". An empty materialInfo list passes.
    /// </summary>
    public string CheckErrorGetArousalInfo(DRWwwBase.Header header)
    {
        if (header.getResult<API_evolution_getArousalInfo.result>() != null)
        {
            this._evolutionGetArousalInfoAPIResult = header.getResult<API_evolution_getArousalInfo.result>();
        }
        else
        {
            return "43_601";
        }
        if (this._evolutionGetArousalInfoAPIResult.materialInfo == null)
        {
            return "43_602";
        }
        // is_arousal must be exactly 0 or 1.
        if (this._evolutionGetArousalInfoAPIResult.is_arousal != 0 && this._evolutionGetArousalInfoAPIResult.is_arousal != 1)
        {
            return "43_603";
        }
        int materialCount = 0;
        foreach (API_evolution_getArousalInfo.material current in this._evolutionGetArousalInfoAPIResult.materialInfo)
        {
            if (current.ITEM_CODE < 0)
            {
                return "43_701";
            }
            if (current.ITEM_NAME == null)
            {
                return "43_702";
            }
            if (current.FILE_PATH == null)
            {
                return "43_703";
            }
            if (current.RARE_RANK < 0)
            {
                return "43_704";
            }
            if (current.AMOUNT < 0)
            {
                return "43_705";
            }
            materialCount++;
        }
        return "NotError";
    }

    /// <summary>
    /// OK-dialog callback for material-info errors; leaves the page for the my-page screen.
    /// </summary>
    public void IsError()
    {
        SAUISystemManager.setScreenChange("RES_ID_UIScreenMypage");
    }

    /// <summary>
    /// Builds one thumbnail per character, registers them with the sort menu, sorts, and then lays
    /// out and culls the scroll view. Characters already marked as arousal or enhance material are
    /// darkened; SelectItemSet ignores taps on them.
    /// </summary>
    public void SetCharaListObj(API_item_getList.result itemAPIResult)
    {
        foreach (UIObj_CharacterThumbnail current in this._cellObjects)
        {
            current.gameObject.transform.parent = null;
            UnityEngine.Object.Destroy(current);
        }
        this._cellObjects = new List<UIObj_CharacterThumbnail>();
        int charaCount = 0;
        foreach (API_item_getList.charaInfo charaInfo in itemAPIResult.charaList)
        {
            charaCount++;
            GameObject obj = SACustomBehaviour.CreateWork(base.SACB_GetLoadedPrefab<GameObject>(LIST_OBJ_RES_ID), this._charaListGrid.transform);
            // The shared name routes taps on these cells to the CHARA_LIST_OBJ_NAME case of
            // UIButtonClicked.
            obj.name = CHARA_LIST_OBJ_NAME;
            obj.GetComponent<BoxCollider>().size = new Vector3(this._charaListGrid.cellWidth, this._charaListGrid.cellHeight, 0f);
            UIObj_CharacterThumbnail component = obj.GetComponent<UIObj_CharacterThumbnail>();
            if (component)
            {
                component.SetData(OwnerScreenManager, charaInfo);
                component.SetFormationScreenFlag(false);
                component.SetFormationDarkCover(true);
                component.SetFormationIconDraw(true);
                if (charaInfo.IS_AROUSAL == 1 || charaInfo.IS_ENHANCE_MATERIAL == 1)
                {
                    component.SetDerkFlag(true);
                }
                this._cellObjects.Add(component);
            }
            else
            {
                AppDebug.LogError("エラー : co == null");
                UnityEngine.Object.Destroy(obj);
                charaCount--;
            }
        }
        this._sortMenu.SetListItem(OwnerScreenManager, this._cellObjects, this._scrollRoot, this._charaListGrid, -1);
        this._sortSetFlag = true;
        // Restores the sort saved by UIShowContentTriggerd when the player returns to this page;
        // otherwise the list starts rarity-descending.
        if (SAStackManager.get<UIPageArousal.SortParam>() != null)
        {
            UIPageArousal.SortParam sortParam = SAStackManager.get<UIPageArousal.SortParam>();
            this._sortMenu.ListSort(sortParam.sortDiv);
        }
        else
        {
            this._sortMenu.ListSort(UIPageCommon_SortMenuDialog.SORT_DIV_LIST.RARE_DESC);
        }
        this._charaListGrid.Reposition();
        this._scrollRoot.ResetPosition();
        // Called after the cells exist so their buttons are included in the base button handling.
        base.updateButtonDelegate();
        this.SetScrollViewCell(this._cellObjects, true);
        // Counts only cells that were actually created, over the server's limit. For example, 37
        // cells with maxTotalCharaCount 200 shows "37/200".
        this._ownedNum.text = this._cellObjects.Count + "/" + this._itemAPIResult.maxTotalCharaCount.ToString();
    }

    /// <summary>
    /// Dispatches on the button's GameObject name, so renaming a prefab object changes which case
    /// it hits.
    /// </summary>
    protected override void UIButtonClicked(UIButton btn)
    {
        string name = btn.name;
        switch (name)
        {
            case "btOK":
                SAStackManager.set<List<GameObject>>(new List<GameObject>
                    {
                        this._selectDrawItemObj.gameObject
                    });
                base.OwnerScreenManager.PageOpen("RES_ID_UIPAGESALE_CONFIRMATION", true);
                return;

            case CHARA_LIST_OBJ_NAME:
                this.SelectItemSet(btn.gameObject);
                return;

            case "btBack":
                SAUISystemManager.setScreenChange("RES_ID_UIScreenMypage");
                return;

            case "btArousal":
                // The arousal button is enabled only after MaterialListObjCreate has drawn
                // materials for the current selection with all amounts covered, so a character and
                // its materials are both set here.
                this._screenMoveParam.selectCharaInfo = this._charaSelectItem.GetCharaInfo();
                this._screenMoveParam.selectCharaMaterial = this._charaSelectItem.GetMaterial().materialInfo;
                // The confirmation page reads this bundle from the stack by type.
                SAStackManager.set<UIPageArousal.ScreenMoveParam>(this._screenMoveParam);
                base.OwnerScreenManager.PageOpen("RES_ID_UIPAGEAROUSAL_CONFIRMATION", true);
                return;

            case "btArousalMaterial":
                base.OwnerScreenManager.PageOpen("RES_ID_UIPageOther_ArousalMaterial", true);
                return;

            case "btTips":
                SAStackManager.set("UIPageOther_Manual::ManualCode", "10004");
                base.OwnerScreenManager.PageOpen("RES_ID_UIPageOther_Manual", true);
                return;
        }
    }

    private void Confirmationg(bool callback)
    {
        if (callback)
        {
            this.LoadData(UIPageArousal.LOAD_DIV.AROUSAL);
        }
    }

    /// <summary>
    /// Characters already marked as arousal or enhance material cannot be selected; the tap is
    /// ignored.
    /// </summary>
    public void SelectItemSet(GameObject obj)
    {
        UIObj_CharacterThumbnail component = obj.GetComponent<UIObj_CharacterThumbnail>();
        API_item_getList.charaInfo charaInfo = component.GetCharaInfo();
        if (charaInfo.IS_AROUSAL == 1 || charaInfo.IS_ENHANCE_MATERIAL == 1)
        {
            return;
        }
        this.ArousalSelectItemSet(component);
    }

    /// <summary>
    /// Toggles the selection. A new pick deselects the previous one, marks this one, loads or
    /// reuses its materials and draws a copy in the preview slot. Tapping the selected one clears
    /// the selection, the materials and the button.
    /// </summary>
    public void ArousalSelectItemSet(UIObj_CharacterThumbnail item)
    {
        if (!item.GetSelectFlag())
        {
            this.SelectRemove(this._charaSelectItem);
            this._charaSelectItem = item;
            this._charaSelectItem.SetBaseIconDraw(true);
            item.SetSelectNum(99, true);
            // Recorded before the request so APISuccessCallback can tell whether the response
            // still belongs to the selection.
            this._itemID = item.GetCharaInfo().CHARA_ID;
            // Materials are requested only on the first pick of a character; afterwards the copy
            // cached by SetMaterial in APISuccessCallback is redrawn without a request.
            if (this._charaSelectItem.GetMaterial() == null)
            {
                this.LoadData(UIPageArousal.LOAD_DIV.NEED_MATERIAL_LIST);
            }
            else
            {
                this.MaterialListObjCreate(this._charaSelectItem.GetMaterial());
            }
            GameObject obj = SACustomBehaviour.CreateWork(base.SACB_GetLoadedPrefab<GameObject>(LIST_OBJ_RES_ID), this._selectCharaItemPos);
            obj.name = CHARA_LIST_OBJ_NAME;
            UIObj_CharacterThumbnail component = obj.GetComponent<UIObj_CharacterThumbnail>();
            if (component)
            {
                component.SetFormationDarkCover(true);
                this._selectDrawItemObj = component;
                component.SetData(OwnerScreenManager, item.GetCharaInfo());
                return;
            }
        }
        else
        {
            this.SelectRemove(this._charaSelectItem);
            this.MaterialListObjCreate(null);
            this.ButtonSetActive(false);
        }
    }

    /// <summary>
    /// Resets the selected thumbnail's base icon, number and select flag, and destroys the preview
    /// copy. Does nothing when given null.
    /// </summary>
    public void SelectRemove(UIObj_CharacterThumbnail charaSelectItem)
    {
        if (!(charaSelectItem == null))
        {
            this._charaSelectItem.SetBaseIconDraw(false);
            charaSelectItem.SetNumber(0);
            charaSelectItem.ReSetSelectFlag();
            charaSelectItem = null;
            if (!(this._selectDrawItemObj == null))
            {
                UnityEngine.Object.Destroy(this._selectDrawItemObj.gameObject);
            }
        }
    }

    /// <summary>
    /// Enabled shows a white label with _labelColor_On; disabled greys the label to half brightness
    /// with _labelColor_Off.
    /// </summary>
    public void ButtonSetActive(bool isActive)
    {
        if (isActive)
        {
            this._btArousal.isEnabled = true;
            this._labelArousal.color = new Color(1f, 1f, 1f);
            this._labelArousal.effectColor = this._labelColor_On;
            return;
        }
        this._labelArousal.color = new Color(0.5f, 0.5f, 0.5f);
        this._labelArousal.effectColor = this._labelColor_Off;
        this._btArousal.isEnabled = false;
    }

    /// <summary>
    /// Every frame it recomputes which list cells are inside the visible band. While
    /// _dialogHideFlag is set, it looks for the API connect dialog under this page's parent and
    /// hides its "board" and "NowLoading" children; until that dialog exists, the flag stays up and
    /// a warning is logged each frame.
    /// </summary>
    protected override void UIUpdate()
    {
        base.UIUpdate();
        this.SetScrollViewCell(this._cellObjects, false);
        if (this._dialogHideFlag)
        {
            GameObject nowDialogObj = base.gameObject.transform.parent.gameObject;
            if (nowDialogObj.transform.FindChild("UIPageCommon_APIConnectDialog") != null)
            {
                this._dialogHideFlag = false;
                GameObject dialogObj = nowDialogObj.transform.FindChild("UIPageCommon_APIConnectDialog").gameObject;
                dialogObj.transform.FindChild("board").gameObject.SetActive(false);
                dialogObj.transform.FindChild("NowLoading").gameObject.SetActive(false);
                return;
            }
            AppDebug.LogWarning("parentObj=NULL");
        }
    }

    /// <summary>
    /// Row count rounds up: 23 cells with maxPerLine 5 gives 23 / 5 = 4 and a remainder of 3, so 5
    /// rows, and with cellHeight 120 the height is 600. On the first call it sizes _widget to the
    /// grid and shows it; on every call it activates only cells inside the clip band.
    /// </summary>
    private void SetScrollViewCell(List<UIObj_CharacterThumbnail> cellObjList, bool stertFlag = false)
    {
        float height = this._charaListGrid.cellHeight * (float)(cellObjList.Count / this._charaListGrid.maxPerLine);
        float width = this._charaListGrid.cellWidth * (float)this._charaListGrid.maxPerLine;
        float screenHeight = this._scrollRoot.GetComponent<UIPanel>().GetViewSize().y;
        float offsetHeight = this._scrollRoot.GetComponent<UIPanel>().clipOffset.y;
        if (cellObjList.Count % this._charaListGrid.maxPerLine > 0)
        {
            height += this._charaListGrid.cellHeight;
        }
        if (stertFlag)
        {
            // Centers the widget on the grid's rows. With height 600, grid y 0 and cellHeight 120:
            // -300 + 0 + 60 gives -240.
            float posY = -height / 2f + this._charaListGrid.transform.localPosition.y + this._charaListGrid.cellHeight / 2f;
            this._widget.height = (int)height;
            this._widget.width = (int)width;
            this._widget.transform.localPosition = new Vector3(0f, posY, 0f);
            this._widget.gameObject.SetActive(true);
        }
        int i = 0;
        foreach (UIObj_CharacterThumbnail current in cellObjList)
        {
            GameObject obj = current.gameObject;
            // A cell stays active when its y lies between offset + 110 and offset - 110 -
            // screenHeight. For example, offset -200 and a view height of 800 keep cells with y
            // from -1110 to -90.
            if (obj.transform.localPosition.y <= offsetHeight + GRID_OVER_TOP_MAX && obj.transform.localPosition.y >= offsetHeight - GRID_OVER_UNDER_MAX - screenHeight)
            {
                obj.SetActive(true);
            }
            else
            {
                obj.SetActive(false);
            }
            i++;
        }
    }

    /// <summary>
    /// Saves the current sort so SetCharaListObj can restore it next time; skipped until the list
    /// and sort menu have been set up.
    /// </summary>
    protected override void UIShowContentTriggerd()
    {
        base.UIShowContentTriggerd();
        if (this._sortSetFlag)
        {
            SAStackManager.set<UIPageArousal.SortParam>(new UIPageArousal.SortParam
                {
                    sortDiv = this._sortMenu.GetNowSortDiv()
                });
        }
    }

    /// <summary>
    /// Shows or hides the small material loading label and rewinds its rotation tween, if there is
    /// one, so each showing starts from its first frame.
    /// </summary>
    public void SetMatLoadObjActive(bool flag)
    {
        this._loadLabel.SetActive(flag);
        if (this._loadLabel.GetComponent<TweenRotation>() != null)
        {
            this._loadLabel.GetComponent<TweenRotation>().ResetToBeginning();
        }
    }

    /// <summary>
    /// Chooses which request LoadData sends and which callback branch handles the response.
    /// </summary>
    public enum LOAD_DIV
    {
        CHARA_LIST,
        NEED_MATERIAL_LIST,
        HAVE_MATERIAL_LIST,
        AROUSAL,
        NULL
    }

    /// <summary>
    /// Passed to the arousal confirmation page through SAStackManager: the selected character, its
    /// required materials and the held count of each material, in matching order.
    /// </summary>
    public class ScreenMoveParam
    {
        public List<API_evolution_getArousalInfo.material> selectCharaMaterial = new List<API_evolution_getArousalInfo.material>();
        public API_evolution_arousal.result evolutionArousalResult = new API_evolution_arousal.result();
        public API_item_getList.charaInfo selectCharaInfo = new API_item_getList.charaInfo();
        public List<int> selectMaterialHaveList = new List<int>();
    }

    /// <summary>
    /// Stored in SAStackManager to carry the list's sort choice across page visits; defaults to
    /// rarity-descending.
    /// </summary>
    public class SortParam
    {
        public UIPageCommon_SortMenuDialog.SORT_DIV_LIST sortDiv = UIPageCommon_SortMenuDialog.SORT_DIV_LIST.RARE_DESC;
    }
}
