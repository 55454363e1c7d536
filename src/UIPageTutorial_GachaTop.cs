/*
 * Runs the tutorial gacha top page. It fills the banner, texts and ticket counts from the first
 * gacha and first ticket in the stacked list result. isPopPageOnStartPage then acts as a two-step
 * script: first it opens a talk page chosen by the current tutorial step, then it starts DoGacha.
 * DoGacha waits for the execute button, then passes the stacked parameters to the gacha movie
 * page, naming the tutorial result page as the return point.
 */
using UnityEngine;
using WeldaNex;
using System.Collections;
using System.Collections.Generic;

//--------------------------------------------
//概要: ガチャトップ画面
//--------------------------------------------
public class UIPageTutorial_GachaTop : UIPageAppBase
{

	[SerializeField]
	private UISprite _sprtBunner;
	[SerializeField]
	private UISprite _needSprite;
	[SerializeField]
	private UISprite _haveSprite;
    [SerializeField]
	private UILabel _lableTitle;
	[SerializeField]
	private UILabel _labelDetail;
	[SerializeField]
	private UILabel _labelNeedCount;
	[SerializeField]
	private UILabel _labelHaveCount;
	[SerializeField]
	private UILabel _buttonLabel;

	/// <summary>
	/// Set only by btExecuteGacha and polled by DoGacha, so a tap made before DoGacha starts is
	/// still seen.
	/// </summary>
	private string _lastInputBtn = string.Empty;


    /// <summary>
    /// 0 opens the talk page and 1 starts DoGacha; from 2 on, isPopPageOnStartPage only defers to
    /// the base.
    /// </summary>
    private int _playStep = 0;

	protected override void UIInit()
	{
        API_gacha_getList.result result = SAStackManager.get("UIPageTutorsialTop::TutorialGacha") as API_gacha_getList.result;
        SetData(result.gachaList[0], result.ticketItemList[0]);
		SetInitComplete();
	}

    protected override bool isPopPageOnStartPage()
    {
        switch(_playStep)
        {
            case 0:
                int num = (int)UIPageTutorial_Top.GetCurrentTutorialStep();
                // The talk resource ID embeds the step's integer value N, as
                // talk_tutorial_N_gacha_json.
                SAStackManager.set("UIPageCommon_Talk::talkJsonResID","talk_tutorial_" + num + "_gacha_json" );
                OwnerScreenManager.PageOpen("RES_ID_UIPAGECOMMON_TALK", true);
                _playStep ++;
                break;
            case 1:
                StartCoroutine(DoGacha());
                _playStep++;
                break;
        }
        // The base result is returned whichever step ran.
        return base.isPopPageOnStartPage();
    }

	protected override void UIButtonClicked(UIButton btn)
    {
        switch (btn.name)
        {
            case "btExecuteGacha":
                _lastInputBtn = btn.name;
                break;
			
        }
	}
	


	private IEnumerator DoGacha()
    {
        while (_lastInputBtn != "btExecuteGacha")
        {
            yield return 0;
        }
        // The result character comes from the stack, already prepared; no API call is made here.
        API_item_getList.charaInfo gachaResultItem = SAStackManager.get("UIPageTutorsialTop::TutorialGachaResult") as API_item_getList.charaInfo;
        // Passes the item, its rarity and the return screen and page IDs to the movie page through
        // the stack, so the movie returns to this tutorial's result page.
        Dictionary<string, string> lwfParam = new Dictionary<string, string>()
        {
            { "GACHA_ITEM_FILE_PATH", gachaResultItem.FILE_PATH },
            { "SENARIO_CHARA_ITEM_CODE" , gachaResultItem.FOLDER_CODE.ToString() },
            { "RARE_RANK" , gachaResultItem.RARE_RANK.ToString() },
            { "PAGE_DIV" , "0" },
            { "RARE_RANK_MIN" , "10" },
            { "IS_MULTI", "1" },
            { "CALLBACK_SCREEN_ID", "RES_ID_UIScreenTutorialGacha"},
            {"CALLBACK_PAGE_ID" , "RES_ID_UIPageTutorial_GachaResult" }
        };
        SAStackManager.set("lwfParam", lwfParam);
        // ガチャ実行演出ページを表示
        OwnerScreenManager.PageOpen("RES_ID_UIPageGacha_Movie", true);
    }

	public void SetData( API_gacha_getList.gachaData data , API_gacha_getList.ticketData ticket )
	{
        // Each widget is filled only if it is assigned and its source field is set; otherwise it
        // stays as it is.
        if (_sprtBunner && data.FILE_PATH != null)
		{
			string upperString = data.FILE_PATH;
            upperString = data.FILE_PATH.ToUpper();
            
            try
            {
                // The banner resource ID is RES_ID_ plus the uppercased file path. If SetSprite
                // throws, the banner is hidden instead.
                SAResourceManager.SetSprite("RES_ID_" + upperString,
                                                 ImageBunnerCallback,
                                                 _sprtBunner , false );
            }
            catch
            {
                _sprtBunner.gameObject.SetActive(false);
            }
         }
		
        if (_lableTitle && data.GACHA_NAME != null)
        {
            _lableTitle.text = data.GACHA_NAME;
		}

        if (_labelDetail && data.DETAIL != null)
        {
            _labelDetail.text = data.DETAIL;
		}
        
		
        // Both count labels join a number with the ticket unit name; when there is no unit name
        // they are emptied.
        if (_labelNeedCount )
        {
            if (ticket.UNIT_NAME != null)
            {
                _labelNeedCount.text = data.TICKET_NUM.ToString() + ticket.UNIT_NAME;
            }
            else
            {
                _labelNeedCount.text = string.Empty;
            }
		}

        if (_labelHaveCount)
        {
            if (ticket != null && ticket.UNIT_NAME != null)
            {
                _labelHaveCount.text = ticket.AMOUNT.ToString() + ticket.UNIT_NAME;
            }
            else
            {
                _labelHaveCount.text = string.Empty;
            }
		}
        
        if( _needSprite && _haveSprite)
        {

            // Both icons load the same resource ID: RES_ID_, the uppercased ticket path, then
            // _TICKET. Each callback activates its own sprite object when the load finishes.
            SAResourceManager.SetSprite("RES_ID_"+ ticket.FILE_PATH.ToUpper() + "_TICKET",
                                         ImageNeedIconCallback,
                                         _needSprite, false);
            SAResourceManager.SetSprite("RES_ID_" + ticket.FILE_PATH.ToUpper() + "_TICKET",
                                         ImageHaveIconCallback,
                                         _haveSprite, false);
        }
	}

	
	public void ImageBunnerCallback(string resID, System.Object newObj)
	{
        _sprtBunner.gameObject.SetActive(true);
	}

    public void ImageNeedIconCallback(string resID, System.Object newObj)
    {
        _needSprite.gameObject.SetActive(true);
    }

    public void ImageHaveIconCallback(string resID, System.Object newObj)
    {
        _haveSprite.gameObject.SetActive(true);
    }

    private bool isGoldFrame()
    {
        return true;
    }
}
