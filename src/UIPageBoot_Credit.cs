/*
 * Shows a credit page that opens the notify page once three seconds have passed and touch is
 * enabled, or at once when btBack is pressed.
 */
using UnityEngine;

public class UIPageBoot_Credit : UIPageAppBase 
{
    /// <summary>表示時間</summary>
    public const float DISPLAY_TIME = 3;

    private float _displayTime;
	
	protected override void UIInit() 
    {
        _displayTime = DISPLAY_TIME;
        SetInitComplete();
    }
    
    protected override void UIUpdate()
    {
        base.UIUpdate();
		// Time.deltaTime is scaled time, so the three-second count slows or stops along with
		// Time.timeScale.
		_displayTime -= Time.deltaTime;
		
		if (IsTouchEnable && _displayTime <= 0 )
        {
            OwnerScreenManager.PageOpen("RES_ID_UIPAGEBOOT_NOTIFY");
        }
    }
    
    protected override void UIButtonClicked(UIButton btn)
    {
        switch (btn.name)
        {
            case "btBack":
                OwnerScreenManager.PageOpen("RES_ID_UIPAGEBOOT_NOTIFY");
                break;
        }
    }
}
