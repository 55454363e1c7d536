/*
 * Fills one raid co-op row and counts down until it disappears. SetData sets the icon, name,
 * level, member count and remaining seconds, then sets _initFlg. Update shortens the time by each
 * frame's duration, shows it as minutes and seconds, and destroys the row once it goes below zero.
 */
using System;
using UnityEngine;
using WeldaNex;

public class UIObjectMap_RaidFriendCell : SACustomBehaviour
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
    private UILabel _timeLabel;

    [SerializeField]
    private UILabel _menberLabel;

    [SerializeField]
    private GameObject _loadingObject;

    private API_maingame_getAreaInfo.coopUserInfo _coopInfo;

    private bool _initFlg;

    private float _time;

    void Update()
    {
        if (!_initFlg)
        {
            return;
        }

        _time -= UnityEngine.Time.deltaTime;

        if (_time  < 0 )
        {
            Destroy(gameObject);
            return;
        }

        // Rounds up, e.g. 65.2 s shows 01:06; mm:ss drops hours, so 3661 s shows 01:01.
        TimeSpan t = new TimeSpan(0, 0, (int)Math.Ceiling(_time));

        _timeLabel.text = new DateTime(0).Add(t).ToString("mm:ss");
    }

    /// <summary>
    /// collビューのセルにデータをセットし、それに従ったUIの制御も行います。
    /// </summary>
    /// <param name="info"></param>
    public void SetData(API_maingame_getAreaInfo.coopUserInfo info) {
        _coopInfo = info;

        SAResourceManager.SetSprite("RES_ID_" + info.USER_ICON.ToUpper() + "_ICON", new SAResourceManager.getObjectCallback(setImageCallback), _charaIcon, false);
        _labelUserName.text = info.USER_NAME;
        _labelUserLevel.text = info.USER_LEVEL.ToString();

        // Counts this user plus its co-op users out of 10, e.g. 3 gives 4/10.
        _menberLabel.text = (info.COOPERATION_USER_CNT + 1).ToString() + "/10";
        
        _time = info.DISAPPEARANCE_SEC;

        // Friends get no badge, Helper and RentalGuest their own sprite, and other types keep the
        // prefab's.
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

        // Set last, so Update starts counting only after every field is filled.
        _initFlg = true;
    }

    private void setImageCallback(string resID, System.Object newObj)
    {
        _loadingObject.SetActive(false);
    }
}
