/*
 * Fills one area row in a selection list from either a map area or an event area record. The two
 * SetData overloads run the same steps and differ only in which property they fill and how they
 * treat the loading indicator. Uncleared areas show a first-clear marker and request the drop item
 * icon, and setImageCallback hides the loading indicator when that icon arrives. SetDisable greys
 * the row out and disables its button.
 */
using System;
using UnityEngine;
using WeldaNex;

public class UIObjectMap_AreaSelectCell : SACustomBehaviour
{
    /// <summary>
    /// Only the property of the SetData overload last called is filled; the other keeps its
    /// previous value.
    /// </summary>
    public API_maingame_getMapInfo.areaInfo AreaInfo
    {
        get;
        private set;
    }

    public API_maingame_getEventAreaInfo.areaInfo EventAreaInfo
    {
        get;
        private set;
    }

    [SerializeField]
    private UILabel _labelName;

    [SerializeField]
    private UILabel _labelBattleNum;

    [SerializeField]
    private GameObject _clear;

    [SerializeField]
    private GameObject _firstClear;

    [SerializeField]
    private GameObject _raidBattle;

    [SerializeField]
    private GameObject _friendLine;

	[SerializeField]
	private GameObject _guildMenberLine;

    [SerializeField]
    private UISprite _itemIcon;

    [SerializeField]
    private UISprite _cellSprite;

    [SerializeField]
    private GameObject _loadingObject;

    [SerializeField]
    private UIButton _button;

    [SerializeField]
    private GameObject _blackBoard;

    void Update()
    {
    }

    /// <summary>
    /// collビューのセルにデータをセットし、それに従ったUIの制御も行います。
    /// </summary>
    /// <param name="info"></param>
    public void SetData(API_maingame_getMapInfo.areaInfo info)
    {
        AreaInfo = info;

        string areaName = info.QUEST_AREA_NAME;
        // An underscore past index 0 becomes a space, e.g. A_B shows A B.
        int i = areaName.IndexOf("_");
        if (i > 0)
        {
            _labelName.text = areaName.Substring(0, i) + " " + areaName.Substring(i + 1);
        }
        else
        {
            _labelName.text = info.QUEST_AREA_NAME;
        }

        AppDebug.Log(info.IS_CLEAR);

        // Zero means a normal area; any other value shows the raid marker and the raid background.
        if(info.IS_RAID == 0)
        {
            _raidBattle.SetActive(false);
            _cellSprite.spriteName = "Common_UI_bg_common_14";
        }
        else 
        {
            _raidBattle.SetActive(true);
            _cellSprite.spriteName = "Common_UI_bg_common_26";
        }

        _clear.SetActive(info.IS_CLEAR == 1);

        if (info.IS_CLEAR == 1)
        {
            _firstClear.SetActive(false);
        }
        else
        {
            _firstClear.SetActive(true);

            // The icon ID is RES_ID_ plus the upper-cased drop item path plus _ICON.
            SAResourceManager.SetSprite("RES_ID_"+ info.DROP_ITEM_FILE_PATH.ToUpper() + "_ICON", new SAResourceManager.getObjectCallback(setImageCallback), _itemIcon, false);
        }

        // The list only decides whether a count appears; the number shown is BATTLE_USER_CNT.
        if (info.coopUserList.Count > 0)
        {
            _labelBattleNum.text = "バトル中 " + info.BATTLE_USER_CNT + "人";
        }else
        {
            _labelBattleNum.text = string.Empty;
        }

        // Each line shows only when its flag is exactly 1.
        _friendLine.SetActive(info.FRIEND_FLG == 1);
		_guildMenberLine.SetActive (info.GUILD_FLG == 1);
    }

    /// <summary>
    /// collビューのセルにデータをセットし、それに従ったUIの制御も行います。
    /// </summary>
    /// <param name="info"></param>
    public void SetData(API_maingame_getEventAreaInfo.areaInfo info)
    {
        EventAreaInfo = info;

        string areaName = info.QUEST_AREA_NAME;
        int i = areaName.IndexOf("_");
        if (i > 0)
        {
            _labelName.text = areaName.Substring(0, i) + " " + areaName.Substring(i + 1);
        }
        else
        {
            _labelName.text = info.QUEST_AREA_NAME;
        }

        AppDebug.Log(info.IS_CLEAR);

        if (info.IS_RAID == 0)
        {
            _raidBattle.SetActive(false);
            _cellSprite.spriteName = "Common_UI_bg_common_14";
        }
        else
        {
            _raidBattle.SetActive(true);
            _cellSprite.spriteName = "Common_UI_bg_common_26";
        }

        // Unlike the map overload, this one sets the loading indicator directly from the clear
        // state, and a cleared area never requests an icon.
        _clear.SetActive(info.IS_CLEAR == 1);
        //表示用のやつはobjectにのみ表示
        _loadingObject.SetActive(info.IS_CLEAR != 1);



        if (info.IS_CLEAR == 1)
        {
            _firstClear.SetActive(false);
        }
        else
        {
            _firstClear.SetActive(true);

            AppDebug.Log(info.DROP_ITEM_FILE_PATH);

            SAResourceManager.SetSprite("RES_ID_" + info.DROP_ITEM_FILE_PATH.ToUpper() + "_ICON", new SAResourceManager.getObjectCallback(setImageCallback), _itemIcon, false);
        }

        if (info.coopUserList.Count > 0)
        {
            _labelBattleNum.text = "バトル中 " + info.BATTLE_USER_CNT + "人";
        }
        else
        {
            _labelBattleNum.text = string.Empty;
        }

        _friendLine.SetActive(info.FRIEND_FLG == 1);
        _guildMenberLine.SetActive(info.GUILD_FLG == 1);
    }

    /// <summary>
    /// Leaves the data in place; it only blocks taps and shows the dark overlay.
    /// </summary>
    public void SetDisable()
    {
        _button.isEnabled = false;
        _blackBoard.SetActive(true);
    }

    /// <summary>
    /// Runs when the requested icon load reports back.
    /// </summary>
    private void setImageCallback(string resID, System.Object newObj)
    {
        _loadingObject.SetActive(false);
    }
}
