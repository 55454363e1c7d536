/*
 * Fills one crystal area row. The area name splits into a number part and a name part, and the
 * group file path picks the area icon. A type after a hyphen in the number part picks the
 * recommended-element icon and text. Areas with any plays are drawn grey, others white with a
 * yellow element text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WeldaNex;

public class UIObjectMap_CrystalAreaSelectCell : SACustomBehaviour
{
    /// <summary>
    /// Keyed by element type; gives the attribute icon number.
    /// </summary>
    private Dictionary<int, int> DIC_ELEMENT_ID = new Dictionary<int, int>()
    {
        { (int)CrystalElementType.Fire, 1 },
        { (int)CrystalElementType.Tornado, 3 },
        { (int)CrystalElementType.Earth, 2 },
        { (int)CrystalElementType.Water, 4 }
    };

    /// <summary>
    /// Holds four entries, so the modulo in SetData wraps over 4.
    /// </summary>
    private Dictionary<int, string> DIC_ELEMENT_NAME = new Dictionary<int, string>()
    {
        { (int)CrystalElementType.Fire, "火" },
        { (int)CrystalElementType.Tornado, "風" },
        { (int)CrystalElementType.Earth, "土" },
        { (int)CrystalElementType.Water, "水" }
    };

    public API_maingame_getMapInfo.areaInfo AreaInfo
    {
        get;
        private set;
    }

    public API_maingame_getMapInfo.areaDict AreaDict
    {
        get;
        private set;
    }

    [SerializeField]
    private UISprite _cellSprite;

    [SerializeField]
    private UIButton _button;

    [SerializeField]
    private GameObject _blackBoard;
    
    [SerializeField]
    private UISprite _sprCrystalAreaIcon;
    [SerializeField]
    private UILabel _labelCrystalAreaName;
    [SerializeField]
    private UISprite _sprElementIcon;
    [SerializeField]
    private UISprite _sprElementIconBg;
    [SerializeField]
    private UILabel _labelElementName;

    void Update()
    {
    }

    /// <summary>
    /// collビューのセルにデータをセットし、それに従ったUIの制御も行います。
    /// </summary>
    /// <param name="info"></param>
    public void SetData(API_maingame_getMapInfo.areaInfo info, API_maingame_getMapInfo.areaDict areaDict)
    {
        AreaInfo = info;
        AreaDict = areaDict;

        string areaName = info.QUEST_AREA_NAME;
        string areaNo = string.Empty;
        string areaElementType = string.Empty;
        int i = areaName.IndexOf("_");
        if (i > 0)
        {
            areaNo = areaName.Substring(0, i);
            areaElementType = areaName.Substring(i + 1);
        }
        else
        {
            areaElementType = areaName;
        }

        bool isClear = AreaDict.PLAY_COUNT > 0;    // プレイ済みだったらクリア済みとして 20210907

        Color areaColor = (isClear == true) ? Color.gray : Color.white;

        // e.g. a path ending _13 gives 13 - 11 = 2 and sprite number 12 + 1 = 13, so the sprite
        // number equals the path's trailing number.
        int sprIndex = (int.Parse(AreaDict.QUEST_AREA_GROUP_FILE_PATH.Substring(AreaDict.QUEST_AREA_GROUP_FILE_PATH.LastIndexOf("_") + 1))) - 11;
        _sprCrystalAreaIcon.spriteName = "QuestScreen_UI_object_quest_" + (12 + (sprIndex - 1)).ToString("00");
        _sprCrystalAreaIcon.color = areaColor;
        _sprCrystalAreaIcon.gameObject.SetActive(true);

        // An empty number part (no underscore in the name) or no hyphen hides the element widgets;
        // a type outside Fire..Water leaves them untouched.
        int iTypeLen = areaNo.IndexOf("-");
        if (iTypeLen >= 0)
        {
            // int.Parse throws if the text after the hyphen is not a number.
            int iType = int.Parse(areaNo.Substring(iTypeLen + 1));
            if(iType >= (int)CrystalElementType.Fire && iType <= (int)CrystalElementType.Water)
            {
                int iElementID = DIC_ELEMENT_ID[iType];
                _sprElementIcon.spriteName = "Common_UI_ico_attribute_" + iElementID.ToString("00");
                _sprElementIcon.color = areaColor;
                _sprElementIconBg.color = areaColor;

                // Shifts the key down by one and wraps it: with 4 entries, type 2 gives 1 + (1 +
                // 3) % 4 = 1 and type 1 gives 4, so the text uses a different key than the icon.
                // The lookup works only if the result is a key in the dictionary.
                int iElementType = (1 + ((iType - 1) + (DIC_ELEMENT_NAME.Count - 1)) % DIC_ELEMENT_NAME.Count);
                _labelElementName.text = DIC_ELEMENT_NAME[iElementType] + "の属性ユニット推奨";
                _labelElementName.color = isClear == true ? areaColor : UnityEngine.Color.yellow;
            }
        }
        else
        {
            _sprElementIcon.gameObject.SetActive(false);
            _labelElementName.gameObject.SetActive(false);
        }

        _labelCrystalAreaName.text = areaElementType;

        _labelCrystalAreaName.color = areaColor;
    }

    public void SetDisable()
    {
        _button.isEnabled = false;
        _blackBoard.SetActive(true);
    }
}
