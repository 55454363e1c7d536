/*
 * Shows a notice page for at least three seconds while a DataBaseVersionUpdater component runs on
 * the same object. The updater is added when the base start-page check returns false. Once the
 * time has passed and touch is enabled, the page opens the opening animation if the updater has
 * completed, or shows an error dialog if it has failed. Until then, nothing happens.
 */
using UnityEngine;

public class UIPageBoot_Notify : UIPageAppBase
{
    /// <summary>表示時間</summary>
    public const float DISPLAY_TIME = 3;

    private float _displayTime;

    //DBバージョンアップデータ
    private DataBaseVersionUpdater _dbVersionUpdater;

    protected override void UIInit()
    {
        _displayTime = DISPLAY_TIME;
        SetInitComplete();
    }

    /// <summary>
    /// チェック処理 →クリックで離脱可能になる。※API通信がある場合はAPIレスポンス取得からになる。
    /// </summary>
    /// <returns><c>true</c>, if page on start page was ised, <c>false</c> otherwise.</returns>
    protected override bool isPopPageOnStartPage()
    {
        if (base.isPopPageOnStartPage())
        {
            return true;
        }

        //ｄｂバージョンアップに変更
        if (_dbVersionUpdater != null)
        {
            // Any earlier updater is removed before a new one is added, so each check starts a
            // fresh update.
            Destroy(_dbVersionUpdater);
        }
        _dbVersionUpdater = gameObject.AddComponent<DataBaseVersionUpdater>();

        return false;
    }

    protected override void UIUpdate()
    {
        base.UIUpdate();
        
        _displayTime -= Time.deltaTime;

        if (IsTouchEnable && _displayTime <= 0 )
        {
            if (_dbVersionUpdater.isComplete)
            {
                OwnerScreenManager.PageOpen("RES_ID_UIPAGEBOOT_OPENINGANIMATION");

                //バージョンアップチェッカ状態を更新済みにする
                if (_dbVersionUpdater.isUpdated)
                {
                    // The flag is written only when the update actually changed something. Save
                    // writes PlayerPrefs to storage immediately rather than waiting for the
                    // application to quit.
                    PlayerPrefs.SetInt(AppDef.PREFS_HASH.VERSION_UPDATED_FLG.ToString(), 1);
                    PlayerPrefs.Save();
                }
            }
            else if (_dbVersionUpdater.isError)
            {
                // エラー
                UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, 
                    "エラー",
                    _dbVersionUpdater.ErrorMessage,
                    false,
                    null,
                    string.Empty
                    );
            }
        }
    }

    protected override void UIButtonClicked(UIButton btn)
    {

    }
}
