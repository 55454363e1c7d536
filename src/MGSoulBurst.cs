/*
 * Keeps the shared soul-burst gauge for a raid battle in step with other players by sending and
 * reading colon-separated text lines over the raid chat channels. The constructor switches
 * channels and captures the leader unit. It then registers the local player through DecodeParam,
 * the same path used for incoming lines, so every participant gets a UserLog entry.
 * UpdateRaidChatCheck pulls remote lines and DecodeParam folds them into the logs, recomputing the
 * other players' gauge total for the current burst count before the local status is broadcast.
 * SoulChangeExecCheck fires the burst once the local plus remote gauge reaches the threshold for
 * that count. While the active flag is set, UpdateSoulBurstGauge drains the remaining time.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class MGSoulBurst {

    /// <summary>
    /// Compared against the elapsed time in UpdateRaidChatCheck to space out chat polling and
    /// status broadcasts.
    /// </summary>
    private static readonly int CHAT_CHECK_SPAN = 1;

    //ソウルバースト発動時間
    private static readonly int SOULBURST_ACTIVE_TIME_COUNT = 20000;

    //ソウルバースト初期ゲージポイント配列
    private static readonly int[] SOULBURST_START_POINT = new int[]{ 1000, 3000, 5000, 7500, 10000 };

    //ソウルバースト加算ポイント上限
    private static readonly int SOULBURST_ADD_POINT_MAX = 40;


    /// <summary>
    /// Set only once the constructor has passed the raid and chat checks; it gates polling,
    /// broadcasting and the timer drain.
    /// </summary>
    private bool _isRaidBattle = false;

    private string _userID = string.Empty;



    //リーダー名（住居）
    private string LeaderName = string.Empty;

    //リーダーファイルパス（画像）
    private string LeaderFilePath = string.Empty;

    //リーダースキル情報
    API_maingame_startQuest.skillInfo LeaderSkillInfo;

    //リーダーATK
    public string LeaderATK = string.Empty;

    //リーダーDEF
    public string LeaderDEF = string.Empty;


    //リーダーSPD
    public string LeaderSPD = string.Empty;



    /// <summary>
    /// Keyed by the user-ID field at index 0 of each line, and it includes the local player because
    /// the constructor feeds its own status line through DecodeParam.
    /// </summary>
    private Dictionary<string, UserLog> _userLogList = new Dictionary<string, UserLog>();

    private DateTime _lastSendTime = DateTime.Now; 

    //発動残り時間
    private int _soulBurstActiveTime = SOULBURST_ACTIVE_TIME_COUNT;


    //発動回数
    private int _nowCount = 0;

    //現在ゲージ
    private int _nowGauge = 0;
    /// <summary>
    /// Threshold for the current count, for example count 0 gives 1000, count 2 gives 5000, and
    /// count 7 clamps to index 4 and gives 10000.
    /// </summary>
    private int BURST_MAX_COUNT {
        get {
            return SOULBURST_START_POINT[Mathf.Clamp(_nowCount, 0, SOULBURST_START_POINT.Length - 1)];
        }
    }

    //他プレイヤーの現在回数のゲージ合計
    private int _nowOtherGaugeSum = 0;

    /// <summary>
    /// Raised when the threshold is reached and kept until ResetStartTrg; while set, gauge
    /// additions, chat polling and re-firing are all blocked.
    /// </summary>
    private bool _startTrg = false;
    private bool _isActive = false;

    /// <summary>
    /// In a non-raid battle or without a ChatManager instance, the object keeps _isRaidBattle false
    /// and does nothing beyond storing the user ID.
    /// </summary>
    public MGSoulBurst(API_maingame_startQuest.result apiParam) {
        _userID = AccountManager.UserId.ToString();

        if (!MGManager.Battle.IsRaidBattle) {
            return;
        }

        if (ChatManager.Instance == null) {
            return;
        }

        // In a tutorial, channel setup, leader capture and self-registration are skipped, but the
        // battle is still marked as a raid below.
        if (!MGManager.isTutorial) {
            //レイド用チャンネルへ切り替え
            ChatManager.Instance.ChannelChange(ChatManager.CHANNEL_TYPE.RAID, apiParam.questId.ToString());
            ChatManager.Instance.ResetMessageList(ChatManager.CHANNEL_TYPE.RAID);
            ChatManager.Instance.ChannelChange(ChatManager.CHANNEL_TYPE.RAID_CHAT, apiParam.questId.ToString());
            AppDebug.LogWarning("MGSoulBurst:チャットチャンネル切り替え");

            //リーダー情報取得
            foreach (API_maingame_startQuest.formationInfo formation in apiParam.formationList) {
                if (formation.LEADER_FLG == 0) {
                    continue;
                }

                foreach (API_maingame_startQuest.phantomInfo phantom in formation.phantomList) {
                    // LeaderSkillInfo ends as the last skill whose SKILL_DIV is 1, or null if
                    // there is none; the leader fields are filled only when it is non-null.
                    LeaderSkillInfo = null;
                    foreach (API_maingame_startQuest.skillInfo skill in formation.phantomList[0].skillList) {
                        if (skill.SKILL_DIV == 1) {
                            LeaderSkillInfo = skill;
                        }
                    }

                    if (LeaderSkillInfo != null) {
                        LeaderName = phantom.ITEM_NAME;
                        LeaderFilePath = phantom.FILE_PATH;
                        LeaderATK = phantom.ATK.ToString();
                        LeaderDEF = phantom.DEF.ToString();
                        LeaderSPD = phantom.SPD.ToString();
                    }
                }
            }

            //自身の情報を登録
            List<object> objList = new List<object>();
            // Decoding our own status line creates our UserLog entry exactly as a remote line
            // would, including the join notice.
            objList.Add(SendString);
            DecodeParam(objList);
        }

        _isRaidBattle = true;

        if (!MGManager.isTutorial) {
            // The join announcement is sent only outside the tutorial, after _isRaidBattle is set,
            // because SendFixMessage checks that flag.
            SendFixMessage(AppDef.FIX_MESSAGE.JOIN_RAID, string.Empty);
        }
    }

    //各ユーザー共通メッセージ ステータス
    //ユーザーID:S:ユーザー名:リーダー住居:リーダー画像:スキル:スキルレベル:ATK:DEF:SPD:与えたダメージ:発動回数:ゲージ
    private string SendString {
        // Builds 13 colon-separated fields (indices 0 to 12) in the order UserLog.Update reads
        // them. Colons in the user name become spaces so the split keeps that count.
        get {
            StringBuilder a = new StringBuilder();
            a.Append(_userID);
            a.Append(":S:");
            a.Append(AccountManager.UserName.Replace(":", " "));
            a.Append(":");
            a.Append(LeaderName);
            a.Append(":");
            a.Append(LeaderFilePath);
            a.Append(":");
            a.Append(LeaderSkillInfo == null ? "0" : LeaderSkillInfo.SKILL_CODE.ToString());
            a.Append(":");
            a.Append(LeaderSkillInfo == null ? "0" : LeaderSkillInfo.NOW_LEVEL.ToString());
            a.Append(":");
            a.Append(LeaderATK);
            a.Append(":");
            a.Append(LeaderDEF);
            a.Append(":");
            a.Append(LeaderSPD);
            a.Append(":");
            a.Append(MGManager.Battle.RaidMyDealDamage);
            a.Append(":");
            a.Append(_nowCount.ToString());
            a.Append(":");
            a.Append(_nowGauge.ToString());
            return a.ToString();
        }
    }

    //各ユーザー共通メッセージ 実行
    //ユーザーID:E:MAX回数
    private string ExecString {
        get {
            // SoulChangeExecCheck sends this before incrementing _nowCount, so the line carries
            // the count of the burst that was just filled.
            return _userID + ":E:" + _nowCount.ToString();
        }
    }

    //共通のチャットコメント PopupManagerに表示
    //ユーザーID:M:ユーザー名:
    private string MessageString {
        get {
            // The trailing colon makes the appended fixed message field 3 when DecodeParam splits
            // the line.
            return _userID + ":M:" + AccountManager.UserName.Replace(":", " ") + ":";
        }
    }

    //スタンプチャットコメント PopupManagerに表示
    //ユーザーID:ST:ユーザー名:
    private string StampMessageString {
        get {
            // The stamp ID appended after the trailing colon becomes field 3, which DecodeParam
            // parses with int.Parse.
            return _userID + ":ST:" + AccountManager.UserName.Replace(":", " ") + ":";
        }
    }




    public bool IsReady {
        get {
            return _startTrg;
        }
    }

    public bool IsActive {
        get {
            return _isActive;
        }
    }

    public int NowGaugeSum {
        get {
            // The local gauge plus the gauges of other players who are at the same burst count as
            // us.
            return _nowGauge + _nowOtherGaugeSum;
        }
    }

    public int NowGauge {
        get {
            return _nowGauge;
        }
    }

    public int NowCount {
        get {
            return _nowCount;
        }
    }

    /// <summary>
    /// Returns the first other player, in dictionary enumeration order, who has fetched skill data
    /// and a non-zero leader skill and has not been used yet. getFriendPhantomInfo marks that user
    /// as Attacked, so each user is handed out once. Returns null when no user qualifies.
    /// </summary>
    public API_maingame_startQuest.phantomInfo getFriendCharacterInfo() {
        foreach (UserLog user in _userLogList.Values) {
            if (user.UserID == this._userID) {
                continue;
            }

            if (user.SkillInfo == null) {
                continue;
            }

            if (user.LeaderSkillID == "0") {
                continue;
            }

            if (user.Attacked) {
                continue;
            }

            MGManager.AddInfomationText(user.UserName + "さんのユニットがタイムラインに出現！");
            return user.getFriendPhantomInfo();
        }
        return null;
    }

    public int GetUserCount {
        get {
            return _userLogList.Count;
        }
    }

    public float GaugePar {
        get {
            // While the burst is triggered or active, the bar shows remaining time; otherwise it
            // shows gauge fill, for example a sum of 750 at count 0 gives 750 / 1000 = 0.75.
            if (_isActive || _startTrg) {
                return getSoulBurstActiveTimePer;
            } else {
                return Mathf.Clamp(NowGaugeSum / (float)BURST_MAX_COUNT, 0f, 1f);
            }
        }
    }

    public int getSoulBurstActiveTime {
        get {
            return _soulBurstActiveTime;
        }
    }

    public float getSoulBurstActiveTimePer {
        get {
            // For example, 5000 remaining gives 5000 / 20000 = 0.25.
            return Mathf.Clamp(_soulBurstActiveTime / (float)SOULBURST_ACTIVE_TIME_COUNT, 0f, 1f);
        }
    }



    //MyChara消滅・エフェクト開始の際呼び出し
    public void ResetStartTrg() {
        // Only the trigger and our own gauge are cleared; the count stays raised, so the next fill
        // is measured against the next threshold.
        _startTrg = false;
        _nowGauge = 0;
    }

    //ゲージ設定
    public void AddGauge(int num) {
        // Gauge gains that arrive while the burst is signalled or running are dropped, not banked.
        if (_startTrg || _isActive) {
            //合図や発動中にゲージが増えるのは抑制
            return;
        }
        // Only the upper bound is capped: 100 adds 40, while a negative num passes through
        // unchanged.
        _nowGauge += Mathf.Min(num, SOULBURST_ADD_POINT_MAX);
    }

    public void AddGaugeDebug(int num) {
        // Bypasses both the per-call cap and the trigger/active guard.
        _nowGauge += num;
    }

    //MyChara消滅判定予定後に呼び出し
    //必ずBPCost消費後。BPCost消費でゲージ増が発生するため
    public void SoulChangeExecCheck() {

        // Stops a second firing before ResetStartTrg has been called.
        if (_startTrg) {
            return;
        }

        // Example: at count 1 the threshold is 3000, and an own gauge of 1200 plus 1800 from
        // others reaches it and fires.
        if (_nowGauge + _nowOtherGaugeSum >= BURST_MAX_COUNT) {
            //ゲージが満タンになったら他プレイヤーに通知
            ChatManager.SendRaidParam(ExecString);
            //自分が未通知だったら通知処理
            _startTrg = true;
            _nowCount += 1;
            // The other players' sum belonged to the previous count, so it is dropped; DecodeParam
            // refills it for the new count. Our own gauge stays until ResetStartTrg.
            _nowOtherGaugeSum = 0;
            // Refills the timer so the burst that is about to start has its full duration.
            _soulBurstActiveTime = SOULBURST_ACTIVE_TIME_COUNT;
        }
    }


    //毎フレーム呼び出し
    public void UpdateSoulBurstGauge(int step) {

        if (!_isRaidBattle) {
            return;
        }

        if (_isActive) {
            // Drains only while the burst is active, and Mathf.Max floors the timer at 0.
            this._soulBurstActiveTime = (int)Mathf.Max(this._soulBurstActiveTime - step * Time.deltaTime * 60, 0);
        }
    }

    //発動開始フラグ
    public void setActiveSoulBurst(bool flag) {
        // Controls whether UpdateSoulBurstGauge drains the timer.
        _isActive = flag;
    }

    //発動終了を決定づける
    public void setShatDownSoulBurst() {
        // Ends the burst by emptying the timer; GaugePar then reads 0 while active.
        this._soulBurstActiveTime = 0;
    }

    //レイドバトルであれば一定間隔でチャットコメントチェック
    public void UpdateRaidChatCheck() {

        if (!_isRaidBattle) {
            return;
        }

        // No remote lines are merged and no status is sent while the burst is signalled.
        if (_startTrg) {
            return;
        }

        TimeSpan ts = DateTime.Now - _lastSendTime;
        if (ts.Seconds > MGSoulBurst.CHAT_CHECK_SPAN) {
            // Remote lines are merged before our own status is sent, so the broadcast reflects any
            // count jump just adopted.
            List<object> objList = ChatManager.Instance.GetRaidBattleParameter();
            DecodeParam(objList);
            if (_isRaidBattle) {
                ChatManager.SendRaidParam(SendString);
            }
            _lastSendTime = DateTime.Now;
        }
    }

    //発動者データから自身の回数・ゲージを取得
    public void DecodeParam(List<object> objList) {
        // Entries that are not strings are skipped.
        foreach (object o in objList) {
            string s = o as string;
            if (s == null) {
                continue;
            }

            //ユーザーID:S:ユーザー名:リーダー住居（ソウル魔法陣先端）:リーダー画像（ソウル魔法陣先端）:Sクリスタルスキル:Sクリスタルスキルレベル: LP1:LP2:与えたダメージ:発動回数:ゲージ
            //ユーザーID:E:MAX回数
            //ユーザーID:M:ユーザー名:
            string[] array = s.Split(':');

            //ユーザーIDが存在しなければ戦闘参加

            if (!_userLogList.ContainsKey(array[0])) {
                // Any unknown ID creates an entry and posts the join text, using field 2 as the
                // name, whatever the line type.
                _userLogList.Add(array[0], new UserLog(array[0]));
                MGManager.AddInfomationText(array[2] + "さんが戦闘に参加！");
                MGManager.addInfomationPopup(array[2] + "さんが戦闘に参加！", MGManager.PopupType.FRIEND_JOIN);
            }

            UserLog log = _userLogList[array[0]];

            // Line types not listed below are ignored, but the sender's entry has already been
            // created.
            switch (array[1]) {
                //ステータス情報
                case ("S"):
                    {
                        log.Update(array);
                    }
                    break;
                //終了コール　SS発動　タイムライン送り　バー表示送り
                case ("E"):
                    {
                        // The gauge is set to our own current threshold. Example: a sender fires
                        // at count 1, which sends E:1. If we are at count 1 (threshold 3000), the
                        // entry becomes count 1 with gauge 3000, so our remote sum alone meets the
                        // threshold and our next SoulChangeExecCheck fires too.
                        log.UpdateGauge(int.Parse(array[2]), BURST_MAX_COUNT);

                    }
                    break;
                //チャットメッセージ
                case ("M"):
                    {
                        MGManager.AddInfomationText(array[2] + "：" + array[3]);
                    }
                    break;
                //スタンプメッセージ
                case ("ST"):
                    {
                        //自身からの送信以外であれば
                        if (array[0] != this._userID) {
                            // Our own stamp lines come back through the channel and are not shown
                            // a second time.
                            UIObjectMainGame_StampManager.Instance.SetStamp(int.Parse(array[3]), array[2]);
                        }
                    }
                    break;
            }
        }
        // Reconciles the local count with the highest count among other players.
        if (_userLogList.Count > 0) {
            int max = getCountMax();
            int sum = getGaugeSum(max);

            //自身の回数より他者の回数が大きい場合
            if (max > _nowCount) {
                _nowCount = max;
                _nowGauge = 0;
                _nowOtherGaugeSum = sum;

            } else if (max == _nowCount) {
                _nowOtherGaugeSum = sum;
            } else {
                _nowOtherGaugeSum = 0;
            }
        }
    }

    //自身を除いた他者の最大発動数を取得
    private int getCountMax() {
        // Our own entry is excluded; the result is 0 when there are no other users.
        int maxCount = 0;
        foreach (UserLog log in _userLogList.Values) {
            if (log.UserID == this._userID) {
                continue;
            }
            maxCount = Mathf.Max(maxCount, log.Count);
        }

        return maxCount;
    }

    //引数で渡されたカウントと同等の数のユーザーのゲージ合計を取得
    private int getGaugeSum(int count) {
        // Only users at exactly the given count contribute; our own entry is excluded.
        int gaugeSum = 0;
        foreach (UserLog log in _userLogList.Values) {
            if (log.UserID == this._userID) {
                continue;
            }

            if (count != log.Count) {
                continue;
            }

            gaugeSum += log.Gauge;
        }

        return gaugeSum;
    }

    //発動後にスタンプ表示
    public void SendFixMessage(AppDef.FIX_MESSAGE type, string additionStr = "") {
        if (_isRaidBattle) {
            // The line comes back through DecodeParam's "M" case, which shows name and text.
            ChatManager.SendRaidParam(MessageString + AccountManager.getFixMessage(type) + additionStr);
        }
    }

    public void SendStampMessage(int stampID) {
        if (_isRaidBattle) {
            AppDebug.Log("送信:" + StampMessageString + stampID.ToString());
            ChatManager.SendRaidParam(StampMessageString + stampID.ToString());
        }
    }

    //スキル情報未取得のリーダースキルID・レベル一覧を取得
    public Dictionary<string, string> getSkillInfoList() {
        // Unlike setSkillDataInfo, our own entry is not skipped here. Entries whose skill ID is
        // "0" are left out.
        Dictionary<string, string> skillList = new Dictionary<string, string>();
        foreach (UserLog log in _userLogList.Values) {
            if (log.SkillInfo != null) {
                continue;
            }

            if (log.LeaderSkillID == "0") {
                continue;
            }

            if (skillList.ContainsKey(log.LeaderSkillID)) {
                continue;
            }

            // For a duplicated skill ID, the level from the first entry seen is kept.
            skillList.Add(log.LeaderSkillID, log.LeaderSkillLV);
        }
        return skillList;
    }

    //取得したスキル情報を他者のユーザーログに設定
    public void setSkillDataInfo(List<API_maingame_startQuest.skillInfo> result) {
        foreach (UserLog log in _userLogList.Values) {
            if (log.UserID == this._userID) {
                continue;
            }

            if (log.SkillInfo != null) {
                continue;
            }

            // SetSkillInfo accepts only a result whose SKILL_CODE matches, so after the loop the
            // last matching result wins.
            foreach (API_maingame_startQuest.skillInfo skillInfo in result) {
                log.SetSkillInfo(skillInfo);
            }
        }
    }

    //与えたダメージの多い順にランキング表示用テキストを取得
    public List<string> getRankingDispText() {
        // Works on a copy so that removing ranked entries leaves the dictionary intact.
        List<UserLog> logList = new List<UserLog>();
        foreach (UserLog log in _userLogList.Values) {
            logList.Add(log);
        }

        List<string> textList = new List<string>();
        // Selection sort: each pass takes the highest remaining damage. The strict < keeps the
        // earlier entry on ties, which makes the sort O(n²) in users.
        while (logList.Count > 0) {
            UserLog top = null;
            foreach (UserLog log in logList) {
                if (top == null) {
                    top = log;
                } else if (top.Damage < log.Damage) {
                    top = log;
                }
            }
            logList.Remove(top);
            textList.Add(top.UserName + "：" + top.Damage.ToString());
        }
        return textList;
    }

    //ユーザーログ情報
    private class UserLog {
        /// <summary>
        /// Last-known state of one participant, rebuilt from that participant's chat lines.
        /// </summary>
        public UserLog(string userID) {
            this.UserID = userID;
            this.Count = 0;
            this.Gauge = 0;
            this.UserName = string.Empty;
            this.LeaderName = string.Empty;
            this.LeaderFilePath = string.Empty;
            this.LeaderSkillID = string.Empty;
            this.LeaderSkillLV = string.Empty;
            this.Damage = 0;
            SkillInfo = null;
        }
        public string UserID { get; private set; }
        public int Count { get; private set; }
        public int Gauge { get; private set; }
        public string UserName { get; private set; }
        public string LeaderName { get; private set; }
        public string LeaderFilePath { get; private set; }
        public string LeaderSkillID { get; private set; }
        public string LeaderSkillLV { get; private set; }
        public string LeaderATK { get; private set; }
        public string LeaderDEF { get; private set; }
        public string LeaderSPD { get; private set; }
        public int Damage { get; private set; }
        public API_maingame_startQuest.skillInfo SkillInfo { get; private set; }
        /// <summary>
        /// Set to true only by getFriendPhantomInfo.
        /// </summary>
        public bool Attacked { get; private set; }
        /// <summary>
        /// Expects at least 13 fields; int.Parse throws if the damage, count or gauge field is not
        /// a number.
        /// </summary>
        public void Update(string[] strArray) {
            //0 userID
            //1 S
            this.UserName = strArray[2];
            this.LeaderName = strArray[3];
            this.LeaderFilePath = strArray[4];
            this.LeaderSkillID = strArray[5];
            this.LeaderSkillLV = strArray[6];
            this.LeaderATK = strArray[7];
            this.LeaderDEF = strArray[8];
            this.LeaderSPD = strArray[9];
            this.Damage = int.Parse(strArray[10]);
            // Passing through UpdateGauge means a stale line with a lower count is ignored, while
            // an equal count overwrites the gauge.
            UpdateGauge(int.Parse(strArray[11]), int.Parse(strArray[12]));
        }

        /// <summary>
        /// Returns whether the values were applied; the shown callers ignore the result.
        /// </summary>
        public bool UpdateGauge(int count, int gauge) {
            //自分より大きいカウントが来たら更新
            if (count >= this.Count) {
                this.Count = count;
                this.Gauge = gauge;
                return true;
            }
            return false;
        }

        public void SetSkillInfo(API_maingame_startQuest.skillInfo skillInfo) {
            // Compares the stored skill ID text with SKILL_CODE rendered as a string.
            if (this.LeaderSkillID == skillInfo.SKILL_CODE.ToString()) {
                SkillInfo = skillInfo;
            }
        }

        /// <summary>
        /// One-line dump of the entry, for logging.
        /// </summary>
        public string logText {
            get {
                return this.UserID +
                    " Name:" + this.UserName +
                    " LName:" + this.LeaderName +
                    " FPath:" + this.LeaderFilePath +
                    " SKID:" + this.LeaderSkillID +
                    " A:" + this.LeaderATK +
                    " D:" + this.LeaderDEF +
                    " S:" + this.LeaderSPD +
                    " DMG:" + this.Damage +
                    " CNT:" + this.Count +
                    " GAG:" + this.Gauge +
                    " SKDAT:" + (SkillInfo != null);
            }
        }

        public API_maingame_startQuest.phantomInfo getFriendPhantomInfo() {
            // Builds a unit from the leader name, image and stats sent in the status line; ATK,
            // SPD and DEF go through int.Parse, so the status fields must hold numbers. The other
            // stats are fixed constants, not taken from the line.
            API_maingame_startQuest.phantomInfo phantomInfo = new API_maingame_startQuest.phantomInfo ();
            phantomInfo.FILE_PATH = this.LeaderFilePath;
            phantomInfo.ATK = int.Parse( this.LeaderATK );
            phantomInfo.SPD = int.Parse(this.LeaderSPD);
            phantomInfo.DEF = int.Parse(this.LeaderDEF);
            phantomInfo.ITEM_NAME = this.LeaderName ;
            phantomInfo.skillList = new List < API_maingame_startQuest.skillInfo> () ;
            phantomInfo.skillList.Add(this.SkillInfo ) ;
            phantomInfo.CHARA_ID = 0;//仮
            phantomInfo.ITEM_CODE = 0;//仮
            phantomInfo.HP = 1000;//仮
            phantomInfo.CRIT_PCT = 0;//仮
            phantomInfo.CRIT_DAMAGE_RATE = 0;//仮
            phantomInfo.ACCURACY_PCT = 0;//仮
            phantomInfo.RESISTANCE_PCT = 100;//仮
            phantomInfo.ATTRIBUTE_CODE = 1;//仮
            phantomInfo.GENDERCODE = 0;//仮
            phantomInfo.WEAPON = 0;//仮
            phantomInfo.COOLDOWN = 0;//仮
            phantomInfo.RARE_RANK= string.Empty;
            // Marks the user as used so getFriendCharacterInfo will not return them again.
            Attacked = true;

            return phantomInfo;
        }
    }
}
