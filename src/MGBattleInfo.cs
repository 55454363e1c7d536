/*
 * Keeps the state of one quest battle: the player and enemy lists, a registry of unique IDs, the
 * friend slot, the characters currently chosen to act, the wave index, raid boss damage totals,
 * and the cancel and combo maxima. It is built from the start-quest API result. AddParam registers
 * characters and hands out sequential IDs. Each UpdateOrderList call either picks the next
 * character to act or advances every active timeline. getTargetList resolves skill targets from
 * the same lists, and ResetParamList empties a team and its registry entries between waves. Raid
 * boss damage is tracked in counters here rather than through the boss's own HP.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// バトル設定
/// </summary>
public class MGBattleInfo
{
    /// <summary>
    /// Incremented on every UpdateOrderList call, whether or not anyone was chosen, and exposed as
    /// OrderID.
    /// </summary>
    int _orderCreateID;
    MGChrParam _friendParam;
    MGChrParam _currentOrderParam;
    MGChrParam _currentRequestParam;
    MGChrParam _currentActionParam;
    MGChrParam _targetEnemy;
    MGChrParam _raidBossEnemy;
    List<MGChrParam> _chrParamList = new List<MGChrParam>();
    List<MGChrParam> _enmParamList = new List<MGChrParam>();
    /// <summary>
    /// Keyed by the IDs that AddParam hands out. ResetParamList removes the entries, so
    /// getUnitbyUniqID stops finding characters from a cleared wave.
    /// </summary>
    Dictionary<int, MGChrParam> _uniqIDDic = new Dictionary<int, MGChrParam>();
    API_maingame_startQuest.result _apiData;
    int _waveCount;
    /// <summary>
    /// The cancel and combo maxima start from the account's stored values, so they only rise when
    /// this battle goes beyond them.
    /// </summary>
    int _cancelAttackMax = AccountManager.QuestCancelCnt;
    int _cancelAttackCnt = 0;
    int _maxComboCount = AccountManager.QuestComboCnt;
    /// <summary>
    /// Starts at 0 and is never reset, so IDs stay unique across waves even after ResetParamList.
    /// </summary>
    int _uniqIDBase;
    DateTime _battleEndTime;
    private bool _isAutoBattleEnable;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public MGBattleInfo(API_maingame_startQuest.result apiData)
    {
        _apiData = apiData;
        var p = System.Globalization.CultureInfo.InvariantCulture;
        // Invariant culture makes parsing independent of the device locale; ParseExact throws
        // FormatException if the string does not match the pattern exactly.
        _battleEndTime = DateTime.ParseExact(_apiData.questInfo.DISAPPEARANCE_DATE, "yyyy-MM-dd HH:mm:ss", p);
    }

    /// <summary>
    /// プレイヤー情報を取得
    /// </summary>
    public List<MGChrParam> Players
    {
        get
        { 
            return _chrParamList;
        }
    }

    /// <summary>
    /// エネミー情報を取得
    /// </summary>
    public List<MGChrParam> Enemies
    {
        get
        {
            return _enmParamList;
        }
    }

    /// <summary>
    /// フレンド枠のパラメーター
    /// </summary>
    public MGChrParam FriendParam
    {
        get
        {
            return _friendParam;
        }
    }

    /// <summary>
    /// 味方と敵
    /// </summary>
    public List<MGChrParam> AllParam
    {
        get
        {
            // A new list is built on each call, with players first and then enemies; the friend
            // slot is not included.
            var allList = new List<MGChrParam>();
            allList.AddRange(_chrParamList);
            allList.AddRange(_enmParamList);
            return allList;
        }
    }

    /// <summary>
    /// 現在の処理順ＩＤ
    /// </summary>
    public int OrderID
    {
        get { return _orderCreateID; }
    }

    /// <summary>
    /// 現在の指示キャラパラメーター
    /// </summary>
    public MGChrParam OrderCurrentParam
    {
        get { return _currentOrderParam; }
    }

    /// <summary>
    /// 現在の行動キャラパラメーター
    /// </summary>
    public MGChrParam OrderRequestParam
    {
        get { return _currentRequestParam; }
    }

    /// <summary>
    /// 現在の行動キャラパラメーター
    /// </summary>
    public MGChrParam OrderActionParam
    {
        get { return _currentActionParam; }
    }

    /// <summary>
    /// 攻撃対象となっているエネミー
    /// </summary>
    public MGChrParam TargetEnemy
    {
        get
        {
            // The target is picked again lazily when it is null or dead, using the earliest-added
            // living enemy. If no enemy is alive, the old value is returned unchanged, which may
            // be a dead enemy or null.
            if (_targetEnemy == null || _targetEnemy.IsDead)
            {
                var list = AlivalParamList(MGDef.TEAM.ENEMY);
                if (list.Count > 0) _targetEnemy = list[0];
            }
            return _targetEnemy;
        }
    }

    /// <summary>
    /// レイドバトル
    /// </summary>
    public bool IsRaidBattle
    {
        get { return _apiData.questInfo.IS_RAID_BATTLE > 0; }
    }

    /// <summary>
    /// トリガーバトル
    /// </summary>
    public bool IsTriggerBattle
    {
        get { return _apiData.IS_TRIGGER_USER > 0; }
    }

    /// <summary>
    /// バトル終了予想時間
    /// </summary>
    public DateTime getBattleEndTime { get { return _battleEndTime; } }

    /// <summary>
    /// uniqIDからパラメーター取得
    /// </summary>
    public MGChrParam getUnitbyUniqID(int uniqID)
    {
        // Returns null for unknown IDs, including IDs removed by ResetParamList.
        if (_uniqIDDic.ContainsKey(uniqID)) return _uniqIDDic[uniqID];
        return null;
    }

    /// <summary>
    /// BOSS情報を取得
    /// </summary>
    public MGChrParam BossParam
    {
        get
        {
            return _raidBossEnemy;
        }
    }

    /// <summary>
    /// 自動戦闘
    /// </summary>
    public bool IsAuto 
    { 
        get { return _isAutoBattleEnable; }
    }

    public void setAuto(bool flag)
    {
        _isAutoBattleEnable = flag;
    }

    /// <summary>
    /// ウェーブまたぎで変数初期化
    /// </summary>
    public void WaveRestart()
    {
        // Clears the current picks so the next UpdateOrderList starts fresh; only players get
        // WaveRestart, and enemies are left untouched.
        _currentOrderParam = null;
        _currentActionParam = null;
        _currentRequestParam = null;

        foreach (var param in _chrParamList)
        {
            param.WaveRestart();
        }
    }

    /// <summary>
    /// 味方キャラと敵キャラを受け取る
    /// </summary>
    public void AddParam(MGChrParam param, MGDef.TEAM team )
    {
        // The list Contains checks skip duplicates, but the dictionary registration below runs on
        // every call, including the Team.ALL branch. A repeated call therefore gives the param a
        // new ID.
        if (team == MGDef.TEAM.PLAYER)
        {
            if(_chrParamList.Contains(param) == false)_chrParamList.Add(param);
        }else if(team == MGDef.TEAM.ENEMY)
        {
            if (_enmParamList.Contains(param) == false)
            {
                _enmParamList.Add(param);
                //raidBoss抽出はここで
                if( IsRaidBattle )
                {
                    // MainBossの情報を取得
                    if (param.EnemyInfo.BOSS_CHARA_CODE == _apiData.questInfo.MAIN_BOSS_CHARA_CODE)
                    {
                        // 既に受けているダメージをフレンド分として記録
                        RaidFriendDealDamage = param.MaxHp - param.NowHp;
                        _raidBossEnemy = param;
                        param.SetBossFlag();
                    }
                }
            }
        }else
        {
            AppDebug.LogError("AddParamにTeam.ALLでリクエストしました");
        }
        _uniqIDDic.Add(_uniqIDBase, param);
        param.setUniqID(_uniqIDBase++);
    }

    public void AddFriend(MGChrParam prm)
    {
        _friendParam = prm;
    }

    /// <summary>
    /// アクション待機中
    /// </summary>
    public bool IsStandby(MGDef.TEAM team = MGDef.TEAM.ALL)
    {
        // Returns false while the action manager is busy. Dead characters are ignored, and an
        // enemy with no Motion counts as idle.
        if (MGManager.Action.IsBusy) return false;
        if (team != MGDef.TEAM.ENEMY)
        {
            foreach (MGChrParam param in _chrParamList)
            {
                if (param.IsDead) continue;
                if (param.Motion.IsMotionEndOrIdle == false) return false;
            }
        }
        if (team != MGDef.TEAM.PLAYER)
        {
            foreach (MGChrParam param in _enmParamList)
            {
                if (param.IsDead) continue;
                if (param.Motion != null && param.Motion.IsMotionEndOrIdle == false) return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 誰かが生存している
    /// </summary>
    public bool IsAlive(MGDef.TEAM team = MGDef.TEAM.ALL)
    {
        // With the default ALL this is true if anyone on either side is alive.
        if (team != MGDef.TEAM.ENEMY)
        {
            foreach (MGChrParam param in _chrParamList)
            {
                if (param.IsDead == false) return true;
            }
        }
        if (team != MGDef.TEAM.PLAYER)
        {
            foreach (MGChrParam param in _enmParamList)
            {
                if (param.IsDead == false) return true;
            }
        }

        return false;
    }


    /// <summary>
    /// 生存している人のリストを返す
    /// </summary>
    public List<MGChrParam> AlivalParamList(MGDef.TEAM team = MGDef.TEAM.ALL)
    {
        // Players come before enemies, and each keeps its insertion order; TargetEnemy relies on
        // this to take the first-added living enemy.
        var list = new List<MGChrParam>();
        if (team != MGDef.TEAM.ENEMY)
        {
            foreach (MGChrParam param in _chrParamList)
            {
                if (param.IsDead == false) list.Add(param);
            }
        }
        if (team != MGDef.TEAM.PLAYER)
        {
            foreach (MGChrParam param in _enmParamList)
            {
                if (param.IsDead == false) list.Add(param);
            }
        }
        return list;
    }

    /// <summary>
    /// 死んでいる人のリストを返す
    /// </summary>
    public List<MGChrParam> DeadParamList(MGDef.TEAM team = MGDef.TEAM.ALL)
    {
        var list = new List<MGChrParam>();
        if (team != MGDef.TEAM.ENEMY)
        {
            foreach (MGChrParam param in _chrParamList)
            {
                if (param.IsDead) list.Add(param);
            }
        }
        if (team != MGDef.TEAM.PLAYER)
        {
            foreach (MGChrParam param in _enmParamList)
            {
                if (param.IsDead) list.Add(param);
            }
        }
        return list;
    }

    /// <summary>
    /// ユニークIDで取得
    /// </summary>
    public MGChrParam getUnit(int uniqId)
    {
        // Scans both lists by each param's own UniqID instead of using the dictionary, and does
        // not search the friend slot.
        foreach (MGChrParam param in _chrParamList)
        {
            if (param.UniqID == uniqId) return param;
        }
        foreach (MGChrParam param in _enmParamList)
        {
            if (param.UniqID == uniqId) return param;
        }
        return null;
    }

    /// <summary>
    /// ウェーブ切り替え+追加フレンドの解除
    /// </summary>
    public void ResetParamList(MGDef.TEAM team = MGDef.TEAM.ALL)
    {
        if (team != MGDef.TEAM.ENEMY)
        {
            foreach (MGChrParam param in _chrParamList)
            {
                param.destraction();
                // Entries are removed by the param's UniqID key. The list is then replaced rather
                // than cleared, so lists fetched earlier from Players or Enemies keep their old
                // contents.
                if (_uniqIDDic.ContainsValue(param)) _uniqIDDic.Remove(param.UniqID);
            }
            _chrParamList = new List<MGChrParam>();
        }
        if( team != MGDef.TEAM.PLAYER)
        {
            foreach (MGChrParam param in _enmParamList)
            {
                param.destraction();
                if (_uniqIDDic.ContainsValue(param)) _uniqIDDic.Remove(param.UniqID);
            }
            _enmParamList = new List<MGChrParam>();
            // Cleared so that TargetEnemy picks its target from the new wave's enemies.
            _targetEnemy = null;
        }
    }

    /// <summary>
    /// Chooses a target set from the effect's division, narrows it by element bitmask, and then
    /// caps it at TARGET_COUNT by random draw, drawing characters in the narrow-range state first.
    /// A division not handled by the switch yields an empty list.
    /// </summary>
    public List<MGChrParam> getTargetList(MGChrParam owner, API_maingame_startQuest.skillEffectInfo efInfo , bool rangeOveride)
    {
        var targetList = new List<MGChrParam>();

        int division = efInfo.TARGET_DIV;
        int count = efInfo.TARGET_COUNT;

        // An enemy using ATACK_BIT is redirected to ENEMY_1 with count 1, so it hits one random
        // living player instead of using TargetEnemy.
        if( division == (int)MGDef.TARGET_DIV.ATACK_BIT && owner.IsEnemy )
        {
            division = (int)MGDef.TARGET_DIV.ENEMY_1;
            count = 1;
        }

        switch (division )
        {
            //=========範囲===========
            // 敵パネル１列
            case (int)MGDef.TARGET_DIV.ENEMY_1:
                if (owner.IsEnemy)
                {
                    targetList = AlivalParamList(MGDef.TEAM.PLAYER);
                }else
                {
                    targetList = AlivalParamList(MGDef.TEAM.ENEMY);
                }
                break;
            case (int)MGDef.TARGET_DIV.MY_1:
                if (owner.IsEnemy)
                {
                    targetList = AlivalParamList(MGDef.TEAM.ENEMY);
                }
                else
                {
                    targetList = AlivalParamList(MGDef.TEAM.PLAYER);
                }
                break;
            // 戦場全体
            case (int)MGDef.TARGET_DIV.ALL:
                targetList = AlivalParamList(MGDef.TEAM.ALL);
                break;
            //=========個々===========
            // キャラクター自身
            case (int)MGDef.TARGET_DIV.ME:
                // ME and ATACK_BIT return at once and skip both the attribute filter and the count
                // cap. ATACK_BIT adds TargetEnemy even when that is null.
                targetList.Add(owner);
                return targetList;
            // 敵単体バランス型
            case (int)MGDef.TARGET_DIV.ATACK_BIT:
                targetList.Add(TargetEnemy);
                return targetList;
        }

        // Keeps only targets whose Element shares a bit with the attribute. Among values below
        // NONE, only REVERSE_OWNER is replaced, by the owner's own element; any other such value
        // is used as a mask unchanged.
        if (efInfo.TARGET_ATTRIBUTE != (int)AppDef.Element.NONE)
        {
            int attribute = efInfo.TARGET_ATTRIBUTE;
            if (efInfo.TARGET_ATTRIBUTE < (int)AppDef.Element.NONE)
            {
                if (efInfo.TARGET_ATTRIBUTE == (int)AppDef.Element.REVERSE_OWNER)
                {
                    attribute = owner.Element;
                }
            }

            var tempList = new List<MGChrParam>();
            foreach (var prm in targetList)
            {
                if ((prm.Element & attribute) != 0)
                {
                    tempList.Add(prm);
                }
            }
            targetList = tempList;
        }

        // 攻撃範囲が強制的に拡張されている場合は制限をかけない
        if (rangeOveride == false)
        {
            // 対象数の制限
            if (count != 0 && count >= 0 )
            {
                var limitList = new List<MGChrParam>();

                var narrowList = new List<MGChrParam>();
                foreach (var prm in targetList)
                {
                    if (MGSkill.IsSkillHave(prm, MGDef.SKILL_EFFECT_DIV.STATE_ERROR_NARROW_RANGE))
                    {
                        narrowList.Add(prm);
                    }
                }

                while (targetList.Count != 0 && narrowList.Count != 0 && limitList.Count < count ) {
                    MGChrParam prm = narrowList[UnityEngine.Random.Range(0, narrowList.Count)];
                    limitList.Add(prm);
                    targetList.Remove(prm);
                    narrowList.Remove(prm);
                }
                while (targetList.Count != 0 && limitList.Count < count)
                {
                    MGChrParam prm = targetList[UnityEngine.Random.Range(0, targetList.Count)];
                    limitList.Add(prm);
                    targetList.Remove(prm);
                }
                targetList = limitList;
            }
        }

        return targetList;
    }

    /// <summary>
    /// 攻撃目標を探す
    /// </summary>
    public void setEnemyTarget(MGChrParam prm)
    {
        _targetEnemy = prm;
    }

    /// <summary>
    /// 次のキャラのアクションを表すリストを作成
    /// </summary>
    public bool UpdateOrderList()
    {
        // The candidates are living characters from both teams plus the friend, who is added
        // without any alive check. The first ACTION_WAIT character passing ActionCheck becomes the
        // request. Failing that, the first DEFAULT character passing CommandCheck becomes the
        // order. Timelines advance only when neither is found.
        List<MGChrParam> list = AlivalParamList();
        if(_friendParam != null)list.Add(_friendParam);

        _currentRequestParam = null;
        _currentOrderParam = null;
        foreach (MGChrParam param in list)
        {
            if (param.Order.Mode == MGDef.ORDER_MODE.ACTION_WAIT && param.Order.ActionCheck)
            {
                _currentRequestParam = param;
                break;
            }
        }
        if( _currentRequestParam == null)
        {
            foreach (MGChrParam param in list)
            {
                if (param.Order.Mode == MGDef.ORDER_MODE.DEFAULT && param.Order.CommandCheck)
                {
                    _currentOrderParam = param;
                    break;
                }
            }
        }

        if ( _currentRequestParam == null && _currentOrderParam == null )
        {
            // Converts frame time into 60 fps frame units, capped at 3. For example, a deltaTime
            // of 1/30 gives 2, while 0.1 gives 6, which is capped to 3.
            float timeCountRatio = Mathf.Min(3f, Time.deltaTime * 60f);
            foreach (MGChrParam param in list)
            {
                if (!param.IsTimelineActive) continue;
                
                var tempParam = MGSkill.getSkillAffectedParam(param);
                // Integer math truncates. For example, SpdBase 120 with SPD_PCT 25 gives 150;
                // during SoulBurst a player gets 225 and an enemy 75.
                int spd = param.SpdBase + param.SpdBase * tempParam.SPD_PCT / 100;

                if (MGManager.SoulBurst.IsActive)
                {
                    spd = param.IsEnemy ? spd / 2 : (int)(spd * 1.5);
                }

                param.UpdateTimeCount((int)(spd * timeCountRatio));
                param.Skill.UpdateAffectedSkillTimelineCount(timeCountRatio);
            }
        }

        _orderCreateID++;
        // True when a request or an order character was chosen on this call.
        return _currentRequestParam != null || _currentOrderParam != null;
    }

    /// <summary>
    /// キャラカードAPIを取得
    /// </summary>
    public API_maingame_startQuest.waveInfo API_CurrentWaveInfo
    {
        get
        {
            // Indexes waveList by _waveCount; AddWaveCount never moves past the last index.
            return _apiData.waveList[_waveCount];
        }
    }

    /// <summary>
    /// クエストIDを取得
    /// </summary>
    public int API_QuestID
    {
        get
        {
            return _apiData.questId;
        }
    }

    /// <summary>
    /// 陣形情報
    /// </summary>
    public API_maingame_startQuest.formationInfo API_FormationInfo( MGChrParam chr )
    {
        foreach (API_maingame_startQuest.formationInfo info in _apiData.formationList)
        {
            // Returns the first formation entry whose ITEM_CODE equals the character's CHARA_ID,
            // or null if none matches.
            if (info.ITEM_CODE == chr.Master.CHARA_ID) return info;
        }
        return null;
    }

    /// <summary>
    /// ウェーブのカウント
    /// </summary>
    public void AddWaveCount()
    {
        if (IsLastWave == false)_waveCount++;
    }

    /// <summary>
    /// 最終ウェーブかどうか
    /// </summary>
    public bool IsLastWave
    {
        // With an empty waveList, Count - 1 is -1, so this is true from the start.
        get { return _waveCount >= _apiData.waveList.Count - 1; }
    }

    public int WaveCountMax
    {
        get { return _apiData.waveList.Count; }
    }

    public int WaveCount
    {
        get { return _waveCount; }
    }

    /// <summary>
    /// RAIDボスに与えられたダメージ
    /// </summary>
    public int RaidMyDealDamage { get; private set; }

    /// <summary>
    /// フレンドが与えたダメージ（クリック処理前に通信完了）
    /// </summary>
    public int RaidFriendDealDamage { get; private set; }

    /// <summary>
    /// レイドフレンドのダメージ
    /// </summary>
    public void setFriendDamage(int damage)
    {
        // Replaces the friend total rather than adding to it, and clamps negatives to 0. It needs
        // _raidBossEnemy to have been set by AddParam.
        RaidFriendDealDamage = Mathf.Max(damage ,0);
        _raidBossEnemy.CheckDead();
    }

    public int RaidBossMaxHP
    {
        get
        {
            return _raidBossEnemy != null ? _raidBossEnemy.MaxHp : 0;
        }
    }

    public int RaidBossNowHP
    {
        get
        {
            // Worked out from the two damage totals rather than the boss's NowHp, so it goes
            // negative once combined damage exceeds MaxHp.
            return _raidBossEnemy != null ? ( _raidBossEnemy.MaxHp - RaidMyDealDamage - RaidFriendDealDamage ) : 0;
        }
    }

    /// <summary>
    /// ダメージを与える
    /// </summary>
    public void SetDamage(MGChrParam prm,int damage)
    {
        // RaidBossであるか
        if (_raidBossEnemy == prm)
        {
            // Damage to the raid boss goes into the counter instead of subHP.
            RaidMyDealDamage += damage;
            _raidBossEnemy.CheckDead();

            // Shows the popup once, when the account's quest total plus this battle's damage first
            // crosses 10% of MaxHp. For example, with MaxHp 50000 the edge is 5000; a prior total
            // of 4800 plus a 300 hit crosses it. Later hits already start above the edge, so no
            // popup is shown again.
            int totalDamage = AccountManager.QuestTotalDamage + RaidMyDealDamage;
            int lastdamage = totalDamage - damage;

            int damageEvaluationEdge = _raidBossEnemy.MaxHp / 10;
            if (lastdamage < damageEvaluationEdge && totalDamage >= damageEvaluationEdge)
            {
                MGManager.addInfomationPopup("ダメージ貢献１０％以上", MGManager.PopupType.EVALUATION);
            }
        }else
        {
            prm.subHP(damage);
        }
    }

    /// <summary>
    /// フレンドをキャラパラメーターに持たせる
    /// </summary>
    public void FriendUnitUpdate()
    {
        // The friend is created only once, from SoulBurst in raid battles and from Network
        // otherwise. A null result leaves the slot empty so a later call can try again.
        if (_friendParam == null)
        {
            if (IsRaidBattle)
            {
                var prm = MGManager.SoulBurst.getFriendCharacterInfo();
                if( prm != null )
                {
                    _friendParam = new MGChrParam(prm);
                }
            }
            else
            {
                var prm = MGManager.Network.getFriendCharacterInfo();
                if (prm != null)
                {
                    _friendParam = new MGChrParam(prm);
                }
            }
        }
    }

    /// <summary>
    /// フレンドの削除
    /// </summary>
    public void FriendUnitRemove()
    {
        if (_friendParam != null)
        {
            _friendParam = null;
        }
    }
    
    /// <summary>
    /// キャンセル攻撃回数の最大値
    /// </summary>
    public int CancelAttackMax { get { return _cancelAttackMax; } }

    /// <summary>
    /// 記録してあるコンボ数の最大値
    /// </summary>
    public int GetMaxComboCount { get { return _maxComboCount; } }

    public void addCancelAttackCnt(int value)
    {
        // The running count keeps rising until resetCancelAttackCnt. The max follows it, and in
        // raid battles the popup fires when the max first moves from below 5 to 5 or more.
        _cancelAttackCnt += value;
        if( _cancelAttackMax < _cancelAttackCnt)
        {
            if (MGManager.Battle.IsRaidBattle && _cancelAttackMax < 5 && _cancelAttackCnt >= 5)
            {
                MGManager.addInfomationPopup("連続キャンセル５回以上", MGManager.PopupType.EVALUATION);
            }
            _cancelAttackMax = _cancelAttackCnt;
        }
    }

    public void resetCancelAttackCnt()
    {
        // Resets only the running count; the max is kept.
        _cancelAttackCnt = 0;
    }

    public void setComboCountCnt(int comboCnt)
    {
        // Same scheme as the cancel count, with a threshold of 40; lower or equal combo counts are
        // ignored.
        if (_maxComboCount < comboCnt)
        {
            if (MGManager.Battle.IsRaidBattle && _maxComboCount < 40 && comboCnt >= 40)
            {
                MGManager.addInfomationPopup("コンボ数４０以上", MGManager.PopupType.EVALUATION);
            }
            _maxComboCount = comboCnt;
        }
    }
}
