/*
 * Provides static helpers for the main battle screen: elemental advantage between two characters,
 * a floating information text, and the row of skill-status icons. Advantage is computed on element
 * bit flags through a four-entry table, then turned back to normal when the side at a disadvantage
 * has ERACE_WEAK_ATTRIBUTE. The icon refresh destroys the previous icons, creates one prefab icon
 * per active effect in a fixed order, and repositions the grid.
 */
using System.Collections.Generic;
using UnityEngine;
using WeldaNex;


public abstract class MGUtility {
    /// <summary>
    /// Each key is a single bit, and its value is the bit it beats, forming the cycle 1→2→4→8→1.
    /// </summary>
    static private Dictionary<int, int> weakTable = new Dictionary<int, int> {
            { 1, 2 }, 
            { 2, 4 }, 
            { 4, 8 }, 
            { 8, 1 }
    };
    
    /// <summary>
    /// Keyed by the same element bits. Index 0 is used for ATTRIBUTE_GROW, index 1 for
    /// ATTRIBUTE_REDUCE, and index 2 for ERACE_WEAK_ATTRIBUTE. An element that is not a key throws
    /// KeyNotFoundException when one of these icons is looked up.
    /// </summary>
    private static readonly Dictionary<int, string[]> ATTRIBUTE_CHANGE_ICON_NAME = new Dictionary<int, string[]> {
            { 1, new []{"ico_battle_status_25","ico_battle_status_20","ico_battle_status_21"} }, 
            { 8, new []{"ico_battle_status_16","ico_battle_status_23","ico_battle_status_24"} }, 
            { 4, new []{"ico_battle_status_19","ico_battle_status_26","ico_battle_status_27"} }, 
            { 2, new []{"ico_battle_status_22","ico_battle_status_17","ico_battle_status_18"} }
    };

    /// <summary>
    /// With the class abstract and the constructor protected, it is used only through its static
    /// members.
    /// </summary>
    protected MGUtility() { }

    /// <summary>
    /// The cancelling skill is checked on the disadvantaged side: the target when the attacker is
    /// STRONG, the attacker when it is WEAK.
    /// </summary>
    static public MGDef.WEAK_TYPE getWeakType(MGChrParam attacker, MGChrParam target) {
        MGDef.WEAK_TYPE weak_type = getWeakType(attacker.Element, target.Element);
        switch (weak_type) {
            case (MGDef.WEAK_TYPE.STRONG):
                if (MGSkill.IsSkillHave(target, MGDef.SKILL_EFFECT_DIV.ERACE_WEAK_ATTRIBUTE)) weak_type = MGDef.WEAK_TYPE.NORMAL;
                break;
            case (MGDef.WEAK_TYPE.WEAK):
                if (MGSkill.IsSkillHave(attacker, MGDef.SKILL_EFFECT_DIV.ERACE_WEAK_ATTRIBUTE)) weak_type = MGDef.WEAK_TYPE.NORMAL;
                break;
        }
        return weak_type;
    }

    static private MGDef.WEAK_TYPE getWeakType(int attacker, int target) {
        // WEAK is tested first, so it wins when flags overlap both ways. Example: an attacker with
        // flags 5 (1|4) against a target with flags 10 (2|8) is WEAK, because the 8→1 and 2→4
        // pairs hit, even though 1→2 also holds.
        if (isTargetIsWeak(target, attacker)) return MGDef.WEAK_TYPE.WEAK;
        if (isTargetIsWeak(attacker, target)) return MGDef.WEAK_TYPE.STRONG;
        return MGDef.WEAK_TYPE.NORMAL;
    }

    static private bool isTargetIsWeak(int me, int target) {
        foreach (int key in weakTable.Keys) {
            // One matching pair is enough: with me = 1 and target = 2, key 1 maps to 2 and 2 & 2
            // is non-zero, so the result is true.
            if ((me & key) != 0 && (target & weakTable[key]) != 0) return true;
        }
        return false;
    }

    //情報表示オブジェクトを作ります(テキスト表示のみ)
    public static void CreateInfomationObject(string text) {
        // Spawned under the main-game UI transform, 300 units above its origin, and the text is
        // handed to the animation component.
        GameObject work = SACustomBehaviour.CreateWork(MGManager.Prefab.get<GameObject>("RES_ID_UIOBJECTMAINGAME_DRAWINFOMATION"),
                                                       MGManager.UITransform, new Vector3(0, 300, 0));
        UIObjectMainGame_AnimateObjectCommon animeObj = work.GetComponent<UIObjectMainGame_AnimateObjectCommon>();
        animeObj.Setup(text);
    }

