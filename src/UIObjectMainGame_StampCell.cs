/*
 * A stamp cell that keeps its stamp ID and asks the resource manager to set its sprite. The
 * loading indicator is hidden when that load's callback runs.
 */
using UnityEngine;

public class UIObjectMainGame_StampCell : WeldaNex.SACustomBehaviour {
	[SerializeField]
		UISprite			_spriteIcon			= null;
	[SerializeField]
		GameObject			_loadWaitObj		= null;
	public	OnDragButton		onDragButton;
	
		int					_stampID			= -1;
		public int 			StampID {
			get { return _stampID; }
		}
		
		#region public functions
		/// <summary>
		/// スタンプデータセット
		/// </summary>
		public void SetData( int id ) {
			_stampID = id;
			if ( _spriteIcon != null ) {
				// IDs are padded to two digits, e.g. 7 requests RES_ID_STAMP_07.
				WeldaNex.SAResourceManager.SetSprite( "RES_ID_STAMP_" + string.Format( "{0:00}", id ), new WeldaNex.SAResourceManager.getObjectCallback( setImageCallback ), _spriteIcon, false );
			} else AppDebug.LogError( "_spriteIcon=NULL" );
		}
		#endregion
		
		#region private functions
		void setImageCallback( string resID, object newObj ) {
			_loadWaitObj.SetActive( false );
		}
		#endregion
}
