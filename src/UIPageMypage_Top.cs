/*
 * Drives the my-page top screen. UIInit starts a coroutine that loads two prefabs and, in
 * parallel, calls the system-parameter API. Its callback chains to the user-info API and then to
 * Login, which either calls the login API or reuses the stacked login result and builds the
 * banners. The login result sets _step, and each later isPopPageOnStartPage call opens one overlay
 * page and advances it. UIUpdate counts down the banner auto-advance and AP regeneration every
 * frame. Button taps and drags swap the shown character by tweening one instance out and a new one
 * in, and the old instance is replaced when its fade finishes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;

/// <summary>
/// マイページトップ
/// </summary>
internal class UIPageMypage_Top : UIPageAppBase {
    [SerializeField]
    private UILabel _labelUserName;
    [SerializeField]
    private UILabel _labelUserLevel;
    [SerializeField]
    private UILabel _labelGold;
    [SerializeField]
    private UILabel _labelStone;
    [SerializeField]
    private UILabel _labelAp;
    [SerializeField]
    private UILabel _labelApTime;

    [SerializeField]
    private UIGaugeObject _expGauge;
    [SerializeField]
    private UIGaugeObject _apGauge;

    [SerializeField]
    private UILabel _nextLevelText;

    [SerializeField]
    private UIButton _btnLeft;

    [SerializeField]
    private GameObject _currentCharacter;

    [SerializeField]
    private UIGrid _bannerParent;

    [SerializeField]
    private Transform _bannerRoot;

    /// <summary>
    /// Badge objects passed to SetIconNumber. If a badge's parent carries a UIButton, that button's
    /// sprite name gets an "_add" suffix while the badge shows a count.
    /// </summary>
    [SerializeField]
    private GameObject _iconAchiveNum;

    [SerializeField]
    private GameObject _iconPresentNum;

    [SerializeField]
    private GameObject _iconGuildNum;
    [SerializeField]
    private GameObject _iconFriendNum;

    [SerializeField]
    private GameObject _iconUserNum;

    [SerializeField]
    private GameObject _iconNoticeNum;

    /// <summary>
    /// Shown when the user-info response reports eventInfo.isEventTerm greater than zero.
    /// </summary>
    [SerializeField]
    private GameObject _isEventIcon;

    [SerializeField]
    private UIButton _eventBtn;

    [SerializeField]
    private Animator _animFrame;

    [SerializeField]
    private UIButton _btnBattle;
    [SerializeField]
    private UIButton _btNowRelief;

    [SerializeField]
    private UILabel _labelRanking;

    [SerializeField]
    private Animator _btListAnimator;

    /// <summary>
    /// FreamAnimEnd is called on it each time the "bt_other" list is toggled.
    /// </summary>
    [SerializeField]
    private UIMyRoomFrame _uiMyRoomFrame;

    //ログインの進行状況
    public enum LOGIN_STEP {
        /// <summary>
        /// Default value. isPopPageOnStartPage opens no overlay in this state and only handles the
        /// tutorial balloon.
        /// </summary>
        LOGIN_NOTHING,
        LOGIN_BONUS,
        LOGIN_NOTICE,
        LOGIN_CM,
        LOGIN_REVIEW
    }
    /// <summary>
    /// Set by the USER_LOGIN response and advanced once per isPopPageOnStartPage call, so the
    /// queued overlays open one at a time.
    /// </summary>
    private LOGIN_STEP _step;

    /// <summary>
    /// END values slide the current character off by SCREEN_WIDTH and spawn the next one. START
    /// values slide the newly spawned character to x 0 and fade it in.
    /// </summary>
    public enum TWEEN_TYPE {
        RIGHT_START,
        RIGHTT_END,
        LEFT_START,
        LEFT_END,
    }

    /// <summary>
    /// These values are keys into _dicCharaImage and indices into _charaImage and
    /// _currentCharaList. They must stay contiguous from 0, because _currentCharaNumber wraps
    /// between 0 and the count minus 1.
    /// </summary>
    public enum CHARACTER_NAME {
        KAID = 0,
        LILY = 1,
        SILVIA = 2,
        ZENO = 3,
    }

    /// <summary>
    /// Holds the first image of each formation in character order. Only FirstCharacterInstance
    /// reads it, for the first character shown.
    /// </summary>
    private List<API_user_getUserInfo.charaInfo> _charaImage = new List<API_user_getUserInfo.charaInfo>();
    /// <summary>
    /// Every image available to each character, keyed by the CHARACTER_NAME value. Rebuilt on each
    /// user-info response.
    /// </summary>
    private Dictionary<int, List<API_user_getUserInfo.charaInfo>> _dicCharaImage = new Dictionary<int, List<API_user_getUserInfo.charaInfo>>();
    private List<API_user_login.cmInfo> _cmList;
    private UIMyRoomCharacter _currentCharacterDetail;
    /// <summary>
    /// For each character, the index of the image currently chosen from its list in _dicCharaImage.
    /// CharaCreate uses it when a character comes back into view.
    /// </summary>
    private int[] _currentCharaList;
    /// <summary>
    /// Cleared while a swap tween runs, and set again in CompleteHandler_character. While it is
    /// false, drag, arrow buttons and image changes are ignored.
    /// </summary>
    private bool _chStandbyFlg = true;
    private GameObject _charaPrefab;

    /// <summary>
    /// Recomputed every frame in UIUpdate. The AP button offers recovery only while it is false.
    /// </summary>
    private bool _isApFull;

    /// <summary>
    /// Index of the shown character. It is restored from PlayerPrefs and saved back on every swap.
    /// </summary>
    private int _currentCharaNumber;

    /// <summary>
    /// Incoming character during a swap. It becomes _currentCharacter when the outgoing fade
    /// finishes.
    /// </summary>
    private GameObject _nextChara;

    // バナー
    private API_user_login.result _loginData = new API_user_login.result();
    private API_user_getUserInfo.result _result = new API_user_getUserInfo.result();
    private API_user_useGem.result _apResult = new API_user_useGem.result();
    private List<UIBannerObject> _bunnerList = new List<UIBannerObject>();
    /// <summary>
    /// Sets the first auto-advance delay in UIInit. Later resets come from SetBunnerTimeReset.
    /// </summary>
    private const float BUNNER_AUTO_CHANGE_INTERVAL_SEC = 5.0f;
    /// <summary>
    /// Counts down in UIUpdate. When it reaches zero the next banner is centered, and the onCenter
    /// callback puts the countdown back to five seconds.
    /// </summary>
    private float _bannerChangeTimer = 0.0f;

    /// <summary>
    /// Local-space x offset that moves a character fully off to one side. New characters also spawn
    /// at this offset.
    /// </summary>
    private const float SCREEN_WIDTH = 640;
    private const float CHR_MOVE_START_SPEED = 0.5f;
    private const float CHR_MOVE_END_SPEED = 0.5f;
    /// <summary>
    /// Fade durations. The outgoing fade (CHR_ALPHA_END_SPEED) also fires
    /// CompleteHandler_character, and FirstCharacterInstance waits that long before creating the
    /// first character.
    /// </summary>
    private const float CHR_ALPHA_END_SPEED = 0.25f;
    private const float CHR_ALPHA_START_SPEED = 0.5f;
    /// <summary>
    /// Time until AP is fully recovered, in seconds, as passed to SetAPInfo.
    /// </summary>
    private float _currentRecovery;
    /// <summary>
    /// Seconds needed to regenerate one AP point.
    /// </summary>
    private float _apRecoverytimer;
    /// <summary>
    /// Seconds left until the next AP point. UIUpdate counts it down.
    /// </summary>
    private float _nowApTimeCount;
    private int _nowApCount;
    private int _maxApCount;
    /// <summary>
    /// Current time string in MMddHHmmss format from UserInfoManager. Login sets it, and the
    /// USER_LOGIN response copies it into lastCallTime_userLoginAPI.
    /// </summary>
    private string _nowTime;
    /// <summary>
    /// Whether the extra button list is open. "bt_other" toggles it.
    /// </summary>
    private bool IsShowListButton = false;
    private bool _isChangeShopFlg = false;
    /// <summary>
    /// UIButtonClicked ignores every button until this is set, either by the login response or by
    /// the throttled path in Login.
    /// </summary>
    private bool _btnActiveFlg = false;

    /// <summary>
    /// Controls the relief button together with newRequestFlg. It is false only when a stored
    /// LAST_QUEST_ID differs from the current quest.
    /// </summary>
    private bool _endQuestFlg = false;

    /// <summary>
    /// Gem cost shown in the AP recovery dialog and sent as use_cnt. It comes from the user-info
    /// response.
    /// </summary>
    public int _apRecoverGemCount = 0;

    /// <summary>
    /// Static, so it outlives this page instance. Login compares against it to decide whether the
    /// login API may be skipped.
    /// </summary>
    private static string lastCallTime_userLoginAPI = null;

    /// <summary>
    /// 画面初期化前に一度呼び出されます。画面初期化としてのイベントは無いため通常は使用する必要がありません。
    /// </summary>
    protected override void UIInit() {
        // Kept disabled until FirstCharacterInstance has created the first character. The swap
        // code needs that instance.
        _btnLeft.isEnabled = false;
        SAStackManager.set(this);
        // The first automatic banner change comes five seconds after init.
        _bannerChangeTimer = BUNNER_AUTO_CHANGE_INTERVAL_SEC;
        // The footer stays disabled until the login step enables it, either from the USER_LOGIN
        // response or from the throttled branch of Login.
        UIOverPageFooterGNavi.Instance.SetButtonEnable(false);

        //リソース準備
        StartCoroutine(setup());

        //システムパラメーターを叩く
        Dictionary<string, string> postData = new Dictionary<string, string>();
        // Its response, handled in AppPageBaseAPICallback, starts the chain SYSTEM_GETPARAMETER,
        // then USER_GET_INFO, then Login.
        AppPageBaseCallWebAPI(DRWwwManager.API.SYSTEM_GETPARAMETER, postData);

        //UserLoginデータ保存
        if (SAStackManager.get<API_user_login.result>() != null) {
            // Restores the previous login result. When Login skips the API, SetupBunner builds
            // banners from this stored data.
            _loginData = (API_user_login.result)SAStackManager.get<API_user_login.result>();
        }

        StoreManager.Instance.getShopItemInfo();
    }

    //リソースのロード
    private IEnumerator setup() {
        // Both loads are queued first, then the coroutine polls once per frame until loading ends.
        // Only the character prefab is cached; SetupBunner fetches the banner prefab by id later.
        SACB_GetObjectRequest("RES_ID_UIMyRoomCharacter", typeof(GameObject));
        SACB_GetObjectRequest("RES_ID_UIBannerObject", typeof(GameObject));
        while (SACB_IsPrefabLoadEnd() == false) {
            yield return 0;
        }
        _charaPrefab = SACB_GetLoadedPrefab<GameObject>("RES_ID_UIMyRoomCharacter");

        //初期化完了!
        SetInitComplete();
    }

    protected override void UIInitEnd() {
        base.UIInitEnd();

        // Hidden until SetupBunner decides whether there are any banners to show.
        _bannerRoot.gameObject.SetActive(false);
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    protected override void UIUpdate() {
        base.UIUpdate();

        // カウントダウン
        _bannerChangeTimer -= Time.deltaTime;
        // When no banners exist SelectBunnerOffset returns early and the timer is not reset, so
        // this branch runs every frame and does nothing.
        if (_bannerChangeTimer <= 0.0f) {
            SelectBunnerOffset(1);
        }

        // AP regenerates only while below max. When the countdown drops below zero it reloads the
        // full interval and adds one point, and the overshoot is dropped. Example: interval 300,
        // remaining 0.2, frame 0.5 gives -0.3, so the countdown is set to 300 and AP rises by one.
        if (_nowApCount < _maxApCount) {
            _nowApTimeCount -= Time.deltaTime;
            if (_nowApTimeCount < 0.0f) {
                _nowApTimeCount = _apRecoverytimer;
                _nowApCount += 1;
            }
            // Remaining seconds are rounded up and formatted as minutes and seconds on a zero
            // DateTime. Example: 125.2 becomes 126, shown as "02:06". Hours are not shown, so
            // counts of an hour or more wrap.
            TimeSpan time = new TimeSpan(0, 0, (int)Math.Ceiling(_nowApTimeCount));
            _labelApTime.text = "残り時間" + (new DateTime().Add(time)).ToString("mm:ss");
            _apGauge.SetGaugePoint(_nowApCount, _maxApCount);
            _labelAp.text =
               _nowApCount.ToString() +
               "/" +
               _maxApCount.ToString();
        } else {
            // At max the timer text is cleared. The AP label and gauge keep what SetAPInfo last
            // wrote.
            _labelApTime.text = string.Empty;
        }
        _isApFull = (_nowApCount >= _maxApCount) ? true : false;
    }

    /// <summary>
    /// API通信レスポンスコールバッグ
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="header"></param>
    protected override void AppPageBaseAPICallback(APICallHandler handle, DRWwwBase.Header header) {

        // Dispatches on the code of the last API called. USER_USEGEM comes only from the AP
        // recovery dialog, and its result is acted on in AppPageBaseAPIPopOnStartPage.
        switch (APILastCallhandler.APICode) {
            case DRWwwManager.API.SYSTEM_GETPARAMETER:
                // Stored under "STACK_SYSTEM_PARAM" so other pages can read the system parameters.
                API_system_getParameter.result sysPara = header.getResult<API_system_getParameter.result>();

                //取得したら入れる
                SAStackManager.set("STACK_SYSTEM_PARAM", sysPara);

                //ユーザー情報APIをたたく
                Dictionary<string, string> postData = new Dictionary<string, string>();
                // Requests the logged-in user's own info.
                postData.Add("target_user_id", UserInfoManager.Instance.GetUserId().ToString());
                AppPageBaseCallWebAPI(DRWwwManager.API.USER_GET_INFO, postData);
                break;
            case DRWwwManager.API.USER_GET_INFO:

                _result = header.getResult<API_user_getUserInfo.result>();

                // プレイヤー景色表示

                _labelUserName.text = _result.userInfo.USER_NAME;
                // A quest id of 0 hides the battle button. Otherwise the button is published on
                // the stack under "BATTLE_BUTTON".
                if (_result.userInfo.MY_QUEST_ID == 0) {
                    _btnBattle.gameObject.SetActive(false);
                } else {
                    SAStackManager.set("BATTLE_BUTTON", _btnBattle);
                }

                // If no LAST_QUEST_ID is stored, or it equals the current quest, the flag is true.
                // Only a different stored id makes it false and hides the relief button below.
                if (SAStackManager.get("LAST_QUEST_ID") != null && _result.userInfo.MY_QUEST_ID != (int)SAStackManager.get("LAST_QUEST_ID")) {
                    _endQuestFlg = false;
                } else {
                    _endQuestFlg = true;
                }

                _btNowRelief.gameObject.SetActive((_result.newRequestFlg == 1 && _endQuestFlg)? true : false);

                if (_result.guildInfo.GUILD_ID > 0) {
                    SAStackManager.set("GUILD_ID", _result.guildInfo.GUILD_ID);
                }

                _labelGold.text = _result.userInfo.VM.ToString();

                _labelUserLevel.text = _result.userInfo.LEVEL.ToString();

                // Shows experience gained this level over the total needed for it. Example: 40
                // gained and 60 still needed shows "40/100". The experience gauge below uses the
                // same pair.
                _nextLevelText.text =
                    "次のレベルまで\n"
                        + _result.userInfo.INTERVAL_GET_EXP
                        + "/"
                        + (_result.userInfo.INTERVAL_GET_EXP + _result.userInfo.NEXT_LEVEL_EXP);

                _apRecoverGemCount = _result.AP_RECOVER_GEM_COUNT;

                // Seeds the AP counters that UIUpdate then advances each frame.
                SetAPInfo(_result.userInfo.AP, _result.userInfo.MAX_AP, _result.apRecoveryTime, _result.userInfo.AP_MAX_RECOVERY_TIME, _result.userInfo.GEM);


                _expGauge.SetGaugePoint(_result.userInfo.INTERVAL_GET_EXP, _result.userInfo.INTERVAL_GET_EXP + _result.userInfo.NEXT_LEVEL_EXP);

                SetIconNumber(_iconAchiveNum, _result.userInfo.MISSION_ENABLE_GET_REWARD_CNT);
                SetIconNumber(_iconPresentNum, _result.userInfo.PRESENT_CNT);
                SetIconNumber(_iconGuildNum, _result.guildInfo.GUILD_REQUEST_CNT);
                SetIconNumber(_iconFriendNum, _result.userInfo.FRIEND_REQ_CNT);
                // The user badge sums guild requests and friend requests.
                SetIconNumber(_iconUserNum, _result.guildInfo.GUILD_REQUEST_CNT + _result.userInfo.FRIEND_REQ_CNT);
                SetIconNumber(_iconNoticeNum, _result.newMessageCount);
                _isEventIcon.SetActive((_result.eventInfo.isEventTerm > 0));

                // 期間限定「月に一度の狂乱」パーティクルON
                if (_result.eventInfo.isRareRaidTime > 0) {
                    // Switches the event button to its special sprite and animation. Nothing in
                    // this class switches it back.
                    _eventBtn.normalSprite = "MyPageScreen_UI_btn_mypage_11";
                    Animator anim = _eventBtn.GetComponent<Animator>();
                    anim.SetBool("is_event", true);
                }
                // A negative rank clears the label. A rank of 0 shows the out-of-range text. A
                // positive rank shows its place only when it is at or under the reward border.
                // Example: border 10, rank 3 shows "現在 3位"; rank 12 shows "現在 圏外".
                int rank = _result.userInfo.WEEKLY_RANK;
                bool isInvalid = (rank < 0);
                if (isInvalid) {
                    _labelRanking.text = string.Empty;
                } else {
                    int borderRank = _result.REWARD_GET_BORDER_RANK;
                    _labelRanking.text = "現在 圏外";
                    if (rank > 0) {
                        _labelRanking.text = "現在 " + ((rank <= borderRank)? rank.ToString() + "位" : "圏外");
                    }
                }

                ///※暫定処理
                _dicCharaImage = new Dictionary<int, List<API_user_getUserInfo.charaInfo>>();
                // Keys are the CHARACTER_NAME values 0 to 3. Each formation list needs at least
                // one entry, or the [0] reads below throw.
                _dicCharaImage.Add((int)CHARACTER_NAME.KAID, _result.formation01);
                _dicCharaImage.Add((int)CHARACTER_NAME.LILY, _result.formation02);
                _dicCharaImage.Add((int)CHARACTER_NAME.SILVIA, _result.formation03);
                _dicCharaImage.Add((int)CHARACTER_NAME.ZENO, _result.formation04);

                // Appends each formation's first image in key order, so the list index matches the
                // character number.
                _charaImage.Add(_dicCharaImage[(int)CHARACTER_NAME.KAID][0]);
                _charaImage.Add(_dicCharaImage[(int)CHARACTER_NAME.LILY][0]);
                _charaImage.Add(_dicCharaImage[(int)CHARACTER_NAME.SILVIA][0]);
                _charaImage.Add(_dicCharaImage[(int)CHARACTER_NAME.ZENO][0]);

                // Sized to the number of characters and zero-filled, so each character starts on
                // its first image.
                _currentCharaList = new int[_dicCharaImage.Count];

                _animFrame.SetBool("showFlg", true);

                // ログインAPI呼び出し
                Login();


                // キャラクター生成
                StartCoroutine(FirstCharacterInstance());

                break;
            case DRWwwManager.API.USER_LOGIN:

                AppDebug.Log("user/login >> call");

                // The login result is stacked, so a later page instance can reuse it when Login
                // skips the API.
                _loginData = header.getResult<API_user_login.result>();
                SAStackManager.set(_loginData);

                //check後に最終呼び出し時刻の更新
                lastCallTime_userLoginAPI = _nowTime.ToString(); //時刻更新

                // UIPageFooterGNaviの表示
                UIOverPageFooterGNavi.Instance.SetButtonEnable(true);
                _btnActiveFlg = true;

                // The step chosen below picks the first overlay. Bonus items start at LOGIN_BONUS.
                // Otherwise, pending CMs start at LOGIN_CM only when no "STACK_CM_INFO" is stored
                // yet. In any other case _step keeps its current value.
                _cmList = _loginData.cmList;
                Debug.Log("_cmList.Count : " + _cmList.Count);

                // Overrides the present badge set from the user-info response with the count from
                // the login result.
                SetIconNumber(_iconPresentNum, _loginData.CUR_PRESENT_COUNT);

                //ログイン進行状況
                if (_loginData.loginBonus.bonusItem.Count > 0) {
                    //ログインボーナスの数あれば
                    _step = LOGIN_STEP.LOGIN_BONUS;
                } else if (_cmList.Count > 0 && SAStackManager.get("STACK_CM_INFO") == null) {
                    //なければCMをチェック
                    _step = LOGIN_STEP.LOGIN_CM;
                }

                // Banners are built only after login data exists. The throttled path in Login
                // calls this too.
                SetupBunner();

                break;
            case DRWwwManager.API.USER_USEGEM:
                // Stored here and acted on in AppPageBaseAPIPopOnStartPage.
                _apResult = header.getResult<API_user_useGem.result>();
                break;
        }

    }

    /// <summary>
    /// Decides whether to call the login API or reuse the stored result. The decision compares the
    /// current server time with the static time of the last call.
    /// </summary>
    private void Login() {
        // The format has no year, so both parsed times fall in the same year, and a gap across New
        // Year is not handled as a short interval.
        string format = "MMddHHmmss";
        string lastTimeStr = lastCallTime_userLoginAPI;

        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("device_model_name", getDeviceModelName());
        postData.Add("os_div", "2");

        _nowTime = UserInfoManager.Instance.GetTime();
        // Throws if the time string does not match the format exactly.
        DateTime now = DateTime.ParseExact(_nowTime, format, null);

        //最終ログインからの制限時間（分）
        int limitMinutes = 5;

        // With no recorded previous call, the API is always called.
        if (!string.IsNullOrEmpty(lastTimeStr)) {
            DateTime lastTime = DateTime.ParseExact(lastTimeStr, format, null);

            //（今回呼ぶ時間）--（最終呼び出し時間）が5分以内　かつ
            //  呼び出し時から前の時間に跨いだ場合APIを呼ばないようにする
            if ((now - lastTime).TotalMinutes < limitMinutes && lastTime.Hour == now.Hour) {
                // Skipped only when under five minutes have passed and the hour has not changed.
                // Example: 10:50 then 10:53 is skipped, but 10:58 then 11:01 calls the API. This
                // path enables the buttons and footer and builds banners, but does not change
                // _step.
                AppDebug.Log("not Login call");
                _btnActiveFlg = true;
                UIOverPageFooterGNavi.Instance.SetButtonEnable(true);

                SetupBunner();
                return;
            }
        }
        //time系が何かしらない場合にログインAPIを呼ぶ
        AppPageBaseCallWebAPI(DRWwwManager.API.USER_LOGIN, postData);
    }

    /// <summary>
    ///   スタックマネージャーのPOP対象になった際に一度だけ呼ばれます。
    ///   呼び出し方法 (BaseClassに記載)
    /// </summary>
    /// <returns> 非表示にしたら　true </returns>
    protected override bool isPopPageOnStartPage() {
        // If the base class already handled the pop, this class does nothing further.
        if (base.isPopPageOnStartPage() == true) {
            return true;
        }
        // Each pop replays the show animation on whichever of the two quest buttons are visible.
        if (_btnBattle.gameObject.activeSelf) {
            _btnBattle.GetComponent<Animator>().SetBool("showFlg", true);
        }

        if (_btNowRelief.gameObject.activeSelf) {
            _btNowRelief.GetComponent<Animator>().SetBool("showFlg", true);
        }

        // Opens at most one overlay per call and moves _step forward, so repeated pops walk the
        // chain. The order is bonus, then notices, then each CM in turn, then nothing.
        switch (_step) {
            case LOGIN_STEP.LOGIN_BONUS:
                // The notice badge is cleared because the notice page opens next.
                SetIconNumber(_iconNoticeNum, 0);

                //描画開始
                _step = LOGIN_STEP.LOGIN_NOTICE;
                return ((SAUIOverFrameManager)OwnerScreenManager).PageOpenOverFrame("RES_ID_UIPageLoginBonus");

            case LOGIN_STEP.LOGIN_NOTICE:

                // After the notice page, the CM step follows only if CMs remain.
                if (_cmList.Count <= 0 || _cmList == null) {
                    _step = LOGIN_STEP.LOGIN_NOTHING;
                } else {
                    _step = LOGIN_STEP.LOGIN_CM;
                }

                return ((SAUIOverFrameManager)OwnerScreenManager).PageOpenOverFrame("RES_ID_UIPageInfo_Top");

            case LOGIN_STEP.LOGIN_CM:
                // The first CM is handed to the notice page through the stack and removed from the
                // list. Once "STACK_CM_INFO" is set, a later login response will not start the CM
                // step.
                SAStackManager.set("STACK_CM_INFO", _cmList[0]);
                _cmList.Remove(_cmList[0]);   //取得したものを消す

                if (_cmList.Count <= 0 || _cmList == null) {
                    // マイページから一度でも遷移したらCMはもう出さない
                    _step = LOGIN_STEP.LOGIN_NOTHING;
                }

                return ((SAUIOverFrameManager)OwnerScreenManager).PageOpenOverFrame("RES_ID_UIPageLoginNotice");

            case LOGIN_STEP.LOGIN_REVIEW:
                _step = LOGIN_STEP.LOGIN_NOTHING;

                return ((SAUIOverFrameManager)OwnerScreenManager).PageOpenOverFrame("RES_ID_UIPAGEOTHER_REVIEW");
            default:
                // チュートリアルバルーン生成
                if (SAStackManager.get("TUTORIAL_BALLOON_1") != null) {
                    UIOverPageFooterGNavi.Instance.CreateTutorialBalloon();
                    SAStackManager.set("TUTORIAL_BALLOON_1", null);
                }
                break;
        }

        return false;
    }

    /// <summary>
    ///   スタックマネージャーのPOP対象になった際に一度だけ呼ばれます。
    ///   呼び出し方法 ( (API通信の呼び出し「 AppPageBaseCallWebAPI 」する場合は、必ずこちらを使用する事 )
    /// </summary>
    /// <returns> 非表示にしたら　true </returns>
    protected override bool AppPageBaseAPIPopOnStartPage() {
        switch (APILastCallhandler.APICode) {
            case DRWwwManager.API.SYSTEM_GETPARAMETER:
                //1回しか呼ばない想定
                break;
            case DRWwwManager.API.USER_USEGEM:
                // A negative ERR_CODE is an error. Only -108 gets a dialog, which reports too few
                // gems and offers the shop; other negative codes show nothing. Success shows a
                // confirmation and reloads the AP counters from the response.
                if (_apResult.ERR_CODE < 0) {
                    switch (_apResult.ERR_CODE) {
                        case -108:
                            UIPageCommon_YesNoDialog.OpenDialog(OwnerScreenManager, "回復できません", "ソウルジェムが足りません\n購入しますか？", "", delegate (bool dialogResult) {
                                if (dialogResult) {
                                    //AP回復Gem不足時の購入画面へ遷移
                                    SAUISystemManager.setScreenChange(("RES_ID_UIScreenShop").ToUpper());
                                }
                            }, string.Empty, string.Empty);
                            break;
                    }
                } else {
                    UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "確認", "APを回復しました！", true, null, string.Empty);

                    SetAPInfo(_apResult.AP, _apResult.MAX_AP, _apResult.apRecoveryTime, _apResult.AP_MAX_RECOVERY_TIME, _apResult.GEM);

                }
                break;
        }

        return false;
    }

    /// <summary>
    ///   通信正常終了時に 呼ばれるメソッドです。
    ///   呼び出し方法「 AppPageBaseCallWebAPI 」する場合は、必ずこちらを使用する事 )
    /// </summary>
    /// <param name="header"></param>
    protected override void APISuccessCallback(DRWwwBase.Header header) {
        // Dispatches on the request path. A successful shop execution with a positive payment id
        // is reported back to StoreManager.
        switch (header.requestUrl) {
            case "shop/execute.json":
                AppDebug.Log("[payment increment]success increment Item!");

                API_shop_execute.result data = header.getResult<API_shop_execute.result>();

                if (0 < data.payment_id) {
                    StoreManager.Instance.finishIncrementItem(data.payment_id.ToString(), data.resultCode);
                }
                break;
        }
    }

    /// <summary>
    /// Waits the given seconds, then sets "showFlg" on the button's Animator.
    /// </summary>
    private IEnumerator SetAnimationFlg(UIButton btn, float time) {
        yield return new WaitForSeconds(time);
        Animator anim = btn.GetComponent<Animator>();
        anim.SetBool("showFlg", true);
    }

    //キャラクター初期化処理
    private IEnumerator FirstCharacterInstance() {
        // Waits one fade-out duration before creating the first character.
        yield return new WaitForSeconds(CHR_ALPHA_END_SPEED);

        // PlayerPrefsに前回保存した現在のキャラ添字を取得
        _currentCharaNumber = PlayerPrefs.GetInt("CURRENT_CHARA_NUMBER");

        // 現在のキャラを生成
        _currentCharacter = WeldaNex.SACustomBehaviour.CreateWork(_charaPrefab, transform);
        _currentCharacterDetail = _currentCharacter.GetComponent<UIMyRoomCharacter>();
        _currentCharacterDetail.setCharacterTexture(_charaImage[_currentCharaNumber]);
        // A tap cycles the character's images and a drag swaps characters.
        EventDelegate.Add(_currentCharacterDetail._button.onClick, ChangeCharacterImage);
        _currentCharacter.GetComponent<OnDragButton>().callback = CharacterDraged;
        _btnLeft.isEnabled = true;
    }

    protected override bool UITouchEnableTriggerd() {
        base.UITouchEnableTriggerd();

        // Always reports true after notifying the base class.
        return true;
    }

    /// <summary>
    /// UIタッチ無効オブジェクト有効時通知
    /// </summary>
    protected override void UITouchDisableTriggerd() {
        base.UITouchDisableTriggerd();
    }

    /// <summary>
    /// UIDeleteBaseのDelete時に通知
    /// </summary>
    public override void UIDeleteTriggerd() {
        base.UIDeleteTriggerd();
    }

    /// <summary>
    /// ボタンクリック監視  
    /// [ボタンにこのスクリプトの GamePageButtonClick を登録してください]
    /// </summary>
    /// <param name="btn"></param>
    protected override void UIButtonClicked(UIButton btn) {
        //ボタン処理がロックされていたら処理しない
        if (!_btnActiveFlg) {
            return;
        }
        // Dispatches on the GameObject name, so renaming a button in the scene stops its action
        // here.
        switch (btn.name) {
            case "bt_Ranking":
                SAUISystemManager.setScreenChange("RES_ID_UISCREENRANKING");
                break;
            case "bt_Guild":
                SAUISystemManager.setScreenChange("RES_ID_UIScreenGuild");
                break;
            case "bt_Present":
                SAUISystemManager.setScreenChange("RES_ID_UIScreenPresent");
                break;
            case "bt_Friend":
                SAUISystemManager.setScreenChange("RES_ID_UIScreenFriend");
                break;
            case "bt_Achivement":
                SAUISystemManager.setScreenChange("RES_ID_UIScreenAchivement");
                break;
            case "bt_Notice":
                // Clears the notice badge, but _result.newMessageCount keeps its value.
                if (_result.newMessageCount > 0) {
                    SetIconNumber(_iconNoticeNum, 0);
                }
                ((SAUIOverFrameManager)OwnerScreenManager).PageOpenOverFrame("RES_ID_UIPageInfo_Top");
                break;
            case "bt_Profile":
                // The profile page reads the own user id from the stack.
                SAStackManager.set("STACK_USERDETAIL_ID", UserInfoManager.Instance.GetUserId());
                ((SAUIOverFrameManager)OwnerScreenManager).PageOpenOverFrame("RES_ID_UIPagePlayerStatus");
                break;
            case "bt_Item":
                ((SAUIOverFrameManager)OwnerScreenManager).PageOpenOverFrame("RES_ID_UIPageOther_ArousalMaterial");
                break;
            case "bt_other":
                // Toggles the extra list. The user badge is hidden while the list is open, but
                // only when there are requests to show.
                _uiMyRoomFrame.FreamAnimEnd();
                IsShowListButton = IsShowListButton ? false : true;
                _btListAnimator.SetBool("showFlg", IsShowListButton);

                if (_result.guildInfo.GUILD_REQUEST_CNT + _result.userInfo.FRIEND_REQ_CNT > 0) {
                    _iconUserNum.gameObject.SetActive(!IsShowListButton);
                }

                break;
            case "bt_NowConnectBattle": {
                    // Tells the battle flow to return here, and passes the current quest info
                    // through the stack.
                    SAStackManager.set("BATTLE_END_BACK_PAGE", "RES_ID_UIPAGEMYPAGE_TOP");

                    UIPageMap_Encount.EncountInfo info = new UIPageMap_Encount.EncountInfo(_result.userInfo);

                    SAStackManager.set(info);

                    OwnerScreenManager.PageOpen("RES_ID_UIPageMap_BattleDetail", true);
                }
                break;
            case "bt_NowRelief": {
                    ((SAUIOverFrameManager)OwnerScreenManager).PageOpenOverFrame("RES_ID_UIPageMypage_ReliefList");
                }
                break;
            case "bt_event":
                SAUISystemManager.setScreenChange("RES_ID_UIScreenMap", "RES_ID_UIPageMap_EventMain");
                break;
            //※左右ボタンでのもの
            //キャラクター入れ替え処理
            case "bt_CharaChangeLeft":
                // A swap only starts while no other swap is running.
                if (_chStandbyFlg) {
                    chSetTween(_currentCharacter, TWEEN_TYPE.LEFT_END);
                }
                break;
            case "bt_CharaChangeRight":
                if (_chStandbyFlg) {
                    chSetTween(_currentCharacter, TWEEN_TYPE.RIGHTT_END);
                }
                break;
            //バナー
            case "bt_bannerLeft":
                SelectBunnerOffset(-1);
                break;
            case "bt_bannerRight":
                SelectBunnerOffset(1);
                break;
            case "Ap_text_btn":
                // Recovery is offered only while AP is below max. Confirming sends the gem cost
                // shown in the dialog.
                if (!_isApFull) {
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    sb
                    .Append("ソウルジェムを")
                    .Append(_apRecoverGemCount.ToString())
                    .Append("個使って\nAPを回復しますか？");

                    UIPageCommon_YesNoDialog.OpenDialog(OwnerScreenManager, "AP回復", sb.ToString(), "", delegate (bool dialogResult) {
                        if (dialogResult) {
                            //OKをタップした時の処理
                            Dictionary<string, string> postData = new Dictionary<string, string>();
                            postData.Add("device_model_name", getDeviceModelName());
                            postData.Add("use_div", "1");
                            postData.Add("use_cnt", _apRecoverGemCount.ToString());
                            AppPageBaseCallWebAPI(DRWwwManager.API.USER_USEGEM, postData);
                        }
                    }, string.Empty, string.Empty);

                } else {
                    AppDebug.Log("満タン");
                }

                break;
            case "UIBannerObject":
            // Instantiated banners carry the "(Clone)" suffix, so both names are matched.
            case "UIBannerObject(Clone)":
                UIBannerObject bn = btn.gameObject.GetComponent<UIBannerObject>();
                bn.BannerClick(OwnerScreenManager);
                break;
        }
    }

    /// <summary>
    /// tween呼び出し（型で行うような処理と画像は一つなので生成処理を記載）
    /// </summary>
    private void chSetTween(GameObject gm, TWEEN_TYPE type) {
        // Locks swaps until the outgoing fade finishes. RIGHTT_END moves the current character to
        // +SCREEN_WIDTH and spawns the next one at -SCREEN_WIDTH, moving the index up; LEFT_END
        // does the opposite and moves it down. The START cases bring the new character to x 0,
        // fading from 0 to 1.
        _chStandbyFlg = false;
        switch (type) {
            case TWEEN_TYPE.RIGHT_START:
                SetTweenCharacter(gm, 0, CHR_MOVE_START_SPEED, 0, 1, CHR_ALPHA_START_SPEED);
                break;
            case TWEEN_TYPE.LEFT_START:
                SetTweenCharacter(gm, 0, CHR_MOVE_START_SPEED, 0, 1, CHR_ALPHA_START_SPEED);
                break;
            case TWEEN_TYPE.RIGHTT_END:
                SetTweenCharacter(gm, SCREEN_WIDTH, CHR_MOVE_END_SPEED, 1, 0, CHR_ALPHA_END_SPEED, true);
                CharaCreate(TWEEN_TYPE.RIGHT_START);
                break;
            case TWEEN_TYPE.LEFT_END:
                SetTweenCharacter(gm, -SCREEN_WIDTH, CHR_MOVE_END_SPEED, 1, 0, CHR_ALPHA_END_SPEED, true);
                CharaCreate(TWEEN_TYPE.LEFT_START);
                break;
        }
    }

    //共通処理
    private void SetTweenCharacter(GameObject gm, float x, float time, float fromAlpha, float toAlpha, float speed, bool complete = false) {
        //MOVE
        Hashtable hash = new Hashtable();
        // Moves the object along local x only, over the given time.
        hash.Add("x", x);
        hash.Add("time", time);
        hash.Add("islocal", true);
        iTween.MoveTo(gm, hash);
        //TWEEN_ALPHA
        TweenAlpha tweenAlpha = gm.AddComponent<TweenAlpha>();
        tweenAlpha.from = fromAlpha;
        tweenAlpha.to = toAlpha;
        tweenAlpha.duration = speed;
        if (complete) {
            EventDelegate.Add(tweenAlpha.onFinished, CompleteHandler_character);
        }
    }

    //キャラ生成の共通処理
    private void CharaCreate(TWEEN_TYPE type) {
        //--生成処理--
        _nextChara = WeldaNex.SACustomBehaviour.CreateWork(_charaPrefab, transform);
        _nextChara.GetComponent<OnDragButton>().callback = CharacterDraged;

        switch (type) {
            case TWEEN_TYPE.RIGHT_START:
                _nextChara.transform.localPosition = new Vector2(-SCREEN_WIDTH, 0);
                _currentCharaNumber++;
                break;
            default:
                _nextChara.transform.localPosition = new Vector2(SCREEN_WIDTH, 0);
                _currentCharaNumber--;
                break;
        }
        // Wraps the index at both ends. Example: with 4 characters, 3 plus 1 becomes 0, and 0
        // minus 1 becomes 3.
        if (_currentCharaNumber > _charaImage.Count - 1) {
            _currentCharaNumber = 0;
        } else if (_currentCharaNumber < 0) {
            _currentCharaNumber = _charaImage.Count - 1;
        }

        // PlayerPrefsに保存
        PlayerPrefs.SetInt("CURRENT_CHARA_NUMBER", _currentCharaNumber);

        _currentCharacterDetail = _nextChara.GetComponent<UIMyRoomCharacter>();
        // Shows the image last chosen for this character, not always its first one.
        _currentCharacterDetail.setCharacterTexture(_dicCharaImage[_currentCharaNumber][_currentCharaList[_currentCharaNumber]]);
        // The tap handler is attached here, so it targets this new instance.
        EventDelegate.Add(_currentCharacterDetail._button.onClick, ChangeCharacterImage);
        //tween処理
        chSetTween(_nextChara, type);
    }

    private void CharacterDraged(bool direction) {
        // A true direction sends the current character left and false sends it right. Both are
        // ignored while a swap runs.
        if (direction) {
            if (_chStandbyFlg) {
                chSetTween(_currentCharacter, TWEEN_TYPE.LEFT_END);
            }
        } else {
            if (_chStandbyFlg) {
                chSetTween(_currentCharacter, TWEEN_TYPE.RIGHTT_END);
            }
        }
    }

    private void CompleteHandler_character() {
        //終わったら現状のを消してから差し替える
        Destroy(_currentCharacter);
        _currentCharacter = _nextChara;
        _chStandbyFlg = true;
    }

    private void ChangeCharacterImage() {
        // Only works when no swap is running, the character reports no change in progress, and it
        // has more than one image. The chosen index moves up and wraps. Example: 3 images, index 2
        // becomes 3, then wraps to 0.
        if (_chStandbyFlg && !_currentCharacterDetail.getChangeFlg() && _dicCharaImage[_currentCharaNumber].Count > 1) {
            _currentCharaList[_currentCharaNumber]++;
            int index = _currentCharaList[_currentCharaNumber];

            if (index >= _dicCharaImage[_currentCharaNumber].Count) {
                _currentCharaList[_currentCharaNumber] = 0;
                index = 0;
            }
            // The flag is set before the texture is changed.
            _currentCharacterDetail.IsSoulChange = true;
            _currentCharacterDetail.setCharacterTexture(_dicCharaImage[_currentCharaNumber][index]);

        }
    }

    //アイコンごとの表示処理
    private void SetIconNumber(GameObject gm, int number) {
        // A positive number shows the badge, capped as "99+" above 99 (150 shows "99+"), and adds
        // "_add" to the parent button's sprite once. Zero or less hides the badge and removes that
        // suffix. The Contains checks keep the suffix from doubling or going missing.
        var iconNumTxt = string.Empty;
        UIButton iconBtn = gm.transform.parent.GetComponent<UIButton>();
        if (number > 0) {
            gm.SetActive(true);
            if (number > 99) {
                iconNumTxt = "99+";
            } else {
                iconNumTxt = number.ToString();
            }
            gm.GetComponentInChildren<UILabel>().text = iconNumTxt.ToString();
            if (iconBtn != null && !iconBtn.normalSprite.Contains("_add")) {
                iconBtn.normalSprite += "_add";
            }
        } else {
            gm.SetActive(false);
            iconNumTxt = number.ToString();
            if (iconBtn != null && iconBtn.normalSprite.Contains("_add")) {
                iconBtn.normalSprite = iconBtn.normalSprite.Replace("_add", string.Empty);
            }
        }
    }

    //デバイス名取得処理（OS_TYPE+デバイス名）
    public static string getDeviceModelName() {
        var deviceName = string.Empty;
        // Joins the OS string and device model with "#" and URL-escapes the result for the post
        // data.
        deviceName = SystemInfo.operatingSystem + "#" + SystemInfo.deviceModel;
        return WWW.EscapeURL(deviceName);
    }

    public void SetAPInfo(int AP, int maxAP, float APRecoveryTime, int APMaxRecoveryTime, int Gem) {

        // Seconds to the next point are the remainder of full-recovery time divided by the
        // per-point interval. Example: 700 and 300 give 100. An exact multiple such as 600 gives
        // 0, which the check below turns into a full 300.
        _nowApCount = AP;
        _maxApCount = maxAP;
        _apRecoverytimer = APRecoveryTime;
        _currentRecovery = APMaxRecoveryTime;
        _nowApTimeCount = _currentRecovery % _apRecoverytimer;

        //満タン時にプッシュ通知
        LocalPush.Instance.fullRecoveryNotification(DateTime.UtcNow.AddSeconds(APMaxRecoveryTime));

        if (_nowApTimeCount == 0) {
            _nowApTimeCount = _apRecoverytimer;
        }

        _labelAp.text =
           _nowApCount.ToString() +
           "/" +
           _maxApCount.ToString();

        _apGauge.SetGaugePoint(_nowApCount, _maxApCount);

        _labelStone.text = Gem.ToString();
    }

    /// <summary>
    /// エラー発生時の処理.
    /// </summary>
    protected override void Error() {
        //エラー処理
        SAUISystemManager.setScreenChange("RES_ID_UIScreenTitle", true);
    }

    private void SetupBunner() {
        // With an empty list the root stays hidden. Otherwise each banner is created under the
        // grid and added to _bunnerList, and the grid repositions. The onCenter callback is
        // attached in both cases.
        if (_loginData.bannerList.Count == 0) {
            _bannerRoot.gameObject.SetActive(false);
        } else {
            _bannerRoot.gameObject.SetActive(true);

            foreach (API_user_login.bannerInfo bannerInfo in _loginData.bannerList) {
                GameObject obj = WeldaNex.SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIBannerObject"), _bannerParent.transform);
                UIBannerObject bannerObj = obj.GetComponent<UIBannerObject>();
                bannerObj.SetData(bannerInfo);
                _bunnerList.Add(bannerObj);
            }
            _bannerParent.repositionNow = true;
        }
        UICenterOnChild centerOn = _bannerParent.GetComponent<UICenterOnChild>();

        centerOn.onCenter = SetBunnerTimeReset;

        // バナーの中央オブジェクトにする
        SelectBunnerOffset(0);
        updateButtonDelegate();
    }

    private void SelectBunnerOffset(int offset) {
        // With no centered object the first banner is chosen whatever the offset. Otherwise the
        // current index plus the offset wraps at both ends. Example: 3 banners, centered at 2,
        // offset 1 gives 3, so the first banner. Centered at 0 with offset -1 gives the last.
        int offsetIndex = 0;
        UICenterOnChild centerOn = _bannerParent.GetComponent<UICenterOnChild>();
        GameObject centerdObj = centerOn.centeredObject;

        List<Transform> childs = _bannerParent.GetChildList();
        if (childs.Count == 0) {
            return;
        }
        if (centerdObj != null) {
            offsetIndex = childs.IndexOf(centerdObj.transform) + offset;
        }

        if (offsetIndex >= childs.Count) {
            offsetIndex = 0;
        }

        if (offsetIndex < 0) {
            offsetIndex = childs.Count - 1;
        }

        centerOn.CenterOn(childs[offsetIndex]);
    }

    private void SetBunnerTimeReset(GameObject go) {
        // Runs on every centering, including manual arrow taps, so each restarts the five-second
        // countdown.
        _bannerChangeTimer = 5.0f;
    }
}
