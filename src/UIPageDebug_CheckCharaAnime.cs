/*
 * Debug page for previewing a character model's motions. UIInit clones the motion prefab and keeps
 * its motionTest, which the buttons and popups then drive. The character, weapon and gender popups
 * map their display text through three dictionaries. The evolution button opens a selection popup
 * whose result is read in UITouchEnableTriggerd. The attack button runs a move, attack and return
 * coroutine, and _isBusy blocks every button until it ends. The effect button opens
 * UIPageDebug_CheckCharaEffect with the clone's transform and two positions.
 */
using WeldaNex;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// デバック：キャラアニメーション確認画面
/// </summary>
public class UIPageDebug_CheckCharaAnime : UIPageAppBase
{
    /// <summary>
    /// 進化ポップアップ設定ラベル
    /// </summary>
    [SerializeField] private UILabel _selectEvol;

    /// <summary>
    /// 試験モーション格納先
    /// </summary>
    [SerializeField] private GameObject _motionRoot = null;

    /// <summary>
    /// モーションデバック用テキスト
    /// </summary>
    [SerializeField] private UILabel _debug_text = null;

    /// <summary>
    /// 種族辞書
    /// </summary>
    public Dictionary<string, string> _charaDic = new Dictionary<string, string>
    {
        {"カイド","1"},
        {"リリィ","2"},
        {"シルヴィア","3"},
        {"ゼノ","4"}
    };

    /// <summary>
    /// 武器辞書
    /// </summary>
    public Dictionary<string, MGDef.UNIT_WEAPON_TYPE> _weaponDic = new Dictionary<string, MGDef.UNIT_WEAPON_TYPE>
    {
        {"斧（大剣）",    MGDef.UNIT_WEAPON_TYPE.AXE },
        {"剣",            MGDef.UNIT_WEAPON_TYPE.SWORD},
        {"ランス",        MGDef.UNIT_WEAPON_TYPE.RANCE},
        {"弓",            MGDef.UNIT_WEAPON_TYPE.BOW},
        {"魔法（ロッド）", MGDef.UNIT_WEAPON_TYPE.ROD },
        {"魔法（ロッド無）", MGDef.UNIT_WEAPON_TYPE.MAGIC },
        {"バーサーカー",    MGDef.UNIT_WEAPON_TYPE.BERSERK },
        {"格闘(蹴り)",    MGDef.UNIT_WEAPON_TYPE.KICK},
    };

    /// <summary>
    /// 性別辞書
    /// </summary>
    public Dictionary<string, MGDef.UNIT_GENDER_TYPE> _genderDic = new Dictionary<string, MGDef.UNIT_GENDER_TYPE>
    {
        {"男", MGDef.UNIT_GENDER_TYPE.MALE},
        {"女", MGDef.UNIT_GENDER_TYPE.FEMALE}
    };

    /// <summary>
    /// 現在キャラ
    /// </summary>
    string _currentChara = string.Empty;

    /// <summary>
    /// 進化ポップアップに渡すリスト
    /// </summary>
    List<string> _selectCharaIdList = new List<string>();

    /// <summary>
    /// 進化名
    /// </summary>
    string _currentEvolName = string.Empty;

    /// <summary>
    /// 進化名を切り替えるフラグ
    /// </summary>
    bool _charaFlg = false;

    /// <summary>
    /// motionTest
    /// </summary>
    motionTest _motion = null;

    MGUnitWork _enemyWork;

    /// <summary>
    /// This flag is set only by "bt_attack" and cleared at the end of ActionAttack. While it is
    /// true, every button click is ignored, but the popup change handlers still run.
    /// </summary>
    bool _isBusy = false;

    #region UIPageAppBase

    protected override void UIInit()
    {
        // The page works on a clone and replaces the field with it. "bt_Return" then destroys the
        // copy, and its transform is the root handed to the effect page.
        _motionRoot = SACustomBehaviour.CreateWork(_motionRoot, null);

        _motion = _motionRoot.GetComponentInChildren<motionTest>();

        // The page starts on character "1". The list must hold at least one entry, or the index on
        // the next line throws.
        _currentChara = "1";
        _selectCharaIdList = getSelectCharaIdList(_currentChara);

        _selectEvol.text = _selectCharaIdList[0];
        StartCoroutine(loadResource());
    }

    #endregion

    #region Private

    private IEnumerator loadResource()
    {
        // The coroutine waits one frame before reporting init as complete.
        yield return 0;

        SetInitComplete();
    }

    protected override void UIInitEnd()
    {
        base.UIInitEnd();
    }

    protected override void UIUpdate()
    {
        base.UIUpdate();
        // motionTest's debug text is copied into the label every frame.
        _debug_text.text = _motion.getDebugText();
    }

    protected override bool UITouchEnableTriggerd()
    {
        base.UITouchEnableTriggerd();

        // 進化値換えポップアップが閉じたら
        if(_charaFlg)
        {
            // _charaFlg marks that the evolution popup was opened from this page, so other
            // triggers leave the character alone. If no result is on the stack, the flag stays set
            // and the check repeats on the next call.
            UIPageDebug_SelectPopUp.Result resultData = SAStackManager.get<UIPageDebug_SelectPopUp.Result>();
            if(resultData != null)
            {
                _currentEvolName = resultData.SelectedElementName;
                _selectEvol.text = _currentEvolName;
                _motion.setCharacter(_currentEvolName);

                _charaFlg = false;
            }
        }
        // This always returns true, whatever the base call returned.
        return true;
    }

