/*
 * Registers a new account from a typed user name. The input handlers keep setUserNameWord and the
 * preview label in step with the field, with a limit of 8. The register button validates the name
 * and asks for confirmation. It then chains two web calls: the first fetches a register key, and
 * the second sends the encrypted key with the name to create the user. Success stores the
 * credentials and sets _setDataFlag, after which isPopPageOnStartPage closes the page and reports
 * to the opener through the Sender callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPageRegist : UIPageAppBase
{

    /// <summary>
    /// Holds the opener's callback. It gets true and the latest version code after registration, or
    /// false and an empty string on back.
    /// </summary>
    public class Sender : WeldaNex.SAUIContentBase.SenderBase
    {
        public delegate void ResultCallback(bool complete,string version);
        public ResultCallback _resultCB;
        public Sender(ResultCallback callback)
        {
            _resultCB = callback;
        }
    }

    [SerializeField]
    UIInput _inputLabel;
    [SerializeField]
    UILabel _userNameLabel;
    [SerializeField]
    GameObject _objConnecting;
    [SerializeField]
    UIButton[] _btList;

    /// <summary>
    /// Set only after a successful registration; isPopPageOnStartPage checks it to close the page.
    /// </summary>
    bool _setDataFlag;

    Sender _sender;
    /// <summary>
    /// The name shown in the preview label; this is the value validated and sent in the register
    /// request.
    /// </summary>
    string setUserNameWord = string.Empty;

    string _latestVersionCode = string.Empty;

    protected override void UIInit()
    {
        // Clears the stored name and password so no earlier values remain while registering.
        AccountManager.UserName = string.Empty;
        AccountManager.UserPassword = string.Empty;

        _sender = GetSenderObject<Sender>();

        SetInitComplete();
    }

    protected override bool isPopPageOnStartPage()
    {
        if (base.isPopPageOnStartPage())
        {
            return true;
        }

        // Goes back a page and only then reports success with the version taken from the
        // registration response.
        if (_setDataFlag)
        {
            OwnerScreenManager.BackPage();
            _sender._resultCB.Invoke(true, _latestVersionCode);
            return true;
        }
        return false;
    }

    // ユーザー名の更新
    public void ChangeUserName(Dictionary<string, string> param = null)
    {
		// The checks run in order: empty, NG word, then whitespace only. A name of only spaces is
		// not empty, so it reaches the third check unless it is flagged as an NG word.
		if (setUserNameWord == string.Empty) {
			UIPageCommon_OkDialog.OpenDialog (OwnerScreenManager, "入力エラー", "ユーザー名を入力して下さい", false);
			return;
		} else if (StringManager.Instance.containsNGWord (setUserNameWord)) {
			UIPageCommon_OkDialog.OpenDialog (OwnerScreenManager, "入力エラー", "入力されたユーザー名は使用できません", false);
			return;
		} else if (setUserNameWord.Trim () == string.Empty) {
			UIPageCommon_OkDialog.OpenDialog (OwnerScreenManager, "入力エラー", "ユーザー名はスペース以外の文字を入力して下さい", false);
			return;
		}

        // Buttons stay disabled while the confirmation dialog is open.
        SetUIActive(false);

		UIPageCommon_YesNoDialog.OpenDialog(
			OwnerScreenManager,
			"確認",
			"ユーザー名 : " + setUserNameWord + "\n\nこの名前でいいですか？",
			string.Empty,
			userNameComformationCallback
		);
    }

    void userNameComformationCallback(bool selectPositive)
    {
        // Buttons come back only on "no". On "yes" they stay disabled through both requests until
        // an error re-enables them.
        SetUIActive(!selectPositive);
        if (selectPositive)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            // First step: a register key is requested with no parameters, and the result is
            // handled in AppPageBaseAPICallback.
            AppPageBaseCallWebAPI(DRWwwManager.API.USER_GETREGISTERKEY, param);
        }
    }

    protected override void AppPageBaseAPICallback(APICallHandler handle, DRWwwBase.Header header)
    {
        switch (handle.APICode)
        {
            case DRWwwManager.API.USER_GETREGISTERKEY:
                {
                    API_user_getRegisterKey.result resuldData = header.getResult<API_user_getRegisterKey.result>();
                    // リクエストされたキーをそのまま暗号化してパラメータに渡す
                    string encRegisterCode = WeldaNex.SAUtility.EncryptRJ256(resuldData.REGISTER_KEY);
                    string userName = setUserNameWord;

                    // Second step: the name, device model name, encrypted key and OS value are
                    // posted to create the user.
                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param.Add("user_name", userName);
                    param.Add("device_id", UIPageMypage_Top.getDeviceModelName());
                    param.Add("register_code", encRegisterCode);
                    param.Add("os_div", "2");
                    AppPageBaseCallWebAPI(DRWwwManager.API.USER_REGISTERUSER, param);
                }
                break;
            case DRWwwManager.API.USER_REGISTERUSER:
                {
                    // resultParam =>userId
                    API_user_registerUser.result resuldData = header.getResult<API_user_registerUser.result>();
                    // エラーチェック
                    if (resuldData.USER_ID <= 0 || resuldData.PASSWORD == string.Empty)
                    {
                        // A non-positive user ID or an empty password counts as a failure, and the
                        // buttons are re-enabled so the user can retry.
                        UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "エラー", "ユーザー登録エラーが発生しました。\nしばらく待ってからリトライしてください。", false);
                        SetUIActive(true);
                        return;
                    }
                    AccountManager.UserName = setUserNameWord;
                    AccountManager.UserId = resuldData.USER_ID.ToString();
                    AccountManager.UserPassword = resuldData.PASSWORD;
                    string version = header.minimumVersion;
                    _latestVersionCode = header.latestVersion;
                    // The page is closed later from isPopPageOnStartPage, not here.
                    _setDataFlag = true;
                }
                break;
            default:
                break;
        }

    }

    protected override void Error()
    {
        // Request errors ask for the name again, because some emoji or symbols cannot be
        // registered, and the buttons come back.
        UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "登録エラー", "ユーザー名を入力しなおしてください。\n一部の絵文字や特殊な記号は登録できません。", false);
        SetUIActive(true);
    }


    protected override void UIButtonClicked(UIButton btn)
    {
        switch (btn.name)
        {
            case "btBack":
                OwnerScreenManager.BackPage();

                // Back reports failure to the opener after leaving the page.
                _sender._resultCB(false, string.Empty);
                break;
            case "btRegist":
                {
                    ChangeUserName(null);
					break;
                }
			case "bt_Agreement":
			{
					OwnerScreenManager.PageOpen ("RES_ID_UIPAGETITLE_TERMSOFUSE", true);
			}
			break;
        }
    }

    public void OnSubmit()
    {
        // The field value is passed through CheckSetWord with a limit of 8 and written back, so
        // the field, stored name and label match.
        _inputLabel.value = UIPageCommon_Manager.CheckSetWord(_inputLabel.value, 8);
        setUserNameWord = _inputLabel.value;

        _userNameLabel.text = setUserNameWord;
    }

    public void OnChange()
    {
        // While typing, only the stored name and label change; the field keeps its raw text until
        // OnSubmit.
        setUserNameWord = UIPageCommon_Manager.CheckNGWord(_inputLabel.value, 8);
        _userNameLabel.text = setUserNameWord;
    }

    protected override void UIUpdate()
    {
        // If the label exceeds 8 characters, OnSubmit runs again to pass the field through
        // CheckSetWord.
        if (_userNameLabel.text.Length > 8)
        {
            OnSubmit();
        }
    }

    /// <summary>
    /// Sets every button in _btList to the same enabled state, then refreshes the button delegates.
    /// </summary>
    void SetUIActive(bool isActive)
    {
        // UIButton 有効・無効
        if (isActive)
        {
            foreach (UIButton bt in _btList)
            {
                bt.isEnabled = true;
            }
        }
        else
        {
            foreach (UIButton bt in _btList)
            {
                bt.isEnabled = false;
            }
        }
        updateButtonDelegate();
    }
}