    //スキルアイコンを更新して、影響しているスキルのリストを返します
    public static List<GameObject> UpdateSkillIcon(UIGrid gridRoot, MGChrParam prm, List<GameObject> oldIconList) {
        Transform gridTransfomr = gridRoot.transform;
        //いったん破棄
        foreach (GameObject skillEffectIcon in oldIconList) {
            // Destroy is deferred to the end of the frame, so DetachChildren below also unparents
            // the old icons right away and Reposition lays out only the new ones.
            GameObject.Destroy(skillEffectIcon);
        }
        gridTransfomr.DetachChildren();

        List<GameObject> effectIcons = new List<GameObject>();
        SkillAffectedParam skillAffectedParam = MGSkill.getSkillAffectedParam(prm, null);
        //add
        if (prm.Skill.isBuffSkillCheck(MGChrSkill.BUFF_KIND.BUFF, MGChrSkill.PARAM_KIND.ATK_PCT)) effectIcons.Add(AddEffectIcon("ico_battle_status_07", gridTransfomr));
        if (prm.Skill.isBuffSkillCheck(MGChrSkill.BUFF_KIND.BUFF, MGChrSkill.PARAM_KIND.DEF_PCT)) effectIcons.Add(AddEffectIcon("ico_battle_status_09", gridTransfomr));
        if (prm.Skill.isBuffSkillCheck(MGChrSkill.BUFF_KIND.BUFF, MGChrSkill.PARAM_KIND.SPD_PCT)) effectIcons.Add(AddEffectIcon("ico_battle_status_12", gridTransfomr));
        if (prm.Skill.isBuffSkillCheck(MGChrSkill.BUFF_KIND.BUFF, MGChrSkill.PARAM_KIND.REGIST_PCT)) effectIcons.Add(AddEffectIcon("ico_battle_status_39", gridTransfomr));
        if (prm.Skill.isBuffSkillCheck(MGChrSkill.BUFF_KIND.DEBUFF, MGChrSkill.PARAM_KIND.ATK_PCT)) effectIcons.Add(AddEffectIcon("ico_battle_status_08", gridTransfomr));
        if (prm.Skill.isBuffSkillCheck(MGChrSkill.BUFF_KIND.DEBUFF, MGChrSkill.PARAM_KIND.DEF_PCT)) effectIcons.Add(AddEffectIcon("ico_battle_status_10", gridTransfomr));
        if (prm.Skill.isBuffSkillCheck(MGChrSkill.BUFF_KIND.DEBUFF, MGChrSkill.PARAM_KIND.SPD_PCT)) effectIcons.Add(AddEffectIcon("ico_battle_status_13", gridTransfomr));
        if (prm.Skill.isBuffSkillCheck(MGChrSkill.BUFF_KIND.DEBUFF, MGChrSkill.PARAM_KIND.REGIST_PCT)) effectIcons.Add(AddEffectIcon("ico_battle_status_40", gridTransfomr));
        // Either the absolute-critical skill or a critical buff adds a single shared icon.
        if (MGSkill.IsSkillHave(prm, MGDef.SKILL_EFFECT_DIV.CRITICAL_ABSOLUTE) || prm.Skill.isBuffSkillCheck(MGChrSkill.BUFF_KIND.BUFF, MGChrSkill.PARAM_KIND.CRI_PCT)) effectIcons.Add(AddEffectIcon("ico_battle_status_14", gridTransfomr));
        if (prm.Skill.isBuffSkillCheck(MGChrSkill.BUFF_KIND.DEBUFF, MGChrSkill.PARAM_KIND.CRI_PCT)) effectIcons.Add(AddEffectIcon("ico_battle_status_34", gridTransfomr));
        if (MGSkill.IsSkillHave(prm, MGDef.SKILL_EFFECT_DIV.SUFFER_CRITICAL_RATE)) effectIcons.Add(AddEffectIcon("ico_battle_status_34", gridTransfomr));
        if (MGSkill.IsSkillHave(prm, MGDef.SKILL_EFFECT_DIV.TARGET_RANGE_MULTI)) effectIcons.Add(AddEffectIcon("ico_battle_status_30", gridTransfomr));
        if (MGSkill.IsSkillHave(prm, MGDef.SKILL_EFFECT_DIV.COUNTER)) effectIcons.Add(AddEffectIcon("ico_battle_status_29", gridTransfomr));
        if (MGSkill.IsSkillHave(prm, MGDef.SKILL_EFFECT_DIV.STATE_ERROR_SLEEP)) effectIcons.Add(AddEffectIcon("ico_battle_status_01", gridTransfomr));
        if (MGSkill.IsSkillHave(prm, MGDef.SKILL_EFFECT_DIV.STATE_ERROR_POISON)) effectIcons.Add(AddEffectIcon("ico_battle_status_04", gridTransfomr));
        if (MGSkill.IsSkillHave(prm, MGDef.SKILL_EFFECT_DIV.STATE_ERROR_STUN)) effectIcons.Add(AddEffectIcon("ico_battle_status_02", gridTransfomr));
        if (MGSkill.IsSkillHave(prm, MGDef.SKILL_EFFECT_DIV.STATE_ERROR_RECOVERRY_FAIL)) effectIcons.Add(AddEffectIcon("ico_battle_status_05", gridTransfomr));
        if (MGSkill.IsSkillHave(prm, MGDef.SKILL_EFFECT_DIV.STATE_ERROR_NARROW_RANGE)) effectIcons.Add(AddEffectIcon("ico_battle_status_03", gridTransfomr));
        if (MGSkill.IsSkillHave(prm, MGDef.SKILL_EFFECT_DIV.RESURRECTION)) effectIcons.Add(AddEffectIcon("ico_battle_status_31", gridTransfomr));
        if (MGSkill.IsSkillHave(prm, MGDef.SKILL_EFFECT_DIV.INVISIBLE)) effectIcons.Add(AddEffectIcon("ico_battle_status_15", gridTransfomr));
        if (MGSkill.IsSkillHave(prm, MGDef.SKILL_EFFECT_DIV.SHIELD)) effectIcons.Add(AddEffectIcon("ico_battle_status_06", gridTransfomr));
        if (MGSkill.IsSkillHave(prm, MGDef.SKILL_EFFECT_DIV.DAMAGE_REDUCE)) effectIcons.Add(AddEffectIcon("ico_battle_status_33", gridTransfomr));
        if (MGSkill.IsSkillHave(prm, MGDef.SKILL_EFFECT_DIV.PASSING_DIV10)) effectIcons.Add(AddEffectIcon("ico_battle_status_35", gridTransfomr));
        if (MGSkill.IsSkillHave(prm, MGDef.SKILL_EFFECT_DIV.PASSING_DIV11)) effectIcons.Add(AddEffectIcon("ico_battle_status_36", gridTransfomr));
        if (MGSkill.IsSkillHave(prm, MGDef.SKILL_EFFECT_DIV.PASSING_DIV20)) effectIcons.Add(AddEffectIcon("ico_battle_status_41", gridTransfomr));
        if (MGSkill.IsSkillHave(prm, MGDef.SKILL_EFFECT_DIV.ERACE_DIV10)) effectIcons.Add(AddEffectIcon("ico_battle_status_37", gridTransfomr));
        if (MGSkill.IsSkillHave(prm, MGDef.SKILL_EFFECT_DIV.ERACE_DIV11)) effectIcons.Add(AddEffectIcon("ico_battle_status_38", gridTransfomr));
        if (MGSkill.IsSkillHave(prm, MGDef.SKILL_EFFECT_DIV.ERACE_DIV20)) effectIcons.Add(AddEffectIcon("ico_battle_status_42", gridTransfomr));
        if (MGSkill.IsSkillHave(prm, MGDef.SKILL_EFFECT_DIV.LIFE_RECOVER)) effectIcons.Add(AddEffectIcon("ico_battle_status_32", gridTransfomr));
        if (MGSkill.IsSkillHave(prm, MGDef.SKILL_EFFECT_DIV.LIFE_STEAL)) effectIcons.Add(AddEffectIcon("ico_battle_status_43", gridTransfomr));
        // Indexes the table by the character's current element.
        if (MGSkill.IsSkillHave(prm, MGDef.SKILL_EFFECT_DIV.ERACE_WEAK_ATTRIBUTE)) effectIcons.Add(AddEffectIcon(ATTRIBUTE_CHANGE_ICON_NAME[prm.Element][2], gridTransfomr));
        // ATTRIBUTE_CHANGE_ALL shows both the grow and reduce icons; otherwise each is checked on
        // its own, so neither icon appears twice.
        if (MGSkill.IsSkillHave(prm, MGDef.SKILL_EFFECT_DIV.ATTRIBUTE_CHANGE_ALL)) {
            effectIcons.Add(AddEffectIcon(ATTRIBUTE_CHANGE_ICON_NAME[prm.Element][0], gridTransfomr));
            effectIcons.Add(AddEffectIcon(ATTRIBUTE_CHANGE_ICON_NAME[prm.Element][1], gridTransfomr));
        } else {
            if (MGSkill.IsSkillHave(prm, MGDef.SKILL_EFFECT_DIV.ATTRIBUTE_REDUCE)) effectIcons.Add(AddEffectIcon(ATTRIBUTE_CHANGE_ICON_NAME[prm.Element][1], gridTransfomr));
            if (MGSkill.IsSkillHave(prm, MGDef.SKILL_EFFECT_DIV.ATTRIBUTE_GROW)) effectIcons.Add(AddEffectIcon(ATTRIBUTE_CHANGE_ICON_NAME[prm.Element][0], gridTransfomr));
        }
        // Lays out the grid after all icons have been added.
        gridRoot.Reposition();
        return effectIcons;
    }
    private static GameObject AddEffectIcon(string name, Transform root) {
        // Each icon is a fresh prefab instance parented under the grid transform, and only its
        // sprite name changes.
        GameObject work = SACustomBehaviour.CreateWork(MGManager.Prefab.get<GameObject>("RES_ID_MGOBJECT_SKILLEFFECTICON"), root);
        UISprite sprite = work.GetComponent<UISprite>();
        sprite.spriteName = name;
        return work;
    }
}
