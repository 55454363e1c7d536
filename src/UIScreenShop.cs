/*
 * Shop screen that finishes init only after its over-frame manager reports idle, incrementing an
 * event through AppGPGSHandler by 1 on the way; Sender carries the gem-shop tab to open, CASH_ITEM
 * unless another is given.
 */
using WeldaNex;
using System.Collections;
using UnityEngine;

/** <summary>
 * ジェム交換所UI
 * </summary>
 */
// ---------------------------------------------------------------------

/// <summary>
/// ショップ画面。
/// ローディング終了を待って初期化を完了する
/// </summary>
public class UIScreenShop : SAUIScreenBase
{
    public const string RES_ID = "RES_ID_UIScreenShop";

    #region SHOP
    public class Sender : SAUIContentBase.SenderBase
    {
        public UIPageGemShop.TAB_LIST TargetTabCode = UIPageGemShop.TAB_LIST.CASH_ITEM;

        public Sender(UIPageGemShop.TAB_LIST tabCode = UIPageGemShop.TAB_LIST.CASH_ITEM)
        {
            TargetTabCode = tabCode;
        }
    }
    #endregion
    /// <summary>
    /// 初期化処理。一回だけ通る
    /// </summary>
    protected override void UIInit()
    {
        //ローディング終了待ち
        StartCoroutine(LoadEndWait());
    }

    /// <summary>
    /// ローディング終了待ち
    /// </summary>
    private IEnumerator LoadEndWait()
    {
        // Polled once per frame; SAUIOverFrameManager must be on the same GameObject, since
        // GetComponent is called on each pass.
        while (!GetComponent<SAUIOverFrameManager>().IsStateIdle)
        {
            yield return 0;
        }

        AppGPGSHandler.Instance.incrementEvent("YOUR_GPGS_EVENT_ID", 1);

        SetInitComplete();

        yield return 0;
    }

}
