/*
 * Shared base for the friend pages. It holds the inspector-set tab button, empty-list note and
 * grid, plus the selected row and last search result that subclasses fill. It also defines the
 * relation codes sent to the server and a helper that turns an update error code into an error
 * dialog.
 */
using UnityEngine;
using WeldaNex;

public abstract class UIPageFriendBase : UIPageAppBase
{
	//inspector
	[SerializeField] protected UIButton _selectTabButton;

	[SerializeField] protected GameObject _noteText;
	[SerializeField] protected UIGrid _grid;
		
	//削除ボタンで表示するOKダイアログの
	protected UIUserListObject _selectObject;
	
	/// <summary>
	/// Starts as an empty result, so it is non-null before the first search callback replaces it.
	/// </summary>
	protected API_friends_search.result _result = new API_friends_search.result();
	
	//フレンド状態コード
	public enum FRIEND_TYPE
	{
		/// <summary>
		/// Values are sent as integers: DEFAULT 0, REQUEST 1, DENIAL 2, FRIEND 3, PENDING 4.
		/// </summary>
		DEFAULT = 0,		//関係なし
		REQUEST,			//申請中
		DENIAL,				//拒否
		FRIEND,				//フレンド
		PENDING				//保留中
	}

	//フレンド登録などの失敗原因詳細
	public static void FrindUpdateError(SAUIContentManager ownerScreenManager, int errCode)
	{
		// Codes -100 to -103 get a specific message that includes the code; any other code gets a
		// generic message without it.
		switch (errCode) {
	    case -100:	//フレンド上限
			UIPageCommon_OkDialog.OpenDialog(ownerScreenManager, "エラー", "フレンド人数上限です(" + errCode + ")", false, null);
	        break;
		case -101:	//相手のフレンド上限
			UIPageCommon_OkDialog.OpenDialog(ownerScreenManager, "エラー", "相手がフレンド人数上限です(" + errCode + ")", false, null);
			break;
	    case -102:	//すでにフレンド登録済み
			UIPageCommon_OkDialog.OpenDialog(ownerScreenManager, "エラー", "フレンド登録済みです(" + errCode + ")", false, null);
	        break;
		case -103:	//フレンドが見つからない
			UIPageCommon_OkDialog.OpenDialog(ownerScreenManager, "エラー", "フレンドが見つかりません(" + errCode + ")", false, null);
	        break;
	    default:
			UIPageCommon_OkDialog.OpenDialog(ownerScreenManager, "エラー", "エラーが発生しました", false, null);
	        break;
	}


	}
}
