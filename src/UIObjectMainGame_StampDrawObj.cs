/*
 * Shows received stamps one at a time with the sender's name and a scale tween. SetData queues a
 * stamp and starts drawing only when it is the first in the queue. The sprite load callback shows
 * the sprite and plays the tween. TweenEnd hides it and moves on to the next queued stamp, or
 * clears the queue when none remain.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIObjectMainGame_StampDrawObj : WeldaNex.SACustomBehaviour {
	[SerializeField]
		UISprite			_spriteIcon;
	[SerializeField]
		TweenScale			_tweenScale;
	[SerializeField]
		UILabel				_label;
			
		/// <summary>
		/// Holds the queue index of the stamp being shown, not a stamp ID.
		/// </summary>
		int					_stampID			= 0;
		bool				_drawFlag			= false;
	private List<StampData> _stampIdList 		= new List<StampData>();
	
	/// <summary>
	/// スタンプデータセット
	/// </summary>
	public void SetData( int id, string userName ) {
		var data = new StampData();
		data.stampID = id;
		data.userName = userName;
		_stampIdList.Add( data );
		// Later stamps wait in the list until TweenEnd reaches them.
		if ( _stampIdList.Count == 1 ) {
			SetStampSprite( data.stampID, data.userName );
		}
	}

	public void SetStampSprite( StampData stampData ) {
		SetStampSprite( stampData.stampID, stampData.userName );
	}

	public void SetStampSprite( int id, string userName ) {
		if ( _spriteIcon != null ) {
			WeldaNex.SAResourceManager.SetSprite( "RES_ID_STAMP_" + string.Format( "{0:00}", id ), new WeldaNex.SAResourceManager.getObjectCallback( setImageCallback ), _spriteIcon, false );
		} else AppDebug.LogError( "_spriteIcon=NULL" );

		if ( _label != null ) {
			_label.text = userName;
		} else AppDebug.LogError( "_label=NULL" );
	}
	
	void setImageCallback( string resID, object newObj ) {
		_drawFlag = true;
		_spriteIcon.gameObject.SetActive(true);
		StartTween();
	}
	
	public void StartTween() {
		_tweenScale.PlayForward();
	}
	
	public void TweenEnd() {
		_tweenScale.ResetToBeginning();
		_spriteIcon.gameObject.SetActive(false);
		_drawFlag = false;
		
		_stampID++;
		// With three queued stamps, the third TweenEnd reaches index 3, empties the list and
		// resets to 0, so the next SetData starts drawing at once.
		if( _stampIdList.Count > _stampID ) {
			SetStampSprite( _stampIdList[_stampID] );
		} else {
			_stampIdList = new List<StampData>();
			_stampID = 0;
		}
	}
	
	public class StampData {
		public int stampID = 1;
		public string userName = "";
	}
}
