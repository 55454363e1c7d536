/*
 * Runs the tutorial map page as a host for talk-script commands. setBattleCommand starts one
 * coroutine for each command and stores a CommandData in _nowCommand. IsBattleCommandEnd reports
 * the command finished once that coroutine calls setComplete and clears it. Clicks on the map
 * point and on the area menu's back frame are only recorded in _lastInputBtnName, which
 * InputBtnWait polls every frame and then resets. LoadEndWait requests the map prefabs before the
 * base loading continues, and a self-rescheduling coroutine keeps spawning clouds under the map
 * root.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 説明: チュートリアルマップメイン
/// </summary>
public class UIPageTutorial_MapMain : UIPageCommon_Talk
{
    /// <summary>
    /// Record of the running command, held in _nowCommand. The constructor sets Command and zeroes
    /// Param and Mode, and its switch has no effect for any case, so the string array it is given
    /// is not read.
    /// </summary>
    private class CommandData
    {
        public CommandData(COMMAND com, string[] prm )
        {
            Command = com;
            Param = 0;
            Mode = 0;

            switch (com)
            {
                case COMMAND.FIRSTTIME_ANIMATION:
                case COMMAND.SELECT_MISSION:
                    break;
            }
        }

        public COMMAND Command { get; private set; }
        public int Target { get; private set; }
        public int Param { get; set; }
        public int Mode { get; private set; }
        public Dictionary<MGChrParam, int> TargetDic { get; set; }

        /// <summary>
        /// A Target below 10 indexes Players directly. A Target of 10 or more indexes Enemies by
        /// its last digit, so 12 gives Enemies[2] and 23 gives Enemies[3].
        /// </summary>
        public MGChrParam getTargetParam
        {
            get
            {
                if(Target < 10)
                {
                    return MGManager.Battle.Players[Target];
                }
                else
                {
                    return MGManager.Battle.Enemies[Target % 10];
                }
            }
        }
    }

    /// <summary>
    /// Kind of command in progress, one for each case of setBattleCommand except FOCUS.
    /// </summary>
    enum COMMAND
    {
        FIRSTTIME_ANIMATION,
        SELECT_MISSION,
        POPUP,
    };

    /// <summary>
    /// An empty value means no click is pending. UIButtonClicked sets it, and InputBtnWait consumes
    /// it and resets it.
    /// </summary>
    private string _lastInputBtnName = string.Empty;

    UIObjCommon_FocusFrame _focusFrame;
    /// <summary>
    /// IsBattleCommandEnd returns true only while this is null, so it is non-null from
    /// setBattleCommand until the command's coroutine calls setComplete.
    /// </summary>
    private CommandData _nowCommand = null;

    [SerializeField]
    private Transform       _mapRootTrs;
    [SerializeField]
    private UIGrid          _cellGridRoot;
    [SerializeField]
    private Transform       _tutorialObjectsRootTrs;

    UIObj_TutorialMapPoint _mapPointObject;


	protected override void UIInit()
    {
        base.UIInit();
        UIPageTutorial_Top.TUTORIAL_STATE tutoStep = UIPageTutorial_Top.GetCurrentTutorialStep();
        switch (tutoStep)
        {
            case UIPageTutorial_Top.TUTORIAL_STATE.STEP_100_MAP:
                // Only the first map step sets the animator's bFirst flag; every other step leaves
                // the animator untouched.
                Animator tempAnim = GetComponent<Animator>();
                tempAnim.SetBool("bFirst", true);
                break;
            default:
                break;
        }
	}

    protected override IEnumerator LoadEndWait()
    {
        SACB_GetObjectRequest("RES_ID_UIOBJ_TUTORIALMAPPOINT", typeof(GameObject));
        SACB_GetObjectRequest("RES_ID_UIOBJ_TUTORIALAREAMENU", typeof(GameObject));
        SACB_GetObjectRequest("RES_ID_UIMAP_CLOUDOBJECT", typeof(GameObject));
        // All three prefabs must be loaded before the clouds start and before the base loading
        // runs, because CreateCloud and the command coroutines fetch them by resource ID.
        while (!SACB_IsPrefabLoadEnd())
            yield return 0;

        // This is not awaited, so the cloud loop runs alongside the base loading and keeps
        // rescheduling itself.
        StartCoroutine(CreateCloud(0.0f));

        yield return StartCoroutine(base.LoadEndWait());
    }

    /// <summary>
    /// Waits for the given delay and spawns one cloud under the map root. It then starts a fresh
    /// coroutine with a random delay of 5 to 10 seconds, so clouds keep appearing at irregular
    /// intervals.
    /// </summary>
    IEnumerator CreateCloud(float time)
    {
        yield return new WaitForSeconds(time);

        WeldaNex.SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIMAP_CLOUDOBJECT"),_mapRootTrs);
        float next = UnityEngine.Random.Range(5.0f,10.0f);
        StartCoroutine(CreateCloud(next)); 
    }

    protected override void setBattleCommand(string[] commands)
    {
        // commands[0] selects the action and the later entries are its arguments, parsed as
        // integers where needed. An unknown name does nothing except remove the focus frame.
        switch (commands[0])
        {
            case "FOCUS":
                // FOCUS x y w h reuses a single focus frame, creating it on first use, and places
                // it at (x, y) with size (w, h). It leaves _nowCommand unchanged.
                if(_focusFrame == null)
                {
                    GameObject go = WeldaNex.SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJCOMMON_FOCUSFRAME"),CacheTransform);
                    _focusFrame = go.GetComponent<UIObjCommon_FocusFrame>();
                }

                _focusFrame.Setup(
                    new Vector3(int.Parse(commands[1]), int.Parse(commands[2]), 0.0f),
                    new Vector2(int.Parse(commands[3]), int.Parse(commands[4])));
                break;
            case "OPENING_WAIT"://一番はじめのみ
                // commands[1] becomes param, and 0 selects the first-time variant of the map point
                // animation.
                _nowCommand = new CommandData(COMMAND.FIRSTTIME_ANIMATION, commands);
                StartCoroutine(commandProcess_FIRST_ANIMATION(int.Parse(commands[1])));
                break;
            case "SELECT_MISSION":
                _nowCommand = new CommandData(COMMAND.SELECT_MISSION, commands);
                StartCoroutine(commandProcess_SELECT_MISSION(int.Parse(commands[1])));
                break;
            case "POPUP":
                // commands[1] is the popup's icon resource ID and commands[2] is its caption.
                _nowCommand = new CommandData(COMMAND.POPUP, commands);
                StartCoroutine(commandUpdate_POPUP_WAIT(commands[1], commands[2]));
                break;
        }

        // Any command other than FOCUS destroys a shown focus frame, so a frame lasts only until
        // the next command.
        if (!commands[0].Equals("FOCUS") && _focusFrame != null)
        {
            Destroy(_focusFrame.gameObject);
            _focusFrame = null;
        }
    }

    void setComplete()
    {
        _nowCommand = null;
    }

    protected override bool IsBattleCommandEnd()
    {
        return (_nowCommand == null);
    }

    protected override void UIButtonClicked(UIButton btn) 
    {
        switch (btn.name)
        {
            // These two names are only recorded for InputBtnWait. A later click on either one
            // overwrites an unconsumed earlier click.
            case "btMapPointObject":
            case "btFrameBack":
                _lastInputBtnName = btn.name;
                break;
            default:
                base.UIButtonClicked(btn);
                break;
        }
	}

    //毎回同じやる、シーケンス制御用

    IEnumerator commandProcess_FIRST_ANIMATION(int param)
    {
        GameObject go = WeldaNex.SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJ_TUTORIALMAPPOINT"), _mapRootTrs, new Vector3(-584,422, 0));
        _mapPointObject = go.GetComponent<UIObj_TutorialMapPoint>();
        // The object is named btMapPointObject so that its clicks reach the matching case in
        // UIButtonClicked and the wait in commandProcess_SELECT_MISSION.
        go.name = "btMapPointObject";
        // A param of 0 passes true to SetUp and adds a one-second pause after the animation ends.
        _mapPointObject.SetUp(param == 0);

        while (!_mapPointObject.IsAnimationEnd)
            yield return 0;

        if(param == 0)
            yield return new WaitForSeconds(1);

        updateButtonDelegate();
        setComplete();
    }

    IEnumerator commandProcess_SELECT_MISSION(int param)
    {
        // The tap area stays disabled for the whole command and is re-enabled just before it
        // completes.
        setButtonActive("bt_TapArea", false);

        // A param of 0 shows a guide arrow over the map point and waits for a tap on it; any other
        // value opens the area menu directly. Both paths use _mapPointObject, which an earlier
        // OPENING_WAIT command must have created.
        if (param == 0)
        {
             GameObject go = WeldaNex.SACustomBehaviour.CreateWork(
                SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJECTMAINGAME_BUTTONINVENTORYARROW"), 
                _mapPointObject.transform, 
                new Vector3(0,50,0));

             yield return StartCoroutine(InputBtnWait("btMapPointObject"));
             Destroy(go);
        }

        GameObject menuGo = WeldaNex.SACustomBehaviour.CreateWork(
               SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJ_TUTORIALAREAMENU"),
               _cellGridRoot.transform,
               new Vector3(0,50,0));
        UIObj_TutorialAreaMenu menu = menuGo.GetComponent<UIObj_TutorialAreaMenu>();

        // updateButtonDelegate and the wait for btFrameBack start only after the menu reports
        // IsInit.
        while (!menu.IsInit)
            yield return 0;

        updateButtonDelegate();
        yield return StartCoroutine(InputBtnWait("btFrameBack"));
        
        menu.Close();

        yield return new WaitForSeconds(1);

        setButtonActive("bt_TapArea",true);
        setComplete();
    }

    IEnumerator commandUpdate_POPUP_WAIT(string resID,string caption)
    {
        while (!IsTouchEnable)
            yield return 0;
        UIPageMainGame_PopUpTutorial.Sender sender = new UIPageMainGame_PopUpTutorial.Sender();
        sender.IconResourceID = resID;
        sender.Caption = caption;
        OwnerScreenManager.PageOpen("RES_ID_UIPAGEMAINGAME_POPUPTUTORIAL", sender);

        // This one-frame yield keeps the next loop from checking IsTouchEnable in the same frame
        // that the page open was requested.
        yield return 0;

        while (!IsTouchEnable)
            yield return 0;
        setComplete();
    }

    IEnumerator InputBtnWait(string btnName)
    {
        // Clicks on another recorded name do not end this wait. Clearing the record afterwards
        // stops the same click from satisfying a later wait.
        while(_lastInputBtnName != btnName)
            yield return 0;
        WeldaNex.SAAudioManager.Play("RES_ID_SE_0001",false,2);
        _lastInputBtnName = string.Empty;
    }
}
