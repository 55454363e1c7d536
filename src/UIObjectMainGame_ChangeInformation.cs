/*
 * Fills a unit-change panel with the new unit's icon, rarity, name, level and four stats, each
 * with its difference from the current unit. It lists the first ability's icons and shows a
 * cooldown overlay that disables the button. changeAnimation sets the animator's changeFlg, and
 * switchDisplay clears it again while toggling between icons and detail text.
 */
using UnityEngine;
using System.Collections.Generic;
using WeldaNex;

public class UIObjectMainGame_ChangeInformation : SACustomBehaviour {

	#region Fields
	/// <summary>
	/// Ability icons after the eighth are not created.
	/// </summary>
	private const int ICON_MAX_NUM = 8;
	[SerializeField] private UISprite _spriteIcon = default;
	[SerializeField] private UITexture _textureIcon = default;
	[SerializeField] private UISprite _spriteRank = default;
	[SerializeField] private UILabel _labelUnitName = default;
	[SerializeField] private UILabel _labelSkillName = default;
	[SerializeField] private UILabel _labelSkillInformation = default;
	[SerializeField] private UILabel _labelUnitLevel = default;
	[SerializeField] private UILabel _labelUnitHP = default;
	[SerializeField] private UILabel _labelUnitATK = default;
	[SerializeField] private UILabel _labelUnitDEF = default;
	[SerializeField] private UILabel _labelUnitSPD = default;
	[SerializeField] private UILabel _labelDifferenceHP = default;
	[SerializeField] private UILabel _labelDifferenceATK = default;
	[SerializeField] private UILabel _labelDifferenceDEF = default;
	[SerializeField] private UILabel _labelDifferenceSPD = default;
	[SerializeField] private UILabel _labelCoolDownCount = default;
	[SerializeField] private GameObject _goCoolDownRoot = default;
	[SerializeField] private GameObject _iconObject = default;
	[SerializeField] private UIGrid _iconParent = default;
	[SerializeField] private Animator _animator = default;
	[SerializeField] private UISprite _spaceSprite = default;
	private bool _skillDetailFlg = false;

	#endregion

	#region Properties and Methods

	/// <summary>
	/// セットアップメソッド
	/// </summary>
	/// <param name="currentInfo">変更前のキャラの情報</param>
	/// <param name="info">変更後のキャラの情報</param>
	public void Setup(API_maingame_startQuest.phantomInfo currentInfo,API_maingame_startQuest.phantomInfo info, int coolDownCount)
	{
		SAResourceManager.SetTexture(AppManager.GetFilePathToResourceID(AppDef.RESOURCE_TYPE.UNIT_BTICON, info.FILE_PATH), typeof(Texture), null, this._textureIcon);
		if (info.IS_AROUSAL != 0) {
			// Only the first digit of RARE_RANK is used. Rank 5 gives "Common_UI_ico_rare_02_05",
			// and 12 would give "..._01".
			this._spriteRank.spriteName = "Common_UI_ico_rare_02_0" + info.RARE_RANK.ToString()[0];
		} else {
			this._spriteRank.spriteName = "Common_UI_ico_rare_01_0" + info.RARE_RANK.ToString()[0];
		}
		this._labelUnitName.text = info.ITEM_NAME;
		this._labelUnitLevel.text = info.LEVEL.ToString();
		setStatusLabel(this._labelUnitHP, this._labelDifferenceHP,info.HP, currentInfo.HP);
		setStatusLabel(this._labelUnitATK, this._labelDifferenceATK,info.ATK, currentInfo.ATK);
		setStatusLabel(this._labelUnitDEF, this._labelDifferenceDEF,info.DEF, currentInfo.DEF);
		setStatusLabel(this._labelUnitSPD, this._labelDifferenceSPD,info.SPD, currentInfo.SPD);
		// 現状アビリティだけなので固定で設定
		API_maingame_startQuest.skillInfo abilityData = null;
		// The first skill with SKILL_DIV 3 is taken as the ability. Any later ones are ignored.
		foreach (API_maingame_startQuest.skillInfo skillInfo in info.skillList) {
			if (skillInfo.SKILL_DIV == 3) {
				abilityData = skillInfo;
				break;
			}
		}
		if (abilityData != null) {
			this._labelSkillName.text = abilityData.SKILL_NAME;
			this._labelSkillInformation.text = abilityData.SKILL_EFFECT_DETAIL;
			List<MGSkillIcon.SkillIconInfo> abilityIconList = MGSkillIcon.getIconInfo(info, abilityData);
			for (int i = 0; i < abilityIconList.Count; i++) {
				if (i < ICON_MAX_NUM) {
					setSkillIconData(abilityIconList[i]);
				}
			}
			// The template is destroyed after cloning, so only the created icons stay in the grid.
			// repositionNow lays them out again. With no ability, the template is kept.
			Destroy(this._iconObject);
			this._iconParent.repositionNow = true;
		}
		// A positive cooldown shows the overlay and disables the UIButton. Zero or a negative
		// value hides the overlay and leaves the button alone.
		if (coolDownCount > 0) {
			this._labelCoolDownCount.text = "再使用まで" + coolDownCount.ToString() + "アクション";
			this._goCoolDownRoot.SetActive(true);
			UIButton button = GetComponent<UIButton>();
			button.enabled = false;
		} else {
			this._goCoolDownRoot.SetActive(false);
		}
	}

