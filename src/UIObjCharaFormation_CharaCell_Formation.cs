/*
 * Shows one character cell in a formation list: it creates a thumbnail child under a root object,
 * fills the HP, ATK, DEF and SPD labels from the character info, and turns a press held longer
 * than half a second into opening a detail page. SetData stores the manager, info and order, then
 * calls updateDisplay. OnPress records when the press started, and Update checks that time every
 * frame. Releasing the press or starting a drag clears the time, so a short tap or a drag opens
 * nothing. Before the detail page opens, the character info is put on the stack under a fixed key.
 */
using UnityEngine;
using WeldaNex;

public class UIObjCharaFormation_CharaCell_Formation : AppCustomBehaviour
{
	private const float LONG_TAP_TIME = 0.5f;		//長押しトリガー

	[SerializeField]
	private GameObject 				_prefCharaThumb;
	/// <summary>
	/// Created on the first updateDisplay call and reused after that; it is never rebuilt.
	/// </summary>
	private UIObj_CharacterThumbnail	_scrCharaCell;

	[SerializeField]
	private GameObject 				_objThumbRoot;

	//ステータス
	[SerializeField]
	private UILabel					_labelHP;
	[SerializeField]
	private UILabel					_labelATK;
	[SerializeField]
	private UILabel					_labelDEF;
	[SerializeField]
	private UILabel					_labelSPD;

	//共通
	public int						_dispOrder;					//表示順
	private SAUIContentManager		_manager;					// 画面管理

	public API_item_getList.charaInfo	_item_charaInfo;			//キャラ情報

	/// <summary>
	/// Time the current press started, or 0 when no press is pending; Update reads it and OnPress
	/// and OnDragStart reset it.
	/// </summary>
	private float 					_lastPressTime;
	//================================================================


	public void updateDisplay()
	{
		API_item_getList.charaInfo		info = _item_charaInfo;

		//サムネ貼付
		if(_scrCharaCell==null){
			// The thumbnail's collider is turned off, so the thumbnail itself takes no touches.
			GameObject temp_thumb = SACustomBehaviour.CreateWork(_prefCharaThumb,_objThumbRoot.transform);
			_scrCharaCell = temp_thumb.GetComponent<UIObj_CharacterThumbnail>();
			temp_thumb.GetComponent<BoxCollider>().enabled = false;
		}

		// With null info only the thumbnail is hidden; the stat labels keep whatever text they
		// showed before.
		if(info==null){
			_scrCharaCell.gameObject.SetActive(false);
		}else{
			_scrCharaCell.SetData(_manager, info, false);
			_scrCharaCell.gameObject.SetActive(true);

			//ステータス強化補正
			_labelHP.text	= info.TOTAL_HP.ToString();
			_labelATK.text	= info.TOTAL_ATTACK.ToString();
			_labelDEF.text	= info.TOTAL_DEFENSE.ToString();
			 _labelSPD.text	= info.TOTAL_SPEED.ToString();
		}
	}

	public void SetData( SAUIContentManager manager, API_item_getList.charaInfo charaInfo, int dispOrder)
	{
		AppDebug.Log("UIObjCharaFormation_CharaCell_Formation : SetData()");
		_manager 		= manager;
		_item_charaInfo	= charaInfo;
		_dispOrder		= dispOrder;

		updateDisplay();

		AppDebug.Log("UIObjCharaFormation_CharaCell_Formation : SetData()_");
	}


	void Update()
	{
		// For example, a press at 10.0s fires at the first frame after 10.5s. The time is then
		// reset to 0, so one held press opens the page only once.
		if(_lastPressTime>0)
		{
			float press_time = Time.realtimeSinceStartup - _lastPressTime;

			if(press_time > LONG_TAP_TIME)
			{
				AppDebug.Log("長押し");
				_lastPressTime = 0;
				
				// _manager must really be an SAUIOverFrameManager, because the next line casts to
				// that type.
				SAStackManager.set("STACK_CURRENT_PHANTOM_INFO", _item_charaInfo);
				((SAUIOverFrameManager)_manager).PageOpenOverFrame("RES_ID_UIPAGECHARAFORMATION_DETAIL");
				
			}
		}
	}
	void	OnPress( bool pressed ){
		AppDebug.Log("OnPress");
		if (pressed){
			// realtimeSinceStartup is not affected by Time.timeScale, so the long press still
			// works while the game is paused or slowed.
			_lastPressTime = Time.realtimeSinceStartup;
		}else{
			_lastPressTime = 0;
		}
	}

    void OnDragStart()
    {
        _lastPressTime = 0f;
    }
}
