/*
 * Present screen whose initialization only waits, frame by frame, for the frame manager on the
 * same object to report idle, then marks setup complete.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DeviceKit.MiniJSONLib;

using WeldaNex;

/// <summary>
/// プレゼント画面クラス
/// </summary>
public class UIScreenPresent : SAUIScreenBase
{

	protected override void UIInit ()
	{
		base.StartCoroutine(LoadEndWait());
	}

	//===============================================================
	// SUB
	//===============================================================
    /// <summary>
    /// ロード待ち
    /// </summary>
    /// <returns></returns>
    private IEnumerator LoadEndWait()
    {
		// The component is looked up each frame and must be on this GameObject.
		while(!GetComponent<SAUIOverFrameManager>().IsStateIdle)
		{
			yield return 0;
		}

		SetInitComplete();
        yield return 0;
	}

}
