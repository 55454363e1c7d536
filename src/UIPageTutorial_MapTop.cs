/*
 * Start page of the tutorial map. It stores the current step's talk JSON ID on the stack, opens
 * the map main page once touch is enabled, and when resumed after that, advances the step and
 * switches back to the tutorial screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPageTutorial_MapTop : UIPageAppBase
{
    private bool _isPlayEnd = false;

    protected override void UIInit()
    {
        int tutoStep = (int)UIPageTutorial_Top.GetCurrentTutorialStep();
        // For example, STEP_100_MAP (1000) gives talk_tutorial_1000_map_json.
        WeldaNex.SAStackManager.set("UIPageCommon_Talk::talkJsonResID", "talk_tutorial_" + tutoStep + "_map_json");
        StartCoroutine(CheckOvserver());
        SetInitComplete();
    }

    IEnumerator CheckOvserver()
    {
        while (!IsTouchEnable)
            yield return 0;

        OwnerScreenManager.PageOpen("RES_ID_UIPAGETUTORIAL_MAPMAIN");
        _isPlayEnd = true;
    }

    protected override bool isPopPageOnStartPage()
    {
        if (_isPlayEnd)
        {
            UIPageTutorial_Top.ProgressTutorialStep(UIPageTutorial_Top.GetCurrentTutorialStep());
            WeldaNex.SAUISystemManager.setScreenChange("RES_ID_UIScreenTutorial");
        }
        return base.isPopPageOnStartPage();
    }



	protected override void UIButtonClicked(UIButton btn) 
    {
	}
}
