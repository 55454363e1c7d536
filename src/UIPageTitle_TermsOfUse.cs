/*
 * Shows the terms of use; pressing btOk returns to the previous page.
 */
using UnityEngine;

public class UIPageTitle_TermsOfUse : UIPageAppBase
{
    protected override void UIInit()
    {
        SetInitComplete();
    }

    protected override void UIButtonClicked(UIButton btn)
    {
        switch (btn.name)
        {
            case "btOk":
                OwnerScreenManager.BackPage();
                break;
        }
    }
}
