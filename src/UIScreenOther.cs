/*
 * The other menu screen, which finishes init once its over-frame manager is idle.
 */
using UnityEngine;
using System.Collections;
using WeldaNex;

/// <summary>
/// その他画面 (お知らせ・オプション・図鑑・引き継ぎなど)
/// </summary>
public class UIScreenOther : UIScreenGNaviBase
{
	protected override void UIInit()
	{
		StartCoroutine(LoadEndWait());
	}

	/// <summary>
	/// Gナビなどの読み込みが終わったら初期化完了
	/// </summary>
	private IEnumerator LoadEndWait()
	{
		// Polled once per frame before init is marked complete.
		while (!GetComponent<SAUIOverFrameManager>().IsStateIdle)
		{
			yield return 0;
		}
		SetInitComplete();
		yield return 0;
	}
}
