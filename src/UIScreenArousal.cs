/*
 * Completes the arousal screen's init only after the SAUIOverFrameManager on the same object
 * reports idle, checking once per frame.
 */
using UnityEngine;
using WeldaNex;
using System.Collections;
using System.Collections.Generic;

public class UIScreenArousal : SAUIScreenBase
{
	protected override void UIInit()
    {
        this.StartCoroutine(LoadEndWait());
    }

    private IEnumerator LoadEndWait()
    {
        while (!GetComponent<SAUIOverFrameManager>().IsStateIdle)
        {
            yield return 0;
        }
        this.SetInitComplete();

        yield return 0;
    }
}
