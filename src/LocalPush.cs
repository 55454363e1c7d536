/*
 * Keeps a table of pending notification messages with their UTC times, and creates a persistent
 * instance on first access. The AP-full time is saved in PlayerPrefs as ticks, so
 * appointomentNotification can rebuild the table at startup or after a settings change. Update
 * logs and drops each entry whose time has passed. schedule skips entries while notifications are
 * off or when the time is already past.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using WeldaNex;

/// <summary>
/// ローカル通知 (端末内で予約する通知)
/// </summary>
public class LocalPush : SAManagerBase<LocalPush>
{
	private const string PREFS_AP_FULL_TIME = "LOCAL_PUSH_AP_FULL_TIME";
	private const string MESSAGE_AP_FULL = "APが全回復しました！";

	// 予約中の通知 (通知の文言 → 通知する時刻(UTC))
	private Dictionary<string, DateTime> _schedule = new Dictionary<string, DateTime>();
	private bool _isBusy;

	/// <summary>
	/// 予約の処理中
	/// </summary>
	public bool isBusy
	{
		get { return _isBusy; }
	}

	/// <summary>
	/// インスタンス (無ければ作る)
	/// </summary>
	public static new LocalPush Instance
	{
		get
		{
			// When no instance exists, a new object is built, kept across scene loads and given
			// this component, and the base Instance is read again.
			if (SAManagerBase<LocalPush>.Instance == null)
			{
				GameObject go = new GameObject("LocalPush");
				DontDestroyOnLoad(go);
				go.AddComponent<LocalPush>();
			}
			return SAManagerBase<LocalPush>.Instance;
		}
	}

	/// <summary>
	/// 通知を予約し直す (通知の設定を変えた時・起動時)
	/// </summary>
	public void appointomentNotification()
	{
		_isBusy = true;
		cancelAll();
		if (PlayerPrefs.HasKey(PREFS_AP_FULL_TIME))
		{
			// The saved ticks are parsed back with the UTC kind, so comparisons with
			// DateTime.UtcNow in schedule and Update are not shifted by the local offset.
			DateTime fullTime = new DateTime(long.Parse(PlayerPrefs.GetString(PREFS_AP_FULL_TIME)), DateTimeKind.Utc);
			schedule(MESSAGE_AP_FULL, fullTime);
		}
		_isBusy = false;
	}

	/// <summary>
	/// APが満タンになる時刻に通知する
	/// </summary>
	public void fullRecoveryNotification(DateTime fullTimeUtc)
	{
		PlayerPrefs.SetString(PREFS_AP_FULL_TIME, fullTimeUtc.Ticks.ToString());
		PlayerPrefs.Save();
		// The old entry has to be removed first: schedule returns early for a past time or when
		// notifications are off, and the stale AP entry would otherwise stay.
		_schedule.Remove(MESSAGE_AP_FULL);
		schedule(MESSAGE_AP_FULL, fullTimeUtc);
	}

	/// <summary>
	/// 時刻になった通知を出す
	/// </summary>
	void Update()
	{
		if (_schedule.Count == 0)
		{
			return;
		}
		// The loop runs over a copy because removing from the dictionary while enumerating it
		// would throw.
		foreach (KeyValuePair<string, DateTime> item in new List<KeyValuePair<string, DateTime>>(_schedule))
		{
			if (item.Value <= DateTime.UtcNow)
			{
				Debug.Log("LocalPush: " + item.Key);
				_schedule.Remove(item.Key);
			}
		}
	}

	private void schedule(string message, DateTime timeUtc)
	{
		// 通知オフ・過ぎた時刻は予約しない
		if (!AccountManager.isPlayAllNotification || timeUtc <= DateTime.UtcNow)
		{
			return;
		}
		_schedule[message] = timeUtc;
		AppDebug.Log("ローカル通知予約 : " + message + " " + timeUtc.ToLocalTime());
	}

	private void cancelAll()
	{
		_schedule.Clear();
	}
}
