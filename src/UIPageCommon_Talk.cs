/*
 * Plays a story conversation from a JSON script. UIInit reads its settings from SAStackManager and
 * starts LoadEndWait, which loads the script and the command prefabs, parses the steps and starts
 * TalkProcess. TalkProcess waits for touch, then plays steps in order through PlayTalkStep,
 * following each step's next, a chosen option, or the end marker, until the steps run out or skip
 * is pressed, and then closes the page once. Button clicks only raise flags (_isTapped,
 * _selectedChoice, _isSkip) that the step coroutines poll each frame, and subclasses take over
 * commands by overriding setBattleCommand and IsBattleCommandEnd.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using WeldaNex;

/// <summary>
/// ストーリー会話ページ.
/// トークスクリプト (JSONのテキストリソース) を読み、ステップを順に再生する.
/// {
///   "steps": [
///     { "no": "10", "bg": "00019", "bgFade": "in",
///       "chara": [ { "pos": "L1", "id": "1001", "emotion": 1, "mood": "", "action": "jump" } ],
///       "name": "カイド", "text": "セリフ", "focus": [ top, left, width, height ] },
///     { "no": "20", "text": "セリフ", "choice": [ "選択肢1", "30", "選択肢2", "40" ] },
///     { "no": "30", "command": "FOCUS,0,0,100,100", "next": "end" }
///   ]
/// }
/// no: ステップ番号 (省略時は先頭からの番号), chara の id が空ならその位置のキャラを消す,
/// command: 派生ページ (バトル・マップのチュートリアル) へのコマンド (カンマ区切り),
/// next: 次のステップ番号 ("end" で会話終了、省略時は次のステップ).
/// </summary>
public class UIPageCommon_Talk : UIPageAppBase
{
	/// <summary> トークスクリプトのリソースID (RES_ID_ を除いたもの) </summary>
	public const string STACK_KEY_TALK_JSON_RESID = "UIPageCommon_Talk::talkJsonResID";
	/// <summary> スキップボタンを隠すかどうか </summary>
	public const string STACK_KEY_IS_HIDE_SKIP_BUTTON = "UIPageCommon_Talk::isHideSkipButton";
	/// <summary> ステップが変わった時の通知先 (OnChangeTalkStep) </summary>
	public const string STACK_KEY_ON_CHANGE_SCENE_NO = "UIPageCommon_Talk::onChangeSceneNo";

	/// <summary>
	/// 会話ステップが変わった時の通知.
	/// </summary>
	/// <param name="sceneNo">ステップ番号</param>
	public delegate void OnChangeTalkStep(string sceneNo);

	/// <summary> 会話終了を表すステップ番号 </summary>
	private const string STEP_NO_END = "end";
	/// <summary> セリフの文字の大きさ </summary>
	private const int SERIF_FONT_SIZE = 24;
	/// <summary> 気取アイコンのアトラス </summary>
	private const string MOOD_ICON_RES_ID = "RES_ID_TALK_MOODICON";

	/// <summary> コマンドで使うオブジェクト </summary>
	private static readonly string[] COMMAND_PREFAB_RES_IDS = new string[]
	{
		"RES_ID_UIOBJCOMMON_FOCUSFRAME",
		"RES_ID_UIOBJCOMMON_IMAGEFRAME",
		"RES_ID_UIOBJECTMAINGAME_BUTTONINVENTORYARROW",
	};

	/// <summary>
	/// 会話ステップ.
	/// </summary>
	private class TalkStep
	{
		/// <summary>
		/// A missing "no" defaults to the step's 1-based position, so the third step without one is
		/// "3".
		/// </summary>
		public string No;
		public string Background;
		public string BackgroundFade;
		/// <summary>
		/// Raw character entries, read by SetCharacter when the step plays.
		/// </summary>
		public List<Dictionary<string, object>> CharaList = new List<Dictionary<string, object>>();
		public string Name;
		public string Text;
		/// <summary>
		/// Read as top, left, width and height; fewer than four values clear the focus area
		/// instead.
		/// </summary>
		public int[] FocusArea;
		/// <summary>
		/// Split on commas, so "FOCUS,0,0,100,100" gives five entries.
		/// </summary>
		public string[] Command;
		/// <summary>
		/// Flat pairs of label and target step, so a count of 4 holds two options.
		/// </summary>
		public string[] ChoiceList;
		/// <summary>
		/// Null or empty moves to the next step in order, and "end" finishes the conversation.
		/// </summary>
		public string Next;

		public TalkStep(Dictionary<string, object> dic, int index)
		{
			No = dic.ContainsKey("no") ? dic["no"].ToString() : (index + 1).ToString();
			Background = GetString(dic, "bg");
			BackgroundFade = GetString(dic, "bgFade");
			Name = GetString(dic, "name");
			Text = GetString(dic, "text");
			Next = GetString(dic, "next");

			string command = GetString(dic, "command");
			if (!string.IsNullOrEmpty(command))
			{
				// Only a non-empty command string sets Command; otherwise it stays null and the
				// step is not a command step.
				Command = command.Split(',');
			}

			if (dic.ContainsKey("chara"))
			{
				foreach (object chara in (List<object>)dic["chara"])
				{
					CharaList.Add((Dictionary<string, object>)chara);
				}
			}

			if (dic.ContainsKey("focus"))
			{
				List<object> focus = (List<object>)dic["focus"];
				FocusArea = new int[focus.Count];
				for (int i = 0; i < focus.Count; i++)
				{
					// Convert.ToInt32 accepts the numeric types the JSON parser produces, as well
					// as numeric strings.
					FocusArea[i] = System.Convert.ToInt32(focus[i]);
				}
			}

			if (dic.ContainsKey("choice"))
			{
				List<object> choice = (List<object>)dic["choice"];
				ChoiceList = new string[choice.Count];
				for (int i = 0; i < choice.Count; i++)
				{
					ChoiceList[i] = choice[i].ToString();
				}
			}
		}

		public static string GetString(Dictionary<string, object> dic, string key)
		{
			// A missing key and a JSON null both give null, which callers treat as absent.
			return (dic.ContainsKey(key) && dic[key] != null) ? dic[key].ToString() : null;
		}
	}

	[SerializeField]
	private UIObj_TalkBackground _talkBackground = null;
	[SerializeField]
	private UIObj_TalkCharacter _talkCharaLeft = null;
	[SerializeField]
	private UIObj_TalkCharacter _talkCharaCenter = null;
	[SerializeField]
	private UIObj_TalkCharacter _talkCharaRight = null;
	[SerializeField]
	private UIObj_TalkChoiceList _talkChoiceList = null;
	[SerializeField]
	private UIObj_TalkFocusArea _talkFocusArea = null;
	[SerializeField]
	private UIObj_TalkTypeWriter _talkTypeWriter = null;
	[SerializeField]
	private UILabel _labelName = null;

	/// <summary> トークスクリプトのリソースID </summary>
	private string _talkJsonResID = string.Empty;
	/// <summary> スキップボタンを隠すかどうか </summary>
	private bool _isHideSkipButton = false;
	/// <summary> ステップ変更の通知先 </summary>
	private OnChangeTalkStep _onChangeSceneNo = null;

	/// <summary> 会話ステップ </summary>
	private List<TalkStep> _talkStepList = new List<TalkStep>();
	/// <summary> トークキャラ情報 (アイテムコード毎) </summary>
	private Dictionary<string, AppTalkCharaInfo> _talkCharaInfoDic = new Dictionary<string, AppTalkCharaInfo>();

	/// <summary>
	/// Step number to jump to after the current step; set from the step's next and replaced by a
	/// choice's target.
	/// </summary>
	private string _nextStepNo = null;
	/// <summary>
	/// Raised by the tap area and consumed by the step that is waiting for it.
	/// </summary>
	private bool _isTapped = false;
	/// <summary>
	/// Non-null only while options are shown; SelectChoice ignores clicks otherwise.
	/// </summary>
	private string[] _currentChoiceList = null;
	/// <summary>
	/// 0 means nothing chosen yet; 1 to 3 are the option buttons.
	/// </summary>
	private int _selectedChoice = 0;
	private bool _isSkip = false;
	/// <summary>
	/// Makes EndTalk run only once.
	/// </summary>
	private bool _isTalkEnd = false;


	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void UIInit()
	{
		// The ID is stored without the "RES_ID_" prefix, which LoadEndWait adds.
		_talkJsonResID = SAStackManager.get<string>(STACK_KEY_TALK_JSON_RESID);
		_isHideSkipButton = SAStackManager.get<bool>(STACK_KEY_IS_HIDE_SKIP_BUTTON);

		// 通知先はこの会話だけのもの
		_onChangeSceneNo = SAStackManager.get<OnChangeTalkStep>(STACK_KEY_ON_CHANGE_SCENE_NO);
		// Cleared right after reading so a later conversation does not notify the same listener.
		SAStackManager.set(STACK_KEY_ON_CHANGE_SCENE_NO, null);

		AppDebug.Log("会話開始 talkJsonResID=" + _talkJsonResID);

		// The skip button is hidden here, and UIButtonClicked also ignores skip while the flag is
		// set.
		setButtonActive("bt_Skip", !_isHideSkipButton);
		_talkCharaLeft.setVisible(false);
		_talkCharaCenter.setVisible(false);
		_talkCharaRight.setVisible(false);
		_talkChoiceList.Clear();

		StartCoroutine(LoadEndWait());
	}

	/// <summary>
	/// トークスクリプトとコマンド用オブジェクトの読込み.
	/// </summary>
	protected virtual IEnumerator LoadEndWait()
	{
		// For example, "TALK_001" becomes "RES_ID_TALK_001".
		string scriptResID = "RES_ID_" + _talkJsonResID;
		foreach (string resID in COMMAND_PREFAB_RES_IDS)
		{
			SACB_GetObjectRequest(resID, typeof(GameObject));
		}
		SACB_GetObjectRequest(scriptResID, typeof(TextAsset));
		// All requests share one load wait, so the script and command prefabs are ready together.
		while (!SACB_IsPrefabLoadEnd())
			yield return 0;

		TextAsset script = SACB_GetLoadedPrefab<TextAsset>(scriptResID);
		// A missing script is passed on as null and turns into an empty step list.
		ParseTalkScript(script == null ? null : script.text);

		// The page is marked ready before playback starts; TalkProcess still waits for touch.
		SetInitComplete();
		StartCoroutine(TalkProcess());
	}

	/// <summary>
	/// トークスクリプトを会話ステップにする.
	/// </summary>
	private void ParseTalkScript(string json)
	{
		_talkStepList.Clear();

		// Null is replaced by an empty string before parsing, and anything other than a JSON
		// object comes back as null.
		Dictionary<string, object> root = Json.Deserialize(json ?? string.Empty) as Dictionary<string, object>;
		// When the script is unusable the step list stays empty, so TalkProcess ends at once and
		// the page closes.
		if (root == null || !(root.ContainsKey("steps") && root["steps"] is List<object>))
		{
			AppDebug.LogError("トークスクリプトのjsonが不正です resID=" + _talkJsonResID);
			return;
		}

		List<object> steps = (List<object>)root["steps"];
		for (int i = 0; i < steps.Count; i++)
		{
			// The index is passed so steps without "no" get their position as their number.
			_talkStepList.Add(new TalkStep((Dictionary<string, object>)steps[i], i));
		}
	}

	/// <summary>
	/// 会話の再生.
	/// </summary>
	private IEnumerator TalkProcess()
	{
		// Playback does not start until the page takes touch.
		while (!IsTouchEnable)
			yield return 0;

		int index = 0;
		// The loop also stops when a jump target is not found, because FindIndex returns -1.
		while (!_isSkip && 0 <= index && index < _talkStepList.Count)
		{
			TalkStep step = _talkStepList[index];
			yield return StartCoroutine(PlayTalkStep(step));

			// With no next, the following step in list order plays; after the last one the loop
			// ends.
			if (string.IsNullOrEmpty(_nextStepNo))
			{
				index++;
			}
			else if (_nextStepNo == STEP_NO_END)
			{
				break;
			}
			else
			{
				// Jumps go by step number, not position, so steps may be listed in any order.
				index = _talkStepList.FindIndex(s => s.No == _nextStepNo);
				if (index < 0)
				{
					AppDebug.LogError("次のステップがありません stepNo=" + _nextStepNo + ", resID=" + _talkJsonResID);
				}
			}
		}

		EndTalk();
	}

	/// <summary>
	/// 会話ステップを1つ再生する.
	/// </summary>
	private IEnumerator PlayTalkStep(TalkStep step)
	{
		AppDebug.Log("会話ステップ no=" + step.No);
		if (_onChangeSceneNo != null)
		{
			// The listener hears each step number before the step's content is set up.
			_onChangeSceneNo(step.No);
		}

		// 背景
		if (!string.IsNullOrEmpty(step.Background))
		{
			string bgResID = AppManager.GetFilePathToResourceID(AppDef.RESOURCE_TYPE.BG_TALK, step.Background);
			SACB_GetObjectRequest(bgResID, typeof(Sprite));
			// The step waits for its background image to load before going on.
			while (!SACB_IsPrefabLoadEnd())
				yield return 0;
			_talkBackground.SetImage(SACB_GetLoadedPrefab<Sprite>(bgResID));
		}
		// Only "in" and "out" start a fade; any other value, including none, leaves the background
		// as it is.
		switch (step.BackgroundFade)
		{
			case "in":
				_talkBackground.ColorIn();
				break;
			case "out":
				_talkBackground.ColorOut();
				break;
		}

		// キャラ
		foreach (Dictionary<string, object> chara in step.CharaList)
		{
			// Characters are set one after another, each waiting for its own loads.
			yield return StartCoroutine(SetCharacter(chara));
		}

		// 注視エリア
		if (step.FocusArea != null && 4 <= step.FocusArea.Length)
		{
			_talkFocusArea.SetFocusArea(step.FocusArea[0], step.FocusArea[1], step.FocusArea[2], step.FocusArea[3]);
		}
		else
		{
			_talkFocusArea.ClearFocusArea();
		}

		// セリフ
		if (step.Text != null)
		{
			// A missing name clears the name label rather than keeping the previous speaker.
			_labelName.text = step.Name ?? string.Empty;
			_talkTypeWriter.setSerif(step.Text, SERIF_FONT_SIZE, Color.white);
		}

		// Set before any waiting so a choice can replace it afterwards.
		_nextStepNo = step.Next;

		if (step.Command != null)
		{
			// コマンドの終了で次へ
			setBattleCommand(step.Command);
			while (!IsBattleCommandEnd())
				yield return 0;
			// Taps made during the command are dropped so they do not skip the next step.
			_isTapped = false;
		}
		else if (step.ChoiceList != null)
		{
			// 選択肢の選択で分岐
			_talkChoiceList.Display(step.ChoiceList);
			_currentChoiceList = step.ChoiceList;
			_selectedChoice = 0;
			// Waits until SelectChoice sets a value, or skip is pressed.
			while (_selectedChoice == 0 && !_isSkip)
				yield return 0;
			_currentChoiceList = null;
			_isTapped = false;
			_talkChoiceList.Clear();
			// With skip and no choice, the step's own next is kept, and the skip flag then ends
			// the loop.
			if (_selectedChoice != 0)
			{
				_nextStepNo = _talkChoiceList.GetNextStep(_selectedChoice);
			}
		}
		else if (step.Text != null)
		{
			// タップで次へ (表示途中なら最後まで表示)
			while (!_isSkip)
			{
				if (_isTapped)
				{
					_isTapped = false;
					// The first tap finishes the typewriter if it is still typing; a tap after it
					// has finished moves to the next step.
					if (_talkTypeWriter._isFinished)
						break;
					_talkTypeWriter.finishSetText();
				}
				yield return 0;
			}
		}
	}

	/// <summary>
	/// キャラクターを表示する (idが空なら消す).
	/// </summary>
	private IEnumerator SetCharacter(Dictionary<string, object> chara)
	{
		// Without "pos" the character goes in the center.
		string pos = TalkStep.GetString(chara, "pos") ?? "C";
		UIObj_TalkCharacter talkChara = GetTalkCharacter(pos);
		string itemCode = TalkStep.GetString(chara, "id");
		// An empty or missing id hides the character at that position.
		if (string.IsNullOrEmpty(itemCode))
		{
			talkChara.setVisible(false);
			yield break;
		}

		// Emotion defaults to 1, formatted later as "001".
		int emotion = chara.ContainsKey("emotion") ? System.Convert.ToInt32(chara["emotion"]) : 1;
		string mood = TalkStep.GetString(chara, "mood");

		string textureResID = AppManager.GetFilePathToResourceID(AppDef.RESOURCE_TYPE.CHR_TALK, itemCode, emotion);
		string[] emotionResIDs = new string[]
		{
			AppManager.GetFilePathToResourceID(AppDef.RESOURCE_TYPE.CHR_EYE1, itemCode, emotion),
			AppManager.GetFilePathToResourceID(AppDef.RESOURCE_TYPE.CHR_EYE2, itemCode, emotion),
			AppManager.GetFilePathToResourceID(AppDef.RESOURCE_TYPE.CHR_EYE3, itemCode, emotion),
		};
		SACB_GetObjectRequest(textureResID, typeof(GameObject));
		foreach (string resID in emotionResIDs)
		{
			SACB_GetObjectRequest(resID, typeof(GameObject));
		}
		// The mood icon atlas is loaded only when a mood is given.
		if (!string.IsNullOrEmpty(mood))
		{
			SACB_GetObjectRequest(MOOD_ICON_RES_ID, typeof(GameObject));
		}
		while (!SACB_IsPrefabLoadEnd())
			yield return 0;

		UIAtlas[] emotionList = new UIAtlas[emotionResIDs.Length];
		for (int i = 0; i < emotionResIDs.Length; i++)
		{
			// Each eye atlas is looked up separately, so one that failed to load comes back as
			// null.
			emotionList[i] = GetLoadedAtlas(emotionResIDs[i]);
		}

		talkChara.charaResId = "i" + itemCode + "_talk";
		talkChara.emotionCode = emotion.ToString("D3");
		talkChara.moodIconName = mood ?? string.Empty;
		// The mood atlas is passed as null when no mood is set.
		talkChara.setCharaInfo(GetLoadedAtlas(textureResID), pos, GetTalkCharaInfo(itemCode), emotionList,
			string.IsNullOrEmpty(mood) ? null : GetLoadedAtlas(MOOD_ICON_RES_ID));

		string action = TalkStep.GetString(chara, "action");
		if (!string.IsNullOrEmpty(action))
		{
			talkChara.executeCommand(action);
		}
	}

	/// <summary>
	/// 表示位置 (L/C/R) のキャラクター.
	/// </summary>
	private UIObj_TalkCharacter GetTalkCharacter(string pos)
	{
		// Only the first letter counts: "L1" is left, "R2" is right, and anything else is center.
		switch (pos.Substring(0, 1))
		{
			case "L":
				return _talkCharaLeft;
			case "R":
				return _talkCharaRight;
			default:
				return _talkCharaCenter;
		}
	}

	/// <summary>
	/// 読み込んだアトラス.
	/// </summary>
	private UIAtlas GetLoadedAtlas(string resID)
	{
		GameObject atlas = SACB_GetLoadedPrefab<GameObject>(resID);
		// Gives null when the resource did not load or has no UIAtlas.
		return atlas == null ? null : atlas.GetComponent<UIAtlas>();
	}

	/// <summary>
	/// トークキャラ情報 (マスタのTALK_CHARA_INFO_MASTER).
	/// </summary>
	private AppTalkCharaInfo GetTalkCharaInfo(string itemCode)
	{
		AppTalkCharaInfo info;
		if (_talkCharaInfoDic.TryGetValue(itemCode, out info))
		{
			return info;
		}

		// An entry is cached even when the master has no data, so the lookup and its log happen
		// once per item code.
		info = new AppTalkCharaInfo();
		ParsedInfo_TalkCharaInfoData parsed = DataParser_TalkCharaInfoData.Instance.ParseByKey(itemCode);
		if (parsed != null)
		{
			info._id = parsed._id;
			info._item_code = parsed._item_code;
			info._name = parsed._name;
			info._chara_center_offset_x = parsed._chara_center_offset_x;
			info._emotion_image_top = parsed._emotion_image_top;
			info._emotion_image_left = parsed._emotion_image_left;
			info._del_flag = parsed._del_flag;
		}
		else
		{
			AppDebug.Log("トークキャラ情報がありません itemCode=" + itemCode);
		}
		_talkCharaInfoDic[itemCode] = info;
		return info;
	}

	/// <summary>
	/// 会話の終了 (ページを閉じる).
	/// </summary>
	private void EndTalk()
	{
		if (_isTalkEnd)
			return;
		_isTalkEnd = true;

		AppDebug.Log("会話終了 talkJsonResID=" + _talkJsonResID);
		OwnerScreenManager.BackPage();
	}

	/// <summary>
	/// コマンドを受け取ります (バトル・マップのチュートリアルで実装).
	/// </summary>
	/// <param name="commands">コマンドと引数</param>
	protected virtual void setBattleCommand(string[] commands)
	{
		// By default commands are only logged; with IsBattleCommandEnd returning true, the step
		// goes on at once.
		AppDebug.Log("コマンドは無視します command=" + string.Join(",", commands));
	}

	/// <summary>
	/// コマンドが終わったか.
	/// </summary>
	protected virtual bool IsBattleCommandEnd()
	{
		return true;
	}

	/// <summary>
	/// ボタンが押された時の処理.
	/// </summary>
	protected override void UIButtonClicked(UIButton btn)
	{
		switch (btn.name)
		{
			case "bt_TapArea":
				_isTapped = true;
				break;
			case "btChoice1":
				SelectChoice(1);
				break;
			case "btChoice2":
				SelectChoice(2);
				break;
			case "btChoice3":
				SelectChoice(3);
				break;
			case "bt_Skip":
				// The skip flag ends all waits and the playback loop at their next check.
				if (!_isHideSkipButton)
				{
					_isSkip = true;
				}
				break;
		}
	}

	/// <summary>
	/// 選択肢を選ぶ (表示中の選択肢だけ).
	/// </summary>
	private void SelectChoice(int choice)
	{
		// Only options that exist count; with four entries, 1 and 2 pass (2 and 4 are within 4),
		// but 3 fails because 6 is greater than 4.
		if (_currentChoiceList != null && choice * 2 <= _currentChoiceList.Length)
		{
			_selectedChoice = choice;
		}
	}
}
