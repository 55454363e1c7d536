/*
 * Drives each battle turn from UIUpdate. Every frame it feeds the soul burst gauge, then walks a
 * fixed priority chain (touch, standby, running action, battle end, soul burst, stocked ally
 * damage, order queue) and acts only on the first case that applies. A forced request starts the
 * ActionSetup coroutine, which holds _currentActionParam until the action finishes. A player's
 * manual turn creates a command-input object whose completion callback clears _currentInputParam,
 * so the next order can be taken.
 */
using UnityEngine;
using WeldaNex;

/////////////////////////////////////////////////////////////////
//013 メイン管理
/////////////////////////////////////////////////////////////////
public class UIPageMainGame_Main : UIPageAppBase
{
    //=========================
    // 編集情報
    //=========================
    private UIObjectMainGame_CommandInput   _objCommandInput    = null;
    /// <summary>
    /// Non-null while a player's command input object is open; it is compared with
    /// OrderCurrentParam so the input object is created once per turn rather than every frame.
    /// </summary>
    private MGChrParam                      _currentInputParam  = null;
    /// <summary>
    /// Set before ActionSetup starts and cleared at its end; while it is non-null, UIUpdate stops
    /// after the standby check, so only one action runs at a time.
    /// </summary>
    private MGChrParam                      _currentActionParam = null;

    //演出再生中かどうか
    private bool isCutInPlaying = false;
    
    //=========================
    // 初期化
    //=========================
    protected override void UIInit()
    {
        SetInitComplete();
    }

    //=========================
    // 更新
    //=========================
    protected override void UIUpdate()
    {

        // The gauge gets 10 per frame when nothing is in progress (no cut-in, no pending input,
        // and either no action or one by a non-friend) and 1 otherwise; this runs before the touch
        // check, so the gauge advances even while touch is disabled.
        if (!isCutInPlaying && _currentInputParam == null && (_currentActionParam == null || !_currentActionParam.IsFriend))
        	MGManager.SoulBurst.UpdateSoulBurstGauge(10);
		else
        	MGManager.SoulBurst.UpdateSoulBurstGauge(1);
        //ボタンはタッチ有効まで押せないようにする
        if (!IsTouchEnable)
        {
            return;
        }
        //すべてのチームが待機になるまで待つ
        if (!MGManager.Battle.IsStandby(MGDef.TEAM.ALL))
        {
            return;
        }
        //アクション情報がある
        if (_currentActionParam != null)
        {
            return;
        }
        
        //ここから戦闘再開後のコマンド取得処理

        //バトルが終わっていたら終了してリザルトに移行
        if (MGManager.IsBattleEnd())
        {
            MGManager.saveQuestEvaluationState();
            return;
        }

        //必殺技発動待ち
        if (MGManager.SoulBurst.IsActive && MGManager.SoulBurst.getSoulBurstActiveTime == 0)
        {
            // An active soul burst whose remaining time has reached 0 and a ready one both open
            // the same page, which either ends or starts the burst.
            MGManager.UI.PageOpenOverFrame("RES_ID_UIPAGEMAINGAME_SOULBURST");
            return;
        }
        //必殺技発動可能
        if (MGManager.SoulBurst.IsReady)
        {
            MGManager.UI.PageOpenOverFrame("RES_ID_UIPAGEMAINGAME_SOULBURST");
            return;
        }
    	//他人の攻撃演出
        if (MGManager.Network.IsStockedDamage && _currentInputParam == null)
        {
            // Ally damage is shown only when no command input is pending, so it never interrupts a
            // player mid-selection.
            MGManager.UI.PageOpenOverFrame("RES_ID_UIPAGEMAINGAME_OTHERDAMAGE");
            return;
        }
        
        //オーダー情報の更新
        MGManager.Battle.UpdateOrderList();
        // The queue is refreshed first; with neither a forced request nor a current unit there is
        // nothing to do this frame.
        if (MGManager.Battle.OrderRequestParam == null && MGManager.Battle.OrderCurrentParam == null)
        {
            //オーダーキュー中に何も入っていない
            return;
        }

        //強制割り込み
        MGChrParam param = MGManager.Battle.OrderRequestParam;
        // A forced request wins over the current unit's turn: it is marked as acting and handed to
        // ActionSetup, and _currentActionParam blocks further processing until that coroutine
        // clears it.
        if (param != null)
        {
            _currentActionParam = param;
            _currentActionParam.Order.setNowActionMode();
            StartCoroutine(ActionSetup(param));
            return;
        }

        //コマンド入力
        param = MGManager.Battle.OrderCurrentParam;
        // Only a unit different from the one already awaiting input is processed, which keeps the
        // input object from being rebuilt every frame.
        if (_currentInputParam != param)
        {
            //アクションチェック
            if (param.IsEnemy)
            {
                //行動チェック
                var na = (param.NowSp == param.MaxSp ? MGManager.Action.getSpecialRequest(param) : null);
                // An enemy uses a special attack only when NowSp equals MaxSp and the action
                // manager returns a request; otherwise it falls back to a normal attack.
                if (na != null)
                {
                    //敵強制必殺技
                    param.SetLoopEffect("RES_ID_EF5001", true);
                    param.Order.SetRequest(MGDef.ATTACKLOG.SPECIAL_ATTACK, na);
                }
                else
                {
                    //敵強制攻撃
                    param.Order.SetRequest(MGDef.ATTACKLOG.NORMAL_ATTACK, MGManager.Action.getAttackRequest(param));
                }
            }
            else if (param.IsFriend)
            {
                //助っ人強制攻撃
                param.Order.SetRequest(MGDef.ATTACKLOG.NORMAL_ATTACK, MGManager.Action.getFriendAttackRequest(param));
            }
            else
            {
            	//オートの場合、ここで選択行動を入れる
            	if (MGManager.Battle.IsAuto) {
	            	// In auto mode the player's unit gets a normal attack request without opening
	            	// the input object, and _currentInputParam stays null.
	            	param.Order.SetRequest(MGDef.ATTACKLOG.NORMAL_ATTACK, MGManager.Action.getAttackRequest(param));
	            	param.Motion.Request(MGDef.UNIT_MOTION.ATK_IDLE);
	            	//攻撃SE
	            	SAAudioManager.Play("RES_ID_SE_0001", false, 2f);
	             	return;
	            }
	            //プレイヤー
                _currentInputParam = param;
                // The command input object is created under this page's transform, and
                // InputComplete is registered as its completion callback.
                var obj = SACustomBehaviour.CreateWork(
                    MGManager.Prefab.get<GameObject>("RES_ID_UIOBJECTMAINGAME_COMMANDINPUT"),
                    CacheTransform);
                _objCommandInput = obj.GetComponent<UIObjectMainGame_CommandInput>();
                _objCommandInput.Setup(param, 0);
                _objCommandInput._completeCB = InputComplete;
            }
        }
    }

