/*
 * Lets a player enter a takeover code and a user ID, then sends both to the TAKEOVER_REGISTERCODE
 * web API. On success, the returned ID, name, password and context are copied into AccountManager.
 * _loadObj covers the page while a request is pending and is hidden again on each outcome. A
 * response with a missing field is reported as an invalid ID and is not applied. The submit
 * handlers strip separator characters and limit input length.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPageTitle_TakeOverInputCode : UIPageAppBase
{
	[SerializeField] UIInput _takeOverInputLabel;
	[SerializeField] UIInput _userIDInputLabel;
	/// <summary>
	/// Loading overlay; while active it blocks further button presses.
	/// </summary>
	[SerializeField]GameObject _loadObj;

	API_takeover_registerCode.result registerCodeResult = new API_takeover_registerCode.result();

	protected override void UIInit()
	{
		_loadObj.SetActive(false);
		SetInitComplete();
	}

	protected override void UIButtonClicked(UIButton btn)
	{
		switch (btn.name)
		{
			// 決定ボタン
			case "btRegist":
				{
				// 引き継ぎコード入力なし
				if (_takeOverInputLabel.value.Equals(string.Empty)) 
				{
						UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "注意", "引き継ぎコードを入力してください", false);
						return;
				}
				// ユーザーID入力なし
				if (_userIDInputLabel.value.Equals(string.Empty))
				{
						UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "注意", "ユーザーIDを入力してください", false);
						return;
				}

				// ロード画像を表示してボタンを押せなくする(押させない) ※APIエラーを防ぐ
				_loadObj.SetActive(true);

				// APIリクエストパラメータ「ユーザー登録用リクエスト」
				Dictionary<string, string> param = new Dictionary<string, string>();
				param.Add("takeOverCode", _takeOverInputLabel.value);
				param.Add("user_id", _userIDInputLabel.value);

				// APIリクエスト「ユーザー登録用リクエスト」
				DRWwwManager.Instance.callWebAPI2(DRWwwManager.API.TAKEOVER_REGISTERCODE, APICallbackFunc, param);

				// The takeover code is masked in the log; only the user ID is written out.
				AppDebug.Log("送信パラメータ: TAKEOVER_REGISTERCODE\n" + 
											"takeOverCode : ***\n" + 
											"userId : " + _userIDInputLabel.value);
				break;
			}
			// 閉じるボタン
			case "btNo":
			{
					OwnerScreenManager.BackPage();
					break;
				
			}
		}
	}


	protected override void Error()
	{
		_loadObj.SetActive(false);
		// On an API error the overlay is hidden and the app returns to the title screen.
		WeldaNex.SAUISystemManager.setScreenChange("RES_ID_UIScreenTitle");
	}

	/// <summary>
	/// バージョンチェック処理用のエラー時のコールバック
	/// </summary>
	public void CallbackDataError()
	{
		_loadObj.SetActive(false);
		UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "注意", "引き継ぎIDが正しくありません。", false);
	}

	protected override void APISuccessCallback(DRWwwBase.Header header) 
	{
		_loadObj.SetActive(false);
		// API共通処理
		if (header.getResult<API_takeover_registerCode.result>() != null)
		{

			// 受信パラメータ保持
			registerCodeResult = header.getResult<API_takeover_registerCode.result>();

			AppDebug.Log("受信パラメータ : TAKEOVER_REGISTERCODE\n" + 
											"USER_ID=" + registerCodeResult.USER_ID + "\n" +
											"USER_NAME=" + registerCodeResult.USER_NAME + "\n" +
											"PASSWORD=***\n" +
											"CTX=***");

			// USER_ID が数値以外、上手く聞き取れない場合は -1
			int resResult = registerCodeResult.USER_ID;
			// The fields are checked in the order ID, name, password, context. The first failure
			// logs, shows the error dialog and returns, leaving AccountManager unchanged. A null
			// result skips everything, with only the overlay hidden.
			if (resResult == -1) 
			{
				AppDebug.LogError("エラー : USER_ID=NULL");
				CallbackDataError();
				return;
			}

			if (registerCodeResult.USER_NAME == null || registerCodeResult.USER_NAME.Equals(string.Empty))
			{
				AppDebug.LogError("エラー : USER_NAME=NULL");
				CallbackDataError();
				return;
			}

			if (registerCodeResult.PASSWORD == null || registerCodeResult.PASSWORD.Equals(string.Empty))
			{
				AppDebug.LogError("エラー : PASSWORD=NULL");
				CallbackDataError();
				return;
			}

			if (registerCodeResult.CTX == null || registerCodeResult.CTX.Equals(string.Empty))
			{
				AppDebug.LogError("エラー : CTX=NULL");
				CallbackDataError();
				return;
			}


			// AccountManagerに受信パラメータ設定
			AccountManager.UserId		= registerCodeResult.USER_ID.ToString();
			AccountManager.UserName		= registerCodeResult.USER_NAME;
			AccountManager.UserPassword	= registerCodeResult.PASSWORD;
			AccountManager.SetUserContext(registerCodeResult.CTX);

			// After OK, Confirmation pops every page through BackPageAll.
			UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "完了", "引き継ぎが完了しました。", false, this.Confirmation);
		}
	}

	public void Confirmation()
	{
		OwnerScreenManager.BackPageAll();
	}

    public void OnSubmitUserId()
    {
        // 文字列加工
        UIInput.current.value = UIInput.current.value.Replace("-", string.Empty).Replace(".", string.Empty);
        // 文字数制御
        _userIDInputLabel.value = UIPageCommon_Manager.CheckSetWord(_userIDInputLabel.value, 20);
    }

    public void OnSubmitTakeOverCode()
    {
        // 文字列加工
        UIInput.current.value = UIInput.current.value.Replace("-", string.Empty);
        // 文字数制御
        _takeOverInputLabel.value = UIPageCommon_Manager.CheckSetWord(_takeOverInputLabel.value, 20);
    }

}
