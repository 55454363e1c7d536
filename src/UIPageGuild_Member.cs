/*
 * Lists guild members. UIInit loads the guild detail, sets the title and requests the list-row
 * prefab. loadCallback then adds one row per member, shows the member count against the maximum,
 * and completes init.
 */
using UnityEngine;
using WeldaNex;

/// <summary>
/// ギルドのメンバー一覧
/// </summary>
public class UIPageGuild_Member : UIPageGuildBase
{
	[SerializeField]private UIGrid _grid;
	[SerializeField]private UILabel _menberNumLabel;

	protected override void UIInit ()
	{
		getDetailResult ();
		_title.text = _detailResult.GUILD_NAME;
		SAResourceManager.GetObject("RES_ID_UIUSERLISTOBJECT", typeof(GameObject), loadCallback);
	}

	private void loadCallback(string resID, System.Object obj)
	{
		foreach (API_guild_detail.member menber in _detailResult.MEMBER_INFO)
		{
			GameObject listWork = SACustomBehaviour.CreateWork(obj as GameObject, _grid.transform);
			UIUserListObject userListObject = listWork.GetComponent<UIUserListObject>();
			userListObject.SetUserData(menber);
			userListObject.Manager = OwnerScreenManager;
		}
		// Shown as count/max; for example, 12 members with a maximum of 30 gives "12/30".
		_menberNumLabel.text = _detailResult.MEMBER_INFO.Count + "/" + _detailResult.MAX_MEMBER_CNT;
		// Repositioned after all rows are added, so the grid lays them out once.
		_grid.Reposition();
		// Init completes only when the asynchronous prefab load has called back.
		SetInitComplete();
	}

	protected override void UIButtonClicked (UIButton btn)
	{
		switch ( btn.name)
		{
			case "btn_home":
				OwnerScreenManager.PageOpen( "RES_ID_UIPAGEGUILD" );
				break;
			case "btn_member":
				OwnerScreenManager.PageOpen( "RES_ID_UIPAGEGUILD_MEMBER" );
				break;
			case "btn_request":
				OwnerScreenManager.PageOpen( "RES_ID_UIPAGEGUILD_REQUEST" );
				break;
			case "btn_back":
				SAUISystemManager.setScreenChange( "RES_ID_UISCREENMYPAGE" );
				break;
		}
	}
}
