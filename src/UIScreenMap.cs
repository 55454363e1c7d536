/*
 * The map screen, which finishes init once its over-frame manager reaches the idle state.
 */
using UnityEngine;
using WeldaNex;

/// <summary>
/// マップ画面 (クエストの選択)
/// </summary>
public class UIScreenMap : UIScreenGNaviBase
{
	public const string RES_ID = "RES_ID_UIScreenMap";

	protected override void UIInit()
	{
		base.StartCoroutine(LoadEndWait());
	}

	System.Collections.IEnumerator LoadEndWait()
	{
		// Polled once per frame until the over-frame manager is idle.
		while (!GetComponent<SAUIOverFrameManager>().IsStateIdle)
		{
			yield return 0;
		}
		SetInitComplete();

		yield return 0;
	}
}
