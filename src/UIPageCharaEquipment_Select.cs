/*
 * Shows an enhancement page for a magic stone and runs the enhance request and its result
 * animations. UIInit reads the current equipment and user info from SAStackManager and requests
 * prefabs, and UIInitEnd draws the page and enables the buttons. Pressing Enhance starts a looping
 * effect and sound, sets _connectState and calls the ENHANCE_ACCESARY web API.
 * AppPageBaseAPICallback stores the result and either plays it at once or passes the response to
 * the loop effect. The public playResult, showResult and finishResult swap in the success or
 * failure effect, redraw with the new stats and VM, and re-enable the buttons.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using static DRWwwBase;
using WeldaNex;

public class UIPageCharaEquipment_Select : UIPageAppBase
{
	protected override void UIInit ()
	{
		SACB_GetObjectRequest("RES_ID_UIOBJ_MAGICSTONETHUMBNAIL", typeof(GameObject));
		SACB_GetObjectRequest("RES_ID_UIOBJCHARAFORMATION_MAGICSTONEEFFECTCELL", typeof(GameObject));

		// The loop, success and failure effect prefabs are instantiated only on first use, in
		// UIButtonClicked and playResult.
		SACB_GetObjectRequest("RES_ID_EFFECT_LOOP", typeof(GameObject));
		SACB_GetObjectRequest("RES_ID_EQUIPMENT_FAILURE", typeof(GameObject));
		SACB_GetObjectRequest("RES_ID_EQUIPMENT_SUCCESS", typeof(GameObject));

		this._equipInfo = SAStackManager.get("STACK_CURRENT_EQUIP_INFO") as API_item_getList.equipInfo;
		this._userInfo_result = SAStackManager.get("STACK_USERINFO_RESULT") as API_user_getUserInfo.result;

		setAllButtonEnable(false);

		StartCoroutine(LoadEndWait());
	}

	/// <summary>
	/// Only waits for the prefabs and marks init complete; drawing happens in UIInitEnd.
	/// </summary>
	private IEnumerator LoadEndWait()
	{
		while (SACB_IsPrefabLoadEnd() == false)
			yield return 0;

		SetInitComplete();
		yield return 0;
	}

	protected override void AppPageBaseAPICallback (APICallHandler handle, Header header)
	{
		AppDebug.Log("AppPageBaseAPICallback() : " + _connectState);

		// Only a GET_ENHANCE_RESULT response is handled here; every state then reaches the reset
		// to DEFAULT below.
		switch (_connectState)
		{
		case STATE.GET_ENHANCE_RESULT:
			this._LoadLabel.SetActive(false);
			this._levelUp_result = header.getResult<API_enhance_accesary.result>();
			AppDebug.Log("_levelUp_result.isGetNewSlot = " + this._levelUp_result.isGetNewSlot);
			AppDebug.Log("_levelUp_result.NewSlotName = " + this._levelUp_result.NewSlotName);
			UIObjCharaFormation_EnhanceAnim_Loop anim_loop = this._objResultAnim_Loop.GetComponent<UIObjCharaFormation_EnhanceAnim_Loop>();

			// If isLoop is true the result plays immediately; otherwise the loop object is only
			// told via setResponce that the response arrived, and this method does not call
			// playResult.
			if(anim_loop.isLoop())
			{
				this.playResult();
			}
			else
			{
				anim_loop.setResponce();
			}

			break;
		}


		// Reset after every response so a later callback is not read as an enhance result.
		this._connectState = STATE.DEFAULT;
	}
	protected override bool AppPageBaseAPIPopOnStartPage ()
	{
		AppDebug.Log("AppPageBaseAPIPopOnStartPage()");

		return false;
	}

	private void DisplayPage(API_item_getList.equipInfo equipInfo, int userTotalVm)
	{
		AppDebug.Log("DisplayPage()");

		AppDebug.Log("equipInfo = " + equipInfo);
		// setInfoMsg at the end of this method reads _userTotalVm, so it must be assigned first.
		this._userTotalVm = userTotalVm;
		

		this._labelMagicStoneName.text = equipInfo.ITEM_NAME;

		if (this._objMagicStoneThumb != null) Destroy(this._objMagicStoneThumb.gameObject);
		this._objMagicStoneThumb =
			SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJ_MAGICSTONETHUMBNAIL"), this._objIconRoot.transform).GetComponent<UIObj_MagicStoneThumbnail>();
		this._objMagicStoneThumb.transform.localScale = new Vector3(1.28f, 1.28f, 1f);
		this._objMagicStoneThumb.SetData(equipInfo);
		this._objMagicStoneThumb.GetComponent<UIButton>().enabled = false;

		// A nonzero ACCESARY_IS_RATIO_FLG forces a percent unit on every cell; when it is 0, each
		// status uses its own unit from DIC_STATUS_UNIT.
		string strBaseUnit = (this._equipInfo.ACCESARY_IS_RATIO_FLG == 0) ? String.Empty : "%";

		// Detached before the end-of-frame Destroy so Reposition below does not lay out the old
		// cells.
		foreach(UIObjCharaFormation_MagicStoneEffectCell cell in this._cellObjects)
		{
			cell.transform.parent = null;
			Destroy(cell.gameObject);
		}

		this._cellObjects = new List<UIObjCharaFormation_MagicStoneEffectCell>();
		displayMagicStoneStatus(equipInfo.MAIN_SLOT, strBaseUnit, this._objMainEffect);
		displayMagicStoneStatus(equipInfo.SUB1_SLOT, strBaseUnit, this._griSubEffect.gameObject);
		displayMagicStoneStatus(equipInfo.SUB2_SLOT, strBaseUnit, this._griSubEffect.gameObject);
		displayMagicStoneStatus(equipInfo.SUB3_SLOT, strBaseUnit, this._griSubEffect.gameObject);

		this._griSubEffect.Reposition();

		// Shows the VM passed in: the stacked user VM on first draw, or afterVM when called from
		// showResult.
		this._labelTotal.text = this._userTotalVm.ToString();

		this._labelCost.text = equipInfo.ACCESARY_LVUP_COST.ToString();

		this.setInfoMsg();

		Resources.UnloadUnusedAssets();
		GC.Collect();

		AppDebug.Log("DisplayPage()_");
	}

	/// <summary>
	/// Copies the enhanced stats, level, name, rarity, image path and next cost onto the equipment
	/// info. Because equipInfo is reassigned to _equipInfo, these writes land on that existing
	/// object, which is what gets returned. A newly gained slot fills the first empty sub slot in
	/// the order SUB1, SUB2, SUB3; if all three are filled, the name is not stored.
	/// </summary>
	private API_item_getList.equipInfo getOverWriteItemEquipInfo(API_enhance_accesary.equipInfo resultEquipInfo)
	{
		API_item_getList.equipInfo equipInfo = new API_item_getList.equipInfo();
		
		equipInfo = _equipInfo;
		equipInfo.RARE_RANK = resultEquipInfo.RARE_RANK;
		equipInfo.FILE_PATH = resultEquipInfo.FILE_PATH;
		equipInfo.LEVEL = resultEquipInfo.LEVEL;
		equipInfo.ATK_ADD_VAL = resultEquipInfo.ATK;
		equipInfo.DEF_ADD_VAL = resultEquipInfo.DEF;
		equipInfo.HP_ADD_VAL = resultEquipInfo.HP;
		equipInfo.SPEED_ADD_VAL = resultEquipInfo.SPD;
		equipInfo.SPECIAL_SKILL_OCCURRING_RATIO = resultEquipInfo.SPECIAL_SKILL_OCCURRING_RATIO;
		equipInfo.UNUSUAL_STATUS_RESISTANT_RATIO = resultEquipInfo.UNUSUAL_STATUS_RESISTANT_RATIO;
		equipInfo.CRITICAL_OCCURING_RATIO = resultEquipInfo.CRITICAL_OCCURING_RATIO;
		equipInfo.CRITICAL_DAMAGE_MAGNIFICATION_RATIO = resultEquipInfo.CRITICAL_DAMAGE_MAGNIFICATION_RATIO;
		equipInfo.ITEM_NAME = resultEquipInfo.ITEM_NAME;
		equipInfo.ACCESARY_LVUP_COST = resultEquipInfo.ACCESARY_LVUP_COST;

		if(this._levelUp_result.isGetNewSlot)
		{
			if(equipInfo.SUB1_SLOT.Equals(String.Empty))
			{
				equipInfo.SUB1_SLOT = this._levelUp_result.NewSlotName;
			}
			else if(equipInfo.SUB2_SLOT.Equals(String.Empty))
			{
				equipInfo.SUB2_SLOT = this._levelUp_result.NewSlotName;
			}
			else if(equipInfo.SUB3_SLOT.Equals(String.Empty))
			{
				equipInfo.SUB3_SLOT = this._levelUp_result.NewSlotName;
			}
		}

		return equipInfo;
	}

	/// <summary>
	/// Static, so it is shared across instances and replaced on each successful OpenDialog.
	/// </summary>
	private static System.Action<bool> _callback = null;
	public enum STATE
	{
		GET_USER_DATA,
		GET_ENHANCE_RESULT,
		DEFAULT
	}
	/// <summary>
	/// Set to GET_ENHANCE_RESULT just before the enhance call and read in AppPageBaseAPICallback.
	/// </summary>
	private STATE _connectState = STATE.DEFAULT;
	protected override void UIButtonClicked (UIButton btn)
	{
		AppDebug.Log("UIButtonClicked() : " + btn.name);
		
		switch (btn.name)
		{
		case "bt_Back":
			this.OwnerScreenManager.BackPage();
			// Reports true once any enhance response has been stored during this page's life,
			// whether it was a success or a failure.
			_callback(this._levelUp_result != null);
			break;
		case "bt_Enhance":

			// The buttons stay disabled until finishResult re-enables them.
			this.setAllButtonEnable(false);

			// The loop effect is created once and reused for later enhances.
			if(this._objResultAnim_Loop == null)
			{
				this._objResultAnim_Loop = SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_EFFECT_LOOP"), this._objAnimRoot.transform);
				this._objResultAnim_Loop.GetComponent<UIObjCharaFormation_EnhanceAnim_Loop>().setParent(this);
			}
			this._objResultAnim_Loop.GetComponent<UIObjCharaFormation_EnhanceAnim_Loop>().startLoop();

			SAAudioManager.Play("RES_ID_SE_0203", false, 2.0f);

			this._connectState = STATE.GET_ENHANCE_RESULT;

			Dictionary<string,string> formData = new Dictionary<string, string>();

			// The request sends only the equipment id.
			formData["enhance_equip_id"] = _equipInfo.EQUIPMENT_ID.ToString();
			AppPageBaseCallWebAPI(DRWwwManager.API.ENHANCE_ACCESARY, formData);

			this._LoadLabel.SetActive(true);

			break;
		}

		AppDebug.Log("UIButtonClicked()_ : " + btn.name);
	}
	protected override void UIInitEnd ()
	{
		AppDebug.Log("UIPageCharaFormation : UIInitEnd()");

		// Draws with the VM from the stacked user info; the buttons are enabled only after
		// drawing.
		DisplayPage(this._equipInfo, this._userInfo_result.userInfo.VM);

		setAllButtonEnable(true);

		base.UIInitEnd();
	}


	/// <summary>
	/// Uses the status id string as the title and records the cell so the next DisplayPage destroys
	/// it.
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
	/// Keys must match the slot names in equipInfo, and the ids must match DIC_STATUS_UNIT and
	/// getMagicStoneEffectFromId.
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
	/// Reads the _equipInfo field, so after a successful enhance it returns the overwritten values;
	/// a null _equipInfo or an unknown id gives 0.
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
	/// An unknown slot name throws KeyNotFoundException. Example: with flag 0, slot
	/// SPECIAL_SKILL_OCCURRING_RATIO gives id 18 and unit %, while SPEED_ADD_VAL gives id 16 and no
	/// unit.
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

	/// <summary>
	/// A nonzero enhanceLotteryResult counts as success. Success sets STACK_IS_LIST_UPDATE, shows
	/// the success effect and overwrites _equipInfo with the returned stats. Failure only shows the
	/// failure effect and leaves the stats unchanged. Each effect object is created on first use
	/// and reactivated after that.
	/// </summary>
	public void playResult()
	{
		AppDebug.Log("playResult()");

		bool isSuccess = (0 != this._levelUp_result.enhanceLotteryResult); 

		AppDebug.Log("isSuccess = " + isSuccess);

		this._objResultAnim_Loop.GetComponent<Animator>().SetTrigger((isSuccess) ? "trgSuccess" : "trgFailure");

		SAAudioManager.Stop("RES_ID_SE_0203", false, 2.0f);
		SAAudioManager.Play((isSuccess) ? "RES_ID_SE_0210" : "RES_ID_SE_0070", false, 2.0f);

		if(isSuccess)
		{
			SAStackManager.set("STACK_IS_LIST_UPDATE", true);
			if(this._objResultAnim_Success == null)
			{
				this._objResultAnim_Success = SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_EQUIPMENT_SUCCESS"), this._objAnimRoot.transform);
				this._objResultAnim_Success.GetComponent<UIObjCharaFormation_EnhanceAnim_Success>().setParent(this);
			}
			this._objResultAnim_Success.SetActive(true);
			this._equipInfo = getOverWriteItemEquipInfo(this._levelUp_result.equipInfo);
		}
		else
		{
			if(this._objResultAnim_Failure == null)
			{
				this._objResultAnim_Failure = SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_EQUIPMENT_FAILURE"), this._objAnimRoot.transform);
				this._objResultAnim_Failure.GetComponent<UIObjCharaFormation_EnhanceAnim_Failure>().setParent(this);
			}
			this._objResultAnim_Failure.SetActive(true);
		}

		AppDebug.Log("playResult()");
	}
	/// <summary>
	/// Redraws with the current _equipInfo and afterVM, which also updates _userTotalVm for the
	/// later button and message checks.
	/// </summary>
	public void showResult()
	{
		AppDebug.Log("showResult()");

		this.DisplayPage(_equipInfo, _levelUp_result.afterVM);

		AppDebug.Log("showResult()_");
	}
	/// <summary>
	/// Hides the effect objects and re-checks the message and buttons against the current level,
	/// cost and VM.
	/// </summary>
	public void finishResult()
	{
		this._objResultAnim_Loop.SetActive(false);
		if(this._objResultAnim_Success != null)
		{
			this._objResultAnim_Success.SetActive(false);
		}
		if(this._objResultAnim_Failure != null)
		{
			this._objResultAnim_Failure.SetActive(false);
		}

		this.setInfoMsg();
		this.setAllButtonEnable(true);
	}


	//	****************************	ALLボタンセット	****************************	//
	private void setAllButtonEnable(bool isEnable)
	{
		this._btnBack.isEnabled=isEnable;
		// Example: LEVEL 5, MAX_LEVEL 10, cost 300 and VM 250 leave Enhance disabled; at LEVEL 10
		// it is disabled whatever the VM.
		bool isBtnEnable =
			(this._equipInfo.LEVEL < this._equipInfo.MAX_LEVEL) &&
				(this._equipInfo.ACCESARY_LVUP_COST <= this._userTotalVm) &&
				isEnable;
		this._btnEnhance.isEnabled=isBtnEnable;
	}

	//	****************************	警告文	****************************	//
	private void setInfoMsg()
	{
		// Cleared first so a stale warning does not remain; the max-level message takes precedence
		// over the funds message.
		this._labelInfo.text = String.Empty;
		if(this._equipInfo.LEVEL >= this._equipInfo.MAX_LEVEL)
		{
			this._labelInfo.text = "レベルは最大です。これ以上強化できません。";
			this._labelInfo.color = Color.cyan;
		}
		else if(this._equipInfo.ACCESARY_LVUP_COST > this._userTotalVm)
		{
			this._labelInfo.text = "所持金が不足しているため強化できません。";
			this._labelInfo.color = Color.red;
		}
	}


	//******************** Open　********************//
	public static bool OpenDialog(SAUIContentManager mng, System.Action<bool> callback)
	{
		// The callback is stored only if the page opened.
		bool isOpen = mng.PageOpen("RES_ID_UIPAGECHARAEQUIPMENT_SELECT",true);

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
	private UIObj_MagicStoneThumbnail _objMagicStoneThumb;

	[SerializeField]
	private GameObject _objMainEffect;

	[SerializeField]
	private UIGrid _griSubEffect;

	private List<UIObjCharaFormation_MagicStoneEffectCell> _cellObjects = new List<UIObjCharaFormation_MagicStoneEffectCell>();

	[SerializeField]
	private UILabel _labelTotal;
	[SerializeField]
	private UILabel _labelCost;
	[SerializeField]
	private UIButton _btnBack;
	[SerializeField]
	private UIButton _btnEnhance;
	[SerializeField]
	private UILabel _labelInfo;
	[SerializeField]
	private GameObject _LoadLabel;
	[SerializeField]
	private GameObject _objMSEffectCell;

	[SerializeField]
	private GameObject _objAnimRoot;
	/// <summary>
	/// Null until created in UIButtonClicked or playResult.
	/// </summary>
	private GameObject _objResultAnim_Loop;
	private GameObject _objResultAnim_Success;
	private GameObject _objResultAnim_Failure;


	private int _userTotalVm;
	private API_item_getList.equipInfo _equipInfo;
	private API_user_getUserInfo.result _userInfo_result;
	/// <summary>
	/// Null until the first enhance response; Back uses this to report whether any response
	/// arrived.
	/// </summary>
	private API_enhance_accesary.result _levelUp_result;
	
}
