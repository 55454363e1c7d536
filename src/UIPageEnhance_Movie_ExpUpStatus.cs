/*
 * Fills a results panel after a character is enhanced, evolved or awakened. Each SetData overload
 * first resets every label to "-" through ReSetStatusText. It then builds an
 * API_item_getList.charaInfo from the "before" values and passes it to _statusList. Finally it
 * writes the "after" values into the plus labels through SetPlusText, which hides any label whose
 * value did not rise. No code in this class reactivates a hidden label, so a label hidden by one
 * call stays hidden on later calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WeldaNex;

/// <summary>
/// 強化演出画面_EXP: 強化後基本ステータス画面
/// </summary>
public class UIPageEnhance_Movie_ExpUpStatus : SACustomBehaviour
{
    //===============================================
    // inspector設定
    //===============================================

    [SerializeField] protected UILabel					_labelMessage;	    	// メッセージ
    [SerializeField] protected UILabel					_labelPlusRANK;	    	// ランク
    [SerializeField] protected UILabel					_labelPlusLv;	    	// レベル
    [SerializeField] protected UILabel					_labelPlusHP;	    	// 体力
    [SerializeField] protected UILabel					_labelPlusATK;	    	// 攻撃
    [SerializeField] protected UILabel					_labelPlusDEF;	    	// 防御
    [SerializeField] protected UILabel					_labelPlusSPD;	    	// 素早さ
    [SerializeField] protected UILabel					_labelPlusEXP;	    	// 獲得EXP数
    [SerializeField] protected UILabel					_labelName;	    		// 名前
    [SerializeField] protected UISprite					_reraRankSprite;	    // レアアイコン
    [SerializeField] protected UISprite					_attributeIcon;	        // 属性アイコン
    [SerializeField] protected UIPageCharaEnhance_StatusList	_statusList = new UIPageCharaEnhance_StatusList();	//基礎ステータス表示

	/// <summary>ステータス設定</summary>
    public void SetData(API_enhance_execute.result enhanceResult, int getExpAll)
    {
        // ステータスをリセット
        ReSetStatusText();

		// This record is filled only from the pre-change values, so the status list shows the old
		// state while the plus labels show the new one.
		API_item_getList.charaInfo charaInfo = new API_item_getList.charaInfo();

		API_enhance_execute.charaInfo charaEquipInfo = enhanceResult.charaInfo;

		// paramInfo is the "before" side of every comparison below, and charaEquipInfo's own
		// fields are the "after" side.
		API_enhance_execute.beforeEnhanceInfo paramInfo = charaEquipInfo.beforeEnhanceInfo;
		// 基本ステータスを設定
		charaInfo.RANK				= charaEquipInfo.RANK;
		charaInfo.TOTAL_HP			= paramInfo.HP;
		charaInfo.TOTAL_ATTACK		= paramInfo.ATK;
		charaInfo.TOTAL_DEFENSE		= paramInfo.DEF;
        charaInfo.NEXT_LEVEL_EXP	= paramInfo.NEXT_EXP;
		charaInfo.INTERVAL_GET_EXP	= paramInfo.EXP;
		charaInfo.LEVEL				= paramInfo.LEVEL;
		charaInfo.MAX_LEVEL			= charaEquipInfo.MAX_LEVEL;

		// スキル情報を設定
		List<API_item_getList.skillInfo> skillInfoList = new List<API_item_getList.skillInfo>();
		// Each skill is copied at its BEFORE_LEVEL so that the list matches the before-stats;
		// foreach throws if skillInfo is null.
		foreach (API_enhance_execute.skillInfo i in enhanceResult.skillInfo) {
			API_item_getList.skillInfo skillInfo = new API_item_getList.skillInfo();
			skillInfo.LEVEL			= i.BEFORE_LEVEL;
			skillInfo.MAX_LEVEL		= i.MAX_LEVEL;
			skillInfo.SKILL_DIV		= i.SKILL_DIV_CODE;
			skillInfo.SKILL_NAME	= i.SKILL_NAME;
			skillInfo.SKILL_CODE	= i.SKILL_CODE;
			skillInfoList.Add(skillInfo);
		}

		charaInfo.SKILL_INFO = skillInfoList;

		// getExpAll is passed through unchanged to the status list.
		_statusList.SetData(charaInfo, getExpAll, false);

        // メッセージ設定
        _labelMessage.text = System.String.Empty;

        // レベルの設定
        if (paramInfo.LEVEL >= charaEquipInfo.LEVEL)
        {
            // The level label shows only when the level rose. For example, before 10, after 12 and
            // max 50 shows "12/50".
            _labelPlusLv.gameObject.SetActive(false);
        }
        else
        {
            _labelPlusLv.text = charaEquipInfo.LEVEL + "/" + charaEquipInfo.MAX_LEVEL;
        }
        // The EXP label shows addExp as it is, with no comparison, so it stays visible even when
        // addExp is zero.
        _labelPlusEXP.text = enhanceResult.addExp.ToString();
        // ランクの設定
        SetPlusText(_labelPlusRANK, charaEquipInfo.RANK + 1, charaEquipInfo.RANK + 1);

        // 体力の設定
        SetPlusText(_labelPlusHP, paramInfo.HP, charaEquipInfo.HP);

        // 攻撃の設定
        SetPlusText(_labelPlusATK, paramInfo.ATK, charaEquipInfo.ATK);

        // 防御の設定
        SetPlusText(_labelPlusDEF, paramInfo.DEF, charaEquipInfo.DEF);

        // キャラ名の設定
        _labelName.text = charaEquipInfo.ITEM_NAME;

        // レアアイコンの設定
        SetCharaRareRank(charaEquipInfo.RARE_RANK, charaEquipInfo.IS_AROUSAL);

        // 属性アイコン設定
        _attributeIcon.spriteName = UIObjCommon_SetStatus.SetAttribute(charaEquipInfo.ATTRIBUTE_CODE);
    }


	/// <summary>
	/// Works like the enhance overload, but the before-rank is RANK - 1, the rank label shows RANK
	/// + 1 directly instead of going through SetPlusText, and the EXP label is compared before
	/// against after.
	/// </summary>
	public void SetData(API_evolution_execute.result evolutionResult, int getExpAll)
	{
		// ステータスをリセット
		ReSetStatusText();

		API_item_getList.charaInfo charaInfo = new API_item_getList.charaInfo();

		API_evolution_execute.charaEquipInfo charaEquipInfo = evolutionResult.charaInfo;

		// As in the enhance overload, beforeInfo feeds the status list and the "before" side of
		// each comparison.
		API_evolution_execute.paramInfo paramInfo = charaEquipInfo.beforeInfo;
		// 基本ステータスを設定
		charaInfo.RANK				= charaEquipInfo.RANK - 1;
		charaInfo.TOTAL_HP			= paramInfo.HP;
		charaInfo.TOTAL_ATTACK		= paramInfo.ATK;
		charaInfo.TOTAL_DEFENSE		= paramInfo.DEF;
        charaInfo.NEXT_LEVEL_EXP	= paramInfo.NEXT_EXP;
		charaInfo.INTERVAL_GET_EXP	= paramInfo.EXP;
		charaInfo.LEVEL				= paramInfo.LEVEL;
		charaInfo.MAX_LEVEL			= charaEquipInfo.MAX_LEVEL;

		// スキル情報を設定
		List<API_item_getList.skillInfo> skillInfoList = new List<API_item_getList.skillInfo>();
		foreach (API_evolution_execute.skillInfo i in evolutionResult.skillInfo) {
			API_item_getList.skillInfo skillInfo = new API_item_getList.skillInfo();
			skillInfo.LEVEL			= i.BEFORE_LEVEL;
			skillInfo.MAX_LEVEL		= i.MAX_LEVEL;
			skillInfo.SKILL_DIV		= i.SKILL_DIV_CODE;
			skillInfo.SKILL_NAME	= i.SKILL_NAME;
			skillInfo.SKILL_CODE	= i.SKILL_CODE;
			skillInfoList.Add(skillInfo);
		}
		charaInfo.SKILL_INFO = skillInfoList;

		_statusList.SetData(charaInfo, getExpAll, false);

		// メッセージ設定
		_labelMessage.text = System.String.Empty;

		// ランクの設定
		_labelPlusRANK.text = (charaEquipInfo.RANK + 1).ToString();

		// レベルの設定
		if (paramInfo.LEVEL >= charaEquipInfo.LEVEL) {
			// The label is hidden when the level did not rise across the evolution.
			_labelPlusLv.gameObject.SetActive(false);
		} else {
			_labelPlusLv.text = charaEquipInfo.LEVEL + "/" + charaEquipInfo.MAX_LEVEL;
		}

		// 体力の設定
		SetPlusText(_labelPlusHP, paramInfo.HP, charaEquipInfo.HP);

		// 攻撃の設定
		SetPlusText(_labelPlusATK, paramInfo.ATK, charaEquipInfo.ATK);

		// 防御の設定
		SetPlusText(_labelPlusDEF, paramInfo.DEF, charaEquipInfo.DEF);

        // EXPの設定
        SetPlusText(_labelPlusEXP, paramInfo.EXP, charaEquipInfo.EXP);

		// キャラ名の設定
		_labelName.text = charaEquipInfo.ITEM_NAME;

		// レアアイコンの設定
		SetCharaRareRank(charaEquipInfo.RARE_RANK, charaInfo.IS_AROUSAL);

		// 属性アイコン設定
		_attributeIcon.spriteName = UIObjCommon_SetStatus.SetAttribute(charaEquipInfo.ATTRIBUTE_CODE);
	}


	/// <summary>
	/// Awakening overload: rank and rarity come from selectCharaInfo rather than the result, speed
	/// is included, and no skill list is built.
	/// </summary>
	public void SetData(API_item_getList.charaInfo selectCharaInfo, API_evolution_arousal.charaEquipInfo charaEquipInfo)
	{
		// ステータスをリセット
		ReSetStatusText();

		API_item_getList.charaInfo charaInfo = new API_item_getList.charaInfo();

		API_evolution_arousal.paramInfo paramInfo = charaEquipInfo.beforeInfo;

		// 基本ステータスを設定
		charaInfo.RANK				= selectCharaInfo.RANK;
		charaInfo.TOTAL_HP			= paramInfo.HP;
		charaInfo.TOTAL_ATTACK		= paramInfo.ATK;
		charaInfo.TOTAL_DEFENSE		= paramInfo.DEF;
        charaInfo.TOTAL_SPEED       = paramInfo.SPD;
        charaInfo.NEXT_LEVEL_EXP	= paramInfo.NEXT_EXP;
		charaInfo.INTERVAL_GET_EXP	= paramInfo.EXP;
		charaInfo.LEVEL				= paramInfo.LEVEL;
		charaInfo.MAX_LEVEL			= charaEquipInfo.MAX_LEVEL;
		
		// Zero is passed as the EXP argument, and SKILL_INFO is never set on this record.
		_statusList.SetData(charaInfo, 0, false);

		// メッセージ設定
		_labelMessage.text = System.String.Empty;

		// ランクの設定
		_labelPlusRANK.text = (selectCharaInfo.RANK + 1).ToString();

		// レベルの設定
		if (paramInfo.LEVEL >= charaEquipInfo.LEVEL) {
			_labelPlusLv.gameObject.SetActive(false);
		} else {
			_labelPlusLv.text = charaEquipInfo.LEVEL + "/" + charaEquipInfo.MAX_LEVEL;
		}
		// ランクの設定
		SetPlusText(_labelPlusRANK, selectCharaInfo.RANK + 1, selectCharaInfo.RANK + 1);

		// 体力の設定
		SetPlusText(_labelPlusHP, paramInfo.HP, charaEquipInfo.HP);

		// 攻撃の設定
		SetPlusText(_labelPlusATK, paramInfo.ATK, charaEquipInfo.ATK);

		// 防御の設定
		SetPlusText(_labelPlusDEF, paramInfo.DEF, charaEquipInfo.DEF);

		// 素早さの設定
		if (_labelPlusSPD != null) {
			// The speed label is optional, so it is updated only when it is assigned.
			SetPlusText(_labelPlusSPD, paramInfo.SPD, charaEquipInfo.SPD);
		}

		// キャラ名の設定
		_labelName.text = charaEquipInfo.ITEM_NAME.ToString();

		// レアアイコンの設定
		SetCharaRareRank(selectCharaInfo.RARE_RANK, 1);

		// 属性アイコン設定
		_attributeIcon.spriteName = UIObjCommon_SetStatus.SetAttribute(charaEquipInfo.ATTRIBUTE_CODE);
	}

    /// <summary>
    /// キャラのランクスプライトを設定
    /// </summary>
    public void SetCharaRareRank(int rareRank, int num = 0)
    {
        // The sprite name comes from the helper, given the rarity and num. The enhance overload
        // passes IS_AROUSAL, the awakening overload passes 1, and the evolution overload passes
        // IS_AROUSAL from the freshly built charaInfo, which this class never sets.
        _reraRankSprite.spriteName = UIObjCommon_SetStatus.SetReraRankSpriteName(rareRank, num);
    }

	/// <summary>
	/// テキスト設定
	/// </summary>
	public void SetPlusText(UILabel label, int beforeNum, int afterNum)
    {
        // Only a strict gain is shown. For example, HP 500 to 500 hides the label, while 500 to
        // 620 shows "620". Passing the same value on both sides, as the rank calls do, always
        // hides the label.
        if (beforeNum >= afterNum)
        {
            // This deactivates the whole label object, not just its text.
            label.gameObject.SetActive(false);
        }
        else
        {
            label.text = afterNum.ToString();
        }
    }


    /// <summary>
    /// This sets text only. It does not re-enable label objects that an earlier SetPlusText call or
    /// level check deactivated.
    /// </summary>
    public void ReSetStatusText()
    {
        _labelMessage.text = System.String.Empty;
        _labelPlusRANK.text = "-";
        _labelPlusLv.text = "-";
        _labelPlusHP.text = "-";
        _labelPlusATK.text = "-";
        _labelPlusDEF.text = "-";
        // The speed and EXP labels may be left unassigned in the inspector, so they are
        // null-checked. The other labels are used without a check.
        if (_labelPlusSPD != null)
        {
            _labelPlusSPD.text = "-";
        }
        if (_labelPlusEXP != null)
        {
            _labelPlusEXP.text = "-";
        }
        _labelName.text = "-";
    }
}
