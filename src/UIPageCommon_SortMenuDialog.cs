/*
 * Sort-selection dialog. OpenDialog stores the callback and mode in statics after the page opens.
 * UIInit loads the button prefab and LoadEndWait creates one button per sort entry for that mode,
 * preselecting the last choice saved for the mode, or else the list's first entry. Sort buttons
 * only move the selection; OK saves it per mode, closes, and passes it to the callback, while any
 * other button closes without either.
 */
using UnityEngine;
using System.Collections.Generic;
using WeldaNex;

/// <summary>
/// ソート選択ダイアログ (UIObjCommon_SortMenu から開き、UIObjCommon_SortMenuButton を並べる)
/// </summary>
public class UIPageCommon_SortMenuDialog : SAUIPageBase
{
	/// <summary>
	/// ソート種別
	/// </summary>
	public enum SORT_DIV_LIST
	{
		RARE_ASC,
		RARE_DESC,
		LEVEL_ASC,
		LEVEL_DESC,
		HP_ASC,
		HP_DESC,
		ATK_ASC,
		ATK_DESC,
		SPD_ASC,
		SPD_DESC,
		RANK_ASC,
		RANK_DESC,
		GET_DATE_ASC,
		GET_DATE_DESC,
		CHARA_ASC,
		CHARA_DESC,
		ELEMENT_ASC,
	}

	/// <summary>
	/// ソートボタンの表示文字列
	/// </summary>
	public static Dictionary<SORT_DIV_LIST, string> buttonTextList = new Dictionary<SORT_DIV_LIST, string>()
	{
		{ SORT_DIV_LIST.RARE_ASC,		"レア度↑" },
		{ SORT_DIV_LIST.RARE_DESC,		"レア度↓" },
		{ SORT_DIV_LIST.LEVEL_ASC,		"レベル↑" },
		{ SORT_DIV_LIST.LEVEL_DESC,		"レベル↓" },
		{ SORT_DIV_LIST.HP_ASC,			"体力↑" },
		{ SORT_DIV_LIST.HP_DESC,		"体力↓" },
		{ SORT_DIV_LIST.ATK_ASC,		"攻撃↑" },
		{ SORT_DIV_LIST.ATK_DESC,		"攻撃↓" },
		{ SORT_DIV_LIST.SPD_ASC,		"速度↑" },
		{ SORT_DIV_LIST.SPD_DESC,		"速度↓" },
		{ SORT_DIV_LIST.RANK_ASC,		"初期ランク↑" },
		{ SORT_DIV_LIST.RANK_DESC,		"初期ランク↓" },
		{ SORT_DIV_LIST.GET_DATE_ASC,	"入手日↑" },
		{ SORT_DIV_LIST.GET_DATE_DESC,	"入手日↓" },
		{ SORT_DIV_LIST.CHARA_ASC,		"名前↑" },
		{ SORT_DIV_LIST.CHARA_DESC,		"名前↓" },
		{ SORT_DIV_LIST.ELEMENT_ASC,	"属性" },
	};

	// 図鑑のサムネイルが持つのはレア度・キャラ・属性だけ
	private static readonly SORT_DIV_LIST[] LIBRARY_SORT_LIST = {
		SORT_DIV_LIST.RARE_DESC, SORT_DIV_LIST.RARE_ASC,
		SORT_DIV_LIST.CHARA_ASC, SORT_DIV_LIST.CHARA_DESC,
		SORT_DIV_LIST.ELEMENT_ASC,
	};

	/// <summary>
	/// Used for every mode other than "Library".
	/// </summary>
	private static readonly SORT_DIV_LIST[] UNIT_SORT_LIST = {
		SORT_DIV_LIST.RARE_DESC, SORT_DIV_LIST.RARE_ASC,
		SORT_DIV_LIST.LEVEL_DESC, SORT_DIV_LIST.LEVEL_ASC,
		SORT_DIV_LIST.HP_DESC, SORT_DIV_LIST.HP_ASC,
		SORT_DIV_LIST.ATK_DESC, SORT_DIV_LIST.ATK_ASC,
		SORT_DIV_LIST.SPD_DESC, SORT_DIV_LIST.SPD_ASC,
		SORT_DIV_LIST.RANK_DESC, SORT_DIV_LIST.RANK_ASC,
		SORT_DIV_LIST.GET_DATE_DESC, SORT_DIV_LIST.GET_DATE_ASC,
		SORT_DIV_LIST.ELEMENT_ASC,
	};

	/// <summary>
	/// Buttons are named this prefix plus the enum name, for example "bt_Sort_RARE_DESC", and
	/// clicks are matched back by that name.
	/// </summary>
	private const string BUTTON_NAME = "bt_Sort_";

