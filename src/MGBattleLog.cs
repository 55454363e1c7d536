/*
 * Watches the attack log for consecutive player special attacks whose elements follow one of the
 * two-step patterns in SPCBMatchTable, and asks the action manager for the matching special combo
 * when a pattern completes. Each MatchingData tracks its own progress. An enemy action or a
 * non-special action resets every pattern, while SPECIAL_COMBO entries are ignored entirely.
 */
using UnityEngine;
using System.Collections.Generic;

public class MGBattleLog
{
    public class LogInfo
    {
        public MGChrParam _owner;
        public int _element;
        public MGDef.ATTACKLOG _action;

        public LogInfo(MGDef.ATTACKLOG action, MGChrParam prm)
        {
            _owner = prm;
            // The element is copied when the log is created, so later element changes do not
            // affect matching.
            _element = (int)prm.Element;
            _action = action;
        }
    }

    class MatchingData
    {
        public List<LogInfo> _matchLog = new List<LogInfo>();
        public AppDef.Element[] _matchList;
        public MGDef.UNIT_SPECIAL_COMBO_ATTACK _special;

        public MatchingData(MGDef.UNIT_SPECIAL_COMBO_ATTACK sp ,AppDef.Element[] list)
        {
            _matchList = list;
            _special = sp;
        }

        public MGDef.UNIT_SPECIAL_COMBO_ATTACK match( LogInfo log )
        {
            // Compares the log's element bitmask with the next expected element. On a mismatch,
            // progress resets and the log may start a new sequence if it fits the first element.
            // For example, in the WATER→FIRE pattern, water followed by water fails the FIRE
            // check, so the second water becomes the new start.
            if( ((int)log._element & (int)_matchList[_matchLog.Count]) > 0)
            {
                _matchLog.Add(log);
            }else
            {
                Reset();
                if( ((int)log._element & (int)_matchList[0]) > 0) _matchLog.Add(log);
            }
            // The caller resets right after a completed match, so _matchLog.Count stays below the
            // pattern length whenever the next expected element is indexed.
            if (_matchList.Length == _matchLog.Count )
            {
                return _special;
            }
            return MGDef.UNIT_SPECIAL_COMBO_ATTACK.NONE;
        }

        public void Reset()
        {
            _matchLog = new List<LogInfo>();
        }

        public void Request()
        {
            // Reads the first two entries, which every pattern in the table provides. The owners
            // are then passed in the order they attacked.
            AppDebug.LogWarning("必殺技連携リクエスト("+_special.ToString() + " オーナー:" + _matchLog[0]._owner.Name  + "/" + _matchLog[1]._owner.Name);
            var prms = new List<MGChrParam>();
            foreach (var log in _matchLog)
            {
                prms.Add(log._owner);
            }
            MGManager.Action.setSpecialComboRequest(prms, _special);
        }
    }

    //必殺技データ
    MatchingData[] SPCBMatchTable = new MatchingData[]{
        //同じ属性の組み合わせ
        new MatchingData(MGDef.UNIT_SPECIAL_COMBO_ATTACK.WAVE, new AppDef.Element[]{ AppDef.Element.WATER ,AppDef.Element.WATER}),
        //super effectvie同士の組み合わせ。順序はwater→fire を試みる
        new MatchingData(MGDef.UNIT_SPECIAL_COMBO_ATTACK.SPLASH_BOM, new AppDef.Element[]{ AppDef.Element.WATER ,AppDef.Element.FIRE}),
        //同じ属性の組み合わせ
        new MatchingData(MGDef.UNIT_SPECIAL_COMBO_ATTACK.BLAZE, new AppDef.Element[]{ AppDef.Element.FIRE ,AppDef.Element.FIRE}),
        //super effectvie同士の組み合わせ。順序はfire→wind を試みる
        new MatchingData(MGDef.UNIT_SPECIAL_COMBO_ATTACK.FLARE, new AppDef.Element[]{ AppDef.Element.FIRE ,AppDef.Element.WIND}),
        //同じ属性の組み合わせ
        new MatchingData(MGDef.UNIT_SPECIAL_COMBO_ATTACK.STORM, new AppDef.Element[]{ AppDef.Element.WIND ,AppDef.Element.WIND}),
        //super effectvie同士の組み合わせ。順序はwind→earth を試みる
        new MatchingData(MGDef.UNIT_SPECIAL_COMBO_ATTACK.THUNDER_BREAK, new AppDef.Element[]{ AppDef.Element.WIND ,AppDef.Element.EARTH}),
        //同じ属性の組み合わせ
        new MatchingData(MGDef.UNIT_SPECIAL_COMBO_ATTACK.EARTH_BREAK, new AppDef.Element[]{ AppDef.Element.EARTH ,AppDef.Element.EARTH}),
        //super effectvie同士の組み合わせ。順序はearth→water を試みる
        new MatchingData(MGDef.UNIT_SPECIAL_COMBO_ATTACK.ABSOLUTE_CORE, new AppDef.Element[]{ AppDef.Element.EARTH ,AppDef.Element.WATER})
    };

    public MGBattleLog()
    {

    }

    /// <summary>
    /// ログ追加
    /// </summary>
    public void AddLog(MGDef.ATTACKLOG action,MGChrParam param )
    {
        SetSpecialLog(action, param);
    }

    void SetSpecialLog(MGDef.ATTACKLOG action ,MGChrParam param)
    {
        // Not reset here either, so the log entry for a combo itself does not break a chain in
        // progress.
        if( action == MGDef.ATTACKLOG.SPECIAL_COMBO)return;

        if (param.IsEnemy || action != MGDef.ATTACKLOG.SPECIAL_ATTACK)
        {
            foreach (var data in SPCBMatchTable)
            {
                data.Reset();
            }
            return;
        }
        var log = new LogInfo(action, param);
        
        // Every pattern sees every log, so one attack can complete one pattern and begin others.
        // For example, water then fire completes SPLASH_BOM, and that fire also becomes the first
        // step of BLAZE and FLARE.
        foreach (var data in SPCBMatchTable)
        {
            var special = data.match(log);
            if( special != MGDef.UNIT_SPECIAL_COMBO_ATTACK.NONE)
            {
                data.Request();
                data.Reset();
            }
        }
    }
}
