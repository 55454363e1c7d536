/*
 * Plays an ally's support attack on the boss. The stocked damage is read and cleared at once;
 * after touch and standby the background darkens and a damage popup is spawned at the boss's foot.
 * The friend damage total is then applied, and the boss plays a down or damage motion before
 * control returns to the main page and the background is restored.
 */
using UnityEngine;
using WeldaNex;

/////////////////////////////////////////////////////////////////
//013 仲間の援護攻撃
/////////////////////////////////////////////////////////////////
public class UIPageMainGame_OtherDamage : UIPageAppBase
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
        //現在の他人の攻撃をキャッシュ
        int damage    = MGManager.Network.getStockedDamage;
        // Both values are read before any yield, and the stocked damage is cleared right after it
        // is read, so the rest of this coroutine works from the cached ints.
        MGManager.Network.clearStockedDamage();
        int damagetotal    = MGManager.Network.getFriendDamage;
        //タッチ有効まで待つ
        while (!IsTouchEnable)
        {
            yield return 0;
        }
        //すべてのチームが待機になるまで待つ
        while (!MGManager.Battle.IsStandby(MGDef.TEAM.ALL))
        {
            yield return 0;
        }
        MGManager.Wave.setBGMode(MGDef.BG_MODE.DARK);
        MGUtility.CreateInfomationObject("仲間の援護攻撃！");
        //演出内容をポップさせて、パラメータを下げる
		var prm = MGManager.Battle.BossParam;
		// The popup is parented to the UI transform and placed at the boss's FootPosition.
		var go = SACustomBehaviour.CreateWork(
			MGManager.Prefab.get<GameObject>("RES_ID_UIOBJECTMAINGAME_DAMAGEDISPSP"),
			MGManager.UITransform, prm.FootPosition);
		var dmg = go.GetComponent<UIObjectMainGame_AnimateObjectCommon>();
		dmg.Setup(damage);
		// The popup shows only this stock, while setFriendDamage receives the running friend total
		// read earlier.
		MGManager.Battle.setFriendDamage(damagetotal);
		//死亡している場合はダウン、それ以外はダメージを再生
		if (prm.IsDead) {
			//ダウン
			prm.Motion.Request(MGDef.UNIT_MOTION.DOWN);
		} else {
			//ダメージ
			prm.Motion.Request(MGDef.UNIT_MOTION.DAMAGE);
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
