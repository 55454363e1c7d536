/*
 * Result page that shows the endless-rush report text. UIInit reads the reward result from the
 * sender and starts a coroutine that waits for the character thumbnail prefab to load before
 * completing initialization. The label is filled later, in isPopPageOnStartPage. Next opens the
 * ranking page when isRaid is nonzero and the main result page otherwise, passing the same sender
 * along.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPageResult_EndlessRushInfo : UIPageAppBase
{
	[SerializeField]
	private UILabel _labelMessage;

	private API_maingame_getReward.result _rewardAPIResult;

	protected override void UIInit()
	{
		AppDebug.Log( "UIInit()" );
		UIScreenResult.Sender senderData = GetSenderObject<UIScreenResult.Sender>();
		_rewardAPIResult = senderData.APIResult;

		StartCoroutine( LoadObject() );
		AppDebug.Log( "UIInit()_" );
	}

	private IEnumerator LoadObject()
	{
		SACB_GetObjectRequest( "RES_ID_UIOBJ_CHARACTERTHUMBNAIL",	typeof( GameObject ) );

		while( SACB_IsPrefabLoadEnd() == false )
		{
			yield return 0;
		}

		SetInitComplete();
		yield return 0;
	}

	protected override bool isPopPageOnStartPage()
	{
		updateDisplay();
		return	false;
	}

	protected override void UIButtonClicked( UIButton btn )
	{
		switch( btn.name )
		{
		case "btNext":
			bool isRaid = ( 0 == _rewardAPIResult.isRaid ) ? false : true;
			if( isRaid )
			{
				OwnerScreenManager.PageOpen( "RES_ID_UIPAGERESULT_RANKING", GetSenderObject<UIScreenResult.Sender>() );
			}
			else
			{
				OwnerScreenManager.PageOpen( "RES_ID_UIPAGERESULT_MAIN", GetSenderObject<UIScreenResult.Sender>() );
			}
			break;
		case "btChat":
			OwnerScreenManager.PageOpen( "RES_ID_UIPageChat" );
			break;
		}
	}

	private void updateDisplay()
	{
		//バトル・レイド結果報告文
		if( !string.IsNullOrEmpty( _rewardAPIResult.endlessRushText ) )
		{// このテキストが空でなければ セットしておく
			_labelMessage.text = _rewardAPIResult.endlessRushText;
		}
		updateButtonDelegate();
	}

}
