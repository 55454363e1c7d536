/*
 * Debug page that lists effect and sound resources as clickable links and plays them. UIInit fills
 * both lists and wires each label's click callback. A click stores the name in the matching
 * selection label and at once plays the selected effect and sound together. "bt_play" replays both
 * selections, and "bt_stop" stops all audio.
 */
using WeldaNex;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPageDebug_CheckEffect : UIPageAppBase
{
    /// <summary>
    /// 表示用ラベル1
    /// </summary>
    [SerializeField] private UILabel _labelEffectCodeList = null;

    /// <summary>
    /// 表示用ラベル2
    /// </summary>
    [SerializeField] private UILabel _labelSoundCodeList = null;

    /// <summary>
    /// 再生する予定のエフェクト名
    /// </summary>
    [SerializeField] private UILabel _labelNowSelectEffect = null;

    /// <summary>
    /// 再生する予定のサウンド名
    /// </summary>
    [SerializeField] private UILabel _labelNowSelectSound = null;

    /// <summary>
    /// _labelEffectCodeList用
    /// </summary>
    [SerializeField] private SAUtil_ClickLabelCallback _labelCBEffect = null;

    /// <summary>
    /// _labelSoundCodeList用
    /// </summary>
    [SerializeField] private SAUtil_ClickLabelCallback _labelCBSound = null;

    bool _isBusy = false;

    protected override void UIInit()
    {
        // 初期化処理エフェクト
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
            _labelEffectCodeList.text += "\n[url=" + a + "][[FAFAD2]" + a + "[-]][/url]";
        }

        // Effect names are stored without "RES_ID_", and PlayEffect adds it back.
        _labelCBEffect._callback = clickEffectLabel;

        // 初期化処理サウンド
        List<int> resSoundBGMList = new List<int>();
        List<int> resSoundSEList = new List<int>();
        List<SAParsedInfo_ResourceID> resSoundIDList = SADataParser_ResourceID.Instance.ParseList();
        foreach (SAParsedInfo_ResourceID resIDParser in resSoundIDList)
        {
            // These IDs are skipped before the prefix checks, so an ID containing "_AUDIO" never
            // reaches int.Parse.
            if (resIDParser._resourceId.Contains("_AUDIO") || resIDParser._resourceId.Contains("_SOUNDDATA"))
            {
                continue;
            }

            if (resIDParser._resourceId.Contains("RES_ID_BGM_"))
            {
                // The suffix is parsed as an int so IDs sort numerically, putting 2 before 10. A
                // non-numeric suffix makes int.Parse throw, and init stops there.
                resSoundBGMList.Add(int.Parse(resIDParser._resourceId.Replace("RES_ID_BGM_", string.Empty)));
            }
            if (resIDParser._resourceId.Contains("RES_ID_SE_"))
            {
                resSoundSEList.Add(int.Parse(resIDParser._resourceId.Replace("RES_ID_SE_", string.Empty)));
            }
        }

        resSoundBGMList.Sort();
        resSoundSEList.Sort();

        string html_color = string.Empty;

        foreach (int id in resSoundBGMList)
        {
            // The name is rebuilt with four-digit padding, so 7 becomes "RES_ID_BGM_0007". Sound
            // links keep the full resource ID, which goes straight to SAAudioManager.Play.
            string s = "RES_ID_BGM_" + id.ToString("0000");
            _labelSoundCodeList.text += "\n[url=" + s + "][[FAFAD2]" + s + html_color + "[-]][/url]";
        }

        foreach (int id in resSoundSEList)
        {
            string s = "RES_ID_SE_" + id.ToString("0000");
            _labelSoundCodeList.text += "\n[url=" + s + "][[FAFAD2]" + s + html_color + "[-]][/url]";
        }

        _labelCBSound._callback = clickSoundLabel;

        SetInitComplete();
    }

    protected override void UIButtonClicked(UIButton btn)
    {
        if(_isBusy)
        {
            return;
        }

        switch(btn.name)
        {
            case "bt_play":
                // Only this path checks and sets _isBusy. List clicks start PlayEffect without it,
                // and every PlayEffect that finishes clears the flag.
                _isBusy = true;
                StartCoroutine(PlayEffect(_labelNowSelectEffect.text));
                SAAudioManager.Play(_labelNowSelectSound.text);
                break;
            case "bt_stop":
                SAAudioManager.StopAll();
                break;
            case "bt_close":
                this.OwnerScreenManager.BackPage();
                break;
            default:
                break;
        }
    }

    private IEnumerator PlayEffect(string target)
    {
        string resID = "RES_ID_" + target;

        SACB_GetObjectRequest(resID, typeof(GameObject));

        while (!SACB_IsPrefabLoadEnd())
        {
            yield return 0;
        }

        if (SACB_GetLoadedPrefab<GameObject>(resID) != null)
        {
            // The effect is spawned 200 units up the y-axis under this page's own transform.
            SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>(resID), CacheTransform, new Vector3(0, 200, 0));
        }

        _isBusy = false;
    }

    /// <summary>
    /// エフェクトリスト要クリックコールバック
    /// </summary>
    /// <param name="name"></param>
    private void clickEffectLabel(string name)
    {
        _labelNowSelectEffect.text = name;
        // Picking an effect also replays the currently selected sound.
        StartCoroutine(PlayEffect(name));
        SAAudioManager.Play(_labelNowSelectSound.text);
    }

    /// <summary>
    /// サウンドリストクリックコールバック
    /// </summary>
    /// <param name="name"></param>
    private void clickSoundLabel(string name)
    {
        _labelNowSelectSound.text = name;
        // Picking a sound also replays the currently selected effect.
        StartCoroutine(PlayEffect(_labelNowSelectEffect.text));
        SAAudioManager.Play(name);
    }
}