    //=========================
	// 行動セットアップ
	//=========================
    private System.Collections.IEnumerator ActionSetup(MGChrParam param)
    {
        // Only a special attack resets the SP gauge and sets isCutInPlaying, which slows the gauge
        // to 1 per frame; enemy specials skip the cut-in page.
        if (_currentActionParam.Order.ACTION_LOG == MGDef.ATTACKLOG.SPECIAL_ATTACK)
        {
            isCutInPlaying = true;
            _currentActionParam.ResetSpGauge();
            //カットイン演出再生
            if(!_currentActionParam.IsEnemy){
            	var sender = new UIPageMainGame_CutIn.Sender(_currentActionParam);
                MGManager.UI.PageOpenOverFrame("RES_ID_UIPAGEMAINGAME_CUTIN", sender);
                yield return 0;
                while (!IsTouchEnable)
                {
                    yield return 0;
                }
            }
        }
        isCutInPlaying = false;
        
    	//本行動
    	MGManager.Action.setActiveRequest(-1, _currentActionParam.Order.GetRequest);
        // The stored request is issued with -1, and a frame passes before standby is polled, so
        // the check does not run in the same frame the request was issued.
        yield return 0;
        while (!MGManager.Battle.IsStandby(MGDef.TEAM.ALL))
        {
            yield return 0;
        }
        while (!IsTouchEnable)
        {
            yield return 0;
        }
        // Clearing this lets UIUpdate pick up the next order on a following frame.
        _currentActionParam = null;
    }

    //=========================
    // ボタンが押された時
    //=========================
    protected override void UIButtonClicked(UIButton btn)
    {
	}

	//=========================
	// コマンド入力完了
	//=========================
	private void InputComplete(){
		// Clearing the input param lets UIUpdate accept the next current unit and restores the
		// faster gauge rate.
		_objCommandInput = null;
		_currentInputParam = null;
	}
}
