/*
 * Fills one helper row from a co-op user record: it requests the user's icon, sets name and level,
 * and shows a type badge; setImageCallback hides the loading indicator when the icon arrives.
 */
using UnityEngine;
using WeldaNex;

public class UIObjectMap_FriendCell : SACustomBehaviour
{
    public API_maingame_getAreaInfo.coopUserInfo CoopInfo
    {
        get
        {
            return _coopInfo;
        }
    }

    [SerializeField]
    private UILabel _labelUserName;

    [SerializeField]
    private UISprite _spriteUserType;

    [SerializeField]
    private UILabel _labelUserLevel;

    [SerializeField]
    private UISprite _charaIcon;

    [SerializeField]
    private GameObject _loadingObject;


    private API_maingame_getAreaInfo.coopUserInfo _coopInfo;

    /// <summary>
    /// collビューのセルにデータをセットし、それに従ったUIの制御も行います。
    /// </summary>
    /// <param name="info"></param>
    public void SetData(API_maingame_getAreaInfo.coopUserInfo info) {
        _coopInfo = info;

        // The icon ID is RES_ID_ plus the upper-cased icon name plus _ICON.
        SAResourceManager.SetSprite("RES_ID_" + info.USER_ICON.ToUpper() + "_ICON", new SAResourceManager.getObjectCallback(setImageCallback), _charaIcon, false);
        _labelUserName.text = info.USER_NAME;
        _labelUserLevel.text = info.USER_LEVEL.ToString();

        // Status 3 disables the row's button; other statuses leave it as set in the prefab.
        if(info.YELL_STATUS == 3)
        {
            AppDebug.Log(info.YELL_STATUS);
            GetComponent<UIButton>().isEnabled = false;
        }

        // Friends get no badge, Helper and RentalGuest get their own sprite, and any other type
        // keeps the badge as set in the prefab.
        switch (info.USER_TYPE)
        {
            case SQuestManager.MapFriendType.Friend:
                _spriteUserType.gameObject.SetActive(false);
                break;
            case SQuestManager.MapFriendType.Helper:
                _spriteUserType.spriteName = "QuestScreen_UI_ico_quest_12";
                break;
            case SQuestManager.MapFriendType.RentalGuest:
                _spriteUserType.spriteName = "QuestScreen_UI_ico_quest_13";
                break;
        }
	}

    private void setImageCallback(string resID, System.Object newObj)
    {
        _loadingObject.SetActive(false);
    }
}
