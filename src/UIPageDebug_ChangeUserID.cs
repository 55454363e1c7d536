/*
 * Debug page that looks up an account by user ID and can switch the locally stored account to it.
 * LoadData sends the typed ID to the user-info API, and APISuccessCallback handles the reply. The
 * reply is kept in the userInfo and password fields, dumped as text into the sentence label, and
 * the OK button is enabled. "btOk" copies those fields into AccountManager, so it only has real
 * data after a successful search. UIInit and ReSetData both leave OK greyed out, and
 * "btClearUserInfo" wipes the stored account instead of switching it.
 */
using WeldaNex;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// デバックページ：ユーザー切替ページ
/// </summary>
public class UIPageDebug_ChangeUserID : UIPageAppBase
{
    /// <summary>
    /// 検索ワード入力部
    /// </summary>
    [SerializeField] private UIInput _inputUserIDLabel;

    /// <summary>
    /// 表示部
    /// </summary>
    [SerializeField] private UILabel _sentenceLabel;

    /// <summary>
    /// OKボタンのラベル
    /// </summary>
    [SerializeField] private UILabel _btnOKLabel;

    /// <summary>
    /// OKボタン
    /// </summary>
    [SerializeField] private UIButton _btnOK;

    /// <summary>
    /// ロード
    /// </summary>
    [SerializeField] private GameObject _loadLabel = null;

    /// <summary>
    /// スクロールバー
    /// </summary>
    [SerializeField] private UIScrollView _scrollRoot = null;

    /// <summary>
    /// パスワード
    /// </summary>
    private string password;

    /// <summary>
    /// 紐づけたいアカウントのユーザーID
    /// </summary>
    private string _selectUserID = string.Empty;

    /// <summary>
    /// デフォルトのテキストの内容
    /// </summary>
    private string _sentenceLabelDefaultText = string.Empty;
    /// <summary>
    /// APIのresultを入れる
    /// </summary>
    private API_user_getUserInfo.result user_getUserInfoResult = new API_user_getUserInfo.result();
    /// <summary>
    /// userInfo
    /// </summary>
    private API_user_getUserInfo.userInfo userInfo = new API_user_getUserInfo.userInfo();

    #region UIPageAppBaseからOverride

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void UIInit()
    {
        // The page starts with the loading marker hidden and OK greyed out at half brightness; OK
        // only becomes usable once a lookup has filled userInfo.
        _loadLabel.SetActive(false);
        _btnOK.isEnabled = false;
        _btnOKLabel.color = new Color(0.5f, 0.5f, 0.5f);
        _selectUserID = string.Empty;
        // The label's scene text is remembered so ReSetData can put it back after an empty search.
        _sentenceLabelDefaultText = _sentenceLabel.text;
        // The search box is prefilled with the active account's ID and the name label shows its
        // name, so the page opens describing the current account.
        _inputUserIDLabel.value = AccountManager.UserId;
        GameObject.Find("txtUserName").GetComponent<UILabel>().text = AccountManager.UserName; 
        
        // 初期化処理完了
        SetInitComplete();
    }

    /// <summary>
    /// データ読み込み
    /// </summary>
    public void LoadData()
    {
        // An empty box resets the page instead of calling the API, which also clears the selection
        // and greys OK again.
        if(_inputUserIDLabel.value.Length <= 0)
        {
            AppDebug.LogWarning("ユーザーIDを入力してください");
            ReSetData();
            return;
        }

        // The loading marker stays visible until APISuccessCallback hides it.
        _loadLabel.SetActive(true);

        Dictionary<string,string> get = new Dictionary<string, string>();
        // The typed ID is kept as the fallback that "btOk" writes to AccountManager.UserId. For
        // input "12345" the request carries target_user_id=12345 and req4dbg=1.
        _selectUserID = _inputUserIDLabel.value;
        get.Add("target_user_id", _inputUserIDLabel.value);
        get.Add("req4dbg", "1");  //識別用パラメータ

        // ユーザーIDからユーザー情報の取得
        DRWwwManager.Instance.callWebAPI2(DRWwwManager.API.USER_GET_INFO, APICallbackFunc, get);
    }

