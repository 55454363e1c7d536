/*
 * A sale screen whose init waits each frame until its SAUIOverFrameManager is idle, then
 * completes.
 */
using WeldaNex;
using System.Collections;

public class UIScreenSale : SAUIScreenBase
{
	protected override void UIInit()
	{
		StartCoroutine(LoadEndWait());
	}

	private IEnumerator LoadEndWait()
	{
		SAUIOverFrameManager ofParent = GetComponent<SAUIOverFrameManager>();
		while (!ofParent.IsStateIdle)
		{
			yield return 0;
		}
		SetInitComplete();
		yield return 0;
	}
}
