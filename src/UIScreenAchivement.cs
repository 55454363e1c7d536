using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;

// スクリーン生成・破棄の管理
public class UIScreenAchivement : SAUIScreenBase {	
	
	/// <summary>
	/// Called by base class on the frame when UIUpdate()
	/// functions are to be called.
	/// </summary>
	protected override void UIInit () {

		StartCoroutine (LoadEndWait ());
	}

	private IEnumerator LoadEndWait () {

		while(!GetComponent<SAUIOverFrameManager>().IsStateIdle) { yield return 0; }

		SetInitComplete();
		yield return 0;
	}
}
