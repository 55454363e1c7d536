/*
 * Drives the title page through a state machine. A title tap starts registration for a new user,
 * or a user-info API call for an existing one. Both paths lead to a version check against the
 * server's latest version, then an optional download page, a fade, and finally a switch to the
 * tutorial or my-page screen. setStatus records each state and runs its entry action, while
 * isPopPageOnStartPage moves VERSION_CHECK and DOWNLOAD forward. Buttons work only in
 * WAIT_FIRST_TAP.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using WeldaNex;

public class UIPageTitle_Top : UIPageAppBase
{
    [SerializeField]
    UILabel _verLabel;
    [SerializeField]
    UILabel _userIdLabel;
    [SerializeField]
    GameObject _objPressStart;
    [SerializeField]
    private UIButton[] _btList;                 //タイトルメニューボタン
    [SerializeField]
    GameObject _objTransitionBoard;
    bool _isEnteredName = false;

    /// <summary>
    /// Filled by regestCallback or by the API response header, then compared part by part in
    /// VERSION_CHECK.
    /// </summary>
    private string _latestVersionCode = string.Empty;
    private STATE _status;
    private enum STATE
    {
        WAIT_FIRST_TAP,
        WAIT_USER_REGIST,
        VERSION_CHECK,
        DOWNLOAD,
        START_FADE,
        COMPLETE,
    }
    protected override void UIInit()
    {

        if (_verLabel != null) { _verLabel.text = "ver " + UserInfoManager.Instance.GetApplicationVersion(); }

        // The ID label is shown only when the account has a user ID; otherwise it is hidden.
        if (_userIdLabel != null)
        {
            if(!string.IsNullOrEmpty(AccountManager.UserId))
            {
                _userIdLabel.text = "ID : " + UserInfoManager.Instance.GetUserId();
            }
            else
            {
                AppDebug.Log("ユーザーID未設定");
                _userIdLabel.gameObject.SetActive(false);
            }
        }

        SetInitComplete();
    }

    protected override void UIButtonClicked(UIButton btn)
    {
        // Once the flow leaves WAIT_FIRST_TAP, every button is ignored, including take-over and
        // contact, so repeated taps cannot restart the flow.
        if (_status != STATE.WAIT_FIRST_TAP) { return; }
        switch (btn.name)
        {
            case "btTitle":
                setStatus(STATE.WAIT_USER_REGIST);
                break;

            case "btTakeOver":
                OwnerScreenManager.PageOpen("RES_ID_UIPageTitle_TakeOverInputCode", true);
                break;

            case "btContactUs":
                UIPageCommon_WebViewDialog.openDialog(this.OwnerScreenManager, "(仮タイトル)",URL_LIST.CONTACT_US+ URL_LIST.GetUserInfoParam(true));
                break;
        }
    }

    /// <summary>
    /// Result from the registration page. On success it saves a preference marker, commits the ad
    /// handler's connection, keeps the latest version and moves to VERSION_CHECK. Otherwise it
    /// returns to WAIT_FIRST_TAP so the title button works again.
    /// </summary>
    void regestCallback(bool isEntered , string latestVersion)
    {
        if (isEntered == true)
        {
            PlayerPrefs.SetString("V109_CACHE_UPDATE_COMPLETE_PREFS_LABEL", "V109_CACHE_UPDATE_COMPLETE_PREFS_LABEL");
            PlayerPrefs.Save();
            AppNoahHandler.Instance.CommitAndConnect();
            _latestVersionCode = latestVersion;
            setStatus(STATE.VERSION_CHECK);
        }
        else
        {
            setStatus(STATE.WAIT_FIRST_TAP);
        }
    }

    /// <summary>
    /// Handles the USER_GET_INFO response for already registered users. It takes the latest version
    /// from the response header and then follows the same path as a successful registration.
    /// </summary>
    protected override void AppPageBaseAPICallback(APICallHandler handle, DRWwwBase.Header header)
    {
        _latestVersionCode = header.latestVersion;
        setStatus(STATE.VERSION_CHECK);

    }
    protected override bool isPopPageOnStartPage()
    {
        // The base check takes priority: when it returns true, no state is advanced.
        if (base.isPopPageOnStartPage()) { return true; }
        switch(_status)
        {
            case STATE.VERSION_CHECK:

                // Versions are compared part by part from the left. For example, latest 1.2.10
                // against current 1.2.9 first differs at the third part, where 10 > 9, so an
                // update is needed. A lower latest part ends the loop with no update.
                var latestArray = _latestVersionCode.Split(new char[] { '.' });
                var nowArray = UserInfoManager.Instance.GetApplicationVersion().Split(new char[] { '.' });
                AppDebug.Log("バージョン確認\n latest:" + _latestVersionCode + "\n now:" + UserInfoManager.Instance.GetApplicationVersion());
                bool isUpdate = false;
                try
                {
                    for (int i = 0; i < latestArray.Length; i++)
                    {
                        int latest = int.Parse(latestArray[i]);
                        int now = int.Parse(nowArray[i]);
                        if (latest > now)
                        {
                            isUpdate = true;
                            break;
                        }
                        else if (latest < now)
                        {
                            break;
                        }
                    }
                }
                catch
                {
                    // A part that is not numeric, or a current version with fewer parts than the
                    // latest, throws; the flow then treats it as no update and goes on to
                    // DOWNLOAD.
                    isUpdate = false;
                }
                if (isUpdate)
                {
                    UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "アプリ更新のお知らせ", "新しいバージョンのアプリが\nリリースされました\n\nアップデートをご確認ください",
						false, (new System.Action(OkDialogCallBack)));
                    // Returning to WAIT_FIRST_TAP lets the user tap the title again after the
                    // dialog.
                    setStatus(STATE.WAIT_FIRST_TAP);
                }
                else
                {
                    setStatus(STATE.DOWNLOAD);
                }
                break;
            case STATE.DOWNLOAD:
                setStatus(STATE.START_FADE);
                break;
        }
        return false;
    }

	//アプリのポップアップでのOKボタンを押したらアプリに直接行かずに
	//別アプリが呼び出されるので一応こんなことしておきます・・・
	public void OkDialogCallBack()
	{
		Application.OpenURL ("https://play.google.com/store/apps/details?id=jp.co.talrolio.soulsalchemist");
	}

    /// <summary>
    /// Nothing in this file calls this method, yet it is the only way into COMPLETE.
    /// </summary>
    public void MoveToNextScreen()
    {
        setStatus(STATE.COMPLETE);
    }

    private void setStatus(STATE state)
    {
        _status = state;
        string pageName = string.Empty;
        WeldaNex.SAUIContentBase.SenderBase sender = null;
        switch (_status)
        {
            case STATE.WAIT_USER_REGIST:
                // A null or empty user ID opens the registration page with regestCallback as its
                // sender. Otherwise it calls the user-info API and resets local notifications.
                if (AccountManager.UserId == null || AccountManager.UserId == string.Empty)
                {
                    sender = new UIPageRegist.Sender(regestCallback);
                    pageName = "RES_ID_UIPageRegist";
                }
                else
                {
                    //ユーザー登録ずみ
					Dictionary<string, string> saveData = new Dictionary<string, string>();
					AppPageBaseCallWebAPI (DRWwwManager.API.USER_GET_INFO, saveData);

                    //ローカル通知再設定
                    LocalPush.Instance.appointomentNotification();
                }

                break;

            case STATE.VERSION_CHECK:
                break;

            case STATE.DOWNLOAD:
                // The flag defaults to 1 when missing, so the first run opens the download page
                // and then clears the flag. Later runs skip straight to START_FADE.
                if (PlayerPrefs.GetInt(AppDef.PREFS_HASH.VERSION_UPDATED_FLG.ToString(), 1) == 1)
                {
                    pageName = "RES_ID_UIPAGETITLE_DOWNLOAD";
                    PlayerPrefs.SetInt(AppDef.PREFS_HASH.VERSION_UPDATED_FLG.ToString(), 0);
                    PlayerPrefs.Save();
                }
                else
                {
                    // The nested call runs START_FADE's entry action. This call's pageName stays
                    // empty, so no page is opened here.
                    setStatus(STATE.START_FADE);
                }
                break;

            case STATE.START_FADE:
                SAAudioManager.Play(AUDIO.SE.SE_0003, false, 0f);
                // Enabling the animator starts the transition board's animation; the state does
                // not change here.
                _objTransitionBoard.GetComponent<Animator>().enabled = true;
                break;
            case STATE.COMPLETE:

				// Any tutorial step other than finished sends the user to the tutorial screen,
				// with a balloon flag put on the stack.
				if (AccountManager.TutorialStep != UIPageTutorial_Top.TUTORIAL_STATE.STEP_990_FINISHED.ToString())
                {
                    SAStackManager.set("TUTORIAL_BALLOON_1", 1);
                    SAUISystemManager.setScreenChange("RES_ID_UIScreenTutorial");
                }
                else
                {
					AppDebug.Log (AccountManager.UserId);
                    SAUISystemManager.setScreenChange("RES_ID_UISCREENMYPAGE");
                }
                break;
        }

        // Only a new user's registration and the first DOWNLOAD set pageName, so only those open a
        // page.
        if (!string.IsNullOrEmpty(pageName))
        {
            StartCoroutine(pageopenWait(pageName, sender));
        }
    }

    IEnumerator pageopenWait(string pagename, WeldaNex.SAUIContentBase.SenderBase sender)
    {
        // Waits frame by frame until touch is enabled; the sender is passed to PageOpen unchanged.
        while(!IsTouchEnable)
        {
            yield return 0;
        }
        OwnerScreenManager.PageOpen(pagename, sender, true);
    }
}
