/*
 * Downloads game asset bundles. UIInit requests two prefabs and starts CheckFiles, which builds a
 * list of distinct non-empty bundle names from the resource ID table. Once touch is enabled,
 * CheckFiles asks for confirmation, or goes straight to WAIT_FOR_EXIT when the list is empty.
 * Confirming sets INIT_FOR_PREVIOUS_DL, after which isPopPageOnStartPage creates the loader object
 * and hands it the list. UIUpdate then steps the states until the loader reports IsComplete and
 * the page exits. The skip button disables the loader and can tell it to skip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;

/// <summary>
/// ゲームデータのダウンロード
/// </summary>
public class UIPageTitle_Download : UIPageAppBase
{
    #region STATE
    private enum STATE
    {
        INIT,
        INIT_FOR_PREVIOUS_DL,
        WAIT_FOR_PREVIOUS_DL,
        WAIT_FOR_FINISH_DL,
        WAIT_FOR_EXIT,
    }
    #endregion

	/// <summary>
	/// Set to "complete" by ExitPageRequest on every exit path, including an empty bundle list or a
	/// completed skip.
	/// </summary>
	public const string DOWNLOAD_PREFS_LABEL = "DOWNLOAD_PREFS_LABEL";

    STATE _status = STATE.INIT;

    /// <summary>
    /// Filled by CheckFiles without duplicates and passed as a whole to the loader.
    /// </summary>
    List<string> _bundleNameList = new List<string>();

    List<string> _bundleNameListPrevious = new List<string>();

    private UIObjectBoot_LoadAssetBundle _bundleDLObject;

    bool _isEndRequest = false;

    protected override void UIInit()
    {
        SACB_GetObjectRequest("RES_ID_UIOBJECTTITLE_INDICATOR", typeof(GameObject));
        SACB_GetObjectRequest("RES_ID_UIOBJECTBOOT_LOADASSETBUNDLE", typeof(GameObject));
        StartCoroutine(CheckFiles());

        // ロード情報のままってるてへぺろ
        UIMaskLoadingIndicator.IsLoadIndicatorEnable = false;

        SetInitComplete();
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
        // 使用バンドルを準備する
        List<SAParsedInfo_ResourceID> listData = SADataParser_ResourceID.Instance.ParseList();
        int count = 0;
        foreach (SAParsedInfo_ResourceID res in listData)
        {
            // Empty names and names already listed are skipped. Only newly added names advance
            // count, so the yield happens once per 100 additions.
            if (res._bundleName == string.Empty)
            {

            }
            else
            {
                if (_bundleNameList.Contains(res._bundleName))
                {

                }
                else
                {
                    _bundleNameList.Add(res._bundleName);

                    // とりあえずの対策。表示系のリソースの解決は待つようにする。
                    if (((count++) % 100) == 0)
                        yield return 0;
                }
            }
        }
        AppDebug.LogWarning("バンドルの数:" + _bundleNameList.Count);

        // The confirmation dialog waits until the page accepts touch.
        while(!IsTouchEnable)
        {
            yield return 0;
        }
        if (_bundleNameList.Count > 0)
        {
            UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "確認", "ゲームデータのダウンロードを行います。\n(" + _bundleNameList.Count + "ファイル)\n\n Wi-Fiに接続することをおすすめします。", false, finishInit);
        }
        else
        {
            setState(STATE.WAIT_FOR_EXIT);
        }
    }

    #region init

    void finishInit()
    {
        setState(STATE.INIT_FOR_PREVIOUS_DL);
    }
    #endregion

    protected override void UIInitEnd()
    {
        base.UIInitEnd();
    }

    /// <summary>
    /// The base result is ignored and this always returns false.
    /// </summary>
    protected override bool isPopPageOnStartPage()
    {
        base.isPopPageOnStartPage();

        switch (_status) {
            case STATE.INIT_FOR_PREVIOUS_DL:
                // The loader is created only here, after the user has confirmed the dialog.
                GameObject go = SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJECTBOOT_LOADASSETBUNDLE"), CacheTransform, new Vector3(0f, -250f));
                _bundleDLObject = go.GetComponent<UIObjectBoot_LoadAssetBundle>();
                _bundleDLObject.setDownloadStart( _bundleNameList , true);

                setState(STATE.WAIT_FOR_PREVIOUS_DL);

                updateButtonDelegate();
                break;
            case STATE.WAIT_FOR_FINISH_DL:
                break;
        }

        // Any call made while a loader exists sets it enabled again, the counterpart of the
        // disable done when the skip dialog opens.
        if (_bundleDLObject != null)
        {
            _bundleDLObject.setDownloadEnable(true);
        }
        return false;
    }

    protected override void UIUpdate()
    {
        base.UIUpdate();

        // No state advances while the screen manager is busy.
        if (!OwnerScreenManager.IsStateIdle)
        {
            return;
        }
        switch (_status)
        {
            // バッファにダウンロード指示完了。後処理圧縮後にも必要になる
            case STATE.WAIT_FOR_PREVIOUS_DL:
                setState(STATE.WAIT_FOR_FINISH_DL);
                break;
            case STATE.WAIT_FOR_FINISH_DL:
                // ダウンロード完了したら

                if (IsTouchEnable)
                {
                    // The loader exists here, because this state is reached only after
                    // INIT_FOR_PREVIOUS_DL created it.
                    if (_bundleDLObject.IsComplete)
                    {
                        ExitPageRequest();

                        setState(STATE.WAIT_FOR_EXIT);
                    }
                }
                break;
            // Reached either from an empty list or after completion. ExitPageRequest repeats on
            // each idle, touch-enabled update while this state holds.
            case STATE.WAIT_FOR_EXIT:
                if (IsTouchEnable)
                {
                    ExitPageRequest();
                }
                break;
        }

    }


    protected override void UIButtonClicked(UIButton btn)
    {
        switch (btn.name)
        {
            case "btSkipDownload":
                UIPageCommon_YesNoDialog.OpenDialog(OwnerScreenManager, "ダウンロードのスキップ", "ゲームデータのチェックとダウンロードを\nスキップしてゲームを開始しますか？\n\n\n※ゲームプレイ中にダウンロードによる\n待ち時間が発生する場合があります", string.Empty, finishSkipDialog);
				// The loader is disabled while the question is open; answering yes calls
				// setSkipDownload through finishSkipDialog.
				_bundleDLObject.setDownloadEnable (false);
                break;
            default:
                break;
        }
    }

	public override void UIDeleteTriggerd ()
	{
		base.UIDeleteTriggerd ();
		UIMaskLoadingIndicator.IsLoadIndicatorEnable = true;
	}

    void finishSkipDialog(bool flag)
    {
        if (flag)
        {
            _bundleDLObject.setSkipDownload();
        }
    }

    void setState(STATE state)
    {
        _status = state;
        AppDebug.LogWarning("ステータス:" + _status.ToString());
    }

    void ExitPageRequest()
    {
        // The page backs out first, then records the completion flag.
        OwnerScreenManager.BackPage();
        PlayerPrefs.SetString(DOWNLOAD_PREFS_LABEL, "complete");
        PlayerPrefs.Save();
    }
}