	/// <summary>
	/// ステータスに応じた色でラベルをセットする
	/// </summary>
	/// <param name="paramlabel">変更対象</param>
	private void setStatusLabel(UILabel paramlabel, UILabel differenceLabel, int afterParam, int currentParam)
	{
		paramlabel.text = afterParam.ToString();
		// For example, after 120 and current 100 gives "(+20)" in green, 90 gives "(-10)" in red,
		// and an equal value gives "(+0)" in green.
		int statuschange = afterParam - currentParam;
		differenceLabel.text = "("+(statuschange >= 0 ? "+":string.Empty) + statuschange.ToString()+")";
		Color labelColor = new Color(255.0f, 255.0f, 255.0f);
		paramlabel.color = labelColor;
		if(statuschange <0)
		{
			labelColor = new Color(255.0f,0.0f,0.0f);
			differenceLabel.color = labelColor;
			labelColor = new Color(0.545098f,0.03137255f,0.03921569f);
			differenceLabel.effectColor = labelColor;
		}
		else
		{
			labelColor = new Color(0.0f,255.0f,197.0f);
			differenceLabel.color = labelColor;
			labelColor = new Color(0.02352941f,0.3215686f,0.2705882f);
			differenceLabel.effectColor = labelColor;
		}
	}

	/// <summary>
	/// スキルアイコン情報をセットする
	/// </summary>
	/// <param name="data">対象データ</param> 
	private void setSkillIconData(MGSkillIcon.SkillIconInfo data)
	{
		// Each icon is a new object made by CreateWork from the template, parented under the grid,
		// and switched on.
		GameObject createObject = CreateWork(this._iconObject, this._iconParent.transform);
		createObject.SetActive(true);
		UISprite skillIconSprite = createObject.GetComponent<UISprite>();
		UILabel skillIconLabel = createObject.GetComponentInChildren<UILabel>();
		skillIconSprite.spriteName = data._iconPath;
		skillIconLabel.text = data._iconDetail;
	}

	private void switchDisplay()
	{
		// When the flag is set, the skill detail text is shown and the icon grid is hidden.
		// Otherwise the reverse. The background color changes with it.
		if (this._skillDetailFlg) {
			this._spaceSprite.color = new Color(1.0f, 73.0f / 255.0f, 73.0f / 255.0f);
			this._skillDetailFlg = false;
		} else {
			this._spaceSprite.color = new Color(73.0f / 255.0f, 210.0f / 255.0f, 1.0f);
			this._skillDetailFlg = true;
		}
		this._iconParent.gameObject.SetActive(!this._skillDetailFlg);
		this._labelSkillInformation.gameObject.SetActive(this._skillDetailFlg);
		// Clearing changeFlg lets changeAnimation set it again for the next switch.
		this._animator.SetBool("changeFlg", false);
	}

	public void changeAnimation()
	{
		// Setting the flag only while it is false keeps a repeated call from setting it again
		// before switchDisplay clears it.
		if (!this._animator.GetBool("changeFlg")) {
			this._animator.SetBool("changeFlg", true);
		}
	}
	#endregion
}
