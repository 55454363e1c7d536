/*
 * Toggles the soul burst; the main page opens this page both when a burst is ready and when an
 * active burst's time has run out. After touch and standby, an active burst is ended with a loaded
 * end-effect object and a sound. Otherwise the player file paths are stored for the start movie,
 * which plays before the burst is activated. Both paths call back into the main page and restore
 * the normal background.
 */
using UnityEngine;
using WeldaNex;

/////////////////////////////////////////////////////////////////
//013 創醒
/////////////////////////////////////////////////////////////////
public class UIPageMainGame_SoulBurst : UIPageAppBase
{
    //=========================
    // 初期化
    //=========================
    protected override void UIInit()
    {
        StartCoroutine(Next());
        SetInitComplete();
    }

    //=========================
    // 更新
    //=========================
    protected override void UIUpdate()
    {
    }

    //=========================
    // 次のシーケンスの呼出
    //=========================
    private System.Collections.IEnumerator Next()
    {
        while (!IsTouchEnable)
        {
            yield return 0;
        }
        //すべてのチームが待機になるまで待つ
        while (!MGManager.Battle.IsStandby(MGDef.TEAM.ALL))
        {
            yield return 0;
        }
        // IsActive decides the direction: true ends the burst, false starts it.
        if (MGManager.SoulBurst.IsActive)
        {
			//創醒を終了
			SACB_GetObjectRequest("RES_ID_UIOBJECTMAINGAME_ENDSOULBURST",	typeof(GameObject));
			// The end-effect prefab must finish loading before it can be instantiated.
			while (!SACB_IsPrefabLoadEnd())
				yield return 0;
			var go = SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJECTMAINGAME_ENDSOULBURST"), MGManager.UITransform);
			SAAudioManager.Play("RES_ID_SE_1403", false, 2f);
            MGManager.SoulBurst.setActiveSoulBurst(false);
        }
        else
        {
	        MGManager.Wave.setBGMode(MGDef.BG_MODE.DARK);
            // Keys are numbered from 1 in Players order through Count + 1, so three players give
            // SRC_FILE_PATH1 to SRC_FILE_PATH3.
            System.Collections.Generic.Dictionary<string, string> lwfParam = new System.Collections.Generic.Dictionary<string, string>();
            foreach (MGChrParam prm in MGManager.Battle.Players)
            {
                lwfParam.Add("SRC_FILE_PATH" + (lwfParam.Count + 1), prm.Master.FILE_PATH);
            }
            // The dictionary is stored before the movie page opens.
            SAStackManager.set("lwfParam", lwfParam);
            //創醒が使用出来る
            MGManager.UI.PageOpenOverFrame("RES_ID_UIPAGECOMMON_SOULBURST_START_MOVIE");
            yield return 0;
            while (!IsTouchEnable)
            {
                yield return 0;
            }
            // The burst becomes active only after the movie has played and touch has returned.
            MGManager.SoulBurst.setActiveSoulBurst(true);
            MGManager.SoulBurst.ResetStartTrg();
        }
        //ページの再チェック
        MGManager.CallMainPage();
		MGManager.Wave.setBGMode(MGDef.BG_MODE.NORMAL);
    }

    //=========================
    // ボタンが押された時
    //=========================
    protected override void UIButtonClicked(UIButton btn)
    {
    }
}
