/*
 * Animates the reward screen for a cleared quest. UIInit hides each section and moves the unit
 * section out of view, and LoadObject loads the summary cell prefab and takes the reward result
 * from the sender. initDisplay, run from the API callback or from isPopPageOnStartPage, fills the
 * labels and builds one cell per folder. UIUpdate then steps through the states READY, PLAYER_INFO
 * (experience gauge with level-ups), SOUL_POINT_INFO (points count up) and SOUL_UNIT_INFO (cell
 * gauge effects), with a pause before each stage. Either the skip button or the report from the
 * last cell through countFinishedSummary calls finishAllInfoEffect. That jumps everything to its
 * final values and shows the next button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static DRWwwManager;
using WeldaNex;

public class UIPageResult_Main : UIPageAppBase
{
    #region public
    public enum STATE
    {
        READY = 0,
        PLAYER_INFO,
        SOUL_POINT_INFO,
        SOUL_UNIT_INFO,
        ALL
    };
    #endregion

    // 非表示時のﾃﾞﾌｫﾙﾄﾄﾗﾝｽﾌｫｰﾑｵﾌｾｯﾄ
    private const int INVISIBLE_SHIFT_X = 6400;

    [SerializeField]
    private UISprite _sprDifficulty = null;

    [SerializeField]
    private UILabel _labelAreaName = null;

    [SerializeField]
    private GameObject _objPlayerInfoRoot = null;

    [SerializeField]
    private GameObject _objSoulPointInfoRoot = null;

    [SerializeField]
    private GameObject _objSoulUnitInfoRoot = null;

    [SerializeField]
    private GameObject _objBtNext = null;

    [SerializeField]
    private UILabel _labelDeal = null;

    [SerializeField]
    private UILabel _labelUserExp = null;

    [SerializeField]
    private UISprite _sprExpGauge = null;

    /// <summary>
    /// The gauge works in absolute experience: its fill is (current - min) / (max - min), and min
    /// and max move up at each level-up.
    /// </summary>
    private int _expGaugeCurrent = 0;

    private int _expGaugeMin = 0;

    private int _expGaugeMax = 0;

    private int _playerCurrentLevel = 1;

    private int _playerCurrentAp = 0;

    private int _playerCurrentMaxAp = 0;

    [SerializeField]
    private UILabel _labelNextUserExp = null;

    [SerializeField]
    private UIObjResult_PlayerLevelUpInfo _playerLevelUpInfo = null;

    private bool _isDispLevelUpInfo = false;

    [SerializeField]
    private UILabel _labelBasePt = null;

    [SerializeField]
    private UILabel _labelBonusPt = null;

    [SerializeField]
    private UILabel _labelTotalPt = null;

    [SerializeField]
    private GameObject _objBonusInfoRoot = null;

    [SerializeField]
    private UILabel _labelUnitExp = null;

    [SerializeField]
    private UIGrid _gridUnitInfoRoot = null;

    private Dictionary<string, UIObjResult_CharaSummaryCell_Icons> _soulUnitFolderInfoList = null;

    private int _effectFinishedSummaryCount = 0;

    [SerializeField]
    private GameObject _objBtSkip = null;

    /// <summary>
    /// Upper limit on how far the gauge advances per frame, set in initDisplay to playerExp / 60
    /// and never below 1.
    /// </summary>
    private int _shiftValueMax = 1;

    public float EFFECT_TIME_MAX_SOUL_POINT = 1f;
    public float EFFECT_WAIT_TIME = 0.5f;
    private STATE _dispState = STATE.READY;

    /// <summary>
    /// Set negative at each stage start, so the stage waits until it climbs back to 0.
    /// </summary>
    private float _timeCount = 0f;
    public float SE_WAIT_TIME = 0.2f;
    /// <summary>
    /// Holds the Time.realtimeSinceStartup value, in seconds, at which playSE last played a sound.
    /// </summary>
    private float _seWaitTimeMilis = 0f;
    #region Action
    protected override void UIInit()
    {
        _sprDifficulty.gameObject.SetActive(false);
        _objPlayerInfoRoot.SetActive(false);
        _playerLevelUpInfo.gameObject.SetActive(false);
        _objSoulPointInfoRoot.SetActive(false);
        // Moved right by INVISIBLE_SHIFT_X; showSoulUnitInfo subtracts the same amount, so it must
        // run only once or the section ends up offset.
        _objSoulUnitInfoRoot.transform.localPosition += new Vector3(INVISIBLE_SHIFT_X, 0f, 0f);
        _objBtNext.SetActive(false);
        StartCoroutine(LoadObject());
    }

    private IEnumerator LoadObject() 
    {
        SACB_GetObjectRequest("RES_ID_UIOBJRESULT_CHARASUMMARYCELL_ICONS", typeof(GameObject));

        while(!SACB_IsPrefabLoadEnd()) 
        {
            yield return 0;
        }

        UIScreenResult.Sender sender = GetSenderObject<UIScreenResult.Sender>();
        _rewardAPIResult = sender.APIResult;

        // The same check is repeated in AppPageBaseAPICallback, so the flag is set whichever path
        // delivers the result.
        if (AccountManager.UserReview == 0 && _rewardAPIResult.QUEST_AREA_CODE == 101010)
        {
            AccountManager.UserReview = 1; // フラグオン
        }
        
        

        SetInitComplete();
        yield return 0;
    }

    private API_maingame_getReward.result _rewardAPIResult;
    protected override void AppPageBaseAPICallback(APICallHandler handle, DRWwwBase.Header header)
    {
        _rewardAPIResult = header.getResult<API_maingame_getReward.result>();
        UIScreenResult.Sender sender = GetSenderObject<UIScreenResult.Sender>();
        if (sender != null)
        {
            sender.APIResult = _rewardAPIResult;
        }
        if (AccountManager.UserReview == 0 && _rewardAPIResult.QUEST_AREA_CODE == 101010)
        {
            AccountManager.UserReview = 1; // フラグオン
        }
        initDisplay();
    }

    protected override bool isPopPageOnStartPage()
    {
        // Builds the display only once: the result must be present and the cell dictionary not yet
        // created.
        if (_rewardAPIResult != null && _soulUnitFolderInfoList == null)
        {
            initDisplay();
        }
        return false;
    }

    protected override void UIUpdate()
    {
        base.UIUpdate();

        // Used to detect the frame in which _timeCount crosses 0. With a 0.5 s wait and 0.2 s
        // frames it goes -0.5, -0.3, -0.1, 0.1, so the sound plays on the last of these frames
        // only.
        float preTimeCount = _timeCount;

        switch (_dispState)
        {
            case STATE.READY:
                _dispState = STATE.PLAYER_INFO;
                _timeCount = -EFFECT_WAIT_TIME;
                _objPlayerInfoRoot.SetActive(true);
                break;
            case STATE.PLAYER_INFO:
                _timeCount += Time.deltaTime;
                if (_timeCount < 0f) { break; }
                // The gauge pauses while the level-up panel is shown; the skip button hides it.
                if (_isDispLevelUpInfo) { break; }

                if (preTimeCount < 0f && _timeCount >= 0f)
                {
                    playSE("RES_ID_SE_0008");
                }
                updateGaugeValue();
                break;
            case STATE.SOUL_POINT_INFO:
                _timeCount += Time.deltaTime;
                if (_timeCount < 0f) { break; }

                if (preTimeCount < 0f && _timeCount >= 0f)
                {
                    playSE("RES_ID_SE_0008");
                }
                // The total counts up linearly to SUM_RANKING_POINT. With SUM 1000, bonus 50,
                // gained 150 and a 1 s duration it shows 800 at t=0, 900 at t=0.5 and 1000 at t=1.
                float num = Mathf.Floor(_rewardAPIResult.SUM_RANKING_POINT - ((_rewardAPIResult.RANKING_BONUS + _rewardAPIResult.GET_RANKING_POINT) * (1f - _timeCount / EFFECT_TIME_MAX_SOUL_POINT)));
                _labelTotalPt.text = num.ToString();

                if (_timeCount >= EFFECT_TIME_MAX_SOUL_POINT)
                {
                    stopSE("RES_ID_SE_0008");
                    _dispState = STATE.SOUL_UNIT_INFO;
                    _timeCount = -EFFECT_WAIT_TIME;
                    // Moves the unit section back into view; its gauges start only after the next
                    // wait.
                    showSoulUnitInfo();
                }
                break;
            case STATE.SOUL_UNIT_INFO:
                _timeCount += Time.deltaTime;
                if( _timeCount < 0f) { break; }
                if (preTimeCount < 0f && _timeCount >= 0f)
                {
                    // Each lookup relies on initDisplay having created a cell for every folder
                    // code. This stage has no exit of its own: it ends through
                    // countFinishedSummary or skip.
                    foreach (API_maingame_getReward.folderInfo info in _rewardAPIResult.folderInfo)
                    {
                        UIObjResult_CharaSummaryCell_Icons target = _soulUnitFolderInfoList[info.FOLDER_CODE.ToString()];
                        target.setAllGaugeEffectActive(UIObjResult_ExpInfo.EFFECT_STATE.PLAY);
                    }
                    playSE("RES_ID_SE_0008");
                }
                break;
        }
    }

    protected override void UIButtonClicked(UIButton btn)
    {
        switch (btn.name)
        {
            case "btSkip":
                {
                    // During READY and PLAYER_INFO, skip closes an open level-up panel and fills
                    // AP. If there is a next level-up, skip jumps the gauge to it; otherwise it
                    // finishes everything. In any later state it finishes at once.
                    if ((int)_dispState <= (int)STATE.PLAYER_INFO)
                    {
                        if (_isDispLevelUpInfo)
                        {
                            _playerLevelUpInfo.gameObject.SetActive(false);
                             _playerCurrentAp = _playerCurrentMaxAp;
                            _isDispLevelUpInfo = false;
                        }
                        else if (_rewardAPIResult.playerLevelUpInfo.Count > 0 &&
                            _rewardAPIResult.playerLevelUpInfo.Find(info => info.LEVEL == _playerCurrentLevel + 1) != null)
                        {
                            // Passing the exact distance to the current maximum makes one call
                            // reach it and trigger the level-up.
                            updateGaugeValue(_expGaugeMax - _expGaugeCurrent);
                        }
                        else
                        {
                            finishAllInfoEffect();
                        }
                    }
                    else
                    {
                        finishAllInfoEffect();
                    }
                    break;
                }
            case "btNext":
                SAAudioManager.StopAllAtType(AUDIO_TYPE.SE, false, 2f);

                {
                    OwnerScreenManager.PageOpen("RES_ID_UIPAGERESULT_REWARDINFO",GetSenderObject<UIScreenResult.Sender>());
                }
                break;

            case "btChat":

                {
                    OwnerScreenManager.PageOpen("RES_ID_UIPageChat");
                }
                break;
        }
    }

    private void initDisplay()
    {
        AppDebug.Log("initDisplay()");
        bool isRaid = 0 != _rewardAPIResult.isRaid;

        // The sprite name uses QUEST_MODE + 1 padded to two digits: mode 0 gives "..._01".
        _sprDifficulty.spriteName = ("ResultScreen_UI_ico_difficulty_" + (1 + _rewardAPIResult.QUEST_MODE).ToString("D2"));
        _sprDifficulty.gameObject.SetActive(true);
        _labelAreaName.text = _rewardAPIResult.QUEST_AREA_NAME;

        _playerCurrentLevel = _rewardAPIResult.PRE_LEVEL;
        _playerCurrentAp = _rewardAPIResult.PRE_AP;
        _playerCurrentMaxAp = _rewardAPIResult.PRE_MAX_AP;
        _labelDeal.text = _rewardAPIResult.GET_MONEY.ToString();
        _labelUserExp.text = _rewardAPIResult.playerExp.ToString();
        _labelNextUserExp.text = string.Empty;

        _expGaugeCurrent = _rewardAPIResult.PRE_EXP;
        _expGaugeMin = _rewardAPIResult.PRE_EXP_MIN;
        _expGaugeMax = _rewardAPIResult.PRE_EXP_MAX;
        // For example, 600 experience gives a cap of 10 per frame; anything below 60 gives 1.
        _shiftValueMax = _rewardAPIResult.playerExp / 60;
        if (_shiftValueMax < 1)
        {
            _shiftValueMax = 1;
        }
        setGaugeValue(_expGaugeCurrent, _expGaugeMin, _expGaugeMax);
        _labelBasePt.text = _rewardAPIResult.GET_RANKING_POINT.ToString();
        _objBonusInfoRoot.SetActive(isRaid);
        _labelBonusPt.text = (isRaid) ? _rewardAPIResult.RANKING_BONUS.ToString() : string.Empty;
        // Starts at the total before this quest's gains; SOUL_POINT_INFO counts it up to the full
        // sum.
        _labelTotalPt.text = (_rewardAPIResult.SUM_RANKING_POINT - (_rewardAPIResult.RANKING_BONUS + _rewardAPIResult.GET_RANKING_POINT)).ToString();
        _labelUnitExp.text = _rewardAPIResult.questExp.ToString();

        _soulUnitFolderInfoList = new Dictionary<string, UIObjResult_CharaSummaryCell_Icons>();
        
        GameObject orgObj = SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJRESULT_CHARASUMMARYCELL_ICONS");
        foreach (API_maingame_getReward.folderInfo info in _rewardAPIResult.folderInfo)
        {
            UIObjResult_CharaSummaryCell_Icons infoCell = SACustomBehaviour.CreateWork(orgObj, _gridUnitInfoRoot.transform).GetComponent<UIObjResult_CharaSummaryCell_Icons>();
            infoCell.SetData(this, info, false);
            // Keyed by folder code as a string; a repeated code keeps the later cell in the
            // dictionary, although both cells are created.
            _soulUnitFolderInfoList[info.FOLDER_CODE.ToString()] = infoCell;
        }

        // Lays out the newly created cells in the grid.
        _gridUnitInfoRoot.Reposition();
        updateButtonDelegate();
        AppDebug.Log("initDisplay()_");
    }

    private void finishAllInfoEffect()
    {
        bool isRaid = 0 != _rewardAPIResult.isRaid;
        // Applies each consecutive level-up entry above the current level, moving the gauge range
        // and refilling AP, and stops at the first level that has no entry.
        if (_rewardAPIResult.playerLevelUpInfo.Count > 0)
        {
            API_maingame_getReward.playerLevelUpInfo info = null;
            _playerCurrentLevel++;
            while ((info = _rewardAPIResult.playerLevelUpInfo.Find(levelUpInfo => levelUpInfo.LEVEL == _playerCurrentLevel)) != null)
            {
                _expGaugeMin = _expGaugeMax;
                _expGaugeMax = info.EXP_MAX;
                _playerCurrentMaxAp = info.MAX_AP;
                _playerCurrentAp = _playerCurrentMaxAp;
                _playerCurrentLevel++;
            }
        }
        // The final gauge value is the experience before the quest plus the experience gained.
        int num = _rewardAPIResult.PRE_EXP + _rewardAPIResult.playerExp;
        _expGaugeCurrent = num;
        _labelNextUserExp.text = getStrNextExp(_expGaugeMax - _expGaugeCurrent);
        setGaugeValue(_expGaugeCurrent, _expGaugeMin, _expGaugeMax);
        _labelBasePt.text = _rewardAPIResult.GET_RANKING_POINT.ToString();
        if (isRaid)
        {
            _labelBonusPt.text = _rewardAPIResult.RANKING_BONUS.ToString();
        }
        _labelTotalPt.text = _rewardAPIResult.SUM_RANKING_POINT.ToString();
        _objSoulPointInfoRoot.SetActive(true);
        AppDebug.Log("_dispState = " + _dispState + " / " + STATE.SOUL_UNIT_INFO);
        // The unit section is shifted back only if UIUpdate has not already done so, because the
        // shift is relative.
        if ((int)_dispState < (int)STATE.SOUL_UNIT_INFO)
        {
            showSoulUnitInfo();
        }
        foreach (API_maingame_getReward.folderInfo info2 in _rewardAPIResult.folderInfo)
        {
            UIObjResult_CharaSummaryCell_Icons target = _soulUnitFolderInfoList[info2.FOLDER_CODE.ToString()];
            target.finishAllGaugeEffectActive();
        }

        stopSE("RES_ID_SE_0008");

        _objBtSkip.SetActive(false);
        _objBtNext.SetActive(true);
        updateButtonDelegate();
        // No case in UIUpdate matches ALL, so the animation stops.
        _dispState = STATE.ALL;
    }
    private void showSoulUnitInfo() 
    {
        _objSoulUnitInfoRoot.transform.localPosition -= new Vector3(INVISIBLE_SHIFT_X, 0f, 0f);
    }
    /// <summary>
    /// Public counter called once per finished cell. With 3 folders, the third call runs
    /// finishAllInfoEffect and later calls return early. With no folders it never triggers.
    /// </summary>
    public void countFinishedSummary()
    {
        if (_effectFinishedSummaryCount >= _rewardAPIResult.folderInfo.Count) { return; }

        _effectFinishedSummaryCount++;
        if (_effectFinishedSummaryCount >= _rewardAPIResult.folderInfo.Count)
        {
            finishAllInfoEffect();
        }
    }
    public void updateGaugeValue(int targetShiftValue = -1)
    {
        // With zero experience gained, the gauge never moves, so this flag still lets the stage
        // end.
        bool isUpdate = _rewardAPIResult.playerExp == 0;

        int toValue = _rewardAPIResult.PRE_EXP + _rewardAPIResult.playerExp;
        if (_expGaugeCurrent < toValue)
        {
            int shiftValue = targetShiftValue;
            if (shiftValue < 0)
            {
                // Step is a tenth of the remaining distance, clamped to 1..._shiftValueMax. For
                // example, PRE_EXP 100, gain 600 and current 100 give (701 - 100) / 10 = 60,
                // capped to 10; at current 695 the step is 0, raised to 1.
                shiftValue = (toValue + 1 - _expGaugeCurrent) / 10;
                if (shiftValue < 1)
                {
                    shiftValue = 1;
                }
                else if (shiftValue > _shiftValueMax)
                {
                    shiftValue = _shiftValueMax;
                }
            }

            _expGaugeCurrent += shiftValue;
            // Stops at the level's maximum. If the next level has an entry, the gauge range moves
            // up and the panel pauses the gauge; without an entry the gauge stays at the maximum.
            if (_expGaugeCurrent >= _expGaugeMax)
            {
                _expGaugeCurrent = _expGaugeMax;
                AppDebug.Log("_playerCurrentLevel = " + _playerCurrentLevel);

                API_maingame_getReward.playerLevelUpInfo level = _rewardAPIResult.playerLevelUpInfo.Find(info => info.LEVEL == _playerCurrentLevel + 1);
                if (level != null)
                {
                    int prePlayerLevel = _playerCurrentLevel;
                    _playerCurrentLevel++;

                    _expGaugeMin = _expGaugeMax;
                    _expGaugeMax = level.EXP_MAX;
                    _playerLevelUpInfo.gameObject.SetActive(true);
                    // Receives the level and AP values from before this level-up; the maximum AP
                    // is updated only afterwards.
                    _playerLevelUpInfo.SetData(this, prePlayerLevel, _playerCurrentMaxAp, _playerCurrentAp,level);
                    stopSE("RES_ID_SE_0008");
                    playSE("RES_ID_SE_0009");

                    _isDispLevelUpInfo = true;

                    _playerCurrentMaxAp = level.MAX_AP;
                }
            }
            isUpdate = true;
        }

        if (isUpdate)
        {
            // Reaching the target ends the stage and starts the point count after the wait.
            if (_expGaugeCurrent >= toValue)
            {
                _expGaugeCurrent = toValue;
                _dispState = STATE.SOUL_POINT_INFO;
                _timeCount = -EFFECT_WAIT_TIME;
                _objSoulPointInfoRoot.SetActive(true);
                stopSE("RES_ID_SE_0008");
            }
            _labelNextUserExp.text = getStrNextExp(_expGaugeMax - _expGaugeCurrent);
            setGaugeValue(_expGaugeCurrent, _expGaugeMin, _expGaugeMax);
        }
    }

    public void setGaugeValue(int currentValue, int minValue, int maxValue)
    {
        // For example, current 150 in 100...200 gives scale 0.5. An empty or inverted range gives
        // 0, and the value is not clamped.
        float normValue = currentValue - minValue;
        float valueRange = maxValue - minValue;
        float gaugeValue = 0f;
        if (valueRange > 0f)
        {
            gaugeValue = normValue / valueRange;
        }
        _sprExpGauge.transform.localScale = new Vector2(gaugeValue, 1f);
    }

    private string getStrNextExp(int exp)
    {
        // Prefixes the remaining experience with fixed text.
        return "あと" + exp.ToString();
    }

    public void playSE(string resId)
    {
        float nowMilis = Time.realtimeSinceStartup;
        AppDebug.Log("nowMilis - _seWaitTimeMilis = " + (nowMilis - _seWaitTimeMilis) + " : " + SE_WAIT_TIME);

        // Any request within SE_WAIT_TIME seconds (0.2 by default) of the last played sound is
        // dropped, even if it is a different sound.
        if (nowMilis - _seWaitTimeMilis < SE_WAIT_TIME)
        {
            return;
        }
        SAAudioManager.Play(resId, false);
        _seWaitTimeMilis = nowMilis;
    }

    public void stopSE(string resId)
    {
        // Any exception from the audio manager is logged and not rethrown, so the animation
        // continues.
        try {
            SAAudioManager.Stop(resId, false, 2f);
        }
        catch (System.Exception e)
        {
            AppDebug.LogError("stopSE("+resId+") : "+ e);
        }
    }
    #endregion
}