    /// <summary>
    /// APIの成功コールバック
    /// </summary>
    /// <param name="header"></param>
    protected override void APISuccessCallback(DRWwwBase.Header header)
    {
        // If the page was torn down while the request was in flight, the serialized reference is
        // gone, so the reply is dropped before any UI is touched.
        if(_loadLabel == null)
        {
            AppDebug.Log("ロード中に遷移 : _loadLabel == null");
            return;
        }

        // The value is cleared for every reply so an earlier account's value cannot carry over. It
        // stays empty when the raw result has no "userInfo" or no "KK" entry.
        password = string.Empty;
        
        if(header._result.ContainsKey("userInfo"))
        {
            Dictionary<string, object> userInfoDic = header._result["userInfo"] as Dictionary<string, object>;
            if(userInfoDic.ContainsKey("KK"))
            {
                password = userInfoDic["KK"].ToString();
            }
        }

        _loadLabel.SetActive(false);

        // user_getUserInfo.result はデータがない場合もあり得る
        if(header.getResult<API_user_getUserInfo.result>() != null)
        {
            user_getUserInfoResult = header.getResult<API_user_getUserInfo.result>();
        }
        else
        {
            // A reply with no parsed result shows only this message and leaves OK, userInfo and
            // the earlier selection as they were.
            _sentenceLabel.text = "API_user_getUserInfo.result : データなし";
            return;
        }
        // userInfoはデータがない場合もあり得る
        if(user_getUserInfoResult.userInfo != null)
        {    
        }
        else
        {
            // The same holds for a result without userInfo: only the message is shown, and the OK
            // state is unchanged.
            _sentenceLabel.text = "userInfo : データなし";
            return;
        }

        //取得結果を分かりやすいように変数に格納
        userInfo = user_getUserInfoResult.userInfo;

        // The dump is built one line per field. Numeric fields below treat negative values as
        // missing: VM = -1 prints "所有VM : データなし", while 0 prints 0.
        string text = string.Empty;

        text += "【userInfo】\n";

        //ユーザー名
        if(userInfo.USER_NAME != null)
        {
            text += string.Format("ユーザー名     : {0}\n", userInfo.USER_NAME.ToString());
            // The name label at the top now shows the looked-up user rather than the active
            // account.
            GameObject.Find("txtUserName").GetComponent<UILabel>().text = userInfo.USER_NAME;
        }
        else
        {
            text += "//ユーザーネーム\nUSER_NAME : データなし\n";
            GameObject.Find("txtUserName").GetComponent<UILabel>().text = string.Empty;
        }

        //ユーザアイコンファイルパス
        if(userInfo.ICON_FILE_PATH != null)
        {
            text += string.Format("ユーザアイコン : {0}\n", userInfo.ICON_FILE_PATH.ToString());
        }
        else
        {
            text += "//ユーザアイコンファイルパス\nICON_FILE_PATH : データなし\n";
        }

        //所有VM
        if(userInfo.VM >= 0)
        {
            text += string.Format("所有VM : {0}\n", userInfo.VM.ToString());
        }
        else
        {
            text += "所有VM : データなし\n";
        }

        //所有ジェム数
        if(userInfo.GEM >= 0)
        {
            text += string.Format("所有ジェム数 : {0}\n", userInfo.GEM.ToString());
        }
        else
        {
            text += "所有ジェム数 : データなし\n";
        }

        //所有フレンドポイント
        if(userInfo.HELP_POINT >= 0)
        {
            text += string.Format("所有フレンドポイント : {0}\n", userInfo.HELP_POINT.ToString());
        }
        else
        {
            text += "所有フレンドポイント : データなし\n";
        }

        //LEVEL
        if(userInfo.LEVEL >= 0)
        {
            text += string.Format("LEVEL : {0}\n", userInfo.LEVEL.ToString());
        }
        else
        {
            text += "LEVEL : データなし \n";
        }
        //経験値
        if(userInfo.EXP >= 0)
        {
            text += string.Format("総獲得Exp : {0}\n", userInfo.EXP.ToString());
        }
        else
        {
            text += "総獲得Exp : データなし\n";
        }

        //現在のLvに入ってから獲得したEXP
        if(userInfo.INTERVAL_GET_EXP >= 0)
        {
            text += string.Format("現在のLvに入ってからの獲得Exp : {0}\n", userInfo.INTERVAL_GET_EXP.ToString());
        }
        else
        {
            text += "現在のLvに入ってからの獲得Exp : データなし\n";
        }

        //次lvまでのEXP
        if(userInfo.NEXT_LEVEL_EXP >= 0)
        {
            text += string.Format("次Lvまでの残Exp : {0}\n", userInfo.NEXT_LEVEL_EXP.ToString());
        }
        else
        {
            text += "次Lvまでの残Exp : データなし\n";
        }

        //総合戦闘力
        if(userInfo.TOTAL_BATTLE_PARAM >= 0)
        {
            text += string.Format("総合戦闘力 : {0}\n", userInfo.TOTAL_BATTLE_PARAM.ToString());
        }
        else
        {
            text += "総合戦闘力 : データなし\n";
        }

        //AP
        if(userInfo.AP >= 0)
        {
            text += string.Format("現在のAP : {0}\n", userInfo.AP.ToString());
        }
        else
        {
            text += "現在のAP : データなし\n";
        }
        //最大AP
        if(userInfo.MAX_AP >= 0)
        {
            text += string.Format("最大AP : {0}\n", userInfo.MAX_AP.ToString());
        }
        else
        {
            text += "最大AP : データなし\n";
        }
        //APが全回復するまでの時間
        if(userInfo.AP_MAX_RECOVERY_TIME >= 0)
        {
            text += string.Format("APが全快までの時間 : {0}\n", userInfo.AP_MAX_RECOVERY_TIME.ToString());
        }
        else
        {
            text += "APが全快までの時間 : データなし\n";
        }

        // ひとこと
        if(userInfo.COMMENT_MESSAGE != null)
        {
            text += string.Format("ひとこと : {0}\n", userInfo.COMMENT_MESSAGE);
        }
        // The "KK" value is appended on its own line without a caption. OK is enabled here, before
        // guild data is checked, so a reply without guildInfo still allows switching.
        text += password + "\n";
        _btnOK.isEnabled = true;
        _btnOKLabel.color = new Color(1,1,1);

        text += "\n【guildInfo】\n";

        //ギルド情報はデータがない場合もあり得る
        if(user_getUserInfoResult.guildInfo == null)
        {
            // Without guild data the dump ends here, and this path returns before
            // _scrollRoot.ResetPosition runs.
            text += "guildInfo : データなし\n";
            _sentenceLabel.text = text;
            return;
        }

        API_user_getUserInfo.guildInfo guildInfo = user_getUserInfoResult.guildInfo;

        //ギルドに加入しているか
        if(guildInfo.IS_JOIN_GUILD >= 0)
        {
            text += string.Format("ギルドに加入済みか : {0}\n", guildInfo.IS_JOIN_GUILD.ToString());
        }
        else
        {
            text += "ギルドに加入済みか : データなし\n";
        }

        //ギルドID
        if(guildInfo.GUILD_ID >= 0)
        {
            text += string.Format("ギルドID : {0}\n", guildInfo.GUILD_ID.ToString());
        }
        else
        {
            text += "ギルドID : データなし\n";
        }

        //ギルド名
        if(guildInfo.GUILD_NAME != null)
        {
            text += string.Format("ギルド名 : {0}\n", guildInfo.GUILD_NAME.ToString());
        }
        else
        {
            text += "ギルド名 : データなし\n";
        }
        
        _sentenceLabel.text = text;
        // The view scrolls back so a long dump starts at its first line.
        _scrollRoot.ResetPosition();
    }