    protected override void UIButtonClicked(UIButton btn)
    {
        if(_isBusy)
        {
            return;
        }

        switch(btn.name)
        {
            case "bt_evolution":
                _charaFlg = true;
                // The popup receives the list for the current character, which is rebuilt whenever
                // the character popup changes.
                OwnerScreenManager.PageOpen("RES_ID_UIPageDebug_SelectPopUp", new UIPageDebug_SelectPopUp.Sender(_selectCharaIdList));
                break;
            case "bt_attack":
                {
                    // Only the attack locks input; the other motion buttons below switch the
                    // motion at once.
                    _isBusy = true;
                    StartCoroutine(ActionAttack());
                }
                break;
            case "bt_special":
                {
                    _motion.setMotion(MGDef.UNIT_MOTION.SPECIAL);
                }
                break;
            case "bt_damage":
                {
                    _motion.setMotion(MGDef.UNIT_MOTION.DAMAGE);
                }
                break;
            case "bt_win":
                {
                    _motion.setMotion(MGDef.UNIT_MOTION.WIN);
                }
                break;
            case "bt_down":
                {
                    _motion.setMotion(MGDef.UNIT_MOTION.DOWN);
                }
                break;

            case "bt_idle":
                {
                    _motion.setMotion(MGDef.UNIT_MOTION.IDLE);
                }
                break;
            case "bt_atkIdl":
                {
                    _motion.setMotion(MGDef.UNIT_MOTION.ATK_IDLE);
                }
                break;
            case "bt_Return":
                // The clone made in UIInit is destroyed before leaving this page.
                Destroy(_motionRoot);   // オブジェクト削除

                OwnerScreenManager.PageOpen("RES_ID_UIPageDebug_Top");
                break;
            case "bt_effect":
            {
                // The player position is the model's current local position, and the enemy
                // position is the same point ActionAttack moves toward.
                UIPageDebug_CheckCharaEffect.Sender sender = new UIPageDebug_CheckCharaEffect.Sender(
                    _motionRoot.transform,
                    _motion.transform.localPosition,
                    new Vector3(30f, 78f, 15f)
                );

                OwnerScreenManager.PageOpen(
                    "RES_ID_UIPageDebug_CheckCharaEffect",
                    sender,
                    true);
            }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// キャラIDのリストを取得
    /// </summary>
    /// <param name="id"></param>
    public List<string> getSelectCharaIdList(string id)
    {
        List<string> list = new List<string>();

        List<SAParsedInfo_ResourceID> infolist = SADataParser_ResourceID.Instance.ParseList();
        foreach(var data in infolist)
        {
            // "キャラIDに一致する
            if(data._resourceId.Contains("I501" + id) && data._resourceId.Contains("_TEX"))
            {
                string name = data._resourceId;
                name = name.Replace("RES_ID_", string.Empty);   //最初のRES_ID_を削除
                name = name.Replace("_TEX", string.Empty);      //最後の_TEXを削除

                list.Add(name);

                Debug.Log("追加:" + name);

            }
        }

        list.Sort();

        return list;
    }

    public void charaPopupListOnChange()
    {
        // CR, LF, tab and space are stripped so popup text with stray whitespace still finds its
        // key. No key contains these characters, so a clean key is unchanged, and an unknown key
        // throws KeyNotFoundException.
        string key = DeleteInvisibleCharacter(UIPopupList.current.value);
        _currentChara = _charaDic[key];

        // Only the list for the next evolution popup changes; the shown model keeps its evolution
        // until one is picked.
        _selectCharaIdList = getSelectCharaIdList(_currentChara);
    }

    public void weaponPopupListOnChange()
    {
        string key = DeleteInvisibleCharacter(UIPopupList.current.value);
        _motion.setWeapon(_weaponDic[key]);
    }

    public void genderPopupListOnChange()
    {
        string key = DeleteInvisibleCharacter(UIPopupList.current.value);
        _motion.setGender(_genderDic[key]);
    }

    public string DeleteInvisibleCharacter(string s)
    {
        return s.Replace("\r",string.Empty).Replace("\n",string.Empty).Replace("\t",string.Empty).Replace(" ",string.Empty);
    }

    /// <summary>
    /// 攻撃モーション
    /// </summary>
    IEnumerator ActionAttack()
    {
        // The model steps toward the enemy point, with 0.2 as the tween duration argument, and the
        // coroutine waits for the tween to finish. It then plays the attack until the motion ends
        // or is idle, and tweens back to (-30, 78, 10).
        _motion.Tween_MoveTarget(new Vector3(30f, 78f, 15f), 0.2f);
        while(_motion.isTweenActive)
        {
            yield return 0;
        }

        _motion.setMotion(MGDef.UNIT_MOTION.ATTACK);
        while(!_motion.IsMotionEndOrIdle)
        {
            yield return 0;
        }

        _motion.Tween_MoveTarget(new Vector3(-30f, 78f, 10f), 0.2f);
        while(_motion.isTweenActive)
        {
            yield return 0;
        }

        // Input is released only after the return tween, so a second attack cannot start
        // mid-sequence.
        _isBusy = false;
    }

    #endregion

    public class Sender : SenderBase
    {

        /// <summary>
        /// This holds the evolution name given to the constructor.
        /// </summary>
        public string EvolutionName = string.Empty;

        public Sender(string name)
        {
            EvolutionName = name;
        }
    }

}
