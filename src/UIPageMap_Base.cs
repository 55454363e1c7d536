/*
 * Base for map pages. It shows user level, AP and gems from the user info response, raises AP over
 * time, and checks the last joined quest. APISuccessCallback feeds SetAPInfo, which seeds the
 * countdown. UIUpdate then counts down each frame and adds one AP per interval until the maximum
 * is reached. CheckCurrentStatus sends a finished quest to the result screen after a dialog.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using WeldaNex;

/// <summary>
/// マップ系ページの基底: ユーザー情報 (AP・ソウルジェム) の表示と、参加中のクエストの状態確認
/// </summary>
public abstract class UIPageMap_Base : UIPageAppBase
{
	[SerializeField]
	private UILabel _labelUserLevel;
	[SerializeField]
	private UILabel _labelAp;
	[SerializeField]
	private UILabel _labelApTime;
	[SerializeField]
	private UILabel _labelStone;

	//救援依頼ボタン
	[SerializeField]
	protected UIButton _btNowRelief;

	/// <summary>ユーザー情報</summary>
	protected API_user_getUserInfo.result _result = new API_user_getUserInfo.result();

	/// <summary>APが満タンか</summary>
	protected bool _isApFull = true;
	/// <summary>AP回復に使うソウルジェムの数</summary>
	protected int _apRecoverGemCount = 0;

	/// <summary>
	/// Seconds per AP point.
	/// </summary>
	private float _apRecoverytimer;
	/// <summary>
	/// Seconds left until the next point.
	/// </summary>
	private float _nowApTimeCount;
	private int _nowApCount;
	private int _maxApCount;

	/// <summary>
	/// 今のAP
	/// </summary>
	public int NowAp
	{
		get { return _nowApCount; }
	}

	protected override void UIInit()
	{
		_btNowRelief.gameObject.SetActive(false);
		_labelApTime.text = string.Empty;
	}

	/// <summary>
	/// APを時間で回復させて表示する
	/// </summary>
	protected override void UIUpdate()
	{
		base.UIUpdate();

		if (_nowApCount < _maxApCount)
		{
			// When the countdown drops below zero, it restarts from the full interval and one AP
			// is added; any overshoot is dropped.
			_nowApTimeCount -= Time.deltaTime;
			if (_nowApTimeCount < 0.0f)
			{
				_nowApTimeCount = _apRecoverytimer;
				_nowApCount += 1;
				_labelAp.text = _nowApCount.ToString() + "/" + _maxApCount.ToString();
			}
			// Rounded up to whole seconds and shown as mm:ss; for example, 125.2 s shows 02:06.
			TimeSpan time = new TimeSpan(0, 0, (int)Math.Ceiling(_nowApTimeCount));
			_labelApTime.text = "残り時間" + (new DateTime().Add(time)).ToString("mm:ss");
		}
		else
		{
			_labelApTime.text = string.Empty;
		}
		_isApFull = (_nowApCount >= _maxApCount);
	}

	/// <summary>
	/// APを呼ぶ (呼べたら true)
	/// </summary>
	protected new bool AppPageBaseCallWebAPI(DRWwwManager.API api, Dictionary<string, string> param)
	{
		// Returns true regardless of what the base call did.
		base.AppPageBaseCallWebAPI(api, param);
		return true;
	}

	/// <summary>
	/// ユーザー情報 (USER_GET_INFO) の結果
	/// </summary>
	protected override void APISuccessCallback(DRWwwBase.Header header)
	{
		_result = header.getResult<API_user_getUserInfo.result>();
		if (_result == null || _result.userInfo == null)
		{
			return;
		}

		_labelUserLevel.text = _result.userInfo.LEVEL.ToString();
		_apRecoverGemCount = _result.AP_RECOVER_GEM_COUNT;
		SetAPInfo(_result.userInfo.AP, _result.userInfo.MAX_AP, _result.apRecoveryTime, _result.userInfo.AP_MAX_RECOVERY_TIME, _result.userInfo.GEM);

		// 救援依頼があれば救援依頼ボタンを出す
		_btNowRelief.gameObject.SetActive(_result.newRequestFlg == 1);
	}

	/// <summary>
	/// APとソウルジェムの表示
	/// </summary>
	public void SetAPInfo(int AP, int maxAP, float APRecoveryTime, int APMaxRecoveryTime, int Gem)
	{
		_nowApCount = AP;
		_maxApCount = maxAP;
		_apRecoverytimer = APRecoveryTime;
		// Time to the next point is the total time to full modulo the interval. For example, 700 s
		// to full at 300 s per point leaves 100 s. An exact multiple gives the full interval
		// instead of zero.
		_nowApTimeCount = (_apRecoverytimer > 0) ? (APMaxRecoveryTime % _apRecoverytimer) : 0;
		if (_nowApTimeCount == 0)
		{
			_nowApTimeCount = _apRecoverytimer;
		}
		_isApFull = (_nowApCount >= _maxApCount);

		//満タン時にプッシュ通知
		LocalPush.Instance.fullRecoveryNotification(DateTime.UtcNow.AddSeconds(APMaxRecoveryTime));

		_labelAp.text = _nowApCount.ToString() + "/" + _maxApCount.ToString();
		_labelStone.text = Gem.ToString();
	}

	/// <summary>
	/// 参加していたクエストの状態を見て次に進める (終わっていれば結果画面へ)
	/// </summary>
	protected void CheckCurrentStatus(UIPageMap_Encount.EncountInfo info)
	{
		// With no last quest ID there is nothing to check. Only the clear, friend-clear, lose and
		// time-over states lead to the result dialog.
		if (info == null || info._lastQuestID == 0)
		{
			return;
		}
		switch (info._lastQuestState)
		{
			case DRWwwManager.QuestState.QS_CLEAR_BATTLE:
			case DRWwwManager.QuestState.QS_CLEAR_FRIEND:
			case DRWwwManager.QuestState.QS_LOSE:
			case DRWwwManager.QuestState.QS_TIME_OVER:
				// Copied to locals so the dialog callback uses the values as they are at this
				// point.
				int questID = info._lastQuestID;
				int questState = info._lastQuestState;
				UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "クエスト終了", "参加していたクエストが終了しました\n結果を確認します", false, delegate {
					SAUISystemManager.setScreenChange("RES_ID_UISCREENRESULT", new UIScreenResult.Sender(questID, questState));
				});
				break;
		}
	}
}
