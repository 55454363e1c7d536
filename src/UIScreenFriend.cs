/*
 * Waits a frame at a time until the attached SAUIOverFrameManager reports idle, then marks this
 * screen's initialisation complete.
 */
using UnityEngine;
using WeldaNex;

public class UIScreenFriend : UIScreenGNaviBase
{
    protected override void UIInit()
    {
        base.StartCoroutine(LoadEndWait());
    }

    System.Collections.IEnumerator LoadEndWait()
    {
        while (!GetComponent<SAUIOverFrameManager>().IsStateIdle)
        {
            yield return 0;
        }
        SetInitComplete();

        yield return 0;
    }
}
