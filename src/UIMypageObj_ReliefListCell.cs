/*
 * Displays one relief request as a list row. SetData copies the request's fields into labels and
 * sprites, turns the seconds left into a local end time, and marks the row initialised only if
 * every step succeeds. Update then refreshes the countdown each frame through SetTimeLabel until
 * time runs out. At that point the join button is disabled and ticking stops. The owning list page
 * reads the stored request through RequestInfo when the row's button is pressed.
 */
using System;
using UnityEngine;

public class UIMypageObj_ReliefListCell : WeldaNex.SACustomBehaviour
{
    /// <summary>
    /// SetData casts info.QUEST_TYPE to this enum. The values 0 to 2 pick the quest icon and area
    /// background, and any other value makes SetData stop with failure.
    /// </summary>
    private enum QUEST_TYPE
    {
	    NORMAL = 0,
	    HARD = 1,
	    VERY_HARD = 2,
    };

    [SerializeField] private UILabel     _nameLabel;
    [SerializeField] private UILabel     _lvLabel;
    [SerializeField] private UILabel     _menberLabel;
    [SerializeField] private UILabel     _timeLabel;
    [SerializeField] private UILabel     _areaLabel;
    [SerializeField] private UILabel     _areaNum;
    [SerializeField] private UILabel     _userReliefText;
    [SerializeField] private UISprite    _icon;
    [SerializeField] private UISprite    _mode;
    [SerializeField] private UISprite    _area;
    [SerializeField] private GameObject  _friendObj;        // フレンド
    [SerializeField] private GameObject  _guildObj;         // ギルド
    [SerializeField] private UIButton    _btParticipation;  // 参加
    [SerializeField] private GameObject  _loadObj;          // ロード中

    ///////////////////////////////////////////////////////////////////////////////////////
    // メンバ変数

    // 召喚要請リクエスト情報
    private API_maingame_getRequest.reqInfo _reqInfo;
  
    /// <summary>
    /// Set only at the very end of a successful SetData. Update does nothing while it is false, so
    /// a row whose SetData returned early keeps the time text that SetTimeLabel wrote once.
    /// </summary>
    private bool _initFlg = false;                      // 初期化フラグ

    /// <summary>
    /// Becomes true when SetTimeLabel sees the time expire, and from then on Update stops calling
    /// it.
    /// </summary>
    private bool _endFlg = false;                       // 終了フラグ

    private DateTime _endTime = new DateTime();         // 終了時間

    ///////////////////////////////////////////////////////////////////////////////////////
    // プロパティ

    /// <summary>
    /// 選択した召喚要請情報を返す
    /// </summary>
    public API_maingame_getRequest.reqInfo RequestInfo { get { return _reqInfo; } }

    ///////////////////////////////////////////////////////////////////////////////////////
    // パブリックメソッド

