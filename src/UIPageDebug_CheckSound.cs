/*
 * Builds a debug page that lists every BGM and SE resource ID from the parsed resource table as
 * clickable links in a label, and plays sounds on demand. UIInit fills the label and hooks the
 * child click callback to clickListLabel. That handler stores the clicked name and plays it. The
 * play button replays the stored name, stop halts all audio, and close returns to the previous
 * page. The selected name is the only state shared between the click handler and the buttons.
 */
using UnityEngine;
using System.Collections.Generic;
using WeldaNex;


public class UIPageDebug_CheckSound : UIPageAppBase
{
    public static string[] effectCodeList = new string[]
    {
        "BGM_0001",
        "BGM_0002",
        "BGM_0003",
        "BGM_0004",
        "BGM_0005",
        "BGM_0006",
        "BGM_0007",
        "BGM_0008",
        "BGM_0009",
        "BGM_0010",
        "BGM_0011",
        "BGM_0012",
        "BGM_0013",
        "BGM_0014",
        "BGM_0015",
        "BGM_0016",
        "SE_0001",
        "SE_0002",
        "SE_0003",
        "SE_0004",
        "SE_0005",
        "SE_0006",
        "SE_0007",
        "SE_0008",
        "SE_0009",
        "SE_0010",
        "SE_0011",
        "SE_0012",
        "SE_0020",
        "SE_0021",
        "SE_0022",
        "SE_0030",
        "SE_0031",
        "SE_0032",
        "SE_0040",
        "SE_0041",
        "SE_0042",
        "SE_0050",
        "SE_0051",
        "SE_0052",
        "SE_0060",
        "SE_0061",
        "SE_0062",
        "SE_0070",
        "SE_0071",
        "SE_0072",
        "SE_0080",
        "SE_0081",
        "SE_0082",
        "SE_1011",
        "SE_1012",
        "SE_1013",
        "SE_1021",
        "SE_1022",
        "SE_1023",
        "SE_1031",
        "SE_1032",
        "SE_1033",
        "SE_1041",
        "SE_1042",
        "SE_1043",
        "SE_1051",
        "SE_1052",
        "SE_1053",
        "SE_1061",
        "SE_1062",
        "SE_1063",
        "SE_1071",
        "SE_1072",
        "SE_1073",
        "SE_1074",
        "SE_1075",
        "SE_1101",
        "SE_1102",
        "SE_1103",
        "SE_1104",
        "SE_1105",
        "SE_1106",
        "SE_1107",
        "SE_1108",
        "SE_1109",
        "SE_1110",
        "SE_1111",
        "SE_1112",
        "SE_1113",
        "SE_1114",
        "SE_1115",
        "SE_1116",
        "SE_1201",
        "SE_1202",
        "SE_1203",
        "SE_1204",
        "SE_1301",
        "SE_1302",
        "SE_1303",
        "SE_1304",
        "SE_1305",
        "SE_1306",
        "SE_1307",
        "SE_1308",
        "SE_1401",
        "SE_1402",
        "SE_1403",
        "SE_0101",
        "SE_0102",
        "SE_0103",
        "SE_0104",
        "SE_0105",
        "SE_0106",
        "SE_0107",
        "SE_0108",
        "SE_0109",
        "SE_0110",
        "SE_0111",
        "SE_0112",
        "SE_0113",
        "SE_0114",
        "SE_0201",
        "SE_0202",
        "SE_0203",
        "SE_0204",
        "SE_0205",
        "SE_0206",
        "SE_0207",
        "SE_0208",
        "SE_0209",
        "SE_0210",
        "SE_0301",
        "SE_0302",
        "SE_0303",
        "SE_0304",
        "SE_0305",
        "SE_0306",
        "SE_0307",
        "SE_0308",
        "SE_0401",
        "SE_0402",
        "SE_0403",
        "SE_0404",
        "SE_0405",
        "SE_0501",
        "SE_0502",
        "SE_0503",
    };

    [SerializeField]
    private UILabel _labelEffectCodeList;

