/*
 * Debug page, opened from UIPageDebug_CheckCharaAnime, that lists effect resources as clickable
 * links and spawns the chosen one at the player or enemy position. UIInit builds the list and
 * routes label clicks to clickListLabel, which stores the picked name. PlayEffect turns that name
 * back into a resource ID, waits for the load and spawns the effect under the Sender's root. The
 * page expects to be opened with a Sender, as "bt_effect" on the character page does.
 */
using WeldaNex;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPageDebug_CheckCharaEffect : UIPageAppBase
{
    /// <summary>
    /// 表示用ラベル
    /// </summary>
    [SerializeField] private UILabel _labelEffectCodeList = null;

    /// <summary>
    /// 選択中のエフェクト名
    /// </summary>
    [SerializeField] private UILabel _labelNowSelectLabel = null;

    bool _isBusy = false;
    Sender _sender;

    protected override void UIInit()
    {
        List<string> resIDEfList = new List<string>();
        List<SAParsedInfo_ResourceID> resIDList = SADataParser_ResourceID.Instance.ParseList();
        foreach (SAParsedInfo_ResourceID resIDParser in resIDList)
        {
            // IDが16文字以上ある場合は除外する
            if (resIDParser._resourceId.Contains("RES_ID_EF") && resIDParser._resourceId.Length <= 15)
            {
                resIDEfList.Add(resIDParser._resourceId.Replace("RES_ID_", string.Empty));
            }
        }

        resIDEfList.Sort();

        foreach (string s in resIDEfList)
        {
            string a = s;
            // Each entry becomes an NGUI url link whose target is the bare name, so a click passes
            // that name to the callback. Entries are appended after any text already in the label.
            _labelEffectCodeList.text += "\n[url=" + a + "][[FAFAD2]" + a + "[-]][/url]";
        }

        _sender = GetSenderObject<Sender>();

        SAUtil_ClickLabelCallback callback = GetComponentInChildren<SAUtil_ClickLabelCallback>();
        // Without the callback component, clicks on the list do nothing and the selection label
        // keeps its scene text.
        if (callback)
        {
            callback._callback = clickListLabel;
        }

        SetInitComplete();
    }

    protected override void UIInitEnd()
    {
        base.UIInitEnd();
    }

    protected override void UIUpdate()
    {
        base.UIUpdate();
    }

    protected override void UIButtonClicked(UIButton btn)
    {
        if(_isBusy)
        {
            return;
        }

        switch(btn.name)
        {
            case "bt_player":
                {
                    // The flag is cleared when PlayEffect ends, so only one load runs at a time
                    // from these buttons.
                    _isBusy = true;
                    StartCoroutine(PlayEffect("PLAYER"));
                }
                break;
            case "bt_enemy":
                {
                    _isBusy = true;
                    StartCoroutine(PlayEffect("ENEMY"));
                }
                break;
            case "bt_close":
                OwnerScreenManager.BackPage();
                break;
            default:
                break;
        }
    }

    private void clickListLabel(string name)
    {
        _labelNowSelectLabel.text = name;
    }

    private IEnumerator PlayEffect(string target)
    {
        // The prefix that the list stripped is added back here; an empty selection yields just
        // "RES_ID_".
        string resID = "RES_ID_" + _labelNowSelectLabel.text;

        SACB_GetObjectRequest(resID, typeof(GameObject));

        while (!SACB_IsPrefabLoadEnd())
        {
            yield return 0;
        }

        // If the load yields nothing, no object is spawned, but _isBusy is still cleared so the
        // buttons work again.
        if (SACB_GetLoadedPrefab<GameObject>(resID) != null)
        {
            if(target == "PLAYER")
            {
                SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>(resID), _sender._root, _sender._playerPos);
            }
            else
            {
                SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>(resID), _sender._root, _sender._enemyPos);
            }
        }

        _isBusy = false;
    }

    public class Sender : SenderBase
    {
        public Transform _root;
        public Vector3 _playerPos;
        public Vector3 _enemyPos;
        
        public Sender(Transform root, Vector3 player, Vector3 enemy)
        {
            _root = root;
            _playerPos = player;
            _enemyPos = enemy;
        }
    }
}
