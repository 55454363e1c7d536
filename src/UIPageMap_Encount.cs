/*
 * Shows the detail page for one chosen quest area and sends the player on to team selection, an
 * opening talk, raid support or a yell. UIInit reads the EncountInfo and map area record that
 * earlier pages left on SAStackManager, starts loading the cell and tutorial balloon prefabs, and
 * requests the area info. The API callback then fills the labels, background, boss icons,
 * cooperating user cells and rank badge. Pressing start on an area with an opening moves _curState
 * into a small state machine in _moveToMainGame, and isPopPageOnStartPage runs it again each time
 * an overlaid talk page closes. Yell responses are stored by the callback and turned into a dialog
 * later by AppPageBaseAPIPopOnStartPage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;

public class UIPageMap_Encount : UIPageAppBase
{
    /// <summary>
    /// Sprite names for the rank badge, indexed directly by the area's QUEST_SCORE, so score 0
    /// shows the first entry ending in _05 and score 4 shows the last entry ending in _01.
    /// </summary>
    public string[] RANK_IMG_FILE_PATH_LIST = {
			"Common_UI_deco_rank_05",
			"Common_UI_deco_rank_04",
			"Common_UI_deco_rank_03",
			"Common_UI_deco_rank_02",
			"Common_UI_deco_rank_01",
		};

    /// <summary>
    /// Steps of the start-battle sequence held in _curState. IDLE means no sequence is pending; any
    /// other value makes isPopPageOnStartPage continue the sequence when this page is on top again.
    /// </summary>
    public enum STATE
    {
        IDLE,
        WAIT_FOR_OP_TALK,
        WAIT_FOR_TUTORIAL_TALK,
        WAIT_FOR_BATTLE_START,
    }

    [SerializeField]
    private UILabel _labelPlaceName;
    [SerializeField]
    private UITexture _backgroundImageTexture;
    [SerializeField]
    private UILabel _labelWaveCount;
    [SerializeField]
    private UILabel _labelApCount;
    [SerializeField]
    private Transform _balloonRoot;
    [SerializeField]
    private UIGrid _gridRoot;
    [SerializeField]
    private UIScrollView _scrollView;
    [SerializeField]
    private UISprite _titleSprite;
    [SerializeField]
    private UISprite _modeNameSprite;
    [SerializeField]
    private UISprite _modeRibbonSprite;
    [SerializeField]
    private UISprite _enemyIconFrame;
    [SerializeField]
    private UIGrid _enemyIconRoot;
    [SerializeField]
    private GameObject _iconObject;
    [SerializeField]
    private UILabel _descriptionLabel;
    [SerializeField]
    private GameObject _front;
    [SerializeField]
    private GameObject _objRankRoot;
    [SerializeField]
    private UISprite _sprRank;


    /// <summary>
    /// The selection handed between map pages through SAStackManager. Each constructor fills only
    /// the fields its source API result carries and leaves the others at 0. The UpdateEncountInfo
    /// overloads add the area-level fields once an area is picked. Every constructor sets
    /// _reidJoinflg to true, and this page clears it before a normal battle start.
    /// </summary>
    public class EncountInfo
    {
        public int _mapCode;
        public int _lastQuestID;
        public int _lastQuestState;
        public int _selectQuestID;
        public int _selectAreaCode;
        public int _mode;
        public bool _reidJoinflg;
        public int _opFlg;

        /// <summary>
        /// Built from user info, so only the quest fields are set; _mapCode, _selectAreaCode, _mode
        /// and _opFlg stay 0.
        /// </summary>
        public EncountInfo(API_user_getUserInfo.userInfo info)
        {
            _lastQuestID = info.MY_QUEST_ID;
            _lastQuestState = info.MY_QUEST_STATUS;
            _selectQuestID = info.TARGET_USER_QUEST_ID;
            _reidJoinflg = true;
        }

        /// <summary>
        /// _selectQuestID starts equal to the last quest ID until an area's QUEST_CODE replaces it.
        /// </summary>
        public EncountInfo(int mapCode, API_maingame_getMapInfo.result result)
        {
            _mapCode = mapCode;
            _lastQuestID = result.questId;
            _lastQuestState = result.questStatus;
            _selectQuestID = result.questId;
            _reidJoinflg = true;
        }

        /// <summary>
        /// _selectQuestID and _mapCode stay 0 here; the event-area UpdateEncountInfo overload
        /// supplies both.
        /// </summary>
        public EncountInfo(API_maingame_getEventAreaInfo.result result)
        {

            _lastQuestID = result.questId;
            _lastQuestState = result.questStatus;
            _reidJoinflg = true;
        }

        public EncountInfo(API_maingame_getRequest.reqInfo info)
        {
            _mode = info.QUEST_TYPE;
            _selectQuestID = info.QUEST_ID;
            _reidJoinflg = true;
        }

        /// <summary>
        /// Leaves _mapCode alone because the map-info constructor already set it. The event
        /// overload below sets the map code as well.
        /// </summary>
        public void UpdateEncountInfo(API_maingame_getMapInfo.areaInfo info)
        {
            _selectQuestID = info.QUEST_CODE;
            _selectAreaCode = info.QUEST_AREA_CODE;
            _mode = info.MODE;
            _opFlg = info.OP_FLG;
        }

        public void UpdateEncountInfo(API_maingame_getEventAreaInfo.areaInfo info)
        {
            _mapCode = info.QUEST_MAP_CODE;
            _selectQuestID = info.QUEST_CODE;
            _selectAreaCode = info.QUEST_AREA_CODE;
            _mode = info.MODE;
            _opFlg = info.OP_FLG;
        }

        public void UpdateEncountInfo(API_maingame_getRequest.reqInfo info)
        {
            _mode = info.QUEST_TYPE;
            _selectQuestID = info.QUEST_ID;
            _reidJoinflg = true;
        }
    }

    /// <summary>
    /// Read from SAStackManager in UIInit. Its area code and mode form the area info request, and
    /// its quest ID picks which tutorial balloon may show.
    /// </summary>
    private EncountInfo _encountInfo;
    private API_maingame_getAreaInfo.result _getAreaResult;
    /// <summary>
    /// Starts as an empty result, and each yell response replaces it.
    /// </summary>
    private API_maingame_sendYell.result _yellResult = new API_maingame_sendYell.result();
    private API_maingame_getMapInfo.areaDict _areaDict;
    /// <summary>
    /// The friend cell button that sent the last yell. It is disabled once that yell succeeds.
    /// </summary>
    private UIButton _onYellBtn;

    //===================================================
    // チュートリアル関係
    //===================================================
    GameObject _tutorialObject;
    //===================================================


    protected override void UIInit()
    {
        // _front is the overlay that appears only while an opening talk plays. The panel stays
        // fully transparent until backGroundCallBack sets alpha back to 1.
        _front.SetActive(false);
        _curState = STATE.IDLE;
        GetComponent<UIPanel>().alpha = 0.0f;

        // 必要なリソースを登録
        StartCoroutine(setup());

        // _areaDict can be null, because the event main page stores null before opening the area
        // pages. A null value skips the once-per-day check on the start button.
        _areaDict = SAStackManager.get<API_maingame_getMapInfo.areaDict>();
        _encountInfo = SAStackManager.get<EncountInfo>();

        // Both values come from the stored EncountInfo. If no area was picked before this page
        // opened, both are sent as 0.
        Dictionary<string, string> paramList = new Dictionary<string, string>(){
            { "area_code", _encountInfo._selectAreaCode.ToString() },
			{ "type_code", _encountInfo._mode.ToString() }
        };
        SetApiCall(paramList);
    }

    /// <summary>
    /// Queues every prefab this page instantiates later and waits one frame at a time until all
    /// have loaded. It then reports init complete, after which SACB_GetLoadedPrefab can return
    /// them.
    /// </summary>
    private IEnumerator setup()
    {
        SACB_GetObjectRequest("RES_ID_UIOBJECTMAP_FRIENDCELL", typeof(GameObject));
        SACB_GetObjectRequest("RES_ID_UIOBJECTMAP_RAIDFRIENDCELL", typeof(GameObject));

        SACB_GetObjectRequest("RES_ID_UITUTORIALBALLOONOBJECT_002_2", typeof(GameObject));
        SACB_GetObjectRequest("RES_ID_UITUTORIALBALLOONOBJECT_003", typeof(GameObject));
        SACB_GetObjectRequest("RES_ID_UITUTORIALBALLOONOBJECT_004", typeof(GameObject));

        while (!SACB_IsPrefabLoadEnd()) yield return 0;



        SetInitComplete();

        yield return 0;
    }



    /// <summary>
    /// Runs when this page becomes the top page again. After the base check it may show one
    /// tutorial balloon, then resumes the start-battle sequence if one is pending. It returns false
    /// when the base check does not end the start.
    /// </summary>
    protected override bool isPopPageOnStartPage()
    {
        if (base.isPopPageOnStartPage() == true)
        {
            return true;
        }

        // _tutorialObject must be null for each balloon check, so at most one balloon exists.
        // Balloon 2 does not clear its flag. Balloons 3 and 4 also need quest 3 or 5, and they
        // clear their flag so each shows only once.
        if (SAStackManager.get("TUTORIAL_BALLOON_2") != null && _tutorialObject == null)
        {
            // プリセット変更のバルーン
            _tutorialObject = CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UITUTORIALBALLOONOBJECT_002_2"), _balloonRoot);
        }

        if (SAStackManager.get("TUTORIAL_BALLOON_3") != null && _tutorialObject == null && _encountInfo._selectQuestID == 3)
        {
            // コンボのバルーン
            _tutorialObject = CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UITUTORIALBALLOONOBJECT_003"), _balloonRoot);
            SAStackManager.set("TUTORIAL_BALLOON_3", null);
        }

        if (SAStackManager.get("TUTORIAL_BALLOON_4") != null && _tutorialObject == null && _encountInfo._selectQuestID == 5)
        {
            // バトルお助けのバルーン
            _tutorialObject = CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UITUTORIALBALLOONOBJECT_004"), _balloonRoot);
            SAStackManager.set("TUTORIAL_BALLOON_4", null);
        }

        // OPなどの再生後に進んできた場合はすぐにメインゲームへ進む
        if (_curState != STATE.IDLE)
        {
            // _curState is already past IDLE here only if the start button began the talk sequence
            // before an overlaid talk page opened.
            _moveToMainGame();
        }

        return false;
    }


    /// <summary>
    /// Moves the sequence forward one step per call. Example: for area code 12 where both talk
    /// resources exist, WAIT_FOR_OP_TALK opens talk_quest_12_op_json and moves to
    /// WAIT_FOR_TUTORIAL_TALK. When that talk closes, the next call opens
    /// talk_quest_12_tutorial_json. The call after that swaps to team selection and resets to IDLE.
    /// </summary>
    void _moveToMainGame()
    {
        string opResourceID = ("talk_quest_" + _encountInfo._selectAreaCode.ToString() + "_op_json");
        string tutorialResourceID = ("talk_quest_" + _encountInfo._selectAreaCode.ToString() + "_tutorial_json");

        AppDebug.Log("OP__moveToMainGame  state=" + _curState);

        switch (_curState)
        {
            case STATE.WAIT_FOR_OP_TALK:
                // The check adds the RES_ID_ prefix, but the talk page receives the ID without it.
                bool hasOp = SAResourceManager.HasResourceID("RES_ID_" + opResourceID);
                if (hasOp == false)
                {
                    // オープニングのトークが無い場合は次のステップへ
                    AppDebug.Log("OP_トーク無し->バトル開始へ");
                    // Jumps to the battle start case within this same call, so no talk page opens
                    // and team selection follows at once.
                    goto case STATE.WAIT_FOR_BATTLE_START;
                }
                else
                {
                    AppDebug.Log("OP_トーク有り->トークへ");
                    // Adds this page's panel depth to the overlay's depth so the overlay draws
                    // above this page.
                    _front.GetComponent<UIPanel>().depth += GetComponent<UIPanel>().depth;
                    _front.SetActive(true);

                    // The talk page reads its script ID from this stack key before it opens.
                    SAStackManager.set("UIPageCommon_Talk::talkJsonResID", opResourceID);
                    OwnerScreenManager.PageOpenOverFrame("RES_ID_UIPageCommon_Talk");

                    // オープニングのトークを再生してチュートリアルトークに移行
                    bool hasTrio = SAResourceManager.HasResourceID("RES_ID_" + tutorialResourceID);

                    // With no tutorial talk, the next return from the talk page goes straight to
                    // battle start.
                    if (hasTrio == true)
                    {
                        _curState = STATE.WAIT_FOR_TUTORIAL_TALK;
                    }
                    else
                    {
                        _curState = STATE.WAIT_FOR_BATTLE_START;
                    }
                }
                break;

            case STATE.WAIT_FOR_TUTORIAL_TALK:
                // チュートリアルのトークを再生
                SAStackManager.set("UIPageCommon_Talk::talkJsonResID", tutorialResourceID);
                OwnerScreenManager.PageOpenOverFrame("RES_ID_UIPageCommon_Talk");

                _curState = STATE.WAIT_FOR_BATTLE_START;
                break;

            case STATE.WAIT_FOR_BATTLE_START:
                // バトル開始
                OwnerScreenManager.SwapPage( "RES_ID_UIPageMap_TeamSelect", string.Empty );
                // Resetting to IDLE stops isPopPageOnStartPage from moving the sequence on again.
                _curState = STATE.IDLE;
                break;

            // Reached only when called while IDLE, and team selection still opens.
            default:
                AppDebug.LogError("不正な状態です:" + _curState);
                OwnerScreenManager.SwapPage( "RES_ID_UIPageMap_TeamSelect", string.Empty );
                break;
        }
    }

    STATE _curState = STATE.IDLE;


    private void SetApiCall(Dictionary<string, string> apiParam = null)
    {
        AppPageBaseCallWebAPI(DRWwwManager.API.MAINGAME_GET_AREAINFO, apiParam);
    }


    /// <summary>
    /// Handles raw responses. The yell result is only stored here, and AppPageBaseAPIPopOnStartPage
    /// shows it afterwards.
    /// </summary>
    protected override void AppPageBaseAPICallback(APICallHandler handle, DRWwwBase.Header header)
    {
        switch (handle.APICode)
        {
            case DRWwwManager.API.MAINGAME_SEND_YELL:
                _yellResult = header.getResult<API_maingame_sendYell.result>();
                break;

            case DRWwwManager.API.MAINGAME_GET_AREAINFO:
                _getAreaResult = header.getResult<API_maingame_getAreaInfo.result>();

                string areaName = _getAreaResult.areaInfo.QUEST_AREA_NAME;
                // Only the first underscore becomes a space, and only when it is not at index 0.
                // "Forest_North" shows as "Forest North", while "_North" is shown unchanged.
                int blankIndex = areaName.IndexOf("_");
                if (blankIndex > 0)
                {
                    _labelPlaceName.text = areaName.Substring(0, blankIndex) + " " + areaName.Substring(blankIndex + 1);
                }
                else
                {
                    _labelPlaceName.text = _getAreaResult.areaInfo.QUEST_AREA_NAME;
                }

                // 背景画像表示
                SAResourceManager.SetTexture("RES_ID_" + _getAreaResult.areaInfo.BG_FILE_PATH + "_SEL", typeof(Texture),
                    new SAResourceManager.getObjectCallback(backGroundCallBack),
                    _backgroundImageTexture,
                    false);



                // IS_RAID above zero chooses the raid title. The same test also chooses the cell
                // type, cell height and description below.
                if (_getAreaResult.areaInfo.IS_RAID > 0)
                {
                    _titleSprite.spriteName = "QuestScreen_UI_tit_quest_03";
                }
                else
                {
                    _titleSprite.spriteName = "QuestScreen_UI_tit_quest_02";
                }

				// ここから、_enemyIconRoot の配下にエネミーアイコンを設置
				int iconCount = _getAreaResult.areaInfo.BOSS_LIST.Count;
                // The sprite names come from the mode plus a fixed offset, formatted to two
                // digits. Mode 1 gives QuestScreen_UI_ico_quest_06 and QuestScreen_UI_bg_quest_07.
                _modeNameSprite.spriteName = "QuestScreen_UI_ico_quest_" + ((int)(_encountInfo._mode+5)).ToString("D2");
                _modeRibbonSprite.spriteName = "QuestScreen_UI_bg_quest_" + ((int)(_encountInfo._mode+6)).ToString("D2");
                for (int index = 0; index < iconCount; index++)
                {
                    // Creates one icon per boss under the icon grid, in list order.
                    GameObject obj = CreateWork(_iconObject, _enemyIconRoot.transform);
                    obj.GetComponent<UIMapEnemyIcon>().SetEnemyIcon(_getAreaResult.areaInfo.BOSS_LIST[index].FILE_PATH.ToString());
                }

                // The frame is 79 units wide per boss at a fixed height of 80, so three bosses
                // give 237 by 80.
                _enemyIconFrame.SetDimensions(79 * iconCount, 80);
				_enemyIconRoot.Reposition();
                _labelWaveCount.text = _getAreaResult.areaInfo.WAVE_COUNT.ToString();
                _labelApCount.text = _getAreaResult.areaInfo.USE_AP.ToString();



                //===========================================================
                //協力者リスト
                foreach (var info in _getAreaResult.areaInfo.coopUserList)
                {
                    // The raid test is the same for every user, so all cells in one list share a
                    // type. Each cell is renamed so UIButtonClicked can dispatch on btJoinRaid or
                    // btSendYell.
                    if (_getAreaResult.areaInfo.IS_RAID > 0)
                    {

                        GameObject raidFriendCell = CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJECTMAP_RAIDFRIENDCELL"), _gridRoot.transform);
                        UIObjectMap_RaidFriendCell RaidFriendBtn = raidFriendCell.GetComponent<UIObjectMap_RaidFriendCell>();
                        if (RaidFriendBtn != null)
                        {
                            RaidFriendBtn.SetData(info);
                        }
                        raidFriendCell.name = "btJoinRaid";
                    }
                    else
                    {
                        GameObject go = CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJECTMAP_FRIENDCELL"), _gridRoot.transform);
                        UIObjectMap_FriendCell FriendBtn = go.GetComponent<UIObjectMap_FriendCell>();
                        if (FriendBtn != null)
                        {
                            FriendBtn.SetData(info);
                        }
                        go.name = "btSendYell";

                    }

                }

                if (_getAreaResult.areaInfo.IS_RAID > 0)
                {
                    _gridRoot.cellHeight = 110.0f;
                    _descriptionLabel.text = "レイドバトル救援リスト";
                }
                else
                {
                    _gridRoot.cellHeight = 105.0f;
                    _descriptionLabel.text = "他のユーザーにエールを送ってフレンドptGET!!";
                }
                // With no cooperating users, the description is cleared, overriding the text set
                // just above.
                if (_getAreaResult.areaInfo.coopUserList.Count <= 0)
                {
                    _descriptionLabel.text = string.Empty;
                }

                // The grid is laid out once all cells exist, and the scroll view is then reset to
                // its start position.
                _gridRoot.Reposition();
                _scrollView.ResetPosition();



                // A negative QUEST_SCORE skips the badge and leaves the rank root as it was. Any
                // other score is used directly as the list index.
                if (_getAreaResult.areaInfo.QUEST_SCORE >= 0)
                {
                    _sprRank.spriteName = RANK_IMG_FILE_PATH_LIST[_getAreaResult.areaInfo.QUEST_SCORE];
					_objRankRoot.SetActive(true);
                }


                // Runs only after every cell button in this response has been created.
                updateButtonDelegate();
                break;
        }
    }

    /// <summary>
    /// Fires when the background texture, named from BG_FILE_PATH with the _SEL suffix, has loaded.
    /// It ignores the loaded object and only makes the page visible, so the page stays transparent
    /// until this runs.
    /// </summary>
    private void backGroundCallBack(string resID, object newObj)
    {
        GetComponent<UIPanel>().alpha = 1f;
    }


    /// <summary>
    /// Dispatches on the button GameObject's name. For list cells, that name was set in the area
    /// info callback.
    /// </summary>
    protected override void UIButtonClicked(UIButton btn)
    {
        switch (btn.name)
        {
            case "btStartBattle":
                // バトル開始ボタンを押したとき
                bool ret_check = false;
                // The once-per-day limit applies only when a map area record exists with AREA_TYPE
                // 2 and PLAY_COUNT above 0. In that case the dialog replaces the battle start.
                if (_areaDict != null)
                {
                    if (_areaDict.AREA_TYPE == 2)
                    {
                        string dialogMessage = string.Empty;

                        if (_areaDict.PLAY_COUNT > 0)
                        {
                            dialogMessage = "「" + _areaDict.QUEST_AREA_GROUP_NAME + "」";
                            dialogMessage = dialogMessage + "に挑戦できるのは1日1回だけです。";
                            UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "挑戦済み", dialogMessage);
                            ret_check = true;
                        }
                    }
                }
                if (ret_check == true) break;

                // Stores the selection with the raid join flag cleared before leaving for the talk
                // or team selection pages.
                _encountInfo._reidJoinflg = false;
                SAStackManager.set<EncountInfo>(_encountInfo);

                // Only an _opFlg of 1 starts the talk sequence; any other value swaps to team
                // selection directly.
                if (_encountInfo._opFlg == 1)
                {
                    // オープニングのあるエリアだった
                    _curState = STATE.WAIT_FOR_OP_TALK;

                    // ネットワークで叩く前に再生出来るかもしれない
                    _moveToMainGame();
                }
                else
                {
                    OwnerScreenManager.SwapPage("RES_ID_UIPageMap_TeamSelect", string.Empty );
                }
                break;


            case "btBack":
                OwnerScreenManager.BackPage();
                break;

            case "btMulti":
                AppDebug.LogWarning("btMulti Clicked.");
                OwnerScreenManager.SwapPage("RES_ID_UIPageMap_Multi", string.Empty );
                break;

            case "btSendYell":
                //フレンドクラスからエール送信の呼出
                _onYellBtn = btn;
                // The chosen cooperating user's QUEST_ID is the only request parameter.
                UIObjectMap_FriendCell btnObject = btn.GetComponent<UIObjectMap_FriendCell>();
                API_maingame_getAreaInfo.coopUserInfo info = btnObject.CoopInfo;

                Dictionary<string, string> paramList = new Dictionary<string, string>(){
                    { "quest_id", info.QUEST_ID.ToString() }
                };
                AppPageBaseCallWebAPI(DRWwwManager.API.MAINGAME_SEND_YELL, paramList);
                break;


            case "btJoinRaid":
                UIObjectMap_RaidFriendCell joinbtnObject = btn.GetComponent<UIObjectMap_RaidFriendCell>();

                // 指定したQUEST_IDからレイドを救援できるかチェック
                int questId = joinbtnObject.CoopInfo.QUEST_ID;
                // Marks the stored selection as a raid join for the helper's quest, replacing the
                // selected quest ID, before the battle detail page opens.
                _encountInfo._reidJoinflg = true;
                _encountInfo._selectQuestID = questId;

                SAStackManager.set<EncountInfo>(_encountInfo);
                OwnerScreenManager.PageOpen("RES_ID_UIPageMap_BattleDetail", true);
                break;

            case "btEvaluation":

                // Uses the same IS_RAID test as the area display to choose raid or event
                // evaluations, and passes false for the list's button enable flag.
                var infoType = _getAreaResult.areaInfo.IS_RAID > 0 ? UIPageCommon_EvaluationList.INFO_TYPE.RAID : UIPageCommon_EvaluationList.INFO_TYPE.EVENT;

                SAStackManager.set("STACK_EVALUATION_INFO_TYPE", infoType);
                SAStackManager.set("STACK_EVALUATION_BTN_ENABLE", false);
                OwnerScreenManager.PageOpen("RES_ID_UIPAGECOMMON_EVALUATIONLIST", true);
                break;

        }
    }

    /// <summary>
    /// Runs after an API response once this page is on top, and returns whether a dialog opened. A
    /// positive yellResult disables the sending button and reports the points gained; a yellPt of 0
    /// or less shows the daily-cap message. Other API codes return false.
    /// </summary>
    protected override bool AppPageBaseAPIPopOnStartPage()
    {
        switch (APILastCallhandler.APICode)
        {
            case DRWwwManager.API.MAINGAME_SEND_YELL:

                if (_yellResult.yellResult > 0)
                {
                    if (_onYellBtn != null)
                    {
                        _onYellBtn.isEnabled = false;
                    }

                    string str = string.Empty;
                    if (_yellResult.yellPt > 0)
                    {
                        str = "エールを送信しました\n" + _yellResult.yellPt + "フレンドポイントGET!!";
                    }
                    else
                    {
                        str = "エールを送信しました\n本日のフレンドポイント獲得上限値まで達しています";
                    }
                    return UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "エール送信", str);
                }
                else
                {
                    return UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "エラー", "エールを送信できませんでした");
                }

        }
        return false;
    }
}