    /// <summary>
    /// ボタンクリックイベント
    /// </summary>
    /// <param name="btn"></param>
    protected override void UIButtonClicked(UIButton btn)
    {
        // Buttons are told apart by GameObject name, so a button renamed in the scene falls into
        // default and does nothing.
        switch (btn.name)
        {
            case "btSearch":
                LoadData();
                break;
            case "btOk":
                // The typed ID is written first. When the lookup returned a name, it is
                // overwritten by the server's USER_ID, along with the name and the "KK" value.
                // Without a name only the typed ID changes and an error is logged, yet the dialog
                // below still opens.
                AccountManager.UserId = _selectUserID;
                if(userInfo.USER_NAME != null)
                {
                    AccountManager.UserId = userInfo.USER_ID.ToString();
                    AccountManager.UserName = userInfo.USER_NAME.ToString();
                    AccountManager.UserPassword = password;
                }
                else
                {
                    AppDebug.LogError("登録失敗");

                }
                // The message reads back from AccountManager, so it shows what was actually
                // stored.
                UIPageCommon_OkDialog.OpenDialog(
                    OwnerScreenManager,
                    "変更完了",
                    "下記のユーザに変更されました\n\nユーザーID：" + AccountManager.UserId + "\nユーザー名：" + AccountManager.UserName,
                    false,
                    null);

                AppDebug.Log("ユーザーデータ設定完了");
                break;
            case "btMoveToBoot":
                SAUISystemManager.setScreenChange("RES_ID_UIScreenBoot", string.Empty);
                break;
            case "btClearUserInfo":
                AppDebug.Log("ユーザーID情報クリア");
                // UserId becomes null, while name and password become empty strings, and the
                // tutorial step is set back to its initial state as a string.
                AccountManager.UserId             = null;
                AccountManager.UserName           = string.Empty;
                AccountManager.UserPassword       = string.Empty;
                AccountManager.TutorialStep       = UIPageTutorial_Top.TUTORIAL_STATE.STEP_00_INITIAL.ToString();
                // These labels are looked up by scene object name, not through the serialized
                // fields.
                GameObject.Find("InputUserIDLabel").GetComponent<UILabel>().text = string.Empty;
                GameObject.Find("txtUserName").GetComponent<UILabel>().text = string.Empty;

                UIPageCommon_OkDialog.OpenDialog(
                    OwnerScreenManager,
                    "変更完了",
                    "ユーザＩＤ情報をクリアしました",
                    false,
                    null);
                break;
            case "btBack":
                OwnerScreenManager.BackPage();
                break;
            default:
                break;
        }
    }

    #endregion

    /// <summary>
    /// 各種データをリセット
    /// </summary>
    public void ReSetData()
    {
        // This returns the page to the state UIInit leaves it in, except that the input box is
        // emptied rather than prefilled with the active ID.
        _loadLabel.SetActive(false);
        _inputUserIDLabel.value = string.Empty;
        _sentenceLabel.text = _sentenceLabelDefaultText;
        _btnOK.isEnabled = false;
        _btnOKLabel.color = new Color(0.5f,0.5f,0.5f);
        _selectUserID = string.Empty;
    }

    public void DisplayErrorMessage()
    {
       
    }
}