    /// <summary>
    /// 召喚要請毎の表示を行うデータのセット
    /// </summary>
    /// <param name="info"></param>    互助要請リクエスト情報
    /// <returns></returns>            成功～ false   失敗～ true
    public bool SetData(API_maingame_getRequest.reqInfo info,int guildID)
    {
        // Returns true (failure) before touching anything when a required reference is missing, so
        // _reqInfo keeps its previous value.
        if (CheckError()) { return true; }

        // 互助要請情報を一時保存
        _reqInfo = info;

        _nameLabel.text       = info.USER_NAME;
        _lvLabel.text         = info.LEVEL.ToString();
        _menberLabel.text     = info.COOPERATION_USER_CNT + "/10";   // なぜかマジックナンバー
        _userReliefText.text  = info.MESSAGE;

        // 表示を終了させる時間 真値を文字列に変換したものをDouble型に変換してから計算
        if (!string.IsNullOrEmpty(info.LEFT_SEC))
        {
            // LEFT_SEC is a numeric string of seconds. For "90" the end time is 90 seconds from
            // now and the first label reads 01:30. A non-numeric string makes double.Parse throw.
            _endTime = DateTime.Now.AddSeconds(double.Parse(info.LEFT_SEC));
        }
        else
        {
            // With no seconds given, the end time is now, so SetTimeLabel at once shows the
            // finished state and disables the join button.
            _endTime = DateTime.Now.AddSeconds(0);
        }

        // 時間の文字列生成
        SetTimeLabel();

        // クエスト情報抽出
        string[] question = info.QUEST_AREA_NAME.Split('_');
        // QUEST_AREA_NAME needs at least two underscore-separated parts: the first goes to the
        // number label, the second to the name label, and any later parts are ignored. With fewer
        // parts the method fails before the icons are set, leaving the row uninitialised.
        if(question.Length < 2) { return true; }
        _areaNum.text   = question[0];
        _areaLabel.text = question[1];

        // アイコンのセット
        WeldaNex.SAResourceManager.SetSprite("RES_ID_" + info.ICON_FILE_PATH.ToUpper() + "_ICON",
            setImageCallback,
            _icon);

        // フレンドフラグ
        _friendObj.SetActive(info.FRIEND_REQ_FLG == 1 ? true : false);
        // ギルドフラグ
        _guildObj.SetActive((guildID > 0 && info.GUILD_ID == guildID) ? true : false);


        // クエストiconのセット
        string questResourceName = string.Empty;
        string questBGResourceName = string.Empty;
        // An out-of-range type returns failure here, after the labels, icon and friend/guild
        // markers are already set, so the row shows partial data and never starts its countdown.
        switch((QUEST_TYPE)info.QUEST_TYPE)
        {
            case QUEST_TYPE.NORMAL   :
                questResourceName = "QuestScreen_UI_ico_quest_05";
                questBGResourceName = "QuestScreen_UI_btn_quest_area_01";
                break;
            case QUEST_TYPE.HARD :
                questResourceName = "QuestScreen_UI_ico_quest_06";
                questBGResourceName = "QuestScreen_UI_btn_quest_area_02";
                break;
            case QUEST_TYPE.VERY_HARD :
                questResourceName = "QuestScreen_UI_ico_quest_07";
                questBGResourceName = "QuestScreen_UI_btn_quest_area_03";
                break;
            default :
                return true;
        }

        WeldaNex.SAResourceManager.SetSprite("RES_ID_"+ questResourceName.ToUpper(), null, _mode);
        WeldaNex.SAResourceManager.SetSprite("RES_ID_" + questBGResourceName.ToUpper(), null, _area);

        // Reached only when every step succeeded; from here Update keeps the countdown running.
        _initFlg = true;

        return false;
    }

    /// <summary>
    /// リソースの読み込みコールバック
    /// </summary>
    private void setImageCallback(string resID, object newObj)
    {
        // ロード完了で消す
        _loadObj.SetActive(false);
    }

    /// <summary>
    /// エラーのチェック
    /// </summary>
    /// <returns></returns>
    public bool CheckError()
    {
        // Checks stop at the first missing reference, log its name and report true, the same
        // failure value SetData returns.
        if (_nameLabel == null)      { AppDebug.LogError("_nameLabel=NULL");      return true; }
        if (_lvLabel == null)        { AppDebug.LogError("_lvLabel=NULL");        return true; }
        if (_menberLabel == null)    { AppDebug.LogError("_menberLabel=NULL");    return true; }
        if (_timeLabel == null)      { AppDebug.LogError("_timeLabel=NULL");      return true; }
        if (_areaLabel == null)      { AppDebug.LogError("_areaLabel=NULL");      return true; }
        if (_areaNum == null)        { AppDebug.LogError("_areaNum=NULL");        return true; }
        if (_userReliefText == null) { AppDebug.LogError("_userReliefText=NULL"); return true; }
        if (_icon == null)           { AppDebug.LogError("_icon=NULL");           return true; }
        if (_mode == null)           { AppDebug.LogError("_mode=NULL");           return true; }
        if (_area == null)           { AppDebug.LogError("_area=NULL");           return true; }
        if (_loadObj == null)        { AppDebug.LogError("_loadObj=NULL");        return true; }

        return false;
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    private void Update()
    {
        // 初期化が終わるまでは処理しない
        if (!_initFlg || _endFlg) { return; }

        // 時間生成
        SetTimeLabel();
    }

    /// <summary>
    /// 時間ラベルの生成
    /// </summary>
    private void SetTimeLabel()
    {
        // The remaining time is recomputed from the clock on each call rather than counted down
        // per frame, so frame rate does not change it.
        TimeSpan endTime = _endTime - DateTime.Now;
        if (endTime.TotalSeconds > 0)
        {
            // Minutes is only the minute component of the span, so 3725 seconds left (1 h 2 min 5
            // s) shows 02:05.
            _timeLabel.text = endTime.Minutes.ToString("00") + ":" + endTime.Seconds.ToString("00");
        }
        else
        {
            _timeLabel.text         = "終了";
            _btParticipation.isEnabled = false;
            // Setting the end flag here stops Update from calling this method again, so the
            // finished state is written once.
            _endFlg                    = true;
        }
   }

}
