/*
 * Clears cached asset bundles once per install, guarded by a PlayerPrefs flag. If UIInit finds
 * that flag, the page counts as finished at once. Otherwise the first isPopPageOnStartPage call
 * shows a notice dialog, and the next call requests the indicator prefab and starts CheckFiles.
 * CheckFiles collects every bundle that is cached at its listed version, then starts a clearData
 * coroutine for each, throttled through the shared _dlCount. When all of them end it sets
 * _isComplete, and UIUpdate then saves the flag and leaves the page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;

/// <summary>
/// キャッシュバージョンチェック
/// </summary>
public class UIPageTitle_CacheCheck : UIPageAppBase
{
	/// <summary>
	/// This key's presence in PlayerPrefs means the cleanup already ran; the value stored under it
	/// is the key string itself.
	/// </summary>
	public const string V109_CHACHE_UPDATE_PREFS_LABEL =  "V109_CACHE_UPDATE_COMPLETE_PREFS_LABEL";

	#region STATE
	private enum STATE
	{
		INIT,
        INIT_FOR_PREVIOUS_DL,
        WAIT_FOR_PREVIOUS_DL,
        WAIT_FOR_FINISH_DL,
		WAIT_FOR_EXIT,
	}

	private const string stringData_Message = "ソウルズアルケミストをプレイしていただき" +
		"\r\nまことにありがとうございます" +
		"\r\n" +
		"\r\nバージョン1.0.9以前からプレイされている" +
		"\r\nお客様につきまして、アプリ容量の削減のため" +
		"\r\nデータのクリーンアップを致します" +
		"\r\n" +
		"\r\nクリーンアップ後に、リソースデータの" +
		"\r\n再ダウンロードを致します" +
		"\r\n" +
		"\r\nお時間をいただき、まことに申し訳ありません" +
		"\r\n\r\n" +
		"\r\n※この処理によってプレイデータが" +
		"\r\n消去されることはありません" +
		 "\r\n";

	#endregion

	STATE _status = STATE.INIT;
	/// <summary>
	/// Set either from the saved flag in UIInit or at the end of CheckFiles; UIUpdate acts on it
	/// only while touch is enabled.
	/// </summary>
	bool _isComplete = false;

	private UIObjectTitle_Indicator _objIndicator;

    private bool _isCautionDialogDisp = false;
    /// <summary>
    /// Number of clearData coroutines still running; CheckFiles throttles new starts on it and
    /// waits for it to return to zero.
    /// </summary>
    private int _dlCount = 0;

    protected override void UIInit ()
    {
		if (PlayerPrefs.HasKey (V109_CHACHE_UPDATE_PREFS_LABEL)) {
			_isComplete = true;
		}

        SetInitComplete();
    }

    protected override bool isPopPageOnStartPage()
    {
        if (base.isPopPageOnStartPage())
        {
            return true;
        }
        if (_isComplete)
            return true;

        // The first call after init shows the notice and returns true. The following call starts
        // the actual work and returns false.
        if (!_isCautionDialogDisp)
        {
			UIPageCommon_OkDialog.OpenDialog (OwnerScreenManager, "データのクリーンアップについて", stringData_Message);
            _isCautionDialogDisp = true;
            return true;
        }

        SACB_GetObjectRequest("RES_ID_UIOBJECTTITLE_INDICATOR", typeof(GameObject));
        StartCoroutine(CheckFiles());

        return false;
    }

    /// <summary>
    /// キャッシュチェックしてダウンロード対象を決める
    /// </summary>
    IEnumerator CheckFiles()
    {
        while (!SACB_IsPrefabLoadEnd())
        {
            yield return 0;
        }

		// Caching.IsVersionCached is only queried after Unity's cache reports ready.
		while (Caching.ready == false) {
			yield return 0;
		}
        List<SAParsedInfo_VersionInfo> infoList = new List<SAParsedInfo_VersionInfo>();

        GameObject go = SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJECTTITLE_INDICATOR"), CacheTransform, new Vector3(0f, -250f));
        _objIndicator = go.GetComponent<UIObjectTitle_Indicator>();

		/// 全部のバンドルをチェック
        {
            int count = 0;
            List<SAParsedInfo_VersionInfo> allList = SADataParser_VersionInfo.Instance.ParseList();
            foreach (SAParsedInfo_VersionInfo info in allList)
            {
                if (Caching.IsVersionCached(info._bundleName + ".unity3d", info._version))
                {
                    infoList.Add(info);
                }

                // Yields every 50 bundles so the screen can update. Because count is
                // post-incremented, the first update shows 1 of the total and later ones show 51,
                // 101 and so on.
                if (((count++) % 50) == 0)
                {
                    // とりあえずの対策。表示系のリソースの解決は待つようにする。
                    yield return 0;
                    _objIndicator.UpdateTexts(count, allList.Count, "データをチェックしています\n(通信は発生しておりません)");
                }
            }
        }

        {
            int count = 0;
            foreach (SAParsedInfo_VersionInfo info in infoList)
            {

                // A new load starts only while five or fewer are running, so at most six are in
                // flight.
                while (_dlCount > 5)
                {
                    yield return 0;
                }
                string url = info._bundleName + ".unity3d";
                StartCoroutine(clearData(url, info._version));

                if (((count++) % 10) == 0)
                {
                    // とりあえずの対策。表示系のリソースの解決は待つようにする。
                    yield return 0;
                    _objIndicator.UpdateTexts(count, infoList.Count, "データをクリアしています\n(通信は発生しておりません)");
                }
            }
        }

        // Completion is only flagged after every started clearData has decremented the counter.
        while (_dlCount > 0)
        {
            yield return 0;
        }

		_isComplete = true;
    }

    private IEnumerator clearData(string url, int version)
    {
		// The counter brackets the load and Dispose, so CheckFiles sees the coroutine as busy
		// until the handle is released.
		_dlCount++;
		WWW www = WWW.LoadFromCacheOrDownload(url, version, 12345u);
		yield return www;
		www.Dispose();
		_dlCount--;
    }

    protected override void UIUpdate ()
    {
		base.UIUpdate ();

		// Saving the flag here makes UIInit skip the whole process on later launches.
		if (IsTouchEnable && _isComplete) {
			PlayerPrefs.SetString (V109_CHACHE_UPDATE_PREFS_LABEL, V109_CHACHE_UPDATE_PREFS_LABEL);
			PlayerPrefs.Save ();
			Resources.UnloadUnusedAssets ();
			OwnerScreenManager.BackPage ();
		}
    }

    protected override void UIButtonClicked(UIButton btn)
    {
    }
}
