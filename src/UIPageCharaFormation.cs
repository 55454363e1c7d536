/*
 * Drives the team-formation page: it waits for its prefabs and a manual entry to load, picks which
 * of four decks to show, fetches that deck's formation from the server and hands it to a deck-info
 * widget for display. Each web request sets _connectState first, and AppPageBaseAPICallback uses
 * that state to tell which response arrived before resetting it. Shared stack keys carry state
 * across pages, such as the current deck, a data-refresh flag and tutorial flags. During the
 * tutorial, isPopPageOnStartPage moves through a small state machine that shows stacked sample
 * data, opens a talk page and then presses a change button itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPageCharaFormation : UIPageAppBase
{
    public enum STATE
    {
        GET_LIST,
        CHANGE_DECK_INFO,
        DEFAULT
    }

    private enum TUTORIAL_STATE
    {
        NOT_TUTORIAL,
        WAIT_FOR_DISPLAY_TALK,
        WAIT_FOR_MOVE_FORMATION_DETAIL,
        DO_NOT_ENTER
    }

    public const int DECK_CHARA_MAX = 4;

    public const int TOTAL_DECK_NUM = 4;

    private const string CHARA_SUMMARY_CELL_NAME = "UIObjCharaFormation_CharaSummaryCell_Icons";

    /// <summary>
    /// Starts as NOT_TUTORIAL, the enum's first member; LoadEndWait switches it on, and
    /// DisplayForTutorial advances it one step per call.
    /// </summary>
    private UIPageCharaFormation.TUTORIAL_STATE tutorialState;

    [SerializeField]
    private UISprite _sprTeam;

    [SerializeField]
    private GameObject _objDeckInfoRoot;

    private UIObjCommon_DeckInfo _deckInfo;

    [SerializeField]
    private GameObject _prefDeckInfo;

    [SerializeField]
    private UILabel _labelTotal;

    [SerializeField]
    private GameObject _objPagerRoot;

    private UIObjCommon_Pager _Pager;

    /// <summary>
    /// Folder code picked by the last bt_Leader press, kept so the CHANGE_DECK_INFO response can
    /// apply it.
    /// </summary>
    private int _targetLeaderFolderCode = 1;

    /// <summary>
    /// Names the request in flight so the shared API callback knows how to read the response; it is
    /// reset to DEFAULT after every callback.
    /// </summary>
    private UIPageCharaFormation.STATE _connectState = UIPageCharaFormation.STATE.DEFAULT;

    protected override void UIInit()
    {
        AppDebug.Log("UIPageCharaFormation : UIInit()");
        base.SACB_GetObjectRequest("RES_ID_UIOBJCHARAFORMATION_LEADERINFO", typeof(GameObject));
        base.SACB_GetObjectRequest("RES_ID_UIOBJCOMMON_PAGER", typeof(GameObject));
        // Clearing the formation flag to null makes isPopPageOnStartPage request the formation
        // list on first start.
        WeldaNex.SAStackManager.set("STACK_ALL_CHARAFORMATION", null);
        WeldaNex.SAStackManager.set("STACK_REQUEST_UPDATE_DATA_CHARAINFO", null);
        WeldaNex.SAStackManager.set("STACK_REQUEST_UPDATE_DATA_FORMATION", null);
        base.StartCoroutine(this.LoadEndWait());
        AppDebug.Log("UIPageCharaFormation : UIInit()_");
    }

    /// <summary>
    /// Coroutine that runs the rest of setup once loading is done, and only then marks the page
    /// initialised.
    /// </summary>
    private IEnumerator LoadEndWait()
    {
        UIPageOther_Manual.Status.GetLoadRequest("10001");
        while (!SACB_IsPrefabLoadEnd())
        {
            // Yields one frame per loop until the prefabs and the manual entry report loaded.
            yield return 0;
        }
        while (!UIPageOther_Manual.Status.IsLoadEnd("10001"))
        {
            yield return 0;
        }
        if (this._deckInfo == null)
        {
            this._deckInfo = WeldaNex.SACustomBehaviour.CreateWork(this._prefDeckInfo, this._objDeckInfoRoot.transform).GetComponent<UIObjCommon_DeckInfo>();
        }
        // A deck stored by the bt_Change handler takes priority over the account's active deck, so
        // coming back from the change page shows the same deck; the key is then cleared so it
        // applies once.
        int lastDeck = AccountManager.activeDeck;
        object currentDeck = WeldaNex.SAStackManager.get("STACK_CURRENT_DECK");
        if (currentDeck != null)
        {
            lastDeck = (int)currentDeck;
        }
        this._deckInfo.setCurrentDeck(lastDeck);
        WeldaNex.SAStackManager.set("STACK_CURRENT_DECK", null);
        // Deck numbers 1 to 4 map to sprite suffixes 06 to 09; deck 2 gives 6 + 1 = 7, formatted
        // as "07".
        this._sprTeam.spriteName = "Common_UI_ico_deck_" + (6 + (this._deckInfo.currentDeck - 1)).ToString("D2");
        this._sprTeam.gameObject.SetActive(true);
        // The tutorial flag is read only when present, and it disables the footer buttons while
        // the tutorial runs.
        if (WeldaNex.SAStackManager.get("UIPageTutorialTop::isFormationTutorial") != null && (bool)WeldaNex.SAStackManager.get("UIPageTutorialTop::isFormationTutorial"))
        {
            AppDebug.Log("チュートリアル向けの表示Start");
            GameObject.Find("UIOverPageFooterGNavi").GetComponent<UIOverPageFooterGNavi>().SetButtonEnable(false);
            this.tutorialState = UIPageCharaFormation.TUTORIAL_STATE.WAIT_FOR_DISPLAY_TALK;
        }
        base.SetInitComplete();
        yield return 0;
        yield break;
    }

    /// <summary>
    /// Decodes a server response according to _connectState, which the caller set before sending
    /// the request.
    /// </summary>
    protected override void AppPageBaseAPICallback(APICallHandler handle, DRWwwBase.Header header)
    {
        AppDebug.Log("AppPageBaseAPICallback() : " + handle.APICode);
        AppDebug.Log("_connectState = " + this._connectState);
        switch (this._connectState)
        {
            case UIPageCharaFormation.STATE.GET_LIST:
            {
                API_formation_getList.result listResult = header.getResult<API_formation_getList.result>();
                this._deckInfo.setListResult(listResult, 0);
                // Marks the cached formation as current, so later deck switches can reuse data
                // already held instead of requesting it again.
                WeldaNex.SAStackManager.set("STACK_REQUEST_UPDATE_DATA_FORMATION", false);
                this.DisplayPage();
                break;
            }
            case UIPageCharaFormation.STATE.CHANGE_DECK_INFO:
            {
                API_formation_changeDeckInfo.result result = header.getResult<API_formation_changeDeckInfo.result>();
                AppDebug.Log("result = " + result);
                // The success flag is only written to the log; the leader switch below runs
                // whatever its value.
                bool flag = result != null && 0 != result.IS_SUCCESS;
                AppDebug.Log("isSuccess = " + flag);
                this.switchLeader(this._targetLeaderFolderCode);
                break;
            }
        }
        this._connectState = UIPageCharaFormation.STATE.DEFAULT;
    }

    /// <summary>
    /// Shows the current deck from cached results when no refresh is requested and that deck's
    /// entry exists; otherwise it requests the list from the server and displays it in the
    /// callback.
    /// </summary>
    private void LoadFormationInfo()
    {
        API_formation_getList.result[] array = null;
        if (this._deckInfo != null)
        {
            array = this._deckInfo.getListResultAll();
        }
        // A refresh is needed when the stack flag is missing or true; only an explicit false
        // allows the cache to be used.
        bool flag = WeldaNex.SAStackManager.get("STACK_REQUEST_UPDATE_DATA_FORMATION") == null || (bool)WeldaNex.SAStackManager.get("STACK_REQUEST_UPDATE_DATA_FORMATION");
        // currentDeck is 1-based, so deck 3 reads cache entry 2.
        if (!flag && array != null && array[this._deckInfo.currentDeck - 1] != null)
        {
            AppDebug.Log("LoadFormationInfo()~");
            this.DisplayPage();
            return;
        }
        AppDebug.Log("LoadFormationInfo()-");
        // Set before the call so the callback parses the response as a formation list.
        this._connectState = UIPageCharaFormation.STATE.GET_LIST;
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary["deck_code"] = this._deckInfo.currentDeck.ToString();
        AppDebug.Log("param[\"deck_code\"] = " + dictionary["deck_code"]);
        base.AppPageBaseCallWebAPI(DRWwwManager.API.FORMATION_GETLIST, dictionary);
        AppDebug.Log("LoadFormationInfo()_");
    }

    /// <summary>
    /// Refreshes the widget, the total-power label, the deck icon and the pager to match the
    /// current deck.
    /// </summary>
    private void DisplayPage()
    {
        AppDebug.Log("DisplayPage() ------------------------------------------");
        this._deckInfo.updateDisplay(true, 0);
        this._labelTotal.text = this.getStrTotalValue(this._deckInfo.getListResult(0).TOTAL_PARAM);
        // The total label is hidden while any tutorial state is active.
        this._labelTotal.gameObject.SetActive(this.tutorialState == UIPageCharaFormation.TUTORIAL_STATE.NOT_TUTORIAL);
        this._sprTeam.spriteName = "Common_UI_ico_deck_" + (6 + (this._deckInfo.currentDeck - 1)).ToString("D2");
        // The pager is created on first display from the preloaded prefab with four pages; later
        // calls only move its page.
        if (this._Pager == null)
        {
            GameObject gameObject = WeldaNex.SACustomBehaviour.CreateWork(base.SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJCOMMON_PAGER"), this._objPagerRoot.transform);
            this._Pager = gameObject.GetComponent<UIObjCommon_Pager>();
            this._Pager.init(this._deckInfo.currentDeck - 1, 4);
        }
        else
        {
            this._Pager.setCurrentPage(this._deckInfo.currentDeck - 1);
        }
        // Rebinds button handlers, as the refreshed display may have created new buttons.
        base.updateButtonDelegate();
        AppDebug.Log("DisplayPage()_");
    }

    protected override void UIButtonClicked(UIButton btn)
    {
        AppDebug.Log("UIButtonClicked(" + btn.name + ")");
        string name = btn.name;
        switch (name)
        {
            case "bt_Back":
                WeldaNex.SAUISystemManager.setScreenChange("RES_ID_UISCREENMYPAGE");
                break;
            case "bt_Prev":
                this._deckInfo.switchPrevDeck();
                // Switching decks goes through LoadFormationInfo, so a deck with no cached entry
                // triggers a fetch.
                this.LoadFormationInfo();
                break;
            case "bt_Next":
                this._deckInfo.switchNextDeck();
                this.LoadFormationInfo();
                break;
            case "bt_Auto":
                break;
            // Sends the new leader for the current deck; the local display changes only once the
            // response arrives.
            case "bt_Leader":
            {
                this._connectState = UIPageCharaFormation.STATE.CHANGE_DECK_INFO;
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                dictionary["deck_code"] = this._deckInfo.currentDeck.ToString();
                AppDebug.Log("param[\"deck_code\"] = " + dictionary["deck_code"]);
                UIObjCharaFormation_bt_Leader component = btn.gameObject.GetComponent<UIObjCharaFormation_bt_Leader>();
                // The folder code comes from the summary the pressed leader button belongs to.
                this._targetLeaderFolderCode = component._parent.charaSummary.folderInfo.FOLDER_CODE;
                AppDebug.Log("_targetLeaderFolderCode = " + this._targetLeaderFolderCode);
                dictionary["folder_code"] = this._targetLeaderFolderCode.ToString();
                AppDebug.Log("param[\"folder_code\"] = " + dictionary["folder_code"]);
                base.AppPageBaseCallWebAPI(DRWwwManager.API.FORMATION_CHANGEDECKINFO, dictionary);
                break;
            }
            case "bt_Change":
                // Both values are left on the stack for the change page; LoadEndWait reads the
                // deck back when this page loads again.
                WeldaNex.SAStackManager.set("STACK_CURRENT_DECK", this._deckInfo.currentDeck);
                WeldaNex.SAStackManager.set("STACK_CURRENT_MAINCHARA_SUMMARY", btn.gameObject.GetComponent<UIObjCharaFormation_bt_Change>()._CharaSummery);
                base.OwnerScreenManager.SwapPage("RES_ID_UIPageCharaFormation_Change", string.Empty, null, 0);
                break;
            case "btTips":
                WeldaNex.SAStackManager.set("UIPageOther_Manual::ManualCode", "10001");
                base.OwnerScreenManager.PageOpen("RES_ID_UIPageOther_Manual", true);
                break;
        }
        AppDebug.Log("UIButtonClicked(" + btn.name + ")_");
    }

    /// <summary>
    /// Returning true skips the manual and the data load below while a tutorial step is being
    /// handled.
    /// </summary>
    protected override bool isPopPageOnStartPage()
    {
        AppDebug.Log("UIPageCharaFormation : isPopPageOnStartPage()");
        if (this.tutorialState != UIPageCharaFormation.TUTORIAL_STATE.NOT_TUTORIAL && this.DisplayForTutorial())
        {
            return true;
        }
        // On a first visit the manual opens over the page with the footer off; otherwise the
        // footer is turned back on.
        if (UIPageOther_Manual.Status.IsDisplayFirstManual("10001"))
        {
            GameObject.Find("UIOverPageFooterGNavi").GetComponent<UIOverPageFooterGNavi>().SetButtonEnable(false);
            WeldaNex.SAStackManager.set("UIPageOther_Manual::ManualCode", "10001");
            ((WeldaNex.SAUIOverFrameManager)this.OwnerScreenManager).PageOpenOverFrame("RES_ID_UIPageOther_Manual");
        }
        else
        {
            GameObject.Find("UIOverPageFooterGNavi").GetComponent<UIOverPageFooterGNavi>().SetButtonEnable(true);
        }
        // Loads only while the flag is still null, as set in UIInit; once a list response sets it
        // to false, this step no longer loads.
        if (WeldaNex.SAStackManager.get("STACK_REQUEST_UPDATE_DATA_FORMATION") == null)
        {
            this.LoadFormationInfo();
        }
        return false;
    }

    protected override void UIUpdate()
    {
        base.UIUpdate();
    }

    public override void UIDeleteTriggerd()
    {
        AppDebug.Log("UIDeleteTriggerd() <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
        base.UIDeleteTriggerd();
        AppDebug.Log("UIDeleteTriggerd()_");
    }

    /// <summary>
    /// Advances the tutorial by one step per call and returns true when a step was handled, false
    /// for an unexpected state.
    /// </summary>
    public bool DisplayForTutorial()
    {
        AppDebug.Log("チュートリアル向けの表示制御 state=" + this.tutorialState);
        API_formation_getList.result[] array = this._deckInfo.getListResultAll();
        switch (this.tutorialState)
        {
            case UIPageCharaFormation.TUTORIAL_STATE.WAIT_FOR_DISPLAY_TALK:
            {
                this.tutorialState = UIPageCharaFormation.TUTORIAL_STATE.WAIT_FOR_MOVE_FORMATION_DETAIL;
                // Replaces deck slot 0 with the tutorial formation taken from the stack, then
                // trims it in place.
                array[0] = (WeldaNex.SAStackManager.get("UIPageTutorsialTop::TutorialFormation") as API_formation_getList.result);
                API_formation_getList.result result = array[0];
                this._deckInfo.setListResult(result, 0);
                API_formation_getList.deckInfo deckInfo = result.deckInfoList.Find((API_formation_getList.deckInfo info) => info.DECK_CODE == 1);
                // Folders with display order 3 and 4 and characters with display order 2 and 3 in
                // deck 1 are removed, leaving a reduced formation for the tutorial.
                API_formation_getList.folderInfo obj = result.folderInfoList.Find((API_formation_getList.folderInfo info) => info.DISP_ORDER == 3);
                result.folderInfoList.Remove(obj);
                obj = result.folderInfoList.Find((API_formation_getList.folderInfo info) => info.DISP_ORDER == 4);
                result.folderInfoList.Remove(obj);
                API_formation_getList.charaInfo charaInfo = deckInfo.charaInfoList.Find((API_formation_getList.charaInfo info) => info.DISP_ORDER == 2);
                deckInfo.charaInfoList.Remove(charaInfo);
                charaInfo = deckInfo.charaInfoList.Find((API_formation_getList.charaInfo info) => info.DISP_ORDER == 3);
                // Only this second character removal is guarded against a missing entry.
                if (charaInfo != null)
                {
                    deckInfo.charaInfoList.Remove(charaInfo);
                }
                this.DisplayPage();
                WeldaNex.SAStackManager.set("UIPageCommon_Talk::isHideSkipButton", true);
                // Opens the formation tutorial talk with its skip button hidden.
                WeldaNex.SAStackManager.set("UIPageCommon_Talk::talkJsonResID", "talk_tutorial_600_formation_json");
                ((WeldaNex.SAUIOverFrameManager)this.OwnerScreenManager).PageOpenOverFrame("RES_ID_UIPageCommon_Talk");
                return true;
            }
            case UIPageCharaFormation.TUTORIAL_STATE.WAIT_FOR_MOVE_FORMATION_DETAIL:
            {
                // Presses the change button of the first character cell by path, sending the
                // tutorial on to the change page through the usual click handling.
                UIButton component = GameObject.Find("UIObjCharaFormation_CharaSummaryCell_Icons_1/PanelEdit/bt_Change").GetComponent<UIButton>();
                this.UIButtonClicked(component);
                return true;
            }
            default:
                AppDebug.LogError("想定外の状態です state=" + this.tutorialState);
                break;
        }
        return false;
    }

    protected override void UIInitEnd()
    {
        AppDebug.Log("UIPageCharaFormation : UIInitEnd()");
        base.UIInitEnd();
    }

    /// <summary>
    /// Passes the folder code to the deck widget for slot 0; it is called from the leader-change
    /// response handler.
    /// </summary>
    public void switchLeader(int folderCode)
    {
        AppDebug.Log("switchLeader(" + folderCode + ")");
        this._deckInfo.switchLeader(folderCode, 0);
        AppDebug.Log("switchLeader(" + folderCode + ")_");
    }

    /// <summary>
    /// Builds the total-power label text by adding the total after a fixed prefix.
    /// </summary>
    private string getStrTotalValue(int totalValue)
    {
        return "総合戦闘力 " + totalValue.ToString();
    }
}
