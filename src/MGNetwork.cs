/*
 * Handles the server requests made during a battle. For a normal quest outside the tutorial, Setup
 * asks once for yells and keeps the list, so getFriendCharacterInfo can hand out one helper unit
 * at a time. For a raid, Update sends the quest state every UPDATE_SPAN seconds. Each reply
 * updates the total damage dealt by other players, adds any new part of it to a stock the battle
 * can show and clear, and passes received leader skills to the soul burst. _isBusy lets only one
 * request be pending at a time.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// バトル中の通信。
/// レイドでは一定間隔でクエストの状態を送り (MAINGAME_UPDATE_QUEST)、仲間の与えたダメージとリーダースキルを受け取る。
/// 通常のクエストでは最初にエール (MAINGAME_GET_YELL) を受け取り、エールをくれたユーザーのユニットが助っ人になる
/// </summary>
public class MGNetwork : AppCustomBehaviour
{
	/// <summary>レイドの状態を送る間隔 (秒)</summary>
	const float UPDATE_SPAN = 10.0f;

	private API_maingame_startQuest.result _apiData;
	private bool _isBusy = false;
	private bool _isRetryStop = false;
	private float _waitTime = 0.0f;
	private int _friendDamage = 0;
	/// <summary>
	/// Other players' damage not yet shown. It grows with each reply and is reset only by
	/// clearStockedDamage.
	/// </summary>
	private int _stockedDamage = 0;
	private bool _isFriendDamageInit = false;
	private List<API_maingame_getYell.yellInfo> _yellList = new List<API_maingame_getYell.yellInfo>();

	/// <summary>
	/// 通信の用意
	/// </summary>
	public void Setup(API_maingame_startQuest.result apiData)
	{
		_apiData = apiData;
		// Tutorial battles make no requests at all.
		if (MGManager.isTutorial)
		{
			return;
		}
		if (!MGManager.Battle.IsRaidBattle)
		{
			var param = new Dictionary<string, string>();
			param.Add("quest_id", _apiData.questId.ToString());
			callAPI(DRWwwManager.API.MAINGAME_GET_YELL, param);
		}
	}

	/// <summary>通信中</summary>
	public bool IsBusy { get { return _isBusy; } }

	/// <summary>
	/// 定期の送信をやめる (バトルの終わり)
	/// </summary>
	public void setAPIRetryStop()
	{
		_isRetryStop = true;
	}

	/// <summary>まだ見せていない仲間のダメージがある</summary>
	public bool IsStockedDamage { get { return _stockedDamage > 0; } }

	/// <summary>まだ見せていない仲間のダメージ</summary>
	public int getStockedDamage { get { return _stockedDamage; } }

	public void clearStockedDamage()
	{
		_stockedDamage = 0;
	}

	/// <summary>仲間がレイドボスに与えたダメージの合計</summary>
	public int getFriendDamage { get { return _friendDamage; } }

	/// <summary>
	/// クエストの状態を送るパラメータ
	/// </summary>
	public Dictionary<string, string> getSendAPIParam()
	{
		var param = new Dictionary<string, string>();
		// The status becomes cleared as soon as no enemy is alive; otherwise it stays playing.
		int status = DRWwwManager.QuestState.QS_PLAYING;
		if (!MGManager.Battle.IsAlive(MGDef.TEAM.ENEMY))
		{
			status = DRWwwManager.QuestState.QS_CLEAR_BATTLE;
		}
		param.Add("quest_id", MGManager.Battle.API_QuestID.ToString());
		param.Add("quest_status", status.ToString());
		param.Add("damage", MGManager.Battle.RaidMyDealDamage.ToString());
		param.Add("combo_cnt", MGManager.Battle.GetMaxComboCount.ToString());
		param.Add("cancel_cnt", MGManager.Battle.CancelAttackMax.ToString());

		// まだ情報の無い仲間のリーダースキル (スキルコード:レベル)
		var skillList = new List<string>();
		// Each entry becomes "key:value" and the entries are joined by commas. Keys 101 and 205
		// with values 3 and 1 give "101:3,205:1"; with no entries the value is an empty string.
		foreach (var pair in MGManager.SoulBurst.getSkillInfoList())
		{
			skillList.Add(pair.Key + ":" + pair.Value);
		}
		param.Add("skill_list", string.Join(",", skillList.ToArray()));
		return param;
	}

	/// <summary>
	/// 助っ人に出すユニット (まだ出していないエールのユーザーのもの。無ければ null)
	/// </summary>
	public API_maingame_startQuest.phantomInfo getFriendCharacterInfo()
	{
		if (_yellList.Count == 0)
		{
			return null;
		}
		var yell = _yellList[0];
		// The first yell is removed even when it lacks unit or skill data, so a bad entry is used
		// up and the next call moves on.
		_yellList.RemoveAt(0);
		if (yell.phantomInfo == null || yell.skillInfo == null)
		{
			return null;
		}

		// The yell's unit and skill come as different types from the startQuest ones, so their
		// matching fields are copied across, and the helper carries only the yell's single skill.
		var info = Convert<API_maingame_startQuest.phantomInfo>(yell.phantomInfo);
		info.skillList = new List<API_maingame_startQuest.skillInfo>();
		info.skillList.Add(Convert<API_maingame_startQuest.skillInfo>(yell.skillInfo));
		MGManager.AddInfomationText(yell.USER_NAME + "さんのユニットがタイムラインに出現！");
		return info;
	}

	void Update()
	{
		// Sending stops for good after setAPIRetryStop, and the timer pauses while a request is
		// pending, so sends are spaced by ten seconds of idle time.
		if (!MGManager.IsActive || _isRetryStop || _isBusy || MGManager.isTutorial || !MGManager.Battle.IsRaidBattle)
		{
			return;
		}
		// 参加する前に受けていたダメージは仲間の分として始める
		if (!_isFriendDamageInit && MGManager.Battle.BossParam != null)
		{
			// Read once, as soon as the boss exists, so damage dealt before this player joined
			// counts toward the others' total but never enters the stock.
			_friendDamage = MGManager.Battle.RaidFriendDealDamage;
			_isFriendDamageInit = true;
		}
		_waitTime += Time.deltaTime;
		if (_waitTime < UPDATE_SPAN)
		{
			return;
		}
		_waitTime = 0.0f;
		callAPI(DRWwwManager.API.MAINGAME_UPDATE_QUEST, getSendAPIParam());
	}

	private void callAPI(DRWwwManager.API api, Dictionary<string, string> param)
	{
		_isBusy = true;
		// Own damage is captured at send time, so the reply is matched with the damage the server
		// actually received, not damage dealt while the request was pending.
		int sentDamage = MGManager.Battle.RaidMyDealDamage;
		DRWwwManager.Instance.callWebAPI2(api, delegate(DRWwwBase.Header header) {
			// Cleared before the error check, so a failed request only logs a warning and the next
			// scheduled send still happens.
			_isBusy = false;
			if (header._errorCode != DRWwwBase.ERROR_CODE.NO_ERROR)
			{
				AppDebug.LogWarning("MGNetwork: " + api + " " + header._errorCode);
				return;
			}
			switch (api)
			{
				case DRWwwManager.API.MAINGAME_UPDATE_QUEST:
					updateQuestCallback(header.getResult<API_maingame_updateQuestStatus.result>(), sentDamage);
					break;
				case DRWwwManager.API.MAINGAME_GET_YELL:
					// Replaces the whole yell list, dropping any entries not yet handed out.
					_yellList = header.getResult<API_maingame_getYell.result>().yellList;
					break;
			}
		}, param);
	}

	/// <summary>
	/// レイドボスの残りHPから仲間のダメージを出す (送った自分のダメージを除く)
	/// </summary>
	private void updateQuestCallback(API_maingame_updateQuestStatus.result result, int sentDamage)
	{
		if (result == null)
		{
			return;
		}
		if (result.bossCharaInfo != null)
		{
			// For example, max HP 100000, HP 60000 and 25000 sent gives 15000 by others; if 10000
			// was known before, 5000 goes to the stock. Negative results are clamped to 0.
			int friendDamage = Mathf.Max(0, result.bossCharaInfo.MAX_HP - result.bossCharaInfo.HP - sentDamage);
			// The total only rises, so a reply with a lower figure changes nothing.
			if (friendDamage > _friendDamage)
			{
				_stockedDamage += friendDamage - _friendDamage;
				_friendDamage = friendDamage;
			}
		}
		if (result.skillList != null && result.skillList.Count > 0)
		{
			var list = new List<API_maingame_startQuest.skillInfo>();
			foreach (var skill in result.skillList)
			{
				list.Add(Convert<API_maingame_startQuest.skillInfo>(skill));
			}
			MGManager.SoulBurst.setSkillDataInfo(list);
		}
	}

	/// <summary>
	/// 同じ名前のフィールドを写す (API ごとに別の型になっているユニット・スキルの情報)
	/// </summary>
	private static T Convert<T>(object src) where T : new()
	{
		return (T)Copy(src, typeof(T));
	}

	private static object Copy(object src, System.Type type)
	{
		// Needs a public parameterless constructor; Convert's new() constraint ensures this for
		// the top level, and list items are created the same way.
		object dst = System.Activator.CreateInstance(type);
		foreach (FieldInfo dstField in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			FieldInfo srcField = src.GetType().GetField(dstField.Name, BindingFlags.Public | BindingFlags.Instance);
			if (srcField == null) continue;
			object value = srcField.GetValue(src);
			if (value == null) continue;
			// Only public instance fields with the same name are copied. Missing fields and null
			// values leave the default.
			if (dstField.FieldType.IsAssignableFrom(srcField.FieldType))
			{
				dstField.SetValue(dst, value);
			}
			else if (value is System.Collections.IList && dstField.FieldType.IsGenericType)
			{
				System.Type itemType = dstField.FieldType.GetGenericArguments()[0];
				var list = (System.Collections.IList)System.Activator.CreateInstance(dstField.FieldType);
				foreach (object item in (System.Collections.IList)value)
				{
					list.Add(Copy(item, itemType));
				}
				dstField.SetValue(dst, list);
			}
		}
		return dst;
	}
}
