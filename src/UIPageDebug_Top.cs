/*
 * The top debug menu routes each button, by its GameObject name, to a debug page, a screen change
 * or a scene load. Most buttons open a page through the owning screen manager. Some buttons first
 * set shared state that the destination can read: the tutorial step, SAStackManager values or
 * SystemErrorManager text. Button names that are not listed do nothing.
 */
using UnityEngine;
using WeldaNex;

public class UIPageDebug_Top : UIPageAppBase {

    private const string DEBUG_WEB_PAGE_URL = "http://203.0.113.10/souls/index.php/manage/menu";

    protected override void UIInit()
    {
        SetInitComplete();
    }

    protected override bool isPopPageOnStartPage()
    {
        return false;
    }

    protected override void UIInitEnd()
    {
        base.UIInitEnd();
    }

    // Update is called once per frame
    protected override void UIUpdate()
    {
        base.UIUpdate();

    }

    protected override void UIButtonClicked(UIButton btn)
    {
        switch (btn.name)
        {
            case "bt_DebugCheckLwf":
                {
                    OwnerScreenManager.PageOpen("RES_ID_UIPageDebug_CheckLwf", true);
                }
                break;

            case "bt_ChangeUserID":
                {
                    OwnerScreenManager.PageOpen("RES_ID_UIPageDebug_ChangeUserID", true);
                }
                break;

            case "bt_DebugTalk":
                {
                    OwnerScreenManager.PageOpen("RES_ID_UIPageDebug_Talk", true);
                }
                break;

            case "bt_CheckCharaAnime":
                {
                    OwnerScreenManager.PageOpen("RES_ID_UIPageDebug_CheckCharaAnime", true);
                }
                break;

            case "bt_DebugCheckTutorial":
                {
                    // Resets the stored tutorial step to its initial value before switching
                    // screens, so the tutorial starts from its first step.
                    AccountManager.TutorialStep = UIPageTutorial_Top.TUTORIAL_STATE.STEP_00_INITIAL.ToString();
                    SAUISystemManager.setScreenChange("RES_ID_UIScreenTutorial");
                }
                break;

            case "bt_DebugWebPage":
                {
                    // The current user ID is appended as the userId query parameter of the
                    // management page URL.
                    Application.OpenURL(DEBUG_WEB_PAGE_URL + "?userId=" + AccountManager.UserId);
                }
                break;

            case "bt_DebugCheckAnime":
                {
                    // Opens the same page as bt_CheckCharaAnime, but without the extra true
                    // argument.
                    OwnerScreenManager.PageOpen("RES_ID_UIPageDebug_CheckCharaAnime");
                }
                break;

            case "bt_DebugCheckImage":
                {
                    OwnerScreenManager.PageOpen("RES_ID_UIPageDebug_CheckImage", true);
                }
                break;

            case "bt_MotionTest":
                {
                    // Loads the MotionTest scene by name, which replaces the current Unity scene
                    // instead of going through the screen manager.
                    Application.LoadLevel("MotionTest");
                }
                break;

            case "bt_DebugTestBattle":
                {
                    // A null quest start response is stored before the main game screen opens, so
                    // the test battle does not take its quest data from a server response.
                    SAStackManager.set<API_maingame_startQuest>(null);
                    SAUISystemManager.setScreenChange("RES_ID_UISCREENMAINGAME");
                }
                break;
            case "bt_DebugSetting":
                {
                    OwnerScreenManager.PageOpen("RES_ID_UIPageDebug_Setting", true);
                }
                break;

            case "bt_DebugManual":
                {
                    // Random.Range with int arguments excludes the maximum, so this returns 0 or 1
                    // with equal chance and picks manual code 10001 or 10003.
                    if (Random.Range(0, 2) == 0)
                    {
                        SAStackManager.set("UIPageOther_Manual::ManualCode", "10001");
                    }
                    else
                    {
                        SAStackManager.set("UIPageOther_Manual::ManualCode", "10003");
                    }
                    OwnerScreenManager.PageOpen("RES_ID_UIPageOther_Manual", true);
                }
                break;

            case "bt_DebugCheckSystemError":
                {
                    // Fills SystemErrorManager with a sample update notice and store URL, then
                    // loads the systemError scene to preview it.
                    SystemErrorManager.Title = "アップデート";
                    SystemErrorManager.Message = "アプリがバージョンアップされました。\nストアより新しいバージョンをダウンロードしてください。";
                    SystemErrorManager.Url = "http://www.yahoo.co.jp/";
                    Application.LoadLevel("systemError");
                }
                break;
			case "bt_DebugSound":
				OwnerScreenManager.PageOpen("RES_ID_UIPAGEDEBUG_CHECKSOUND", true);
				break;

			case "bt_DebugEffect":
				OwnerScreenManager.PageOpen("RES_ID_UIPAGEDEBUG_CHECKEFFECT");
				break;

			case "bt_ReturnMyPage":
                {
                    // Leaves the debug menu for the my page screen.
                    SAUISystemManager.setScreenChange("RES_ID_UIScreenMyPage");
                }
                break;

            case "bt_Return":
                {
                    // Leaves the debug menu for the other screen.
                    SAUISystemManager.setScreenChange("RES_ID_UIScreenOther");
                }
                break;
        }
    }
}
