/*
 * Screen setup that increments a Google Play Games event by one, then calls SetInitComplete to
 * report that initialization is finished.
 */
using WeldaNex;
using UnityEngine;

public class UIScreenUnitInfo : SAUIScreenBase
{
	#region implemented abstract members of SAUIScreenBase

	protected override void UIInit ()
	{
        // インゲーム移行完了 : Google Play Game Servicesに送信
        AppGPGSHandler.Instance.incrementEvent("YOUR_GPGS_EVENT_ID", 1);

        ///----------
		/// 終了通知
		///----------
		SetInitComplete ();
	}

	#endregion
}
