/*
 * Shows the login bonus calendar and a three-part message that advances on taps. The setup
 * coroutine waits for the item prefab, builds one item row per bonus entry from the login result
 * on the stack, and prepares the messages. UIUpdate then runs a tap-count sequence: each tap shows
 * the next message, plays today's item animation and then the next day's, and a later stage closes
 * the page. Taps count only while _touchFlg is set, and each animation stage re-arms it once its
 * item reports StandbyFlg.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WeldaNex;

public class UIPageLoginBonus : SAUIPageBase
{
    /// <summary>
    /// メンバ変数
    /// </summary>
    private List<UILoginItemObject> itemList = new List<UILoginItemObject>();
    private List<string> _commentText = new List<string>();

    [SerializeField] private UIGrid _itemRoot;
    [SerializeField] private UILabel _comment;
    [SerializeField] private TypewriterEffect _typeWriter;  //テキストアニメーション制御
    /// <summary>
    /// Tap stage: 0 is the first message, 1 today's item, 2 the next day's item, 3 closes the page,
    /// and 4 is the idle state afterwards.
    /// </summary>
    private int _touchCount = 0;
    private API_user_login.loginBonus _loginBonusData;
    private int _dayNum;
    private bool _touchFlg = false;

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void UIInit() {
        StartCoroutine(setup());
    }

    /// <summary>
    /// 初期化アセットロード待ち
    /// </summary>
    /// <returns></returns>
    IEnumerator setup() {
        SACB_GetObjectRequest("RES_ID_UILoginItemObject", typeof(GameObject));
        while (!SACB_IsPrefabLoadEnd()) { yield return 0; }

        // ログインデータ取得
        var stackData = SAStackManager.get<API_user_login.result>();
        _loginBonusData = (API_user_login.loginBonus)stackData.loginBonus;
        // Zero-based index of today's reward. The message shows it plus one, so index 2 reads as
        // day 3.
        _dayNum = _loginBonusData.getRewardPos;

        for (int i = 0; i < _loginBonusData.bonusItem.Count; i++) {
            GameObject go = CreateWork<GameObject>(SACB_GetLoadedPrefab<GameObject>("RES_ID_UILoginItemObject"), _itemRoot.transform);
            var loginItemObj = go.GetComponent<UILoginItemObject>();

            // Items before today play their already-received state.
            if (i < _dayNum) { loginItemObj.Anim.SetBool("endFlg", true); }

            loginItemObj.SetData(_loginBonusData.bonusItem[i]);
            itemList.Add(loginItemObj);
        }

        _itemRoot.repositionNow = true;

        _commentText.Add("ログインボーナス" + (_dayNum + 1).ToString() + "日目♪");
        _commentText.Add("本日は\n" +
                           _loginBonusData.bonusItem[_dayNum].ITEM_NAME + "×" + _loginBonusData.bonusItem[_dayNum].AMOUNT.ToString() +
                           "よ。\n受け取ってね！");

        // On the last entry there is no next reward, so a fixed closing line is used (for example
        // 7 entries with index 6). Otherwise the entry at index + 1 is named.
        if (_dayNum == _loginBonusData.bonusItem.Count - 1) {
            _commentText.Add("明日も待ってるわよ！\nちゃんとログインしてよね！");
        }
        else {
            _commentText.Add("次は\n" +
                                _loginBonusData.bonusItem[_dayNum+1].ITEM_NAME + "×" + _loginBonusData.bonusItem[_dayNum + 1].AMOUNT.ToString() +
                                "よ！\nちゃんとログインしてよね！");
        }

        if (_comment != null) {
            _comment.text = _commentText[_touchCount];
            // Taps are enabled only when the comment label exists. Without it _touchFlg stays
            // false and the sequence never advances.
            _touchFlg = true;
        }

        // Finish followed by ResetToBeginning restarts the typewriter so the first message types
        // out from its start. UIUpdate repeats this pair for each later message.
        _typeWriter.Finish();
        _typeWriter.ResetToBeginning();

        SetInitComplete();
        yield return 0;
    }

    /// <summary>
    /// 初期化後処理
    /// </summary>
    protected override void UIInitEnd() {
        base.UIInitEnd();
    }

    /// <summary>
    /// 更新
    /// </summary>
    protected override void UIUpdate() {
        base.UIUpdate();

        if (_touchCount == 1) {
            var animator = itemList[_dayNum].Anim;
            animator.SetBool("todayFlg",true);

            // Re-arms taps only after today's item reports standby, so taps during its animation
            // are ignored.
            if (itemList[_dayNum].StandbyFlg) { _touchFlg = true; }
        }

        if (_touchCount == 2)
        {
            // On the final day there is no next item to animate, so the tap is re-armed at once.
            if (_dayNum + 1 == _loginBonusData.bonusItem.Count) { _touchFlg = true; }
            else {
                var animator = itemList[_dayNum+1].Anim;
                animator.SetBool("nextDayFlg", true);

                if (itemList[_dayNum + 1].StandbyFlg) { _touchFlg = true; }
            }
        }

        if (_touchCount == 3) {
            // This check runs before the tap handling below, so the page closes on the frame after
            // the third tap. Raising the count to 4 keeps BackPage from being called again.
            OwnerScreenManager.BackPage();
            _touchCount++;
        }

        if (Input.GetMouseButtonDown(0) && _touchFlg) {
            _touchCount++;

            // The third tap raises the count to 3, past the last message index, so the text stays
            // as it is and only the close stage follows.
            if (_touchCount < _commentText.Count) {
                _typeWriter.Finish();
                _comment.text = _commentText[_touchCount];
                _typeWriter.ResetToBeginning();
            }
            _touchFlg = false;
        }
    }

    /// <summary>
    /// ボタンタップ
    /// </summary>
    protected override void UIButtonClicked(UIButton btn) {
    }

    /// <summary>
    /// 画面開始
    /// </summary>
    protected override void UIShowContentTriggerd() {
        base.UIShowContentTriggerd();
    }

    /// <summary>
    /// タッチアクション許可
    /// </summary>
    protected override bool UITouchEnableTriggerd() {
        base.UITouchEnableTriggerd();
        return true;
    }

    /// <summary>
    /// タッチアクション不許可
    /// </summary>
    protected override void UITouchDisableTriggerd() {
        base.UITouchDisableTriggerd();
    }

    /// <summary>
    /// 画面終了
    /// </summary>
    protected override void UIHideContentTriggerd() {
        base.UIHideContentTriggerd();
    }

    /// <summary>
    /// 画面削除
    /// </summary>
    public override void UIDeleteTriggerd() {
        base.UIDeleteTriggerd();
    }
}
