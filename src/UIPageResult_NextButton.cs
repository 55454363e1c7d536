/*
 * Holds two navigation buttons that change to the my page screen or the map screen. Init completes
 * immediately, and the other lifecycle overrides only call the base class.
 */
using UnityEngine;
using WeldaNex;
using static DRWwwManager;

public class UIPageResult_NextButton : SAUIPageBase
{
    #region Action
    protected override void UIInit()
    {
        SetInitComplete();
    }

    protected override void UIInitEnd()
    {
        base.UIInitEnd();
    }

    protected override void UIUpdate()
    {
        base.UIUpdate();
    }

    protected override void UIButtonClicked(UIButton btn)
    {
        // Buttons are matched by object name; clicks on buttons with any other name do nothing.
        switch (btn.name)
        {
            case "btMyPage":
                SAUISystemManager.setScreenChange("RES_ID_UIScreenMypage");
                break;
            case "btMap":
                SAUISystemManager.setScreenChange("RES_ID_UIScreenMap");
                break;
        }
    }

    protected override void UIShowContentTriggerd()
    {
        base.UIShowContentTriggerd();
    }

    protected override bool UITouchEnableTriggerd()
    {
        base.UITouchEnableTriggerd();
        // Returns true whatever the base call returns.
        return true;
    }

    protected override void UITouchDisableTriggerd()
    {
        base.UITouchDisableTriggerd();
    }

    protected override void UIHideContentTriggerd()
    {
        base.UIHideContentTriggerd();
    }

    public override void UIDeleteTriggerd()
    {
        base.UIDeleteTriggerd();
    }
    #endregion
}
