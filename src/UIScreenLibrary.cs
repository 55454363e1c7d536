/*
 * Finishes screen initialization only after the SAUIOverFrameManager on the same object reports an
 * idle state, checking once per frame.
 */
using UnityEngine;
using System.Collections;

public class UIScreenLibrary : WeldaNex.SAUIScreenBase
{
	/// <summary>
	/// アウトゲーム命名で動作する起動処理
	/// </summary>
	protected override void UIInit ()
	{
		StartCoroutine( LoadEndWait() );
	}
	
	/// <summary>
	/// UIのロード処理が終わったら初期化完了
	/// </summary>
	private IEnumerator LoadEndWait()
	{
		while (GetComponent<WeldaNex.SAUIOverFrameManager>().IsStateIdle == false)
		{
			yield return 0;	//ステートがアイドルになるまで待機
		}
		SetInitComplete();
		yield return 0;
	}
}
