/*
 * Shows one character's detail panel, or runs a tutorial step instead. UIInit either marks
 * tutorial mode and completes at once, or requests the detail prefab, reads the current character
 * info from the shared stack and starts LoadEndWait. UIInitEnd then builds and fills the panel. In
 * tutorial mode, each call of isPopPageOnStartPage advances tutorialState by one step.
 */
using WeldaNex;
using System.Collections;
using UnityEngine;

public class UIPageCharaFormation_Detail : UIPageAppBase
{
	[SerializeField] private GameObject _objCharaInfoDetailRoot;

	private UIObjCommon_CharaDetail _objCharaInfoDetail = null;
	private API_item_getList.charaInfo _charaInfo;
	private TUTORIAL_STATE tutorialState;

	protected override void UIInit()
	{
		object isEquipmentTutorial = SAStackManager.get("UIPageTutorialTop::isCharaEquipmentTutorial");
		// A missing entry (null) or false means normal display.
		if (isEquipmentTutorial != null && (bool)isEquipmentTutorial)
		{
			// Tutorial mode skips the prefab request and the character lookup.
			tutorialState = TUTORIAL_STATE.WAIT_FOR_DISPLAY_TALK;
			SetInitComplete();
			return;
		}

		SACB_GetObjectRequest("RES_ID_UIOBJCOMMON_CHARADETAIL", typeof(GameObject));
		_charaInfo = SAStackManager.get("STACK_CURRENT_PHANTOM_INFO") as API_item_getList.charaInfo;

		StartCoroutine(this.LoadEndWait());
	}

	IEnumerator LoadEndWait()
	{
		// Polls once per frame, so SetInitComplete fires only after the prefab has loaded and
		// DisplayPage can instantiate it.
		while (!SACB_IsPrefabLoadEnd())
		{
			yield return 0;
		}


		SetInitComplete();

		yield return 0;
	}

	protected override void APISuccessCallback(DRWwwBase.Header header)
	{
		AppDebug.Log("UIPageCharaFormation_Change : APISuccessCallback");
	}

	private void DisplayPage()
	{
		AppDebug.Log("DisplayPage()");
		#region 詳細情報エリア
		// The panel is created once and reused, so later calls only refresh its data.
		if (_objCharaInfoDetail == null)
		{
			_objCharaInfoDetail = SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJCOMMON_CHARADETAIL"), _objCharaInfoDetailRoot.transform).
				GetComponent<UIObjCommon_CharaDetail>();
		}

		_objCharaInfoDetail.SetData(_charaInfo);
		#endregion 詳細情報エリア
		AppDebug.Log("DisplayPage()_");
	}

	protected override void UIButtonClicked(UIButton btn)
	{
		AppDebug.Log("UIButtonClicked(" + btn.name + ")");
		switch (btn.name)
		{
			case "bt_Back":
				OwnerScreenManager.BackPage();
				break;
			case "bt_Favorite":
				break;
			case "bt_MagicStone":
				OwnerScreenManager.SwapPage("RES_ID_UIPAGECHARAFORMATION_MAGICSTONE", string.Empty, null, 0);
				break;
		}
		AppDebug.Log("UIButtonClicked(" + btn.name + ")_");
	}

	protected override bool isPopPageOnStartPage()
	{
		AppDebug.Log("UIPageCharaFormation : isPopPageOnStartPage()");
		// Outside tutorial mode, DisplayForTutorial is never called.
		if (tutorialState != TUTORIAL_STATE.NOT_TUTORIAL && DisplayForTutorial())
		{
			return true;
		}
		return false;
	}
	public override void UIDeleteTriggerd()
	{
		base.UIDeleteTriggerd();
	}

	public bool DisplayForTutorial()
	{
		// From state 1, sets state 2 and opens the talk overlay with its skip button hidden. From
		// state 2, sets state 3 and switches to the tutorial screen. Any other state logs an error
		// and returns false.
		switch (tutorialState)
		{
			case TUTORIAL_STATE.WAIT_FOR_DISPLAY_TALK:
				tutorialState = TUTORIAL_STATE.WAIT_FOR_MOVE_PAGE;
				SAStackManager.set("UIPageCommon_Talk::isHideSkipButton", true);
				SAStackManager.set("UIPageCommon_Talk::talkJsonResID", "talk_tutorial_1010_equip_json");
				((SAUIOverFrameManager)OwnerScreenManager).PageOpenOverFrame("RES_ID_UIPageCommon_Talk");
				return true;
			case TUTORIAL_STATE.WAIT_FOR_MOVE_PAGE:
				tutorialState = TUTORIAL_STATE.DO_NOT_ENTER;
				SAUISystemManager.setScreenChange("RES_ID_UIScreenTutorial");
				return true;
			default:
				AppDebug.LogError("想定外の状態です state=" + tutorialState);
				return false;
		}
	}

	enum TUTORIAL_STATE
	{
		NOT_TUTORIAL		= 0,
		WAIT_FOR_DISPLAY_TALK	= 1,
		WAIT_FOR_MOVE_PAGE		= 2,	// 画面遷移中
		DO_NOT_ENTER			= 3,	// 画面遷移済み
	}	

	protected override void UIUpdate()
	{
		base.UIUpdate();
		
	}

	protected override void UIInitEnd()
	{
		AppDebug.Log("UIPageCharaFormation : UIInitEnd()");
		// In normal mode, LoadEndWait has finished by now, so the prefab is available.
		DisplayPage();
		base.UIInitEnd();
	}
}
