/*
 * Holds one character's name, display order and folder code for the formation leader list, and
 * disables the leader button of the character who is already leader.
 */
using UnityEngine;

public class UIObjCharaFormation_LeaderInfo : AppCustomBehaviour
{
	[SerializeField]	private	UIButton				_bt_Leader;
	[SerializeField] 	private	UILabel					_labelName;
	private				bool					_isLeader;
	private				int						_dispOrder;
	private				int						_folderCode;
	private				string					strCharaName = string.Empty;
	
	public int dispOrder
	{
		get { return _dispOrder; }
	}

	public int folderCode
	{
		get { return _folderCode; }
	}

	public bool isLeader
	{
		get { return _isLeader; }
	}
	
	
	public void	SetData( string strName, bool isLeader, int dispOrder, int folderCode )
	{
		_dispOrder = dispOrder;
		_folderCode = folderCode;

		strCharaName = strName;
		_labelName.text = strCharaName;
		
		setLeaderInfo( isLeader );
	}

	public void setLeaderInfo( bool isLeader )
	{
		_isLeader = isLeader;
		// The current leader's button is disabled. setLeaderInfo can be called on its own to
		// change leadership without resetting the name or the codes.
		_bt_Leader.isEnabled = !_isLeader;
	}
}
