/*
 * Shows the first reward from the reward result passed in by the result screen. UIInit stores that
 * result and starts a coroutine that loads the character thumbnail prefab, polls until it is ready
 * and then marks init complete. When the page starts, updateDisplay fills in the thumbnail, name
 * and amount. A sound effect then plays, chosen by the reward's item code. If the reward list is
 * null or empty, an error is logged, the buttons are still wired and no sound plays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static MaingameConstants;
using WeldaNex;

public class UIPageResult_RewardInfo : UIPageAppBase
{


    [SerializeField]
    private GameObject  _objThumbRoot;
    /// <summary>
    /// Created from the loaded prefab on the first non-empty display and reused afterwards.
    /// </summary>
    private UIObj_CharacterThumbnail _charaThumbnail;
    [SerializeField]
    private UILabel     _labelName;
    [SerializeField]
    private UILabel     _labelUnit;
    [SerializeField]
    private UITable     _tableItemInfo;

    private API_maingame_getReward.result _rewardAPIResult;



    protected override void UIInit()
    {
        AppDebug.Log( "UIInit()" );
        UIScreenResult.Sender sender    = GetSenderObject<UIScreenResult.Sender>();
        _rewardAPIResult = sender.APIResult;

        StartCoroutine( LoadObject() );

        AppDebug.Log( "UIInit()_" );
    }


    private IEnumerator LoadObject()
    {
        SACB_GetObjectRequest("RES_ID_UIOBJ_CHARACTERTHUMBNAIL", typeof( GameObject ) );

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
        // Repeats the emptiness test from updateDisplay, which returns nothing, so that indexing
        // the first entry is safe.
        if( _rewardAPIResult.rewardList == null
            || _rewardAPIResult.rewardList.Count <= 0 )
            return false;
        API_maingame_getReward.rewardInfo rewardInfo    = _rewardAPIResult.rewardList[0];
        AppDebug.Log( rewardInfo.ITEM_CODE );
        // This one exact item code plays SE_0110. Every other code plays SE_0109.
        if(rewardInfo.ITEM_CODE==40400001)
            SAAudioManager.Play( "RES_ID_SE_0110", false, 2.0f );
        else
            SAAudioManager.Play( "RES_ID_SE_0109", false, 2.0f );
        return false;
    }


    protected override void UIButtonClicked(UIButton btn)
    {
        switch( btn.name )
        {
            case "btNext":
                // Moves on to the user list page with the same sender object.
                OwnerScreenManager.PageOpen("RES_ID_UIPAGERESULT_USERLIST", GetSenderObject<UIScreenResult.Sender>() );
                break;

            case "btChat":
                OwnerScreenManager.PageOpen( "RES_ID_UIPageChat" );
                break;
        }
    }



    private void updateDisplay()
    {
        AppDebug.Log( "updateDisplay()" );

        // Only the first entry of rewardList is displayed. Null and empty lists take this early
        // exit.
        if( _rewardAPIResult.rewardList == null
            || _rewardAPIResult.rewardList.Count <= 0 )
        {
            AppDebug.LogError( "rewardInfoがカラです。 : _rewardAPIResult.rewardList = " + _rewardAPIResult.rewardList );
            // Called on this early path too, so button handling is set up the same as when a
            // reward is shown.
            updateButtonDelegate();
            return;
        }

        API_maingame_getReward.rewardInfo rewardInfo    = _rewardAPIResult.rewardList[0];
        AppDebug.Log( "rewardInfo = " + rewardInfo );


        if( _charaThumbnail == null )
        {
            // Requires LoadObject to have finished, because the prefab is taken from the loaded
            // set.
            _charaThumbnail = SACustomBehaviour.CreateWork( SACB_GetLoadedPrefab<GameObject>( "RES_ID_UIOBJ_CHARACTERTHUMBNAIL" ), _objThumbRoot.transform ).GetComponent<UIObj_CharacterThumbnail>();
            _charaThumbnail.transform.localScale    = new Vector3( 1.28f, 1.28f, 1.0f );
            _objThumbRoot.SetActive( true );
        }

        _charaThumbnail.SetData( rewardInfo );
        _labelName.text     = rewardInfo.ITEM_NAME;
        // The leading space is added and the amount and unit are joined directly, so AMOUNT 5 with
        // UNIT_NAME "x" gives " 5x".
        _labelUnit.text     = " " + rewardInfo.AMOUNT + rewardInfo.UNIT_NAME;

        // Runs after the labels change, so the table lays out their new sizes.
        _tableItemInfo.Reposition();


        updateButtonDelegate();

        AppDebug.Log( "updateDisplay()_" );
    }
}