    /// <summary>
    /// Stays empty until a list link is clicked, so pressing play first passes an empty string to
    /// SAAudioManager.Play.
    /// </summary>
    private string _nowSelectFile = string.Empty;
    /// <summary>
    /// While true, UIButtonClicked returns at once and ignores every button.
    /// </summary>
    private bool _isBusy = false;


	// Use this for initialization
	protected override void UIInit ()
    {
        List<int> bgmList = new List<int>();
        List<int> seList = new List<int>();

        List<SAParsedInfo_ResourceID> responceResult = SADataParser_ResourceID.Instance.ParseList();
        for (int i = 0; i < responceResult.Count; i++)
        {
            SAParsedInfo_ResourceID info = responceResult[i];
            // Entries containing _AUDIO or _SOUNDDATA are skipped before the prefix checks, so
            // their IDs never reach int.Parse.
            if( info._resourceId.Contains("_AUDIO") || info._resourceId.Contains("_SOUNDDATA") )
            {
                //除外
                continue;
            }

            //bgm
            if( info._resourceId.Contains("RES_ID_BGM_") )
            {
                // The prefix is removed and the remainder must parse as an integer, e.g.
                // "RES_ID_BGM_0012" gives 12. A non-numeric remainder makes int.Parse throw, which
                // ends UIInit before SetInitComplete.
                int id = int.Parse(info._resourceId.Replace("RES_ID_BGM_", string.Empty));
                bgmList.Add(id);
            }
            //se
            if( info._resourceId.Contains("RES_ID_SE_") )
            {
                int id = int.Parse(info._resourceId.Replace("RES_ID_SE_", string.Empty));
                seList.Add(id);
            }
        }

        // Sorting integers puts 9 before 10, an order that sorting unpadded strings would not
        // give. Duplicate IDs are kept.
        bgmList.Sort();
        seList.Sort();


        foreach( int id in bgmList )
        {
            // Rebuilds the ID with four-digit zero padding, so 12 becomes "RES_ID_BGM_0012". IDs
            // of 10000 or more keep all their digits.
            string resourceId = "RES_ID_BGM_" + id.ToString("0000");

            // Appends to whatever text the label already holds, one entry per new line. Each entry
            // is wrapped in a url tag carrying the resource ID, with the ID shown coloured inside
            // square brackets.
            _labelEffectCodeList.text += "\n[url=" + resourceId + "]" + "[" + "[FAFAD2]" + resourceId + "[-]" + "]" + "[/url]";
        }

        foreach (int id in seList)
        {
            string resourceId = "RES_ID_SE_" + id.ToString("0000");

            _labelEffectCodeList.text += "\n[url=" + resourceId + "]" + "[" + "[FAFAD2]" + resourceId + "[-]" + "]" + "[/url]";
        }




        // The click handler is only connected when such a component exists among the children.
        // Without one, the list still shows, but clicking it does nothing here.
        SAUtil_ClickLabelCallback cbkl = GetComponentInChildren<SAUtil_ClickLabelCallback>();
        if( cbkl)
        {
            cbkl._callback = clickListLabel;
        }

        // Called last, so the page reports ready only after the list has been built and the
        // callback hooked.
        SetInitComplete();
	}
	
	protected override void UIButtonClicked (UIButton btn)
    {
        if (_isBusy) { return; }

        switch( btn.name )
        {
            case "bt_play":
            {
                //再生開始
                SAAudioManager.Play(_nowSelectFile);
                break;
            }
            case "bt_stop":
            {
                //再生終了
                SAAudioManager.StopAll();
                break;
            }
            case "bt_close":
            {
                //ページを閉じる
                OwnerScreenManager.BackPage();
                break;
            }
        }
	}

    /// <summary>
    /// Takes the name passed by the click callback, keeps it so the play button can replay it, and
    /// starts playback right away.
    /// </summary>
    private void clickListLabel( string name )
    {
        _nowSelectFile = name;

        //再生開始
        SAAudioManager.Play(_nowSelectFile);
    }
}
