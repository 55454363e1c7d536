/*
 * Root screen for character formation. Initialization polls once per frame until the
 * SAUIOverFrameManager on the same object reports idle, then marks initialization complete.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ルートスクリーンクラス
/// </summary>
public class UIScreenCharaFormation : WeldaNex.SAUIScreenBase
{
    //-------------------------------------------------------------------------------

    /// <summary>
    /// UIイニシャライズ.
    /// </summary>
    protected override void UIInit()
    {
        StartCoroutine(LoadEndWait());
    }

    private IEnumerator LoadEndWait()
    {
        while (!GetComponent<WeldaNex.SAUIOverFrameManager> ().IsStateIdle)
        {
            yield return 0;
        }

        SetInitComplete ();
        yield return 0;
    }
}
