/*
 * Delays marking this screen initialized until the SAUIOverFrameManager on the same GameObject
 * reports idle, checking once per frame in a coroutine started from UIInit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WeldaNex;

public class UIScreenEnhance : SAUIScreenBase
{

	//===============================================
	// 生成, 破棄 Init, Dest
	//===============================================
	#region Init, Dest

	protected override void UIInit()
	{
		StartCoroutine(LoadEndWait());
	}

	IEnumerator LoadEndWait()
	{
		SAUIOverFrameManager m = GetComponent<SAUIOverFrameManager>();
		while (!m.IsStateIdle) {
			yield return 0;
		}

		SetInitComplete();

		yield return 0;
	}

	#endregion // 生成, 破棄 Init, Dest
}
