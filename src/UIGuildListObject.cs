/*
 * A single row in a guild list. SetGuildData fills the labels from a search record or a my-request
 * record and starts an asynchronous icon load, whose callback hides the loading indicator.
 * SetButtonData shows and styles the action button and stores the callback that receives this row.
 * Start attaches the action button's click handler only if a callback is already stored, so
 * SetButtonData must run before Start for that button to respond. The status button stores the
 * guild id and opens the detail dialog through Manager.
 */
using UnityEngine;
using WeldaNex; 


public class UIGuildListObject : UIListObjectBase
{
	[SerializeField]private UISprite _icon;
	[SerializeField]private UILabel _name;
	[SerializeField]private UILabel _btnText;
	[SerializeField]private UILabel _comment;
	[SerializeField]private UILabel _type;
	[SerializeField]private UIButton _button;
	[SerializeField]private UILabel _ambience;
	[SerializeField]private UILabel _menber;
	[SerializeField]private UIButton _statusButton;
	[SerializeField]private GameObject _loadingObject;

	private int _id;
	public int GuildId{ get{ return _id; } }
	private SAUIContentManager _manager;
	public SAUIContentManager Manager{ set{ _manager = value; } }
	public buttonCallback _callback;
	public delegate void buttonCallback(UIGuildListObject glo);
 
	void Start ()
	{
		if(_callback != null)
		{
			EventDelegate.Add(_button.onClick, onClickButton);
		}
		if(_statusButton != null)
		{
			EventDelegate.Add(_statusButton.onClick, onClickStatus);
		}
	}

	public void onClickStatus()
	{
		if(_manager != null)
		{
			// The guild id is stored under this shared key before the detail dialog is opened; if
			// Manager was never set, the click does nothing.
			SAStackManager.set("STACK_GUILDDETAIL_ID", _id );
			_manager.PageOpen( "RES_ID_UIPageGuild_DetailDialog", true );
		}
	}

	public void SetGuildData(API_guild_search.guildDetail data)
	{
		_id = data.GUILD_ID;
		_name.text = data.GUILD_NAME;
		// JOIN_SETTING and GUILD_TYPE index the base-class tables directly, so a value outside
		// their ranges throws.
		_type.text = _approvalType[ data.JOIN_SETTING ];
		_ambience.text = _ambienceType[ data.GUILD_TYPE ];
		// For example, 12 members out of a maximum of 30 gives "12/30".
		_menber.text = data.MEMBER_COUNT.ToString() + "/" + data.MAX_MEMBER_CNT;
		_comment.text = data.DETAIL;

		// The resource id comes from the upper-cased icon path; for example, path "abc" becomes
		// "RES_ID_ABC_ICON".
		SAResourceManager.SetSprite("RES_ID_" + data.ICON_FILE_PATH.ToUpper() + "_ICON", setImageCallback, _icon);
	}

	public void SetGuildData(API_guild_MyRequest.guildDetail data)
	{
		_id = data.GUILD_ID;
		_name.text = data.GUILD_NAME;
		_type.text = _approvalType[ data.JOIN_SETTING ];
		_ambience.text = _ambienceType[ data.GUILD_TYPE ];
		_menber.text = data.MEMBER_COUNT.ToString() + "/" + data.MAX_MEMBER_CNT;
		_comment.text = data.DETAIL;

		SAResourceManager.SetSprite("RES_ID_" + data.ICON_FILE_PATH.ToUpper() + "_ICON", setImageCallback, _icon);
	}

	public void SetButtonData( buttonCallback method, string text, COLOR_CODE_LIST.COLOR color, bool flg = true)
	{
		_button.gameObject.SetActive(true);
		SetButtonColor(_button, color);
		_btnText.text = text;
		UILabelColorSetter uiColorSetter = _btnText.gameObject.AddComponent<UILabelColorSetter>();
		if (uiColorSetter != null)
		{
			uiColorSetter.OutLineColor = color;
		}
		_callback = method;
		// When flg is false, the button stays visible but cannot be pressed.
		_button.isEnabled = flg;
	}

	void Update ()
	{
	}

	public void onClickButton()
	{
		_callback(this);
	}

    private void setImageCallback(string resID, System.Object newObj)
	{
		_loadingObject.SetActive (false);
	}
}
