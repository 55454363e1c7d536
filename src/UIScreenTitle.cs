/*
 * Sets up the title screen. It turns off the chat connection flag, stops all sound effects and
 * starts the banner ad coroutine, then reports init complete without waiting for the coroutine.
 * The banner is shown only when a stored preference equals "1", and it is closed when the screen
 * is deleted.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using WeldaNex;

public class UIScreenTitle : SAUIScreenBase
{

    protected override void UIInit()
    {
        ChatManager.Instance.ConnectFlg = false;
        SAAudioManager.StopAllAtType(AUDIO_TYPE.SE);

        //NOAHバナー広告を落とす
        StartCoroutine(ShowNoahBunner());

        SetInitComplete();
    }

    /// <summary>
	/// NOAHバナー広告を落とす
	/// </summary>
	/// <returns></returns>
    private IEnumerator ShowNoahBunner()
	{
        WeldaNexDebug.LogWarning("ScreenTitle: call ShowNoahBunner");
		string noahState = PlayerPrefs.GetString ("PLAYER_PREFS_IS_NOAH_PASS");
		// Any stored value other than "1" ends the coroutine without showing a banner.
		bool isNoahEnable = noahState.Equals ("1");
		if (!isNoahEnable) {
			yield break;
		}
		if (!NoahUnity.Noah.Instance.IsConnecting())
		{
            WeldaNexDebug.LogWarning("ScreenTitle: try connection");
            // まだ接続試行中ではない場合は接続をする
            AppNoahHandler.Instance.CommitAndConnect();
            // 接続中になるまで待つ
            while (!NoahUnity.Noah.Instance.IsConnecting())
			{
				yield return 0;
			}
            WeldaNexDebug.LogWarning("ScreenTitle: complete connection");
        }

		// バナー広告を画面上に表示
		NoahUnity.Noah.Instance.SetBannerEffect(NoahUnity.Noah.BannerEffect.NONE);
		var bannerType = NoahUnity.Noah.BannerSize.BANNER_320X50;
		Vector2 bannerSize = NoahUnity.Noah.Instance.GetBannerSize(bannerType);
		// Centers the banner at the top. For example, a 1080-pixel-wide screen and a 320-wide
		// banner give x = (1080 - 320) / 2 = 380 and y = 0.
		float centerX = ((float)Screen.width - bannerSize.x) / 2.0f;
		NoahUnity.Noah.Instance.ShowBannerView(bannerType, centerX, 0.0f);
    }

    /// <summary>
    /// 破棄
    /// </summary>
    public override void UIDeleteTriggerd()
    {
        base.UIDeleteTriggerd();
        // Called unconditionally, even when no banner was shown.
        NoahUnity.Noah.Instance.CloseBanner();
        WeldaNexDebug.LogWarning("ScreenTitle: close bunner.");
    }
}
