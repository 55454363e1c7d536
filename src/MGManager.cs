/*
 * Sets up and runs one battle, keeping a static reference to itself so other battle code can reach
 * its parts through static properties; these return null when no battle exists. Start reads the
 * quest data from the stack, resets the evaluation record for a new quest, builds the subsystems
 * and player units, and marks initialization done one frame later. Once that is done, Update
 * recalculates abilities whenever the number of living units changes and drives the raid checks
 * and helper units. Static methods replace the wave root, decide and latch the outcome, save
 * evaluation values and show notices.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;

/// <summary>
/// メインゲーム (バトル) の管理。UIScreenMainGame に付けられ、バトルの各部をまとめて持つ
/// </summary>
[DisallowMultipleComponent]
public class MGManager : AppCustomBehaviour
{
	/// <summary>
	/// 画面に出すお知らせの種類
	/// </summary>
	public enum PopupType
	{
		/// <summary>バトル評価の達成</summary>
		EVALUATION,
		/// <summary>他のユーザーの参戦</summary>
		FRIEND_JOIN,
	}

	/// <summary>
	/// Set in Awake and cleared in OnDestroy only by the same object, so destroying an older
	/// manager does not clear a newer one.
	/// </summary>
	static MGManager _instance;

	UIPageTutorial_Top.TUTORIAL_STATE _tutorialState = UIPageTutorial_Top.TUTORIAL_STATE.STEP_00_INITIAL;
	bool _initEnd = false;
	bool _isBattleEnd = false;
	int _baseTotalDamage = 0;
	/// <summary>
	/// Starts at -1, which no count of living units can equal, so the first Update always
	/// recalculates abilities.
	/// </summary>
	int _aliveCount = -1;
	string _bgResID = string.Empty;

	MGBattleInfo _battle;
	MGWaveMaster _wave;
	MGSoulBurst _soulBurst;
	MGAction _action;
	MGComboManager _combo;
	MGBattleLog _log;
	MGPrefabManager _prefab;
	MGPassiveSkill _passive;
	MGTimeline _timeline;
	MGNetwork _network;
	SAUIOverFrameManager _ui;

	//=========================
	// 各部
	//=========================

	/// <summary>バトルの情報 (キャラクター・ウェーブ・オーダー)</summary>
	public static MGBattleInfo Battle { get { return _instance != null ? _instance._battle : null; } }

	/// <summary>今のウェーブ (キャラクターの座標系と背景)</summary>
	public static MGWaveMaster Wave { get { return _instance != null ? _instance._wave : null; } }

	/// <summary>ソウルバースト (レイドの協力ゲージ)</summary>
	public static MGSoulBurst SoulBurst { get { return _instance != null ? _instance._soulBurst : null; } }

	/// <summary>アクションの実行</summary>
	public static MGAction Action { get { return _instance != null ? _instance._action : null; } }

	/// <summary>コンボ</summary>
	public static MGComboManager Combo { get { return _instance != null ? _instance._combo : null; } }

	/// <summary>戦闘ログ (スペシャルコンボの判定)</summary>
	public static MGBattleLog Log { get { return _instance != null ? _instance._log : null; } }

	/// <summary>バトルのカメラ (今のウェーブのもの)</summary>
	public static MGCameraMover Camera { get { return Wave != null ? Wave.GetComponent<MGCameraMover>() : null; } }

	/// <summary>バトルで使うプレハブ</summary>
	public static MGPrefabManager Prefab { get { return _instance != null ? _instance._prefab : null; } }

	/// <summary>アビリティ (常時発動のスキル)</summary>
	public static MGPassiveSkill Passive { get { return _instance != null ? _instance._passive : null; } }

	/// <summary>タイムライン</summary>
	public static MGTimeline Timeline { get { return _instance != null ? _instance._timeline : null; } }

	/// <summary>バトル中の通信</summary>
	public static MGNetwork Network { get { return _instance != null ? _instance._network : null; } }

	/// <summary>画面のページ管理</summary>
	public static SAUIOverFrameManager UI { get { return _instance != null ? _instance._ui : null; } }

	/// <summary>演出 (ダメージ数値など) を置く座標系</summary>
	public static Transform UITransform
	{
		get
		{
			// Effects go on the wave's own UI root when there is one, and otherwise on the page
			// manager's parent transform.
			if (Wave != null && Wave.RootTrsUI != null) return Wave.RootTrsUI;
			return UI != null ? UI.TransParent : null;
		}
	}

	/// <summary>初期化が終わった</summary>
	public static bool InitEnd { get { return _instance != null && _instance._initEnd; } }

	/// <summary>バトル中</summary>
	public static bool IsActive { get { return InitEnd; } }

	/// <summary>チュートリアルのバトル</summary>
	public static bool isTutorial
	{
		get { return TutorialStep != UIPageTutorial_Top.TUTORIAL_STATE.STEP_00_INITIAL; }
	}

	/// <summary>チュートリアルのステップ</summary>
	public static UIPageTutorial_Top.TUTORIAL_STATE TutorialStep
	{
		get { return _instance != null ? _instance._tutorialState : UIPageTutorial_Top.TUTORIAL_STATE.STEP_00_INITIAL; }
	}

	public void setTutorialState(UIPageTutorial_Top.TUTORIAL_STATE state)
	{
		_tutorialState = state;
	}

	//=========================
	// 初期化
	//=========================

	void Awake()
	{
		_instance = this;
	}

	IEnumerator Start()
	{
		API_maingame_startQuest.result apiData = SAStackManager.get<API_maingame_startQuest.result>();

		// 別のクエストならバトル評価の記録を始めから
		if (AccountManager.LastQuestId != apiData.questId)
		{
			AccountManager.LastQuestId = apiData.questId;
			AccountManager.QuestResignCnt = 0;
			AccountManager.QuestComboCnt = 0;
			AccountManager.QuestCancelCnt = 0;
			AccountManager.QuestTotalDamage = 0;
		}
		// The raid damage stored so far becomes the base to which saveQuestEvaluationState adds
		// this battle's damage.
		_baseTotalDamage = AccountManager.QuestTotalDamage;

		_ui = GetComponent<SAUIOverFrameManager>();
		_prefab = new MGPrefabManager();
		_passive = new MGPassiveSkill();
		_timeline = new MGTimeline();
		_combo = new MGComboManager();
		_log = new MGBattleLog();
		_battle = new MGBattleInfo(apiData);
		_action = gameObject.AddComponent<MGAction>();
		_bgResID = AppManager.GetFilePathToResourceID(AppDef.RESOURCE_TYPE.BG_BATTLE, apiData.questInfo.BG_FILE_PATH);

		// 味方 (陣形の枠ごと)
		foreach (API_maingame_startQuest.formationInfo formation in apiData.formationList)
		{
			// Formation slots with no units get no character.
			if (formation.phantomList.Count == 0) continue;
			_battle.AddParam(new MGChrParam(formation), MGDef.TEAM.PLAYER);
		}

		_soulBurst = new MGSoulBurst(apiData);
		// The network is set up after _battle exists, because Setup reads MGManager.Battle to
		// choose between raid and normal quests.
		_network = gameObject.AddComponent<MGNetwork>();
		_network.Setup(apiData);

		// Waiting one frame before setting _initEnd keeps InitEnd false, and Update idle, until
		// the frame after setup.
		yield return 0;
		_initEnd = true;
	}

	void Update()
	{
		if (!_initEnd) return;

		// キャラクターの生死が変わったらアビリティの効果を計算し直す
		int aliveCount = _battle.AlivalParamList(MGDef.TEAM.ALL).Count;
		if (aliveCount != _aliveCount)
		{
			_aliveCount = aliveCount;
			foreach (MGChrParam prm in _battle.AllParam)
			{
				prm.Skill.updateAffectedParam();
			}
		}

		if (_battle.IsRaidBattle)
		{
			// The chat check runs only outside the tutorial and only when a chat manager exists;
			// the soul change check runs every frame of a raid.
			if (!isTutorial && ChatManager.Instance != null)
			{
				_soulBurst.UpdateRaidChatCheck();
			}
			_soulBurst.SoulChangeExecCheck();
		}

		// 助っ人をタイムラインに出す
		if (_wave != null && !_isBattleEnd)
		{
			_battle.FriendUnitUpdate();
		}
	}

	void OnDestroy()
	{
		if (_instance == this) _instance = null;
	}

	//=========================
	// ウェーブ
	//=========================

	/// <summary>
	/// 今のウェーブを片付けて、次のウェーブを用意する (最初は1ウェーブ目)
	/// </summary>
	public static void ResetWaveRoot()
	{
		// The first call finds no wave, so the wave count is not advanced. Later calls count the
		// finished wave and delete it before building the next one.
		if (_instance._wave != null)
		{
			_instance._battle.AddWaveCount();
			DeleteWaveRoot();
		}
		_instance._isBattleEnd = false;
		_instance._battle.WaveRestart();
		_instance._battle.FriendUnitRemove();
		_instance._action.WaveRestart();

		// Requires _instance to exist. The new wave is built from the preloaded prefab under this
		// object and set up with the quest's background resource ID.
		GameObject go = CreateWork(Prefab.get<GameObject>("RES_ID_MGWAVEMASTER"), _instance.CacheTransform);
		_instance._wave = go.GetComponent<MGWaveMaster>();
		_instance._wave.Setup(_instance._bgResID);
	}

	/// <summary>
	/// ウェーブを破棄する
	/// </summary>
	public static void DeleteWaveRoot()
	{
		if (_instance == null || _instance._wave == null) return;
		_instance._wave.Reset();
		Destroy(_instance._wave.gameObject);
		_instance._wave = null;
	}

	//=========================
	// バトルの終わり
	//=========================

	/// <summary>
	/// ウェーブの決着 (敵が全滅したら勝利、味方が全滅するか時間切れで敗北のページへ)
	/// </summary>
	public static bool IsBattleEnd()
	{
		// Once decided, the result is latched, so the win or lose page is swapped in only once per
		// wave, until ResetWaveRoot clears it.
		if (_instance._isBattleEnd) return true;

		// Time over is measured against local time and never applies in the tutorial.
		bool isTimeOver = !isTutorial && DateTime.Now > Battle.getBattleEndTime;
		// Enemies are checked first, so if both sides are wiped out together the battle counts as
		// won.
		if (!Battle.IsAlive(MGDef.TEAM.ENEMY))
		{
			UI.SwapPage("RES_ID_UIPAGEMAINGAME_WINBATTLE", string.Empty);
		}
		else if (!Battle.IsAlive(MGDef.TEAM.PLAYER) || isTimeOver)
		{
			UI.SwapPage("RES_ID_UIPAGEMAINGAME_LOSEBATTLE", string.Empty);
		}
		else
		{
			return false;
		}
		_instance._isBattleEnd = true;
		return true;
	}

	/// <summary>
	/// バトル評価の記録 (最大コンボ数・連続キャンセル数・レイドの累計ダメージ)
	/// </summary>
	public static void saveQuestEvaluationState()
	{
		AccountManager.LastQuestId = Battle.API_QuestID;
		AccountManager.QuestComboCnt = Battle.GetMaxComboCount;
		AccountManager.QuestCancelCnt = Battle.CancelAttackMax;
		if (Battle.IsRaidBattle)
		{
			// For example, 5000 stored from earlier tries plus 1200 dealt now saves 6200. Outside
			// raids the stored total is left as it was.
			AccountManager.QuestTotalDamage = _instance._baseTotalDamage + Battle.RaidMyDealDamage;
		}
	}

	/// <summary>
	/// メインのページに戻る (前に開いた演出のページを閉じる)
	/// </summary>
	public static void CallMainPage()
	{
		UI.BackPage();
	}

	//=========================
	// お知らせ
	//=========================

	/// <summary>
	/// お知らせを画面に出す
	/// </summary>
	public static void addInfomationPopup(string text, PopupType type)
	{
		switch (type)
		{
			case PopupType.EVALUATION:
				{
					GameObject go = CreateWork(Prefab.get<GameObject>("RES_ID_UIOBJECTMAINGAME_EVALUATIONPOPUP"), UITransform);
					go.GetComponent<UIObjectMainGame_EvaluationPopup>().setup(text);
				}
				break;
			case PopupType.FRIEND_JOIN:
				{
					// The friend notice is placed at a fixed offset on the effect layer, while the
					// evaluation notice gets no explicit position.
					GameObject go = CreateWork(Prefab.get<GameObject>("RES_ID_UIOBJECTMAINGAME_FRIENDJOININFO"), UITransform, new Vector3(-320, -80, 0));
					go.GetComponent<UIObjectMainGame_AnimateObjectCommon>().Setup(text);
				}
				break;
		}
	}

	/// <summary>
	/// お知らせのテキスト (バトルのログに出す)
	/// </summary>
	public static void AddInfomationText(string text)
	{
		// This is only written to the Unity log.
		Debug.Log("MG: " + text);
	}
}
