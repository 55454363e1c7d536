/*
 * One row of a user list. A SetUserData overload copies a friend search entry, a guild member or a
 * guild request entry into the labels and the Id, Status and RegId properties, and starts loading
 * the icon sprite. SetButtonData1 and SetButtonData2 show a button, colour it and store its
 * callback. Start wires click handlers only for callbacks that are already stored, so pages call
 * these right after creating the row. The status button opens the player status page for Id when a
 * manager was given.
 */
using System;
using UnityEngine;
using WeldaNex;

public class UIUserListObject : UIListObjectBase
{
    /// <summary>
    /// Callbacks receive the row itself, so the page can read Id and Status from it.
    /// </summary>
    public delegate void buttonCallback(UIUserListObject ulo);
    public buttonCallback _callback1;
    public buttonCallback _callback2;

    /// <summary>アイコン画像</summary>
    [SerializeField]
    private UISprite _icon;

    /// <summary>フレンド名</summary>
    [SerializeField]
    private UILabel _name;

    /// <summary>レベル</summary>
    [SerializeField]
    private UILabel _level;

    /// <summary>ログイン日時</summary>
    [SerializeField]
    private UILabel _time;

    /// <summary>ボタン画像</summary>
    [SerializeField]
    private UIButton _button1;
    /// <summary>ボタン画像</summary>
    [SerializeField]
    private UIButton _button2;

    /// <summary>ボタンテキスト</summary>
    [SerializeField]
    private UILabel _btnText1;
    [SerializeField]
    private UILabel _btnText2;

    [SerializeField]
    private UILabel _strength;

    [SerializeField]
    private UIButton _statusButton;

    [SerializeField]
    public GameObject _guildMasterTag;

    /// <summary>挿入ユーザーID</summary>
    public int RegId
    {
        get;
        set;
    }

    /// <summary>ステータス</summary>
    public int Status
    {
        get;
        set;
    }

    /// <summary>ユーザーID</summary>
    public int Id
    {
        get;
        set;
    }

    /// <summary>名前</summary>
    public string Name
    {
        get;
        set;
    }

    [SerializeField]
    private GameObject _loadingObject;

    SAUIContentManager _manager;

    public SAUIContentManager Manager
    {
        set
        {
            _manager = value;
        }
    }

    /// <summary>
    /// Runs once, after the code that created the row has finished; a callback stored after this
    /// point gets no click handler.
    /// </summary>
    void Start()
    {
        if (_callback1 != null)
        {
            EventDelegate.Add(_button1.onClick, onClickButton1);
        }
        if (_callback2 != null)
        {
            EventDelegate.Add(_button2.onClick, onClickButton2);
        }
        if (_statusButton != null)
        {
            EventDelegate.Add(_statusButton.onClick, onClickStatus);
        }
        if (_manager == null)
        {
            // Destroys only the UIButton component and leaves its GameObject; the handler added
            // above may already be registered, which is why onClickStatus checks the manager
            // again.
            Destroy(_statusButton);
        }
    }

    void Update()
    {
    }

    public void onClickButton1()
    {
        _callback1(this);
    }
    public void onClickButton2()
    {
        _callback2(this);
    }

    public void onClickStatus()
    {
        if (_manager != null)
        {
            // The Id is put on SAStackManager under STACK_USERDETAIL_ID before the page opens.
            SAStackManager.set("STACK_USERDETAIL_ID", Id);
            // An overframe manager opens the page over the frame; any other manager uses PageOpen.
            SAUIOverFrameManager helper = _manager as SAUIOverFrameManager;
            if (helper != null)
            {
                helper.PageOpenOverFrame("RES_ID_UIPagePlayerStatus");
            }
            else
            {
                _manager.PageOpen("RES_ID_UIPagePlayerStatus", true);
            }
        }
    }

    /// <summary>
    /// ユーザー情報設定
    /// </summary>
    /// <param name="info">フレンド情報</param>
    public void SetUserData(API_friends_search.friendInfo info)
    {
        Name = info.USER_NAME;
        _name.text = info.USER_NAME;
        Id = info.USER_ID;
        Status = info.STATUS;
        _time.text = info.LOGIN_DATE;
        _level.text = info.LEVEL.ToString();
        _strength.text = info.TOTAL_PARAM.ToString();

        // The resource ID is built from the icon path, so an icon path of abc gives
        // RES_ID_ABC_ICON; setImageCallback then hides the loading object.
        SAResourceManager.SetSprite("RES_ID_" + info.ICON_FILE_PATH.ToUpper() + "_ICON", setImageCallback, _icon);
    }

    /// <summary>
    /// Leaves Status unchanged; the guild master tag is only ever switched on here, never off.
    /// </summary>
    public void SetUserData(API_guild_detail.member info)
    {
        Name = info.USER_NAME;
        _name.text = info.USER_NAME;
        Id = info.USER_ID;
        _time.text = info.LOGIN_DATE;
        _level.text = info.LEVEL.ToString();
        _strength.text = info.TOTAL_PARAM.ToString();
        SAResourceManager.SetSprite("RES_ID_" + info.ICON_FILE_PATH.ToUpper() + "_ICON", setImageCallback, _icon);
        if(info.IS_GUILD_MASTER > 0)
        {
            _guildMasterTag.SetActive(true);
        }
    }

    /// <summary>
    /// The only overload that sets RegId, and it reads strength from TOTAL rather than TOTAL_PARAM.
    /// </summary>
    public void SetUserData(API_guild_RequestList.userDetail info)
    {
        Name = info.USER_NAME;
        _name.text = info.USER_NAME;
        Id = info.USER_ID;
        Status = info.STATUS;
        _time.text = info.LOGIN_DATE;
        RegId = info.REG_ID;
        SAResourceManager.SetSprite("RES_ID_" + info.ICON_FILE_PATH.ToUpper() + "_ICON", setImageCallback, _icon);
        _level.text = info.LEVEL.ToString();
        _strength.text = info.TOTAL.ToString();
    }

    public void SetButtonData1(buttonCallback method, string text, COLOR_CODE_LIST.COLOR color)
    {
        _button1.gameObject.SetActive(true);
        SetButtonColor(_button1, color);
        _btnText1.text = text;
        // A new UILabelColorSetter is added on every call and given the same colour as the button.
        UILabelColorSetter script = _btnText1.gameObject.AddComponent<UILabelColorSetter>();
        if(script != null)
        {
            script.OutLineColor = color;
        }
        _callback1 = method;
    }

    public void SetButtonData2(buttonCallback method, string text, COLOR_CODE_LIST.COLOR color)
    {
        _button2.gameObject.SetActive(true);
        SetButtonColor(_button2, color);
        _btnText2.text = text;
        UILabelColorSetter script = _btnText2.gameObject.AddComponent<UILabelColorSetter>();
        if (script != null)
        {
            script.OutLineColor = color;
        }
        _callback2 = method;
    }

    public void SetButtonActive(bool flg)
    {
        _button1.gameObject.SetActive(flg);
        _button2.gameObject.SetActive(flg);
    }

    /// <summary>
    /// Ignores both arguments and hides the loading indicator once the sprite callback fires.
    /// </summary>
    private void setImageCallback(string resID, object newObj)
    {
        _loadingObject.SetActive(false);
    }
}
