/*
 * Builds one expandable row of the notice list from a messageInfo and opens or closes it on tap.
 * SetData sizes the cell for the banner or plain layout, loads the banner and picks an icon by
 * INFORMATION_DIV. It then measures the title plus detail text to find the expanded height, clamps
 * the label back to the collapsed height and primes the height tween between the two.
 * DrawArrowClicked alternates forward and reverse tween playback and records whether an unread
 * message was opened, which the list page reads through GetNewSelect.
 */
using WeldaNex;
using UnityEngine;

/// <summary>
/// お知らせの１列の要素を生成
/// </summary>
public class UIObjOther_InfoCell : SACustomBehaviour
{
	public const int	CELL_DEFAULT_HEIGHT			= 72;
	public const int	CELL_BANNER_DEFAULT_HEIGHT	= 200;

	[SerializeField]
	private	UISprite		_banner;

	[SerializeField]
	private	UISprite		_sprIcon;

	[SerializeField]
	private	UILabel		_labelDate;
	
	[SerializeField]
	private	UILabel		_labelTitle;

	[SerializeField]
	private	GameObject	_objNewInfo;
	
	[SerializeField]
	private	TweenHeight	_tweenHeight;

	[SerializeField]
	private	TweenRotation	_tweenArrow;

	private int	_labelHeight;
	private	int	_id;
	private API_info_getInfo.messageInfo	_msgData;

	private	bool	_expansionFlag	= true;

	/// <summary>
	/// This starts true, so GetNewSelect reports true for a cell that was never expanded; each
	/// expansion overwrites it.
	/// </summary>
	private bool	_selectNewFlag	= true;

	/// <summary>インフォメーション情報の取得</summary>
	public void SetData(API_info_getInfo.messageInfo data)
	{
		bool bannerLoad = false;
		string resName = "RES_ID_" + data.UPPER_IMAGE_URL;
		resName = resName.ToUpper();
		// A banner is used only when UPPER_IMAGE_URL is non-empty and makeLoadInfo finds the
		// upper-cased resource ID.
		if(data.UPPER_IMAGE_URL != null && !data.UPPER_IMAGE_URL.Equals(string.Empty) && SAResourceManager.makeLoadInfo(resName) != null)
		{
			bannerLoad = true;
		}

		_msgData	= data;


		// サイズ変更
		UISprite _background = this.gameObject.GetComponent<UISprite>();
		if (bannerLoad)
		{
			_background.height = CELL_BANNER_DEFAULT_HEIGHT;
		}
		else
		{
			_background.height = CELL_DEFAULT_HEIGHT;
		}

		//バナー画像
		if(_banner && bannerLoad)
		{
			_banner.gameObject.SetActive(true);
			SAResourceManager.SetSprite(resName, SetSpriteCallback, _banner);
			_banner.GetComponent<UIButton>().normalSprite = data.PRESENT_FILE_PATH;
		}

		//インフォメーション区分によるアイコン
		if(_sprIcon && _sprIcon.GetComponent<UIObj_LoadResourceTex>() != null)
		{
			UIObj_LoadResourceTex tex = _sprIcon.GetComponent<UIObj_LoadResourceTex>();
			switch(data.INFORMATION_DIV)
			{
			case 10:
				tex._resId = "RES_ID_OtherScreen_ico_info_08";
				break;
			case 20:
				tex._resId = "RES_ID_OtherScreen_ico_info_02";
				break;
			case 30:
				tex._resId = "RES_ID_OtherScreen_ico_info_06";
				break;
			case 40:
				tex._resId = "RES_ID_OtherScreen_ico_info_05";
				break;
			case 50:
				tex._resId = "RES_ID_OtherScreen_ico_info_07";
				break;
			default:
				tex._resId = "RES_ID_OtherScreen_ico_info_03";
				break;
			}
		}
		else
		{
			AppDebug.LogError("UISprite=NULL");
		}

		//日付
		if(_labelDate)
		{
			// Keeps the first 16 characters of DISP_DATE's string form, so that string must be at
			// least 16 characters long.
			_labelDate.text	= data.DISP_DATE != null ? data.DISP_DATE.ToString().Substring(0,16) : string.Empty;
		}

		//タイトル
		if(_labelTitle)
		{
			int baseMargine = 35;
			int defHeight = 45;

			if (bannerLoad)
			{
				// Five blank lines push the text below the banner, and the collapsed label height
				// grows by 128 to match, from 45 to 173.
				_labelTitle.text	= "\n\n\n\n\n";
				defHeight		+= 128;
			}
			else
			{
				_labelTitle.text	= string.Empty;
			}

			_labelTitle.overflowMethod	= UILabel.Overflow.ResizeHeight;
			_labelTitle.text	+= data.TITLE.ToString();
			_labelTitle.text	+= "\n" + data.DETAIL.ToString();
			// With ResizeHeight, the label grows to fit the full text, and that height plus a
			// margin of 35 becomes the expanded height; for example, text 160 tall gives 195.
			_labelHeight		= _labelTitle.height + baseMargine;
			
			//保存しておいたボタンの高さで上書き
			_labelTitle.height	= defHeight;
			
			// ClampContent now cuts the text at the collapsed height until the cell is expanded.
			_labelTitle.overflowMethod	= UILabel.Overflow.ClampContent;
			_labelTitle.SetAnchor(this.gameObject);
		}

		//未読ならNマークを表示する
		bool	objActive	= (data.IS_READ == 0);
		_objNewInfo.SetActive(objActive);
		
		//タップ時に変化する大きさを、テキスト量から算出
		if (bannerLoad)
		{
			_tweenHeight.from			= CELL_BANNER_DEFAULT_HEIGHT;
		}
		else
		{
			_tweenHeight.from			= CELL_DEFAULT_HEIGHT;
		}
		// The tween runs from the default cell height, 72 or 200 with a banner, to the measured
		// text height.
		_tweenHeight.to				= _labelHeight;
	}

	public void	SetSpriteCallback(string resID, object newObj)
	{

	}

	/// <summary>アコーディオンを開きも閉じもしちゃうよ</summary>
	public void DrawArrowClicked()
	{
		// When _expansionFlag is true, the next click opens the cell; the flag flips after every
		// click.
		if(_expansionFlag)
		{
			_tweenHeight.PlayForward();
			_tweenArrow.PlayForward();

			//読んでなかったなら既読を送る対象にする
			if(_msgData.IS_READ == 0)
			{	_selectNewFlag	= true;}
			else
			{	_selectNewFlag	= false;}
		}
		else
		{
			_tweenHeight.PlayReverse();
			_tweenArrow.PlayReverse();
		}
		_expansionFlag = !_expansionFlag;
	}

	public API_info_getInfo.messageInfo GetMessageInfo()
	{
		return _msgData;
	}

	public	bool	GetNewSelect()
	{
		return _selectNewFlag;
	}


	public void SetID(int num)
	{
		_id = num;
	}
	public int GetID()
	{
		return _id;
	}

}
