/*
 * The my page screen, which finishes init once its over-frame manager is idle.
 */
using UnityEngine;
using System.Collections;
using WeldaNex;

/// <summary>
/// マイページ画面 (RES_ID_UIScreenMypage / MyPage / MYPAGE)
/// </summary>
public class UIScreenMypage : UIScreenGNaviBase
{
	/// <summary>
	/// This id is all upper case, unlike the resource ids in the other screens.
	/// </summary>
	public const string RES_ID = "RES_ID_UISCREENMYPAGE";

	protected override void UIInit()
	{
		StartCoroutine(LoadEndWait());
	}

	/// <summary>
	/// Gナビなどの読み込みが終わったら初期化完了
	/// </summary>
	private IEnumerator LoadEndWait()
	{
		// Polled once per frame; SetInitComplete is called only after the manager is idle.
		while (!GetComponent<SAUIOverFrameManager>().IsStateIdle)
		{
			yield return 0;
		}
		SetInitComplete();
		yield return 0;
	}
}
