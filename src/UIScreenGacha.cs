/*
 * Gacha screen. Sender carries a target gacha code, -1 by default. UIInit starts a coroutine that
 * waits each frame until this object's SAUIOverFrameManager is idle. It then adds one to an event
 * counter and marks init complete.
 */
using UnityEngine;
using System.Collections;
using WeldaNex;

public class UIScreenGacha : SAUIScreenBase
{
	public const string RES_ID = "RES_ID_UIScreenGacha";

	public class Sender : SAUIContentBase.SenderBase
	{
		public int TargetGachaCode = (-1);

		public Sender(int gachaCode = (-1))
		{
			TargetGachaCode = gachaCode;
		}
	}

	public UIScreenGacha ()
	{
	}

	protected override void UIInit()
	{
		StartCoroutine (LoadEndWait ());
	}
	private IEnumerator LoadEndWait()
	{
		while (!this.GetComponent<SAUIOverFrameManager> ().IsStateIdle)
		{
			yield return 0;
		}

		AppGPGSHandler.Instance.incrementEvent ("YOUR_GPGS_EVENT_ID", 1);

		SetInitComplete ();
		yield return 0;
	}
}
