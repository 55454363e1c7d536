/*
 * Shows a ranking summary after a quest using the reward result passed in by the result screen.
 * UIInit stores that result, hides the display root and starts a coroutine that requests two
 * prefabs. The coroutine polls until they have loaded and then signals that init is complete. When
 * the page starts, the root is shown and filled with the quest details and one ranking cell per
 * joined user. The next button reopens the main result page with the same sender object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static MaingameConstants;
using WeldaNex;

public class UIPageResult_Ranking : UIPageAppBase
{


    [SerializeField]
    private UISprite    _sprDifficulty;

    [SerializeField]
    private UILabel     _labelAreaName;
    [SerializeField]
    private UILabel     _labelBossName;
    [SerializeField]
    private UILabel     _labelBossLv;
    [SerializeField]
    private UILabel     _labelEndTime;
    [SerializeField]
    private UISprite    _sprBossThumbnail;

    [SerializeField]
    private GameObject  _objDispRoot;
    [SerializeField]
    private UIGrid      _gridRankingRoot;

    private API_maingame_getReward.result _rewardAPIResult;



    protected override void UIInit()
    {
        UIScreenResult.Sender sender    = GetSenderObject<UIScreenResult.Sender>();
        _rewardAPIResult = sender.APIResult;

        // Kept hidden until isPopPageOnStartPage fills it, so empty labels and an empty grid are
        // not shown while prefabs load.
        _objDispRoot.SetActive(false);

        StartCoroutine( LoadObject() );
    }


    private IEnumerator LoadObject()
    {
        SACB_GetObjectRequest("RES_ID_UIOBJ_CHARACTERTHUMBNAIL", typeof( GameObject ) );
        SACB_GetObjectRequest("RES_ID_UIOBJRESULT_RANKING_CELL", typeof( GameObject ) );

        // Waits one frame per pass; SetInitComplete is reached only after every requested prefab
        // has finished loading.
        while( SACB_IsPrefabLoadEnd() == false )
        {
            yield return 0;
        }

        SetInitComplete();

        yield return 0;
    }


    protected override bool isPopPageOnStartPage()
    {
        _objDispRoot.SetActive(true);
        updateDisplay();

        // Returning false is the same answer given after the display has been filled.
        return false;
    }


    protected override void UIUpdate()
    {
        base.UIUpdate();
    }


    protected override void UIButtonClicked(UIButton btn)
    {
        switch( btn.name )
        {
            case "btNext":
                // Passes the same sender on, so the next page reads the same reward result.
                OwnerScreenManager.PageOpen("RES_ID_UIPAGERESULT_MAIN", GetSenderObject<UIScreenResult.Sender>() );
                break;

            case "btChat":
                OwnerScreenManager.PageOpen( "RES_ID_UIPageChat" );
                break;
        }
    }



    private void updateDisplay()
    {
        AppDebug.Log( "updateDisplay()" );

        // QUEST_MODE is shifted by one and padded to two digits, so a mode of 0 selects the sprite
        // ending in "_01".
        _sprDifficulty.spriteName   = "ResultScreen_UI_ico_difficulty_" + (1+_rewardAPIResult.QUEST_MODE).ToString("D2");

        _labelAreaName.text     = _rewardAPIResult.QUEST_AREA_NAME;
        _labelBossName.text     = _rewardAPIResult.BOSS_NAME;
        _labelBossLv.text       = _rewardAPIResult.BOSS_LEVEL.ToString();
        _labelEndTime.text      = getStrEndDate( _rewardAPIResult.FINISH_TIME );

        SAResourceManager.SetSprite( "RES_ID_EN" + _rewardAPIResult.BOSS_FILE_NAME.ToString() + "_ICON", null, _sprBossThumbnail, false );


        GameObject workItem     = SACB_GetLoadedPrefab<GameObject>( "RES_ID_UIOBJRESULT_RANKING_CELL" );

        // Creates one cell per entry in joinUserList, each parented under the grid.
        foreach( var info in _rewardAPIResult.joinUserList )
        {
            UIObjResult_Ranking_Cell objDispRank   = SACustomBehaviour.CreateWork( workItem, _gridRankingRoot.transform ).GetComponent<UIObjResult_Ranking_Cell>();
            // D2 pads the rank, so rank 3 gives "ranking_cell_03".
            objDispRank.gameObject.name = "ranking_cell_" + info.RANKING.ToString("D2");
            objDispRank.SetData( info );
        }

        // Runs once after all cells exist, so they are laid out together.
        _gridRankingRoot.Reposition();


        updateButtonDelegate();

        AppDebug.Log( "updateDisplay()_" );
    }






    private string getStrEndDate( string strBase)
    {
        AppDebug.Log( "strBase = " + strBase );
        // Drops everything up to and including the first hyphen and everything from the last colon
        // on, then turns the remaining hyphens into slashes. For example, "aaaa-bb-cc dd:ee:ff"
        // becomes "bb/cc dd:ee". With no hyphen the start is 0. With no colon the length is
        // negative and Substring throws.
        int nStart          = strBase.IndexOf("-") + 1;
        int nEnd            = strBase.LastIndexOf(":");
        string         result = strBase.Substring(nStart, nEnd - nStart);
        result                = result.Replace("-", "/");
        return result;
    }
}
