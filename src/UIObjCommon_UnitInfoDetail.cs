/*
 * Shows a character's level, experience gauge, eight status rows and three skill rows from one
 * charaInfo record. SetData stores the record and then calls DisplayPage. DisplayPage destroys the
 * previously created cells, builds new ones from the prefabs under the two grids, and lays each
 * grid out again. Each call to SetData therefore rebuilds every row instead of updating the
 * existing ones.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIObjCommon_UnitInfoDetail : AppCustomBehaviour
{
	[SerializeField]
	private UILabel	_labelStatusLevelValue ;
	[SerializeField]
	private UILabel	_labelNextExp ;
	[SerializeField]
	private GameObject	_objExpGauge ;

	[SerializeField]
	private UIGrid	_gridRoot_status ;
	[SerializeField]
	private UIGrid	_gridRoot_skill ;

	[SerializeField]
	private GameObject	_prefStatusInfoCell ;
	[SerializeField]
	private GameObject	_prefSkillInfoCell ;

	// ステータス
	private List<UIObjCommon_StatusInfoCell>	_scrStatusInfoCellList = new List<UIObjCommon_StatusInfoCell>() ;

	// スキル
	private List<UIObjCommon_SkillInfoCell>	_scrSkillInfoCellList = new List<UIObjCommon_SkillInfoCell>() ;

	// キャラクター情報
	private	API_item_getList.charaInfo	_charaInfo	= null;


	public	API_item_getList.charaInfo	charaInfo	{
		get { return _charaInfo ; }
	}

	// --------------------------------------------------

	// Use this for initialization
	void Awake()
	{
		AppDebug.Log( "UIObjCommon_CharaDetail : Awake()" );
	}


	public void SetData( API_item_getList.charaInfo charaInfo)
	{
		_charaInfo = charaInfo ;

		DisplayPage() ;
	}

	/// <summary>
	/// The "{0, 2}" format right-aligns the level in two characters. Level 5 of 60 reads " 5/60".
	/// </summary>
	private void DisplayPage()
	{
		// レベル
		_labelStatusLevelValue.text = string.Format( "{0, 2}", _charaInfo.LEVEL )  + "/" + _charaInfo.MAX_LEVEL.ToString() ;

		// 経験値
		float gaugeValue = _charaInfo.INTERVAL_GET_EXP ;
		// The gauge spans the experience gained since the last level plus what is still needed.
		// With 30 gained and 70 to go, the gauge's x scale is 0.3.
		float gaugeMax = _charaInfo.INTERVAL_GET_EXP +  _charaInfo.NEXT_LEVEL_EXP ;
		// A zero total would make the division undefined, so the gauge falls back to empty.
		float expGaugeValue = (gaugeMax > 0) ? gaugeValue/gaugeMax : 0.0f ;

		_objExpGauge.transform.localScale = new Vector3(expGaugeValue, 1, 1);

		// 次のレベルまでの差
		_labelNextExp.text = ( _charaInfo.NEXT_LEVEL_EXP > 0  ) ? "あと "+_charaInfo.NEXT_LEVEL_EXP : string.Empty ;



		// ステータス情報 -------------------------
		foreach( UIObjCommon_StatusInfoCell scr in _scrStatusInfoCellList)
		{
            // Destroy only takes effect later in the frame. Detaching the old cell first keeps it
            // out of the grid when Reposition runs below.
            scr.transform.parent = null;
			Destroy( scr.gameObject ) ;
		}
		_scrStatusInfoCellList = new List<UIObjCommon_StatusInfoCell>();

		// Rows are created in call order, which sets their order in the grid. The first four rows
		// have no unit and the last four use "%".
		setStatusInfo( "Common_UI_ico_status_13", string.Empty, _charaInfo.BASE_HP, _charaInfo.PLUS_HP ) ;				// HP
		setStatusInfo( "Common_UI_ico_status_14", string.Empty, _charaInfo.BASE_ATTACK, _charaInfo.PLUS_ATTACK ) ;				// 攻撃
		setStatusInfo( "Common_UI_ico_status_15", string.Empty, _charaInfo.BASE_DEFENSE, _charaInfo.PLUS_DEFENSE ) ;				// 防御
		setStatusInfo( "Common_UI_ico_status_16", string.Empty, _charaInfo.BASE_SPEED, _charaInfo.PLUS_SPEED ) ;				// 速度

		setStatusInfo( "Common_UI_ico_status_17", "%", _charaInfo.BASE_CRITICAL_DAMAGE_MAGNIFICATION_RATIO, _charaInfo.PLUS_CRITICAL_DAMAGE_MAGNIFICATION_RATIO ) ;				// クリティカル挙動
		setStatusInfo( "Common_UI_ico_status_18", "%", _charaInfo.BASE_SPECIAL_SKILL_OCCURRING_RATIO, _charaInfo.PLUS_SPECIAL_SKILL_OCCURRING_RATIO ) ;				// 必殺技発動率
		setStatusInfo( "Common_UI_ico_status_19", "%", _charaInfo.BASE_CRITICAL_OCCURING_RATIO, _charaInfo.PLUS_CRITICAL_OCCURING_RATIO ) ;				// クリティカル発動率
		setStatusInfo( "Common_UI_ico_status_20", "%", _charaInfo.BASE_UNUSUAL_STATUS_RESISTANT_RATIO, _charaInfo.PLUS_UNUSUAL_STATUS_RESISTANT_RATIO ) ;				// 状態異常抵抗率

		_gridRoot_status.Reposition() ;



		// スキル情報 -------------------------
		foreach( UIObjCommon_SkillInfoCell scr in _scrSkillInfoCellList)
		{
            scr.transform.parent = null;
			Destroy( scr.gameObject ) ;
		}
		_scrSkillInfoCellList = new List<UIObjCommon_SkillInfoCell>();

		// Find returns null when no skill has the given SKILL_DIV, and that null is handed to the
		// cell unchanged.
		setSkillInfo( 1, _charaInfo.SKILL_INFO.Find(info => info.SKILL_DIV == 1) ) ;
		setSkillInfo( 2, _charaInfo.SKILL_INFO.Find(info => info.SKILL_DIV == 2) ) ;
		setSkillInfo( 3, _charaInfo.SKILL_INFO.Find(info => info.SKILL_DIV == 3) ) ;

		_gridRoot_skill.Reposition() ;
	}


	/// <summary>
	/// Instantiates a status cell under the status grid, fills it if the prefab carries the cell
	/// component, and records it so the next DisplayPage can destroy it.
	/// </summary>
	private void setStatusInfo( string strTitle, string strUnit, int value, int buff )
	{
		GameObject obj = WeldaNex.SACustomBehaviour.CreateWork( _prefStatusInfoCell, _gridRoot_status.transform );
		UIObjCommon_StatusInfoCell scr = obj.GetComponent<UIObjCommon_StatusInfoCell>() ;

		if( scr )
		{
			scr.SetData( strTitle, strUnit, value, buff ) ;
		}

		_scrStatusInfoCellList.Add(scr);
	}


	/// <summary>
	/// Same as setStatusInfo but for skill cells. skillType is the slot number 1 to 3 passed from
	/// DisplayPage.
	/// </summary>
	private void setSkillInfo( int skillType, API_item_getList.skillInfo skillInfo)
	{
		GameObject obj = WeldaNex.SACustomBehaviour.CreateWork( _prefSkillInfoCell, _gridRoot_skill.transform );
		UIObjCommon_SkillInfoCell scr = obj.GetComponent<UIObjCommon_SkillInfoCell>() ;

		if( scr )
		{
			scr.SetData( skillType, skillInfo ) ;
		}

		_scrSkillInfoCellList.Add(scr);
	}


}
