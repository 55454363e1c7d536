/*
 * Shows a character's full image, level, experience gauge, and switchable status and skill tabs.
 * Awake requests the info-frame, status-cell and skill-cell prefabs, caches the image's
 * TweenAlpha, and starts LoadEndWait. That coroutine builds the page once loads finish and SetData
 * has supplied a character, then opens the status tab. SetData requests the image only when its ID
 * changes, and LoadEndWait_CharaImg then sets the sprite, rebuilds the page and hides the loading
 * indicator. Each DisplayPage destroys the previous status and skill cells and creates fresh ones,
 * then restarts the image fade-in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIObjCommon_CharaDetail_switch : AppCustomBehaviour
{
	[SerializeField]
	private GameObject _objPhantomInfoFrameRoot;

	private UIObjCharaFormation_PhantomInfoFrame _scrfPhantomInfoFrame;

	[SerializeField]
	private UI2DSprite _sprPhantom;

	[SerializeField]
	private UILabel _labelStatusLevelValue;

	[SerializeField]
	private UILabel _labelNextExp;

	[SerializeField]
	private GameObject _objExpGauge;

	[SerializeField]
	private GameObject _objStatusInfo;

	[SerializeField]
	private UIGrid _gridRoot_status;

	[SerializeField]
	private UILabel _labelCharaDetail;

	[SerializeField]
	private GameObject _objSkillInfo;

	[SerializeField]
	private UIGrid _gridRoot_skill;

	[SerializeField]
	private GameObject _objInfoDetailRoot;

	[SerializeField]
	private GameObject _objLoading;

	/// <summary>
	/// Taken from the image object in Awake and replayed from its start on every page build.
	/// </summary>
	private TweenAlpha _unitTweenAlpha;

	private API_item_getList.charaInfo _charaInfo;

	/// <summary>
	/// Cells made by the last DisplayPage, kept so the next build can destroy them.
	/// </summary>
	private List<UIObjCommon_StatusInfoCell> _scrStatusInfoCellList = new List<UIObjCommon_StatusInfoCell>();

	private List<UIObjCommon_SkillInfoCell> _scrSkillInfoCellList = new List<UIObjCommon_SkillInfoCell>();

	/// <summary>
	/// Last image resource ID requested. SetData skips the request when FILE_PATH yields the same
	/// ID.
	/// </summary>
	private string _strCharaImgResId = string.Empty;

	private void Awake()
	{
		AppDebug.Log("UIObjCommon_CharaDetail : Awake()");
		_objLoading.SetActive(true);
		SACB_GetObjectRequest("RES_ID_UIOBJCHARAFORMATION_PHANTOMINFOFRAME", typeof(GameObject));
		SACB_GetObjectRequest("RES_ID_UIOBJCOMMON_STATUSINFOCELL", typeof(GameObject));
		SACB_GetObjectRequest("RES_ID_UIOBJCOMMON_SKILLINFOCELL", typeof(GameObject));
		_unitTweenAlpha = _sprPhantom.gameObject.GetComponent<TweenAlpha>();
		StartCoroutine(LoadEndWait());
	}

	public void SetData(API_item_getList.charaInfo charaInfo)
	{
		_charaInfo = charaInfo;
		string charaImgResId = "RES_ID_" + _charaInfo.FILE_PATH + "_FULL";
		if (!_strCharaImgResId.Equals(charaImgResId))
		{
			_strCharaImgResId = charaImgResId;
			_sprPhantom.gameObject.SetActive(false);
			SACB_GetObjectRequest(_strCharaImgResId, typeof(Sprite));
		}
		StartCoroutine(LoadEndWait_CharaImg());
	}

	private IEnumerator LoadEndWait()
	{
		while (!SACB_IsPrefabLoadEnd())
		{
			yield return 0;
		}
		while (_charaInfo == null)
		{
			yield return 0;
		}
		DisplayPage();
		// The status tab is the one shown after the first build.
		_objStatusInfo.SetActive(true);
		_objSkillInfo.SetActive(false);
		yield return 0;
	}

	private IEnumerator LoadEndWait_CharaImg()
	{
		while (!SACB_IsPrefabLoadEnd())
		{
			yield return 0;
		}
		// The sprite is set before DisplayPage so the fade-in started there applies to the new
		// image.
		_sprPhantom.sprite2D = SACB_GetLoadedPrefab<Sprite>(_strCharaImgResId);
		DisplayPage();
		_sprPhantom.gameObject.SetActive(true);
		_objLoading.SetActive(false);
		yield return 0;
	}

	private void DisplayPage()
	{
		AppDebug.Log("DisplayPage()");
		if (_scrfPhantomInfoFrame == null)
		{
			_scrfPhantomInfoFrame = WeldaNex.SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJCHARAFORMATION_PHANTOMINFOFRAME"), _objPhantomInfoFrameRoot.transform).GetComponent<UIObjCharaFormation_PhantomInfoFrame>();
		}
		_scrfPhantomInfoFrame.setPhantomInfo(_charaInfo, false);
		// The level is padded to width 2. LEVEL 5 with MAX_LEVEL 60 shows " 5/60".
		_labelStatusLevelValue.text = $"{_charaInfo.LEVEL,2}" + "/" + _charaInfo.MAX_LEVEL;
		float getExp = _charaInfo.INTERVAL_GET_EXP;
		// The gauge is progress within the current level. With 30 gained and 70 still needed,
		// levelExp is 100 and the x scale is 0.3. A total of 0 sets the rate to 0 instead of
		// dividing by zero.
		float levelExp = (float)_charaInfo.INTERVAL_GET_EXP + (float)_charaInfo.NEXT_LEVEL_EXP;
		float expRate = ((!(levelExp > 0f)) ? 0f : (getExp / levelExp));
		_objExpGauge.transform.localScale = new Vector3(expRate, 1f, 1f);
		// The remaining-exp text is blank once NEXT_LEVEL_EXP is 0 or below.
		_labelNextExp.text = ((_charaInfo.NEXT_LEVEL_EXP <= 0) ? string.Empty : ("あと " + _charaInfo.NEXT_LEVEL_EXP));
		foreach (UIObjCommon_StatusInfoCell scrStatusInfoCell in _scrStatusInfoCellList)
		{
			// Destroy only takes effect at the end of the frame. Detaching first keeps the old
			// cells out of the grid's Reposition below.
			scrStatusInfoCell.transform.parent = null;
			UnityEngine.Object.Destroy(scrStatusInfoCell.gameObject);
		}
		_scrStatusInfoCellList = new List<UIObjCommon_StatusInfoCell>();
		setStatusInfo("Common_UI_ico_status_13", string.Empty, _charaInfo.BASE_HP, _charaInfo.PLUS_HP);
		setStatusInfo("Common_UI_ico_status_14", string.Empty, _charaInfo.BASE_ATTACK, _charaInfo.PLUS_ATTACK);
		setStatusInfo("Common_UI_ico_status_15", string.Empty, _charaInfo.BASE_DEFENSE, _charaInfo.PLUS_DEFENSE);
		setStatusInfo("Common_UI_ico_status_16", string.Empty, _charaInfo.BASE_SPEED, _charaInfo.PLUS_SPEED);
		// Passing "%" as the unit marks these four rows as ratios, while the first four have no
		// unit.
		setStatusInfo("Common_UI_ico_status_17", "%", _charaInfo.BASE_CRITICAL_DAMAGE_MAGNIFICATION_RATIO, _charaInfo.PLUS_CRITICAL_DAMAGE_MAGNIFICATION_RATIO);
		setStatusInfo("Common_UI_ico_status_18", "%", _charaInfo.BASE_SPECIAL_SKILL_OCCURRING_RATIO, _charaInfo.PLUS_SPECIAL_SKILL_OCCURRING_RATIO);
		setStatusInfo("Common_UI_ico_status_19", "%", _charaInfo.BASE_CRITICAL_OCCURING_RATIO, _charaInfo.PLUS_CRITICAL_OCCURING_RATIO);
		setStatusInfo("Common_UI_ico_status_20", "%", _charaInfo.BASE_UNUSUAL_STATUS_RESISTANT_RATIO, _charaInfo.PLUS_UNUSUAL_STATUS_RESISTANT_RATIO);
		_gridRoot_status.Reposition();
		// A null detail leaves the previous text in the label.
		if (_charaInfo.ITEM_DETAIL != null)
		{
			_labelCharaDetail.text = _charaInfo.ITEM_DETAIL;
		}
		foreach (UIObjCommon_SkillInfoCell scrSkillInfoCell in _scrSkillInfoCellList)
		{
			scrSkillInfoCell.transform.parent = null;
			UnityEngine.Object.Destroy(scrSkillInfoCell.gameObject);
		}
		_scrSkillInfoCellList = new List<UIObjCommon_SkillInfoCell>();
		// List.Find returns null when no skill has that SKILL_DIV. A cell is still created for
		// each of the three slots.
		setSkillInfo(1, _charaInfo.SKILL_INFO.Find((API_item_getList.skillInfo info) => info.SKILL_DIV == 1));
		setSkillInfo(2, _charaInfo.SKILL_INFO.Find((API_item_getList.skillInfo info) => info.SKILL_DIV == 2));
		setSkillInfo(3, _charaInfo.SKILL_INFO.Find((API_item_getList.skillInfo info) => info.SKILL_DIV == 3));
		_gridRoot_skill.Reposition();
		startUnitFadeIn();
	}

	private void startUnitFadeIn()
	{
		// Resets to the tween's start so the fade plays fully on every rebuild, even if a previous
		// fade was mid-way.
		_unitTweenAlpha.ResetToBeginning();
		_unitTweenAlpha.PlayForward();
	}

	/// <summary>
	/// Status and skill tabs are mutually exclusive. Each button shows one and hides the other.
	/// </summary>
	public void bt_SwitchToSkillClicked()
	{
		_objStatusInfo.SetActive(false);
		_objSkillInfo.SetActive(true);
	}

	public void bt_SwitchToStatusClicked()
	{
		_objStatusInfo.SetActive(true);
		_objSkillInfo.SetActive(false);
	}

	private void setStatusInfo(string strTitle, string strUnit, int value, int buff)
	{
		// The cell is parented under the status grid, so Reposition in DisplayPage lays it out.
		GameObject obj = WeldaNex.SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJCOMMON_STATUSINFOCELL"), _gridRoot_status.transform);
		UIObjCommon_StatusInfoCell component = obj.GetComponent<UIObjCommon_StatusInfoCell>();
		if (component)
		{
			component.SetData(strTitle, strUnit, value, buff);
		}
		// Recorded so the next DisplayPage destroys this cell before creating new ones.
		_scrStatusInfoCellList.Add(component);
	}

	private void setSkillInfo(int skillType, API_item_getList.skillInfo skillInfo)
	{
		GameObject obj = WeldaNex.SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJCOMMON_SKILLINFOCELL"), _gridRoot_skill.transform);
		UIObjCommon_SkillInfoCell component = obj.GetComponent<UIObjCommon_SkillInfoCell>();
		if (component)
		{
			component.SetData(skillType, skillInfo);
		}
		_scrSkillInfoCellList.Add(component);
	}

	public void bt_SwitchClicked()
	{
		// Visibility follows the detail root, and both roots are set to the same value.
		bool isShow = !_objInfoDetailRoot.activeSelf;
		_objInfoDetailRoot.SetActive(isShow);
		_objPhantomInfoFrameRoot.SetActive(isShow);
	}
}
