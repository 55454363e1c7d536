/*
 * Shows a failed quest using the quest detail result that the first result page stored on the
 * sender. After prefab loading ends, it activates either the raid or the rush info object
 * according to the raid flag and passes it the result. Quitting moves the raid chat channel to
 * "0", clears its messages, switches to world chat and sends a resign request. When that request
 * returns, the pop handler changes screen to the map or to my page, based on the sender's
 * nextResId. Buttons are disabled while this runs and are re-enabled only if the confirmation is
 * declined.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static DRWwwManager;
using WeldaNex;

public class UIPageResult_Lose : UIPageAppBase
{
    [SerializeField]
    private UIObjResult_LoseInfo _objRaidInfo;

    [SerializeField]
    private UIObjResult_LoseInfo _objRushInfo;

    private API_maingame_getQuestDetail.result _result;

    /// <summary>
    /// Stays -1 until UIInit copies the sender's quest ID; requestQuitQuest sends this value.
    /// </summary>
    private int _currentQuestID = -1;
    #region Action
    protected override void UIInit()
    {
        UIScreenResult.Sender sender = GetSenderObject<UIScreenResult.Sender>();
        _result = sender.APIResultLose;
        _currentQuestID = sender.CurrentQuestID;
        StartCoroutine(LoadObject());
    }

    private IEnumerator LoadObject()
    {
        // Polls once per frame; DisplayPage and SetInitComplete run only after loading has ended.
        while (!SACB_IsPrefabLoadEnd())
        {
            yield return 0;
        }
        DisplayPage();
        SetInitComplete();
        yield return 0;
    }

    protected override bool AppPageBaseAPIPopOnStartPage()
    {
        AppDebug.Log("AppPageBaseAPICallback() APILastCallhandler.APICode = " + APILastCallhandler.APICode);
        switch (APILastCallhandler.APICode)
        {
            case API.MAINGAME_RESIGN_QUEST:
                {
                    // クエスト放棄リトライ処理
                    UIScreenResult.Sender sender = GetSenderObject<UIScreenResult.Sender>();
                    // The match on "MAP" ignores case because the string is upper-cased first; any
                    // other value, such as one for my page, goes to the my page screen.
                    string next = sender.nextResId;
                    AppDebug.Log("next = " + next + "□□□□□□□□□□□□□□□□□□");

                    // 受け取った画面に応じて遷移先を変える
                    if (next.ToUpper().Contains("MAP"))
                    {
                        // UIScreenMapへ遷移
                        SAUISystemManager.setScreenChange("RES_ID_UISCREENMAP",next);
                    }
                    else
                    {
                        // UISCreenMyPage遷移
                        SAUISystemManager.setScreenChange("RES_ID_UISCREENMYPAGE", next);
                    }

                    break;
                }
        }
        return false;
    }

    protected override void UIUpdate()
    {
        base.UIUpdate();
    }

    [SerializeField] UIButton[] _allButtonArray = null;

    protected override void UIButtonClicked(UIButton btn)
    {
        switch (btn.name)
        {
            case "btOK":
                {
                    setAllButtonEnable(false);
                    // The result of the next three lines: a raid that has not timed out (raid flag
                    // 1, timeover flag 0) gives false and shows the confirmation; every other
                    // combination quits without asking.
                    bool isRaid = 0 != _result.IS_RAID_FLG;
                    bool isTimeUp = 0 != _result.IS_TIMEOVER_FLG;
                    bool isTimeAndRaid = !isRaid || isTimeUp;
                    if (isTimeAndRaid)
                    {
                        quitQuestComfirmCallback(true);
                    }
                    else
                    {
                        // quitQuestComfirmCallback receives the player's choice; declining
                        // re-enables the buttons disabled above.
                        UIPageCommon_YesNoDialog.OpenDialog(OwnerScreenManager, "確認", "戦闘状況はリセットされます\nギブアップしますか？", string.Empty, quitQuestComfirmCallback, string.Empty, string.Empty);
                    }
                    break;
                }
            case "btRetry":
                {
                    // Retry goes straight to the map screen without sending a resign request.
                    setAllButtonEnable(false);
                    SAUISystemManager.setScreenChange("RES_ID_UIScreenMap");
                    break;
                }
            case "btChat":
                {
                    OwnerScreenManager.PageOpen("RES_ID_UIPageChat");
                    break;
                }
        }
    }

    private void DisplayPage()
    {
        bool isRaid = 0 != _result.IS_RAID_FLG;
        AppDebug.Log("isRaid = " + isRaid + " <<<<<<<<<<<<<<<<<<<<<<<<<<<<");
        
        // Exactly one of the two info objects is active, and only that one receives the result.
        _objRaidInfo.gameObject.SetActive(isRaid);
        _objRushInfo.gameObject.SetActive(!isRaid);

        if (isRaid) { _objRaidInfo.SetData(_result); }
        else { _objRushInfo.SetData(_result); }
        updateButtonDelegate();
    }

    private void quitQuestComfirmCallback(bool isComfirm)
    {
        if (isComfirm)
        {
            requestQuitQuest();
        }
        else
        {
            setAllButtonEnable(true);
        }
    }

    private void requestQuitQuest()
    {
        //raid_idを"0"にすることで離脱したこととする
        ChatManager.Instance.ChannelChange(
            ChatManager.CHANNEL_TYPE.RAID_CHAT,
            "0");

        //ゲリラ情報をリセットする
        ChatManager.Instance.ResetMessageList(
            ChatManager.CHANNEL_TYPE.RAID_CHAT);


        // 自動でワールドチャットのチャンネルに戻す
        ChatManager.Instance.ChannelType = ChatManager.CHANNEL_TYPE.WORLD;

        // When this request completes, AppPageBaseAPIPopOnStartPage handles MAINGAME_RESIGN_QUEST
        // and changes the screen.
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("quest_id", _currentQuestID.ToString());
        AppPageBaseCallWebAPI(API.MAINGAME_RESIGN_QUEST, dic);

    }

    private void setAllButtonEnable(bool isEnable)
    {
        // Covers only the buttons assigned in the inspector.
        foreach (UIButton button in _allButtonArray)
        {
            setButtonEnable(button, isEnable);
        }
    }

    private void setButtonEnable(UIButton targetButton, bool isEnable)
    {
        targetButton.isEnabled = isEnable;
    }

    #endregion
}
