/*
 * Shows one quest objective row. SetData copies the objective's id and text. setCleared colours
 * the label, shows or hides the cleared stamp, and marks the row initialized.
 */
using UnityEngine;

public class UIObjResult_Objective : WeldaNex.SACustomBehaviour
{

	int _id = 0;
	public int id
	{
		get { return _id; }
		set { _id = value; }
	}
	[SerializeField]
	private UILabel _labelObjective;
	[SerializeField]
	private GameObject _objStamp;

	/// <summary>
	/// These are public fields, so Unity serializes them and values set in the Inspector replace
	/// these defaults.
	/// </summary>
	public Color COL_CLEARED = new Color( 1f, 1f, 0.2f, 1f );
	public Color COL_NOT_CLEARED = new Color( 0.2f, 0.2f, 0.2f, 1f );

	private bool _isInitialized = false;
	public bool isInitialized
	{
		get { return _isInitialized; }
		set { _isInitialized = value; }
	}

	public void SetData( UIPageResult_RankInfo.ObjectiveInfo objectiveInfo )
	{
		AppDebug.Log( "UIObjResult_Objective.SetData()" );
		_id = objectiveInfo._id;
		_labelObjective.text = objectiveInfo._text;
		AppDebug.Log( "objectiveInfo._id = " + objectiveInfo._id );
		AppDebug.Log( "objectiveInfo._text = " + objectiveInfo._text );
	}

	public void setCleared( bool isCleared )
	{
		AppDebug.Log( "setCleared(" + isCleared + ")" );
		_labelObjective.color = ( isCleared ) ? COL_CLEARED : COL_NOT_CLEARED;
		_objStamp.SetActive( isCleared );
		// Apart from its setter, isInitialized becomes true only here, once a cleared or uncleared
		// state has been applied.
		_isInitialized = true;
		AppDebug.Log( "setCleared(" + isCleared + ")_" );
	}
}
