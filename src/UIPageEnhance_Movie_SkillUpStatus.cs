/*
 * Fills the skill status panel shown after enhancement or evolution. Either SetData overload first
 * calls ReSetText, which blanks every level label to "-" and hides the three plus labels. It then
 * passes each server skill entry to SetSkillText and finally sets the name, rarity sprite and
 * attribute sprite from the result's character info. SetSkillText picks a label pair by skill
 * division code. It writes "before/max" on the base label and "after/max" on the plus label, and
 * shows the plus label only when the level rose. Entries whose code matches none of the three
 * skill types leave their labels at "-".
 */
using System;
using UnityEngine;
using WeldaNex;

/// <summary>
/// 強化演出画面_SKILL: 強化後ステータス画面
/// </summary>
public class UIPageEnhance_Movie_SkillUpStatus : SACustomBehaviour
{
    //===============================================
    // inspector設定
    //===============================================

    [SerializeField] protected UILabel	_labelSHLv;	    	// スキルHPセットLv
    [SerializeField] protected UILabel	_labelSPLv;	    	// スキルATPセットLvLv
    [SerializeField] protected UILabel	_labelSCLv;	    	// スキルCT短縮Lv
    [SerializeField] protected UILabel	_labelPlusSHLv;	    // スキルHPセットLv
    [SerializeField] protected UILabel	_labelPlusSPLv;	    // スキルATPセットLvLv
    [SerializeField] protected UILabel	_labelPlusSCLv;	    // スキルCT短縮Lv
    [SerializeField] protected UILabel	_labelName;	    	// 名前
    [SerializeField] protected UISprite	_reraRankSprite;	// レアアイコン
    [SerializeField] protected UISprite	_attributeIcon;	    // 属性アイコン


	/// <summary>ステータス設定 </summary>
    public void SetData(API_enhance_execute.result result)
    {
        // Resetting first means a skill type missing from result.skillInfo shows "-" and a hidden
        // plus label, not values left over from an earlier call.
        ReSetText();
        foreach (API_enhance_execute.skillInfo info in result.skillInfo)
        {
            SetSkillText(info.SKILL_DIV_CODE, info.BEFORE_LEVEL, info.AFTER_LEVEL, info.MAX_LEVEL);
        }
        if (_labelName != null) {
            _labelName.text = result.charaInfo.ITEM_NAME;
        }
        if (_reraRankSprite != null) {
            // The rarity sprite name depends on both the rank and the awakened flag, and here both
            // come from the same result.charaInfo.
            _reraRankSprite.spriteName = UIObjCommon_SetStatus.SetReraRankSpriteName(result.charaInfo.RARE_RANK, result.charaInfo.IS_AROUSAL);
        }
        if (_attributeIcon != null)
        {
            _attributeIcon.spriteName = UIObjCommon_SetStatus.SetAttribute(result.charaInfo.ATTRIBUTE_CODE);
        }
    }


	/// <summary>ステータス設定 </summary>
	public void SetData(API_item_getList.charaInfo charaInfo, API_evolution_execute.result result)
	{
        ReSetText();
		foreach (API_evolution_execute.skillInfo info in result.skillInfo) {
			SetSkillText(info.SKILL_DIV_CODE, info.BEFORE_LEVEL, info.AFTER_LEVEL, info.MAX_LEVEL);
		}

		if (_labelName != null) {
			_labelName.text = result.charaInfo.ITEM_NAME;
		}

		if (_reraRankSprite != null)
		{
			// Unlike the enhance overload, the awakened flag here comes from the separately passed
			// charaInfo, while the rank and attribute come from the evolution result.
			_reraRankSprite.spriteName = UIObjCommon_SetStatus.SetReraRankSpriteName(result.charaInfo.RARE_RANK, charaInfo.IS_AROUSAL);
		}

		if (_attributeIcon != null)
		{
			_attributeIcon.spriteName = UIObjCommon_SetStatus.SetAttribute(result.charaInfo.ATTRIBUTE_CODE);
		}
	}


    /// <summary>
    /// スキルレベルのテキスト設定
    /// </summary>
    public void SetSkillText(int divCode, int beforeLevel, int afterLevel, int maxLevel)
    {
        AppDebug.LogWarning(String.Format("divCode={0} : beforeLevel={1} : afterLevel={2} : maxLevel={3}",
            divCode,
            beforeLevel,
            afterLevel,
            maxLevel)
            );

        // Example: MAXHP_UP with before 3, after 5 and max 10 gives "3/10" on _labelSHLv and a
        // visible "5/10" on _labelPlusSHLv. With before 5 and after 5, the plus label gets "5/10"
        // but stays hidden. A code matching no case changes nothing.
        switch (divCode)
        {
            case (int)SkillDataTable.SKILL_TYPE.MAXHP_UP:
                if (_labelSHLv != null) { _labelSHLv.text = beforeLevel + "/" + maxLevel; }
                else { AppDebug.LogError("_labelSHLv=NULL"); }
                if (_labelPlusSHLv == null) { AppDebug.LogError("_labelPlusSHLv=NULL"); }
                else
                {
                    // An equal or lower after level hides the plus label, but its text below is
                    // assigned either way.
                    if (beforeLevel >= afterLevel) { _labelPlusSHLv.gameObject.SetActive(false); }
                    else { _labelPlusSHLv.gameObject.SetActive(true); }
                    _labelPlusSHLv.text = afterLevel + "/" + maxLevel;
                }
            break;
            // Same pattern as the HP case, applied to the ATP label pair.
            case (int)SkillDataTable.SKILL_TYPE.MAXATP_UP:
                if (_labelSPLv != null) { _labelSPLv.text = beforeLevel + "/" + maxLevel; }
                else { AppDebug.LogError("_labelSPLv=NULL"); }
                if (_labelPlusSPLv == null) { AppDebug.LogError("_labelPlusSPLv=NULL"); }
                else 
                {
                    if (beforeLevel >= afterLevel) { _labelPlusSPLv.gameObject.SetActive(false); }
                    else { _labelPlusSPLv.gameObject.SetActive(true); }
                    _labelPlusSPLv.text = afterLevel + "/" + maxLevel; 
                }
            break;
            // Same pattern again, for the COOIDOWN_SHORTEN label pair.
            case (int)SkillDataTable.SKILL_TYPE.COOIDOWN_SHORTEN:
                if (_labelSCLv != null) { _labelSCLv.text = beforeLevel + "/" + maxLevel; }
                else { AppDebug.LogError("_labelSCLv=NULL"); }
                if (_labelPlusSCLv == null) { AppDebug.LogError("_labelPlusSCLv=NULL"); }
                else 
                {
                    if (beforeLevel >= afterLevel) { _labelPlusSCLv.gameObject.SetActive(false); }
                    else { _labelPlusSCLv.gameObject.SetActive(true); }
                    _labelPlusSCLv.text = afterLevel + "/" + maxLevel; 
                }
            break;
        }
    }


    /// <summary>
    /// Unlike SetData and SetSkillText, this dereferences all six labels without null checks, so
    /// every one must be assigned before any SetData call.
    /// </summary>
    public void ReSetText()
    {
        _labelSHLv.text = "-";
        _labelSCLv.text = "-";
        _labelSPLv.text = "-";
        _labelPlusSHLv.text = "-";
        _labelPlusSCLv.text = "-";
        _labelPlusSPLv.text = "-";
        _labelPlusSHLv.gameObject.SetActive(false);
        _labelPlusSPLv.gameObject.SetActive(false);
        _labelPlusSCLv.gameObject.SetActive(false);
    }
}
