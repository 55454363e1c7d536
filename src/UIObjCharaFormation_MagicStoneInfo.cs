/*
 * Fills the magic-stone detail panel. SetData shows the name, a thumbnail created on first use,
 * and the set-effect text, then builds one effect cell for the main slot and one for each
 * non-empty sub slot, and finally sets the buttons. Each slot holds a stat field name:
 * DIC_STATUS_ID maps it to a status ID, and that ID picks both the value in the equip record and a
 * fallback unit. The cells are destroyed and rebuilt on every call; a null record clears the panel
 * and forces every button off.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIObjCharaFormation_MagicStoneInfo : AppCustomBehaviour
{
	// 魔石のステータスID定義
	private	Dictionary<string, string> DIC_STATUS_ID = new Dictionary<string, string>()
	{
		{ "ATK_ADD_VAL"						, "14" },	// 攻撃力
		{ "DEF_ADD_VAL"						, "15" },	// 防御力
		{ "HP_ADD_VAL"						, "13" },	// 体力
		{ "SPEED_ADD_VAL"					, "16" },	// 素早さ
		
		{ "SPECIAL_SKILL_OCCURRING_RATIO"	, "18" },	// 効果的中
		{ "UNUSUAL_STATUS_RESISTANT_RATIO"	, "20" },	// 効果耐性
		{ "CRITICAL_OCCURING_RATIO"			, "19" },	// クリティカル率
		{ "CRITICAL_DAMAGE_MAGNIFICATION_RATIO"				, "17" },	// クリティカルダメージ
	};

	// 魔石のステータス単位定義
	private	Dictionary<string, string> DIC_STATUS_UNIT = new Dictionary<string, string>()
	{
		{ "14"	, "" },	// 攻撃力
		{ "15"	, "" },	// 防御力
		{ "13"	, "" },	// 体力
		{ "16"	, "" },	// 素早さ
		
		{ "18"	, "%" },	// 効果的中
		{ "20"	, "%" },	// 効果耐性
		{ "19"	, "%" },	// クリティカル率
		{ "17"	, "%" },	// クリティカルダメージ
	};

	public enum DISP_TYPE
	{
		EQUIP,		// 装備時
		SELECT		// 選択時
	}

	[SerializeField]	private				UILabel									_labelMagicStoneName;	// 魔石の名称表示用
	[SerializeField]	private				GameObject								_objThumbRoot;			// サムネイル紐付けゲームオブジェクト
	[SerializeField]	private				GameObject								_prefMagicStoneThumb;	// 魔石サムネイルプレハブ
	private									UIObj_MagicStoneThumbnail				_objMagicStoneThumb;	// 魔石サムネイルオブジェクト
	[SerializeField]	private				GameObject								_objMainEffect;			// メイン効果オブジェクト
	[SerializeField]	private				UIGrid									_gridRoot_SubEffect;	// サブ効果オブジェクト配置用GRID
	/// <summary>
	/// Effect cells made by setMagicStoneEffectInfo. SetData destroys them and replaces this list
	/// on every call.
	/// </summary>
	private									List<UIObjCharaFormation_MagicStoneEffectCell>	_cellObjects = new List<UIObjCharaFormation_MagicStoneEffectCell>();			// サブ効果セルオブジェクト
	[SerializeField]	private				UILabel									_labelSetEffect;		// セット効果表示用
	[SerializeField]	private				GameObject								_prefMSEffectCell;		// 効果セル用プレハブ
	
	/// <summary>
	/// The last record passed to SetData. While it is null, setAllButtonActive does nothing unless
	/// forced.
	/// </summary>
	private				API_item_getList.equipInfo 				_equipInfo;				// 魔石装備情報
	
	/// <summary>
	/// These buttons are toggled together by setAllButtonActive. The enhance button is handled on
	/// its own, because it also depends on the stone's level.
	/// </summary>
	[SerializeField]	private				GameObject[]							_objButtonList;			// 操作ボタンオブジェクト
	[SerializeField]	private				GameObject								_objBtnEnhance;			// 強化ボタンオブジェクト

	
	// 各状態に応じてデータ表示
	public void	SetData( API_item_getList.equipInfo equipInfo, string strSetEffect, DISP_TYPE type, bool isButtonActive = true )
	{
		AppDebug.Log( "SetData()" );
		
		_equipInfo = equipInfo;
		AppDebug.Log( "_equipInfo = " + _equipInfo );

		// For a null record, clear the texts, hide the thumbnail if it exists, destroy all cells
		// and disable the buttons. isForced is passed so the null check in setAllButtonActive does
		// not skip the disabling.
		if ( _equipInfo == null )
		{
			_labelMagicStoneName.text = string.Empty;
			if ( _objMagicStoneThumb != null )
			{
				_objMagicStoneThumb.gameObject.SetActive( false );
			}
			
			_labelSetEffect.text = string.Empty;
			
			foreach ( UIObjCharaFormation_MagicStoneEffectCell cell in _cellObjects )
			{
				// Each cell is detached before Destroy, because Unity only removes the object at
				// the end of the frame and the grid would otherwise still count it as a child.
				cell.transform.parent = null;
				Destroy( cell.gameObject );
			}
			_cellObjects = new List<UIObjCharaFormation_MagicStoneEffectCell>();
			
			setAllButtonActive( false, true );
			return;
		}
		
		AppDebug.Log( "_equipInfo.ITEM_NAME = " + _equipInfo.ITEM_NAME );
		_labelMagicStoneName.text = _equipInfo.ITEM_NAME;
		
		// The thumbnail is created from the prefab under _objThumbRoot only once and is reused on
		// later calls.
		if ( _objMagicStoneThumb == null )
		{
			_objMagicStoneThumb = CreateWork( _prefMagicStoneThumb, _objThumbRoot.transform ).GetComponent<UIObj_MagicStoneThumbnail>();
		}
		
		_objMagicStoneThumb.gameObject.SetActive( true );
		_objMagicStoneThumb.SetData( _equipInfo );
		_objMagicStoneThumb.GetComponent<UIButton>().enabled = false; // サムネイルの遷移無効化

		_labelSetEffect.text = strSetEffect;

		// The stone-wide unit is "%" when ACCESARY_IS_RATIO_FLG is nonzero and empty otherwise;
		// displayMagicStoneStatus may fill it in per stat.
		string unit = ( 0 == _equipInfo.ACCESARY_IS_RATIO_FLG ) ? string.Empty : "%";

		// サブ効果オブジェクトの消去
		foreach ( UIObjCharaFormation_MagicStoneEffectCell cell in _cellObjects )
		{
			cell.transform.parent = null;
			Destroy( cell.gameObject );
		}
		_cellObjects = new List<UIObjCharaFormation_MagicStoneEffectCell>();
		
		// エフェクトの表示
			displayMagicStoneStatus( _equipInfo.MAIN_SLOT, unit, _objMainEffect );
			displayMagicStoneStatus( _equipInfo.SUB1_SLOT, unit, _gridRoot_SubEffect.gameObject );
			displayMagicStoneStatus( _equipInfo.SUB2_SLOT, unit, _gridRoot_SubEffect.gameObject );
			displayMagicStoneStatus( _equipInfo.SUB3_SLOT, unit, _gridRoot_SubEffect.gameObject );

		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		
		// Lays out the newly built sub-effect cells; the old ones are already detached, so they
		// take no place in the grid.
		_gridRoot_SubEffect.Reposition();
		
		
		// Not forced: with a non-null record, this turns every button on or off according to
		// isButtonActive.
		setAllButtonActive( isButtonActive );
		
		AppDebug.Log( "SetData()_" );
	}
	
	// 魔石効果の対象ステータス、単位、上昇値をそれぞれ指定して表示を行う
	private	void	setMagicStoneEffectInfo( string strTitle, string strUnit, int value, GameObject objRoot )
	{
		AppDebug.Log( "setMagicStoneEffectInfo()" );
		
		
		// The cell receives the status ID as its title and the value as its before-value, with no
		// after-value.
		GameObject objCell = CreateWork( _prefMSEffectCell, objRoot.transform );
		UIObjCharaFormation_MagicStoneEffectCell cell = objCell.GetComponent<UIObjCharaFormation_MagicStoneEffectCell>();
		cell.SetData( strTitle, value, strUnit );
		_cellObjects.Add( cell );
		
		AppDebug.Log( "setMagicStoneEffectInfo()_" );
	}
	

	// 魔石情報を返す
	public API_item_getList.equipInfo	GetEquipInfo()
	{
		return _equipInfo;
	}

	// 魔石のステータスIDから、上昇値を取得
	private	int	getMagicStoneEffectFromId( string statusId )
	{
		AppDebug.Log( "getMagicStoneEffectFromId(" + statusId + ")" );
		
		// Returns 0 when there is no record and for any ID other than the eight handled below.
		if ( _equipInfo == null )
		{
			return 0;
		}
		
		// Maps IDs "13" to "20" back to record fields; these IDs match the values in
		// DIC_STATUS_ID.
		switch( statusId )
		{
		case "14" :
			AppDebug.Log( "ATK" );
			return _equipInfo.ATK_ADD_VAL;
		
		case "15" :
			AppDebug.Log( "DEF" );
			return _equipInfo.DEF_ADD_VAL;
		
		case "13" :
			AppDebug.Log( "HP" );
			return _equipInfo.HP_ADD_VAL;
		
		case "16" :
			AppDebug.Log( "SPD" );
			return _equipInfo.SPEED_ADD_VAL;
			
		case "18" :
			AppDebug.Log( "効果的中" );
			return _equipInfo.SPECIAL_SKILL_OCCURRING_RATIO;
		
		case "20" :
			AppDebug.Log( "効果耐性" );
			return _equipInfo.UNUSUAL_STATUS_RESISTANT_RATIO;
		
		case "19" :
			AppDebug.Log( "クリ率" );
			return _equipInfo.CRITICAL_OCCURING_RATIO;
		
		case "17" :
			AppDebug.Log( "クリダメ" );
			return _equipInfo.CRITICAL_DAMAGE_MAGNIFICATION_RATIO;
		}
		return 0;
	}

	// 魔石のステータスIDから単位を取得.
	private	string getEffectUnitFromId( string statusId )
	{
		// An unknown ID yields an empty unit, which leaves the base unit unchanged in
		// displayMagicStoneStatus.
		if ( DIC_STATUS_UNIT.ContainsKey( statusId ) )
		{
			return DIC_STATUS_UNIT[statusId];
		}
		return string.Empty;
	}

	// 魔石ステータスの表示
	private	void	displayMagicStoneStatus( string strStatusName, string strBaseUnit, GameObject objDisplayRoot )
	{
		// A null or empty slot name is skipped. A name that is not one of DIC_STATUS_ID's keys
		// makes the indexer throw KeyNotFoundException.
		if ( strStatusName != null && !strStatusName.Equals( string.Empty ) )
		{
			// 魔石スロットのIDからステータスIDを取得
			string statusId = DIC_STATUS_ID[strStatusName];

			// 魔石スロットのIDから単位を取得.
			string unit = getEffectUnitFromId( statusId );
			// The stat's own unit is used only when the stone-wide unit is empty. For example,
			// with ACCESARY_IS_RATIO_FLG 0, slot CRITICAL_OCCURING_RATIO gives ID "19" and unit
			// "%", while ATK_ADD_VAL stays without a unit. strBaseUnit is a parameter, so the
			// change applies only to this slot.
			if ( strBaseUnit.Equals( string.Empty ) && ( !unit.Equals( string.Empty ) ) )
			{
				strBaseUnit = unit;
			}
			setMagicStoneEffectInfo( statusId, strBaseUnit, getMagicStoneEffectFromId( statusId ), objDisplayRoot );
		}
	}
	
	// 全ボタン有効化.
	public	void	setAllButtonActive( bool isActive, bool isForced = false )
	{
		// Without isForced, a null record leaves the buttons unchanged.
		if ( !isForced )
		{
			if ( _equipInfo == null )
			{
				return;
			}
		}

		// The enhance button needs a record below MAX_LEVEL as well as isActive. With LEVEL 5 and
		// MAX_LEVEL 5, it stays disabled even when isActive is true.
		setButtonActive( _objBtnEnhance, ( _equipInfo != null ) && ( _equipInfo.LEVEL < _equipInfo.MAX_LEVEL ) && isActive );
		foreach ( GameObject obj in _objButtonList )
		{
			setButtonActive( obj, isActive );
		}
	}
	
	public	void	setButtonActive( GameObject obj, bool isActive )
	{
		// Every object passed here must carry a UIButton component.
		obj.GetComponent<UIButton>().isEnabled = isActive;
	}
}