	private static System.Action<SORT_DIV_LIST> _callback;
	/// <summary>
	/// OpenDialog turns a null mode into an empty string, so it can serve as a dictionary key.
	/// </summary>
	private static string _mode = string.Empty;
	// 最後に決めたソート (モード毎)
	private static Dictionary<string, SORT_DIV_LIST> _lastSelect = new Dictionary<string, SORT_DIV_LIST>();

	[SerializeField] private UIGrid _gridRoot;

	private List<UIObjCommon_SortMenuButton> _buttonList = new List<UIObjCommon_SortMenuButton>();
	/// <summary>
	/// Overwritten in LoadEndWait from the saved choice or the list's first entry.
	/// </summary>
	private SORT_DIV_LIST _selectKey = SORT_DIV_LIST.RARE_DESC;

	/// <summary>
	/// 選べるソートの一覧 (mode が "Library" なら図鑑用)
	/// </summary>
	public static SORT_DIV_LIST[] GetSortList(string mode)
	{
		// Any other value, including the empty string, gives the unit list.
		return mode == "Library" ? LIBRARY_SORT_LIST : UNIT_SORT_LIST;
	}

	/// <summary>
	/// ページ初期化
	/// </summary>
	protected override void UIInit()
	{
		SACB_GetObjectRequest("RES_ID_UIOBJCOMMON_SORTMENUBUTTON", typeof(GameObject));
		StartCoroutine(LoadEndWait());
	}

	private System.Collections.IEnumerator LoadEndWait()
	{
		// Waits until the requested prefab has loaded before building the buttons.
		while (!SACB_IsPrefabLoadEnd())
		{
			yield return 0;
		}

		SORT_DIV_LIST[] sortList = GetSortList(_mode);
		// The first time a mode opens, nothing is saved, so Library starts on RARE_DESC and so
		// does the unit list.
		if (!_lastSelect.TryGetValue(_mode, out _selectKey))
		{
			_selectKey = sortList[0];
		}

		GameObject prefab = SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJCOMMON_SORTMENUBUTTON");
		for (int i = 0; i < sortList.Length; i++)
		{
			GameObject work = CreateWork(prefab, _gridRoot.transform);
			work.name = BUTTON_NAME + sortList[i].ToString();
			UIObjCommon_SortMenuButton button = work.GetComponent<UIObjCommon_SortMenuButton>();
			// The index i is passed along with the key and text, so each button knows its position
			// in the list.
			button.SetData(sortList[i], buttonTextList[sortList[i]], i);
			_buttonList.Add(button);
		}
		// Lays the created buttons out in the grid before the selection highlight is set.
		_gridRoot.Reposition();
		updateSelect();

		updateButtonDelegate();
		SetInitComplete();
	}

	private void updateSelect()
	{
		foreach (UIObjCommon_SortMenuButton button in _buttonList)
		{
			if (button.Key == _selectKey)
			{
				button.Select();
			}
			else
			{
				button.NotSelect();
			}
		}
	}

	/// <summary>
	/// クリックイベント: ソートボタンで選び、決定で閉じてコールバック
	/// </summary>
	protected override void UIButtonClicked(UIButton btn)
	{
		// Sort buttons are matched by GameObject name first; only non-matching buttons fall
		// through to the switch.
		UIObjCommon_SortMenuButton button = _buttonList.Find(item => item.name == btn.name);
		if (button != null)
		{
			_selectKey = button.Key;
			updateSelect();
			return;
		}

		switch (btn.name)
		{
		case "bt_OK":
			{
				// The callback is copied before BackPage, and the choice is saved first, so
				// reopening the dialog in the callback starts from the new choice.
				System.Action<SORT_DIV_LIST> callback = _callback;
				_lastSelect[_mode] = _selectKey;
				OwnerScreenManager.BackPage();
				if (callback != null)
				{
					callback(_selectKey);
				}
			}
			break;
		// Any other button cancels: the dialog closes, nothing is saved, and no callback runs.
		default:
			OwnerScreenManager.BackPage();
			break;
		}
	}

	/// <summary>
	/// ソート選択ダイアログを開く (mode: "Library" で図鑑用)
	/// </summary>
	public static bool OpenDialog(SAUIContentManager mng, System.Action<SORT_DIV_LIST> callback, string mode)
	{
		SAUIOverFrameManager overFrameManager = mng as SAUIOverFrameManager;
		bool isSuccess = false;
		if (overFrameManager != null) {
			isSuccess = overFrameManager.PageOpenOverFrame("RES_ID_UIPageCommon_SortMenuDialog".ToUpper());
		} else {
			isSuccess = mng.PageOpen("RES_ID_UIPageCommon_SortMenuDialog".ToUpper(), true);
		}

		// A failed open leaves the previous callback and mode in place.
		if (isSuccess) {
			_callback = callback;
			_mode = mode ?? string.Empty;
		}
		return isSuccess;
	}
}
