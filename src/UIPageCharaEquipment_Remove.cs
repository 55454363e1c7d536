/*
 * Shows a confirmation page for taking off an equipped magic stone. UIInit reads the current
 * equipment and user info from SAStackManager and requests two prefabs, and LoadEndWait draws the
 * page once they have loaded. The page shows a thumbnail, one effect cell per filled slot, and the
 * removal cost against the user's VM. Buttons stay disabled until drawing finishes, and Remove is
 * then enabled only if UNSET_VAL does not exceed the VM. OpenDialog stores the caller's callback
 * in a static field, and either button closes the page and reports true (remove) or false (back)
 * through it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using static DRWwwBase;
using WeldaNex;

public class UIPageCharaEquipment_Remove : UIPageAppBase
{
	protected override void UIInit ()
	{
		// These are the prefabs DisplayPage instantiates, and LoadEndWait polls until they are
		// loaded.
		SACB_GetObjectRequest("RES_ID_UIOBJ_MAGICSTONETHUMBNAIL", typeof(GameObject));
		SACB_GetObjectRequest("RES_ID_UIOBJCHARAFORMATION_MAGICSTONEEFFECTCELL", typeof(GameObject));

		this._equipInfo = SAStackManager.get("STACK_CURRENT_EQUIP_INFO") as API_item_getList.equipInfo;
		this._userInfo_result = SAStackManager.get("STACK_USERINFO_RESULT") as API_user_getUserInfo.result;

		// With isEnable false the cost check cannot enable Remove, so _userTotalVm still being 0
		// here does not matter.
		setAllButtonEnable(false);

		StartCoroutine(LoadEndWait());
	}

	/// <summary>
	/// Yields one frame at a time until the requested prefabs are loaded, because DisplayPage calls
	/// SACB_GetLoadedPrefab on them; only then are the buttons enabled and init marked complete.
	/// </summary>
	private IEnumerator LoadEndWait()
	{
		while (SACB_IsPrefabLoadEnd() == false)
			yield return 0;

		DisplayPage(this._equipInfo, this._userInfo_result.userInfo.VM);

		setAllButtonEnable(true);
		SetInitComplete();
		yield return 0;
	}

	protected override void APISuccessCallback (Header header)
	{

	}

	private void DisplayPage(API_item_getList.equipInfo equipInfo, int userTotalVm)
	{
		AppDebug.Log("DisplayPage()");
		// This must be set before isBtnRemoveActive below, which compares UNSET_VAL against it.
		this._userTotalVm = userTotalVm;

		AppDebug.Log("equipInfo = " + equipInfo);

		bool isBtnRemoveActive = this.isBtnRemoveActive();

		this._labelInfo.text =
			(isBtnRemoveActive) ? "このマジックストーンを外しますか？" : "所持金が不足しているため外せません。";
		this._labelInfo.color = (isBtnRemoveActive) ? Color.white : Color.red;
		this._labelMagicStoneName.text = equipInfo.ITEM_NAME;

		if (this._objMagicStoneThumb != null) Destroy(this._objMagicStoneThumb.gameObject);
		this._objMagicStoneThumb =
			SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJ_MAGICSTONETHUMBNAIL"), this._objIconRoot.transform).GetComponent<UIObj_MagicStoneThumbnail>();
		this._objMagicStoneThumb.transform.localScale = new Vector3(1.28f, 1.28f, 1f);
		this._objMagicStoneThumb.SetData(equipInfo);
		this._objMagicStoneThumb.GetComponent<UIButton>().enabled = false;

		// A nonzero ACCESARY_IS_RATIO_FLG forces a percent unit on every cell; when it is 0, each
		// status falls back to its own unit from DIC_STATUS_UNIT.
		string strBaseUnit = (this._equipInfo.ACCESARY_IS_RATIO_FLG == 0) ? String.Empty : "%";

		// Cells are detached before Destroy because Destroy takes effect only at the end of the
		// frame; otherwise Reposition below would still lay them out.
		foreach (UIObjCharaFormation_MagicStoneEffectCell cell in this._cellObjects)
		{
			cell.transform.parent = null;
			Destroy(cell.gameObject);
		}

		this._cellObjects = new List<UIObjCharaFormation_MagicStoneEffectCell>();

		// The main slot goes to its own root and up to three sub slots go into the grid; an empty
		// or null slot name adds no cell.
		displayMagicStoneStatus(equipInfo.MAIN_SLOT, strBaseUnit, this._objMainEffect);
		displayMagicStoneStatus(equipInfo.SUB1_SLOT, strBaseUnit, this._griSubEffect.gameObject);
		displayMagicStoneStatus(equipInfo.SUB2_SLOT, strBaseUnit, this._griSubEffect.gameObject);
		displayMagicStoneStatus(equipInfo.SUB3_SLOT, strBaseUnit, this._griSubEffect.gameObject);

		this._griSubEffect.Reposition();

		// The cost panel is hidden when UNSET_VAL is 0, yet Remove is still enabled then for any
		// VM of 0 or more.
		bool isObtainCostPossible = (equipInfo.UNSET_VAL > 0);
		this._objCostInfo.SetActive(isObtainCostPossible);

		this._labelTotal.text = this._userTotalVm.ToString();
		this._labelCost.text = equipInfo.UNSET_VAL.ToString();

		// Releases assets no longer referenced after the old thumbnail and cells were destroyed.
		Resources.UnloadUnusedAssets();
		GC.Collect();

		AppDebug.Log("DisplayPage()_");
	}

	/// <summary>
	/// Static, so it is shared by every instance and replaced on each successful OpenDialog.
	/// </summary>
	private static System.Action<bool> _callback = null;
	/// <summary>
	/// BackPage runs before the callback in both cases; Back reports false and Remove reports true,
	/// so the removal itself is left to whoever supplied the callback.
	/// </summary>
	protected override void UIButtonClicked (UIButton btn)
	{
		AppDebug.Log("UIButtonClicked() : " + btn.name);
		
		switch (btn.name)
		{
		case "bt_Back":
			this.OwnerScreenManager.BackPage();
			_callback(false);
			break;
		case "bt_Remove":
			this.OwnerScreenManager.BackPage();
			_callback(true);
			break;
		}

		AppDebug.Log("UIButtonClicked()_ : " + btn.name);
	}
	protected override bool isPopPageOnStartPage ()
	{
		AppDebug.Log("UIPageCharaFormation : isPopPageOnStartPage()");
		return false;
	}
	protected override void UIUpdate (){base.UIUpdate ();}
	protected override void UIInitEnd ()
	{
		AppDebug.Log("UIPageCharaFormation : UIInitEnd()");
		base.UIInitEnd();
	}
	/// <summary>
	/// Passes the status id string as the cell's title and records the cell in _cellObjects, so the
	/// next DisplayPage can destroy it.
	/// </summary>
	private void setMagicStoneEffectInfo(string strTitle,string strUnit,int value, GameObject objRoot)
	{
		AppDebug.Log("setMagicStoneEffectInfo()");

		GameObject objEffectField = SACustomBehaviour.CreateWork(_objMSEffectCell, objRoot.transform);
		UIObjCharaFormation_MagicStoneEffectCell objCell = objEffectField.GetComponent<UIObjCharaFormation_MagicStoneEffectCell>();
		objCell.SetData(strTitle, value, strUnit, false, 0);
		this._cellObjects.Add(objCell);

		AppDebug.Log("setMagicStoneEffectInfo()_");
	}

	/// <summary>
	/// Slot names map to status ids, which key DIC_STATUS_UNIT and the switch in
	/// getMagicStoneEffectFromId, so all three must stay in step.
	/// </summary>
	private Dictionary<string,string> DIC_STATUS_ID = new Dictionary<string, string>(){
		{"ATK_ADD_VAL","14"},
		{"DEF_ADD_VAL","15"},
		{"HP_ADD_VAL","13"},
		{"SPEED_ADD_VAL","16"},
		{"SPECIAL_SKILL_OCCURRING_RATIO","18"},
		{"UNUSUAL_STATUS_RESISTANT_RATIO","20"},
		{"CRITICAL_OCCURING_RATIO","19"},
		{"CRITICAL_DAMAGE_MAGNIFICATION_RATIO","17"}
	};
	//	****************************	<属性ID,単位>のディクショナリ	****************************	//
	Dictionary<string,string> DIC_STATUS_UNIT = new Dictionary<string, string>(){
		{"14",""},
		{"15",""},
		{"13",""},
		{"16",""},
		{"18","%"},
		{"20","%"},
		{"19","%"},
		{"17","%"}
	};
	/// <summary>
	/// Reads from the _equipInfo field rather than from a parameter; a null _equipInfo or an
	/// unknown id yields 0.
	/// </summary>
	private int getMagicStoneEffectFromId(string statusId)
	{
		AppDebug.Log("getMagicStoneEffectFromId("+statusId+")");
		if(this._equipInfo == null){return 0;}
		switch(statusId)
		{
		case "14":
			AppDebug.Log("ATK");
			return this._equipInfo.ATK_ADD_VAL;
		case "15":
			AppDebug.Log("DEF");
			return this._equipInfo.DEF_ADD_VAL;
		case "13":
			AppDebug.Log("HP");
			return this._equipInfo.HP_ADD_VAL;
		case "16":
			AppDebug.Log("SPD");
			return this._equipInfo.SPEED_ADD_VAL;
		case "18":
			AppDebug.Log("効果的中");
			return this._equipInfo.SPECIAL_SKILL_OCCURRING_RATIO;
		case "20":
			AppDebug.Log("効果耐性");
			return this._equipInfo.UNUSUAL_STATUS_RESISTANT_RATIO;
		case "19":
			AppDebug.Log("クリ率");
			return this._equipInfo.CRITICAL_OCCURING_RATIO;
		case "17":
			AppDebug.Log("クリダメ");
			return this._equipInfo.CRITICAL_DAMAGE_MAGNIFICATION_RATIO;
		default:return 0;
		}
	}

	private string getEffectUnitFromId(string statusId)
	{
		return (DIC_STATUS_UNIT.ContainsKey(statusId)) ? DIC_STATUS_UNIT[statusId] : String.Empty;
	}


	/// <summary>
	/// A name missing from DIC_STATUS_ID throws KeyNotFoundException. strBaseUnit is a local copy,
	/// so a unit picked here does not carry over to the next slot. Example: with flag 0, slot
	/// CRITICAL_OCCURING_RATIO gives id 19, unit % and that ratio's value, while ATK_ADD_VAL gives
	/// id 14 and no unit.
	/// </summary>
	private void displayMagicStoneStatus(string strStatusName,string strBaseUnit, GameObject objDisplayRoot)
	{
		AppDebug.Log("displayMagicStoneStatus(["+strStatusName+"], "+strBaseUnit+", "+objDisplayRoot+")");

		if(strStatusName != null && !strStatusName.Equals(String.Empty))
		{
			string statusId = DIC_STATUS_ID[strStatusName];

			string effectUnit = getEffectUnitFromId(statusId);
			if(strBaseUnit.Equals(String.Empty) && !effectUnit.Equals(String.Empty)){strBaseUnit = effectUnit;}
			setMagicStoneEffectInfo(
				statusId, 
				strBaseUnit, 
				getMagicStoneEffectFromId(statusId),objDisplayRoot);
		}
	}


	//	****************************	ALLボタンセット	****************************	//
	private void setAllButtonEnable(bool isEnable)
	{
		this._btnBack.isEnabled=isEnable;
		// Remove needs both the caller's flag and a VM covering UNSET_VAL.
		bool isBtnEnable = this.isBtnRemoveActive() && isEnable;
		this._btnRemove.isEnabled=isBtnEnable;
	}
	private bool isBtnRemoveActive()
	{
		return (this._equipInfo.UNSET_VAL <= this._userTotalVm);
	}



	public enum STATE
	{
		GET_USER_DATA,
		GET_ENHANCE_RESULT,
		DEFAULT
	}



	//******************** Open　********************//
	public static bool OpenDialog(SAUIContentManager mng, System.Action<bool> callback)
	{
		// The callback is stored only if the page opened; a failed open leaves the previous
		// callback in place.
		bool isOpen = mng.PageOpen("RES_ID_UIPAGECHARAEQUIPMENT_REMOVE",true);

		if(isOpen)
		{
			_callback = callback;
		}

		return isOpen;
	}


	[SerializeField]
	private UILabel _labelMagicStoneName;
	[SerializeField]
	private GameObject _objIconRoot;
	/// <summary>
	/// Recreated on every DisplayPage, with the previous one destroyed first.
	/// </summary>
	private UIObj_MagicStoneThumbnail _objMagicStoneThumb;

	[SerializeField]
	private GameObject _objMainEffect;

	[SerializeField]
	private UIGrid _griSubEffect;

	private List<UIObjCharaFormation_MagicStoneEffectCell> _cellObjects = new List<UIObjCharaFormation_MagicStoneEffectCell>();

	[SerializeField]
	private GameObject _objCostInfo;
	[SerializeField]
	private UILabel _labelTotal;
	[SerializeField]
	private UILabel _labelCost;
	[SerializeField]
	private UIButton _btnBack;
	[SerializeField]
	private UIButton _btnRemove;
	[SerializeField]
	private UILabel _labelInfo;
	[SerializeField]
	private GameObject _objMSEffectCell;




	private API_item_getList.equipInfo _equipInfo;
	private API_user_getUserInfo.result _userInfo_result;
	/// <summary>
	/// Set in DisplayPage and compared against UNSET_VAL by isBtnRemoveActive.
	/// </summary>
	private int _userTotalVm;
}
