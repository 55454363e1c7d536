/*
 * Shows one event banner and its countdown. SetData stores the event record, requests the banner
 * sprite, fixes the end time and calls SetBannerLayout. Only if neither step fails is _initFlg
 * set. After that, Update rewrites the remaining-time label each frame and disables the button
 * once time runs out, and SetSpriteCallback puts the file path as given onto the button's normal
 * sprite when the load finishes.
 */
using System;
using UnityEngine;
using WeldaNex;

public class UIMapEventBannerCell : SACustomBehaviour
{

    [SerializeField]
    private GameObject _timeObj;

	[SerializeField]
	private GameObject _browserObj;

	[SerializeField]
	private UIWidget _widget;

	[SerializeField]
	private Transform _btReceiptTransform;

	[SerializeField]
	private UILabel _lorelabel;
	
	[SerializeField]
	private UILabel _browserLoreLabel;

	[SerializeField]
	private UILabel _timeLabel;
	
	[SerializeField]
	private UISprite _back;

	[SerializeField]
	private UISprite _sprite;

	private bool _initFlg;

	private bool _browserFlg;

	private const int DEFAULT_BACK_HEIGHT = 234;
	private const int DEFAULT_BACK_Y = 74;

	private UIButton _button;

	private const int LOWER_BACK_HEIGHT = 86;

	private const int LOWER_BACK_Y = -15;

    private string _filePath = string.Empty;

	private DateTime _endTime;

	private API_maingame_getEventAreaInfo.areaDict _questInfo;

	public API_maingame_getEventAreaInfo.areaDict EventInfo
	{
		get
		{
			return _questInfo;
		}
	}

	public bool BrowserFlg
	{
		get
		{
			return _browserFlg;
		}
	}

	void Start()
	{

	}

	void Update()
	{
		if(!_initFlg)
		{
			return;
		}

		// Picks the largest non-zero unit, e.g. 1 day 2 h 5 min shows 残り 1日02時間05分 and 45 s shows
		// 残り 45秒.
		TimeSpan span = _endTime - DateTime.Now;

		if(span.Days > 0){
			_timeLabel.text = "残り " + span.Days + "日" + span.Hours.ToString("00") + "時間" + span.Minutes.ToString("00") + "分";
		}else if(span.Hours > 0){
			_timeLabel.text = "残り " + span.Hours + "時間" + span.Minutes.ToString("00") + "分";
		}else if(span.Minutes > 0){
			_timeLabel.text ="残り " + span.Minutes + "分";
		}else if(span.Seconds > 0){
			_timeLabel.text = "残り " + span.Seconds + "秒";
		}else{
			// Reached once every unit is zero or less; each later frame disables the button again.
			_button.isEnabled = false;
			_timeLabel.text = "終了";
		}
	}

	public bool SetData(API_maingame_getEventAreaInfo.areaDict data)
	{
		_questInfo = data;

		_button = GetComponent<UIButton>();

		// An empty path returns true before the end time is set, so _initFlg stays false and
		// Update does nothing.
		if(data.FILE_PATH != string.Empty)
		{
            string spritePath = @"RES_ID_" + data.FILE_PATH;
            _filePath = data.FILE_PATH;
            // The resource ID is upper-cased, while _filePath keeps the path as given for
            // SetSpriteCallback.
            spritePath = spritePath.ToUpper();

            SAResourceManager.SetSprite(spritePath, SetSpriteCallback, _sprite, false);
        }else
		{
			AppDebug.LogError("FILE_PATH=NULL");
			return true;
		}

		_endTime =  DateTime.Now.AddSeconds(data.EVENT_END_LEFT_SEC);

		if(SetBannerLayout(data))
		{
			AppDebug.LogError("DATA=ERROR");
			return true;
		}

		_initFlg = true;

		return false;
	}

    public void SetSpriteCallback(string resID, object newObj)
    {
        if (_button != null)
        {
            _button.normalSprite = _filePath;
        }
    }

	/// <summary>
	/// Returns true when the layout objects are missing or the data has neither a transition URL
	/// nor areas, false otherwise. The widget height is added to, not set, so repeated calls keep
	/// growing it.
	/// </summary>
	public bool SetBannerLayout(API_maingame_getEventAreaInfo.areaDict data)
	{
		if(_timeObj == null || _browserObj == null)
		{
			AppDebug.LogError("Object=NULL");
			return true;
		}
		
		bool hasArea = false;
		bool hasBrowser = false;

		if(data.TRANSITION_URL != null && data.TRANSITION_URL != string.Empty)
		{
			hasBrowser = true;
		}
		
		if(data.areaList != null && data.areaList.Count > 0)
		{
			hasArea = true;
		}

		// A URL plus areas uses the browser layout and returns before _browserFlg is set, so
		// BrowserFlg stays false in this case.
		if(hasBrowser && hasArea)
		{
			Vector3 vec = Vector3.zero;

            if (data.LOWER_TEXT != null && data.LOWER_TEXT != string.Empty)
            {
                _browserLoreLabel.text = data.LOWER_TEXT;
                _lorelabel.gameObject.SetActive(false);
            }

			_back.gameObject.SetActive(true);
			_back.height = DEFAULT_BACK_HEIGHT;

			vec = _back.gameObject.transform.localPosition;
			vec.y = DEFAULT_BACK_Y;

			_back.gameObject.transform.localPosition = vec;

			if(_browserLoreLabel.text != null && _browserLoreLabel.text != string.Empty)
			{
				// e.g. a 40-pixel label makes the back 234 + 46 = 280 and adds 46 + 84 = 130 to
				// the widget.
				_back.height += _browserLoreLabel.height + 6;

				_widget.height += (_browserLoreLabel.height + 6) + (DEFAULT_BACK_HEIGHT - 150);
			}

			_browserObj.SetActive(true);

			return false;
		}

		// Runs whenever the URL and areas are not both present; e.g. a 30-pixel label gives back
		// height 86 + 30 = 116 and widget growth 30 + 86 - 150 + 89 = 55.
		if(data.LOWER_TEXT != null && data.LOWER_TEXT != string.Empty)
		{
			Vector3 vec = Vector3.zero;

			_lorelabel.text = data.LOWER_TEXT;
			_lorelabel.gameObject.SetActive(true);
			_back.gameObject.SetActive(true);
			_back.height = LOWER_BACK_HEIGHT;

			vec = _back.gameObject.transform.localPosition;
			vec.y = LOWER_BACK_Y;
			_back.gameObject.transform.localPosition = vec;

			_back.height += _lorelabel.height;
			_widget.height += (_lorelabel.height + LOWER_BACK_HEIGHT - 150) + 89;
		}

		// A URL alone sets the browser flag; areas alone succeed with it left false.
		if(hasBrowser)
		{
			_browserFlg = true;
		}else if(!hasArea)
		{
			AppDebug.LogError("Data=NULL");
			return true;
		}



		return false;
	}
}
