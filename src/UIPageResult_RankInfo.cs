/*
 * Shows the result page that stamps quest objectives and steps up a rank display while updating
 * experience and money bonus labels. UIInit reads the shared result sender, builds the cleared
 * flags and the per-rank bonus table, and starts a coroutine that loads the objective prefab
 * before reporting init complete. When the page starts, updateDisplay builds one row per objective
 * and starts _anmTimer at zero. UIUpdate then stamps rows over time, raising the rank through
 * startRankUp, and ends with finishRank. The next button hands the final rank sprite to the parent
 * screen and opens the following page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using static MaingameConstants;
using WeldaNex;

public class UIPageResult_RankInfo : UIPageAppBase
{
    /// <summary>
    /// One objective row: _id is both its stamp order and its index into the cleared-flag array.
    /// </summary>
    public class ObjectiveInfo
    {
        public int _id;
        public string _text;

        public ObjectiveInfo( int id, string text )
        {
            _id = id;
            _text = text;
        }
    }

    public class BonusInfo
    {
        public int _id;
        public string _filePath;
        public float _unitExpRate;
        public float _moneyRate;


        public BonusInfo( int id, string filePath, float unitExpRate = 1.0f, float moneyRate = 1.0f )
        {
            _id = 0;
            _filePath = filePath;
            _unitExpRate = unitExpRate;
            _moneyRate = moneyRate;
        }
    }

    /// <summary>
    /// Rush objectives, with ids 0 to 3 matching the survival_1 to survival_4 flags built in
    /// UIInit.
    /// </summary>
    public ObjectiveInfo[] RUSH_OBJECTIVE_LIST = new ObjectiveInfo[]
    {
        new ObjectiveInfo( 0, "１人以上生存"),
        new ObjectiveInfo( 1, "２人以上生存"),
        new ObjectiveInfo( 2, "３人以上生存"),
        new ObjectiveInfo( 3, "全員生存"),
    };

    /// <summary>
    /// Raid objectives, with ids 0 to 3 matching the resign, combo, cancel and damage flags built
    /// in UIInit.
    /// </summary>
    public ObjectiveInfo[] RAID_OBJECTIVE_LIST = new ObjectiveInfo[]
    {
        new ObjectiveInfo( 0, "あきらめない"),
        new ObjectiveInfo( 1, "コンボ数\n４０以上"),
        new ObjectiveInfo( 2, "連続キャンセル\n５回以上"),
        new ObjectiveInfo( 3, "ダメージ貢献\n１０％以上"),
    };

    /// <summary>
    /// The single objective shown instead of the four-row list when a raid also has speed_terms
    /// set.
    /// </summary>
    public ObjectiveInfo RAID_OBJECTIVE_FANTASTIC = new ObjectiveInfo( 0, "2:00以内に撃破");

    /// <summary>
    /// Delay between successive stamps: row id n stamps at 0.5 + n * 0.1 seconds, so row 3 stamps
    /// at 0.8s.
    /// </summary>
    public const float STAMP_ANM_BLANK_TIME = 0.1f;
    public const float FINISH_ANM_TIME = 1.2f;

    /// <summary>
    /// Indexed by estimate_score when the next button is pressed, so the score must stay within 0
    /// to 4.
    /// </summary>
    public string[] RANK_IMG_FILE_PATH_LIST = new string[]
    {
        "Common_UI_deco_rank_05",
        "Common_UI_deco_rank_04",
        "Common_UI_deco_rank_03",
        "Common_UI_deco_rank_02",
        "Common_UI_deco_rank_01",
    };

    [SerializeField]
    private GameObject      _objTitle;
    [SerializeField]
    private UIGrid          _gridObjective;
    private List<UIObjResult_Objective> _objectiveList;
    [SerializeField]
    private GameObject      _objRootFantastic;
    [SerializeField]
    private GameObject      _objTitleFantastic;
    [SerializeField]
    private UIObjResult_Objective _objectiveFantastic;

    [SerializeField]
    private GameObject      _objRank;
    [SerializeField]
    private UILabel[]       _labelBonusList;

    [SerializeField]
    private UIButton        _btnNext;
    private API_maingame_getReward.result _rewardAPIResult;
    /// <summary>
    /// Cleared flag per objective id, read by UIUpdate when each row is stamped.
    /// </summary>
    private bool[]          _isObjectiveCleared;
    private int             _targetObjective;
    private int             _rank;
    public int rank {
        get { return _rank; }
        set { _rank = value; }
    }
    /// <summary>
    /// [0] holds experience ratios and [1] holds money ratios, each ordered d, c, b, a, s, so rank
    /// 0 maps to d and rank 4 to s.
    /// </summary>
    private float[][]       _rankBonus;
    /// <summary>
    /// Negative means idle; updateDisplay sets it to 0 to start the stamp sequence, and it returns
    /// to -1 after finishRank.
    /// </summary>
    private float           _anmTimer           = -1.0f;



    protected override void UIInit()
    {
        AppDebug.Log( "UIInit()" );
        UIScreenResult.Sender sender    = GetSenderObject<UIScreenResult.Sender>();
        _rewardAPIResult = sender.APIResult;

        // The fantastic case is taken only when a raid also has speed_terms set; a non-raid with
        // speed_terms still uses the survival list.
        bool isRaid = 0 != _rewardAPIResult.isRaid;
        bool isFantastic = _rewardAPIResult.questEstimate.speed_terms != 0;
        if( isRaid )
        {
            if( isFantastic )
            {
                _isObjectiveCleared = new bool[1]
                {
                    _rewardAPIResult.questEstimate.speed_terms != 0,
                };
            }
            else
            {
                _isObjectiveCleared = new bool[4]
                {
                    _rewardAPIResult.questEstimate.resign_terms != 0,
                    _rewardAPIResult.questEstimate.combo_terms != 0,
                    _rewardAPIResult.questEstimate.cancel_terms != 0,
                    _rewardAPIResult.questEstimate.damage_terms != 0,
                };
            }
        }
        else
        {
            _isObjectiveCleared = new bool[4]
            {
            _rewardAPIResult.questEstimate.survival_1_terms != 0,
            _rewardAPIResult.questEstimate.survival_2_terms != 0,
            _rewardAPIResult.questEstimate.survival_3_terms != 0,
            _rewardAPIResult.questEstimate.survival_4_terms != 0,
            };
        }


        // The server sends ratios as strings; invariant culture makes "1.5" parse the same on
        // devices whose locale uses a decimal comma. A malformed string throws here, before the
        // load coroutine starts.
        _rankBonus = new float[][]
        {
            new float[]
            {
            float.Parse(_rewardAPIResult.questEstimate.base_exp_bonus_ratio_d, CultureInfo.InvariantCulture),
            float.Parse(_rewardAPIResult.questEstimate.base_exp_bonus_ratio_c, CultureInfo.InvariantCulture),
            float.Parse(_rewardAPIResult.questEstimate.base_exp_bonus_ratio_b, CultureInfo.InvariantCulture),
            float.Parse(_rewardAPIResult.questEstimate.base_exp_bonus_ratio_a, CultureInfo.InvariantCulture),
            float.Parse(_rewardAPIResult.questEstimate.base_exp_bonus_ratio_s, CultureInfo.InvariantCulture),
            },

            new float[]
            {
            float.Parse(_rewardAPIResult.questEstimate.base_vm_bonus_ratio_d, CultureInfo.InvariantCulture),
            float.Parse(_rewardAPIResult.questEstimate.base_vm_bonus_ratio_c, CultureInfo.InvariantCulture),
            float.Parse(_rewardAPIResult.questEstimate.base_vm_bonus_ratio_b, CultureInfo.InvariantCulture),
            float.Parse(_rewardAPIResult.questEstimate.base_vm_bonus_ratio_a, CultureInfo.InvariantCulture),
            float.Parse(_rewardAPIResult.questEstimate.base_vm_bonus_ratio_s, CultureInfo.InvariantCulture),
            }
        };





        StartCoroutine( LoadObject() );

        AppDebug.Log( "UIInit()_" );
    }


    /// <summary>
    /// Requests the objective row prefab and polls once per frame until loading ends; updateDisplay
    /// depends on this prefab being loaded.
    /// </summary>
    private IEnumerator LoadObject()
    {
        SACB_GetObjectRequest( "RES_ID_UIOBJRESULT_OBJECTIVE", typeof( GameObject ) );

        while( SACB_IsPrefabLoadEnd() == false )
        {
            yield return 0;
        }

        // Marks the page as initialized only after the prefab exists.
        SetInitComplete();

        yield return 0;
    }


    /// <summary>
    /// Builds the display when the page starts and returns false.
    /// </summary>
    protected override bool isPopPageOnStartPage()
    {
        updateDisplay();

        return false;
    }


    protected override void UIUpdate()
    {
        base.UIUpdate();


        // Runs only while the stamp sequence is active.
        if( 0.0f <= _anmTimer )
        {
            _anmTimer   += Time.deltaTime;

            bool isRaid = 0 != _rewardAPIResult.isRaid;
            bool isFantastic = _rewardAPIResult.questEstimate.speed_terms != 0;

            if( isRaid && isFantastic )
            {
                // The title's active state works as a run-once guard, so the jump to
                // estimate_score happens on the first active frame only.
                if( _objTitleFantastic.activeSelf == false )
                {
                    var target = _objectiveFantastic;
                    target.setCleared( true );
                    startRankUp( _rewardAPIResult.questEstimate.estimate_score );
                    target.isInitialized    = true;
                    _objTitleFantastic.SetActive( true );
                }
            }
            else
            {
                // break limits stamping to one row per frame, and isInitialized keeps a row from
                // being stamped twice.
                foreach( UIObjResult_Objective objDispRank in _objectiveList )
                {
                    if( objDispRank.isInitialized == false
                        && 0.5f + objDispRank.id * STAMP_ANM_BLANK_TIME <= _anmTimer )
                    {
                        int index   = objDispRank.id;
                        bool isDisp = _isObjectiveCleared[index];
                        objDispRank.setCleared( isDisp );

                        // Each cleared row raises the rank by one: with _rank starting at 0 and
                        // three rows cleared, it ends at 3 (rank a).
                        if( isDisp )
                            startRankUp( _rank + 1 );

                        objDispRank.isInitialized   = true;
                        break;
                    }
                }
            }


            // At 1.2 seconds all rows (last at 0.8s) have been stamped, so the final rank is
            // settled.
            if( FINISH_ANM_TIME <= _anmTimer )
            {
                finishRank();
                _anmTimer   = -1.0f;
            }
        }
    }



    protected override void UIButtonClicked(UIButton btn)
    {
        switch( btn.name )
        {
            case "btNext":
                // Disables the button first so a second tap cannot open the next page twice.
                setButtonActive( btn.name, false );

                UIScreenResult parent   = GameObject.FindObjectOfType<UIScreenResult>();
                // Uses the server's estimate_score rather than _rank, so the parent screen shows
                // the server-side rank.
                parent.setRankSprite( RANK_IMG_FILE_PATH_LIST[ _rewardAPIResult.questEstimate.estimate_score ] );
                parent.setRankEnable( true );

                // Endless rush text takes priority; otherwise raids go to the ranking page and
                // other quests go to the main result page.
                if( string.IsNullOrEmpty( _rewardAPIResult.endlessRushText ) )
                {
                    bool isRaid = 0 != _rewardAPIResult.isRaid;
                    if( isRaid )
                        OwnerScreenManager.PageOpen("RES_ID_UIPAGERESULT_RANKING", GetSenderObject<UIScreenResult.Sender>() );
                    else
                        OwnerScreenManager.PageOpen("RES_ID_UIPAGERESULT_MAIN", GetSenderObject<UIScreenResult.Sender>() );
                }
                else
                    OwnerScreenManager.PageOpen("RES_ID_UIPAGERESULT_ENDLESSRUSHINFO", GetSenderObject<UIScreenResult.Sender>() );
                break;

            case "btChat":
                OwnerScreenManager.PageOpen( "RES_ID_UIPageChat" );
                break;
        }
    }



    private void updateDisplay()
    {
        AppDebug.Log( "updateDisplay()" );

        // With no rewards the page stops here: _anmTimer stays at -1, so no rows are built and no
        // animation runs.
        if( _rewardAPIResult.rewardList == null
            || _rewardAPIResult.rewardList.Count <= 0 )
        {
            AppDebug.LogError( "rewardInfoがカラです。 : _rewardAPIResult.rewardList = " + _rewardAPIResult.rewardList );
            updateButtonDelegate();
            return;
        }

        API_maingame_getReward.rewardInfo rewardInfo    = _rewardAPIResult.rewardList[0];
        AppDebug.Log( "rewardInfo = " + rewardInfo );


        bool isRaid = 0 != _rewardAPIResult.isRaid;
        bool isFantastic = _rewardAPIResult.questEstimate.speed_terms != 0;
        if( isRaid && isFantastic )
        {
            _objectiveFantastic.SetData( RAID_OBJECTIVE_FANTASTIC );
            _objRootFantastic.SetActive( true );
        }
        else
        {
            // Creates one row per objective under the grid, in list order, so the list order
            // matches the ids used for stamp timing.
            ObjectiveInfo[] objectiveInfos  = isRaid ? RAID_OBJECTIVE_LIST : RUSH_OBJECTIVE_LIST;






            GameObject workObjective    = SACB_GetLoadedPrefab<GameObject>( "RES_ID_UIOBJRESULT_OBJECTIVE" );
            _objectiveList  = new List<UIObjResult_Objective> ();
            foreach( var data in objectiveInfos )
            {
                UIObjResult_Objective objDispRank   = SACustomBehaviour.CreateWork( workObjective, _gridObjective.transform ).GetComponent<UIObjResult_Objective>();
                objDispRank.SetData( data );
                _objectiveList.Add( objDispRank );
            }

            // Lays out the newly added rows in the grid.
            _gridObjective.Reposition();
        }


        // Shows the bonus for the starting rank in white before any stamps raise it.
        setBonusInfo( _rank );
        setRankSprite( _rank );

        _objTitle.SetActive( true );
        updateButtonDelegate();

        // Starting the timer at zero arms the sequence in UIUpdate.
        _anmTimer = 0.0f;

        AppDebug.Log( "updateDisplay()_" );
    }






    /// <summary>
    /// The rank argument appears only in the log; the shown sprite comes from
    /// UIObjResult_RankAnimation.updateRank().
    /// </summary>
    public void setRankSprite( int rank )
    {
        AppDebug.Log( "setRankSprite(" + rank + ")" );
        _objRank.GetComponent<UIObjResult_RankAnimation>().updateRank();
        AppDebug.Log( "setRankSprite(" + rank + ")_" );
    }






    /// <summary>
    /// Stores the new rank, refreshes the bonus labels for it and sets the animator's isRankUp
    /// flag. nextRank must index _rankBonus, so it must be 0 to 4.
    /// </summary>
    public void startRankUp( int nextRank )
    {
        AppDebug.Log( "startRankUp()" );

        _rank   = nextRank;
        AppDebug.Log( "_rank = " + _rank );


        setBonusInfo( _rank );

        var animator    = _objRank.GetComponent<Animator>();
        animator.SetBool( "isRankUp", true );

        AppDebug.Log( "startRankUp()_" );
    }



    public void finishRank()
    {
        AppDebug.Log( "finishRank()" );

        // The sprite refresh and the animator's nRank both follow the final state; nRank takes
        // _rank as raised by the stamps.
        setRankSprite( _rewardAPIResult.questEstimate.estimate_score );

        var animator    = _objRank.GetComponent<Animator>();
        animator.SetBool( "isFinished", true );
        animator.SetInteger( "nRank", _rank );

        // The final bonus shows in yellow above the lowest rank and in white at rank 0.
        setBonusInfo( _rankBonus[0][_rank], _rankBonus[1][_rank], _rank>0 ? Color.yellow : Color.white );

        AppDebug.Log( "finishRank()_" );
    }






    /// <summary>
    /// Looks up both ratios for targetRank in _rankBonus and shows them in white.
    /// </summary>
    public void setBonusInfo( int targetRank )
    {
        setBonusInfo( _rankBonus[0][targetRank], _rankBonus[1][targetRank], Color.white );
    }



    public void setBonusInfo( float expRatio, float vmRatio, Color targetColor )
    {
        // The label at index 0 shows experience and index 1 shows money, formatted to two
        // decimals, so 1.5 shows as "×1.50".
        _labelBonusList[0].text = "×" + expRatio.ToString("0.00");
        _labelBonusList[1].text = "×" + vmRatio.ToString("0.00");
        _labelBonusList[0].color = targetColor;
        _labelBonusList[1].color = targetColor;
    }
}
