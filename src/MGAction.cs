/*
 * Runs queued character actions one group at a time, where each group is a RequestQue keyed by an
 * integer ID. Callers build request lists with the get*Request helpers and submit them through
 * setActiveRequest, where -1 allocates a fresh ID. Each frame, Update advances the current group,
 * which turns its requests into action components on this GameObject one after another and waits
 * for each to report IsComplete. When a group runs dry it is dropped, and the next stored ID at or
 * above _currentUniqID is picked, so groups run in ID order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MGAction : AppCustomBehaviour
{
    /// <summary>
    /// Holds the pending requests for one ID and runs them in insertion order, with at most one
    /// action component alive at a time.
    /// </summary>
    class RequestQue
    {
        MGChrParam _owner;
        int _uniqID;
        /// <summary>
        /// Set from the first request whose IsLogAction gives something other than NONE, then
        /// reported when the queue finishes.
        /// </summary>
        MGDef.ATTACKLOG _AttackLog;
        MGActionBase _currentAction;

        List<MGActionBase.RequestBase> _currentRequestList = new List<MGActionBase.RequestBase>();

        public RequestQue(MGChrParam owner, int id) { _owner = owner; _uniqID = id; }

        public MGChrParam Owner { get { return _owner; } }

        public int UniqID { get { return _uniqID; } }

        public void AddRequest(MGActionBase.RequestBase req)
        {
            _currentRequestList.Add(req);
        }

        /// <summary>
        /// Returns true while work remains; once the list is empty and the last action is done, it
        /// runs the owner's end hooks, logs non-friend owners and returns false so the caller drops
        /// the queue.
        /// </summary>
        public bool Update(GameObject go)
        {
            if (_currentAction != null)
            {
                if (_currentAction.IsComplete == false) return true;

                // A finished action is destroyed on the next call, before the following request
                // creates its component.
                UnityEngine.Object.Destroy(_currentAction);
                _currentAction = null;
            }
            if (_currentRequestList.Count > 0)
            {
                var nowReq = _currentRequestList[0];
                _currentAction = _currentRequestList[0].Create(go);
                _currentAction.setMaker( nowReq, _uniqID);
                if( _AttackLog == MGDef.ATTACKLOG.NONE)
                {
                    _AttackLog = nowReq.IsLogAction(_owner);
                }
                _currentRequestList.Remove(nowReq);
                return true;
            }

            if(_AttackLog == MGDef.ATTACKLOG.NORMAL_ATTACK)
            {
                _owner.UpdateAttackEnd();
            }
            _owner.UpdateActionEnd();

            if( _owner.IsFriend == false )MGManager.Log.AddLog(_AttackLog, Owner);
            // 行動終了をリクエスト
            Owner.Order.Clamp();

            return false;
        }
    }
    RequestQue _currentRequestQue;

    Dictionary<int, RequestQue> _requestQueList = new Dictionary<int, RequestQue>();

    /// <summary>
    /// _uniqIDBase is the last ID handed out; _currentUniqID is where the scan for the next group
    /// starts.
    /// </summary>
    int _uniqIDBase;
    int _currentUniqID;
    public bool IsBusy
    {
        get
        {
            return _currentRequestQue != null;
        }
    }
    int GetUniqID
    {
        get {
            // Pre-increment, so a counter at 0 hands out 1 first.
            return ++_uniqIDBase;
        }
    }

    public void WaveRestart()
    {
        // Clears the groups but not the counters, so IDs keep rising across waves.
        _requestQueList = new Dictionary<int, RequestQue>();
        _currentRequestQue = null;
    }
    void Update () {
        if( CurrentActionUpdate())return;
        if( _requestQueList.Count == 0)return;
        // Runs on every frame where nothing is running and groups are pending, even if the scan
        // below finds none.
        Resources.UnloadUnusedAssets();
        GC.Collect();
        // Example: _currentUniqID 3, stored ID 5, _uniqIDBase 5: 3 and 4 are absent, so the scan
        // stops at 5. If it reaches _uniqIDBase without a match, it waits for the next frame.
        while (_requestQueList.ContainsKey(_currentUniqID) == false)
        {
            if( _uniqIDBase <= _currentUniqID )return;
            _currentUniqID++;
        }
        _currentRequestQue = _requestQueList[_currentUniqID];
        _requestQueList.Remove(_currentUniqID);
        // Starts the chosen group at once, so its first action is created this frame.
        CurrentActionUpdate();
    }

    bool CurrentActionUpdate()
    {
        if (_currentRequestQue != null)
        {
            if(_currentRequestQue.Update(gameObject))
            {
                return true;
            }
            _currentRequestQue = null;
        }
        return false;
    }

    public List<MGActionBase.RequestBase> getAttackRequest(MGChrParam prm)
    {
        var skill = prm.getSkill(MGDef.SKILL_MASTER_DIV.NONE);
        // Only the first skill of the division is used; null when there is none.
        if (skill.Count == 0) return null;
        return getSkillRequest(prm, skill[0]);
    }

    public List<MGActionBase.RequestBase> getSpecialRequest(MGChrParam prm)
    {
        var skill = prm.getSkill(MGDef.SKILL_MASTER_DIV.SPECIAL);
        if (skill.Count == 0) return null;
        return getSkillRequest(prm, skill[0]);
    }

    public List<MGActionBase.RequestBase> getShapeChangeRequest(MGChrParam prm, API_maingame_startQuest.phantomInfo phantomInfo)
    {
        var list = new List<MGActionBase.RequestBase>();
        list.Add(new MGAction_ShapeChange.Request(prm, phantomInfo));

        var skill = new List<API_maingame_startQuest.skillInfo>();
        foreach(var info in phantomInfo.skillList)
        {
            if (info.SKILL_DIV == (int)MGDef.SKILL_MASTER_DIV.SHAPE_CHANGE) skill.Add(info);
        }
        if (skill.Count > 0)
        {
            var req = getSkillRequest(prm, skill[0]);
            if (req != null) list.AddRange(req);
        }

        return list.Count == 0 ? null:list;
    }

    public List<MGActionBase.RequestBase> getFriendAttackRequest(MGChrParam prm)
    {
        var list = new List<MGActionBase.RequestBase>();
        list.Add(new MGAction_FriendEntry.Request(prm));

        var skill = new List<API_maingame_startQuest.skillInfo>();
        // Takes the first entry of SkillList whatever its division, wrapped by the entry and exit
        // requests.
        foreach (API_maingame_startQuest.skillInfo info in prm.SkillList)
        {
            skill.Add(info);
        }
        if (skill.Count > 0)
        {
            var req = getSkillRequest(prm, skill[0]);
            if (req != null) list.AddRange(req);
        }

        list.Add(new MGAction_FriendExit.Request(prm));
        return list.Count == 0 ? null : list;
    }

    public List<MGActionBase.RequestBase> getSkillRequest(MGChrParam prm, API_maingame_startQuest.skillInfo info)
    {
        var list = new List<MGActionBase.RequestBase>();
        // Gives null rather than an empty list when the skill cannot be requested, which is why
        // callers check for null.
        if (MGActionRequest_SkillExecute.IsCanRequest(info))
        {
            list.Add(new MGActionRequest_SkillExecute(prm, info));
        }
        return list.Count == 0 ? null : list;
    }

    public bool setSpecialComboRequest(List<MGChrParam> prms, MGDef.UNIT_SPECIAL_COMBO_ATTACK special)
    {
        // -1 gives the combo its own new group, run after groups with lower IDs.
        setActiveRequest(-1, new MGActionRequest_SpecialComboAttack(prms, special));
        return true;
    }

    public bool setCounterRequest(MGChrParam prms, API_maingame_startQuest.skillEffectInfo info)
    {
        setActiveRequest(-1, new MGActionRequest_SkillExecute(prms, info));
        return true;
    }

    /// <summary>
    /// One ID is allocated for the whole list, so all its requests share one group and run back to
    /// back.
    /// </summary>
    public void setActiveRequest(int UniqID,List<MGActionBase.RequestBase> comp)
    {
        if (UniqID == -1)
        {
            UniqID = GetUniqID;
        }

        foreach (var c in comp)
        {
            setActiveRequest(UniqID, c);
        }
    }

    void setActiveRequest(int UniqID, MGActionBase.RequestBase comp)
    {
        if (UniqID == -1)
        {
            UniqID = GetUniqID;
        }

        // Appending to the running group extends it while it runs; otherwise a stored group is
        // made, owned by the first request's Owner.
        if(_currentRequestQue != null && _currentRequestQue.UniqID == UniqID)
        {
            _currentRequestQue.AddRequest(comp);
            return;
        }
        if (_requestQueList.ContainsKey(UniqID) == false)
        {
            _requestQueList.Add(UniqID, new RequestQue(comp.Owner, UniqID));
        }
        _requestQueList[UniqID].AddRequest(comp);
    }
}
