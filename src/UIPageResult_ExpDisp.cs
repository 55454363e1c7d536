/*
 * Result page that requests the experience cell resource and marks initialization complete when
 * the load callback fires. The loaded object itself is ignored. The buttons open the MVP list page
 * (passing the sender) or the next-button page. UIInitEnd and UIUpdate only call the base class.
 */
using WeldaNex;
using UnityEngine;

public class UIPageResult_ExpDisp : SAUIPageBase
{
	protected override void UIInit()
	{
		SAResourceManager.GetObject( "RES_ID_UIObjResult_ExpCell", loadCallback );
	}

	private void loadCallback( string resId, object newObject )
	{
		SetInitComplete();
	}

	protected override void UIInitEnd()
	{
		base.UIInitEnd();
	}

	protected override void UIUpdate()
	{
		base.UIUpdate();
	}
	
	protected override void UIButtonClicked( UIButton btn )
	{
		switch( btn.name )
		{
		case "btMVP":
			OwnerScreenManager.PageOpen( "RES_ID_UIPAGERESULT_MVPLIST", GetSenderObject<UIScreenResult.Sender>() );
			break;
		case "btNext":
			OwnerScreenManager.PageOpen( "RES_ID_UIPageResult_NextButton" );
			break;
		}
	}
}
