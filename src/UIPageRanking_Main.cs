/*
 * Ranking page that reads a ranking-info result from the stack manager. It waits for two panel
 * prefabs and the manual entry for code 10008 to load, then spawns a leaderboard panel and a
 * reward panel from the same result. Two tab buttons switch between the panels. UIInit starts the
 * loading and the wait coroutine, which calls SetInitComplete. UIInitEnd builds both panels from
 * the loaded prefabs and selects the leaderboard tab. On a first visit, isPopPageOnStartPage also
 * opens the manual over this page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using WeldaNex;

public class UIPageRanking_Main : UIPageAppBase
{
	//===============================================================
	// 定数
	//===============================================================
    public const string BASE_TAB_SPRITE_NAME = "Common_UI_btn_common_11";
    public const string CURRENT_TAB_SPRITE_NAME = "Common_UI_btn_common_28";

	/// <summary>
	/// The selected tab is 10 pixels taller than an idle one (60 versus 50), and both are 170 wide.
	/// </summary>
	public const int TAB_BUTTON_W_BASE = 170;
    public const int TAB_BUTTON_H_BASE = 50;
    public const int TAB_BUTTON_H_CURRENT = 60;


	//===============================================================
	// フィールド
	//===============================================================
	[SerializeField]
	private UIButton _btnLeaderBoard;
	[SerializeField]
	private UIButton _btnRewardList;
    [SerializeField]
    private UILabel _labelLimitInfo;

    [SerializeField]
    private GameObject _objLeaderBoardRoot;
    /// <summary>
    /// Created in UIInitEnd from the loaded prefab, so it is null before then.
    /// </summary>
    private UIObjRanking_LeaderBoard _objLeaderBoard;

    [SerializeField]
    private GameObject _objRewardlistRoot;
    private UIObjRanking_Reward _objRewardList;

    /// <summary>
    /// Both panels are filled from this one result. The as cast leaves it null if the stack entry
    /// is missing or of another type.
    /// </summary>
    private API_ranking_getRankingInfo.result _rankingInfoResult;

	//===============================================================
	// Init
	//===============================================================
	protected override void UIInit ()
	{
        //ローカルデータ参照 
        SACB_GetObjectRequest("RES_ID_UIOBJRANKING_LEADERBOARD", typeof(GameObject));
        SACB_GetObjectRequest("RES_ID_UIOBJRANKING_REWARD", typeof(GameObject));

        _rankingInfoResult = SAStackManager.get("STACK_RANKING_INFO_RESULT") as API_ranking_getRankingInfo.result;

        base.StartCoroutine(LoadEndWait());
    }

    private IEnumerator LoadEndWait()
    {
        // ロード完了待ち
        UIPageOther_Manual.Status.GetLoadRequest("10008");
        // The prefab requests from UIInit and the manual load for code 10008 must both finish
        // before init is reported complete.
        while (!SACB_IsPrefabLoadEnd())
        {
            yield return 0;
        }
        while (!UIPageOther_Manual.Status.IsLoadEnd("10008"))
        {
            yield return 0;
        }

        // 初期化終了
        SetInitComplete();
        yield return 0;
    }

    private void DisplayPage()
    {
        AppDebug.Log("DisplayPage()");
        // The initial state matches the leaderboard tab: its root is visible and its button is
        // disabled, which marks it as the selected tab.
        _labelLimitInfo.text = "ランキングは毎週火曜15:00リセット";

        _objLeaderBoardRoot.SetActive(true);
        this.setButtonEnable(_btnLeaderBoard, false);
        _objRewardlistRoot.SetActive(false);
        this.setButtonEnable(_btnRewardList, true);
        AppDebug.Log("DisplayPage()_");
    }

    //===============================================================
    // UIイベント
    //===============================================================
    /// <summary>
    /// UIボタンクリック
    /// </summary>
    protected override void UIButtonClicked(UIButton btn)
    {
        AppDebug.Log("UIButtonClicked() : " + btn.name);
        // Buttons are told apart by GameObject name, and any name not listed is ignored.
        switch (btn.name)
        {
            case "bt_Back":
                // メイン画面に遷移
                SAUISystemManager.setScreenChange("RES_ID_UISCREENMYPAGE");
                break;
			// Switching tabs only toggles the two existing panel roots. Nothing is rebuilt or
			// fetched again.
			case  "bt_LeaderBoard":
                _objLeaderBoardRoot.SetActive(true);
                this.setButtonEnable(_btnLeaderBoard, false);
                _objRewardlistRoot.SetActive(false);
                this.setButtonEnable(_btnRewardList, true);
                break;
			case "bt_Reward":
                _objLeaderBoardRoot.SetActive(false);
                this.setButtonEnable(_btnLeaderBoard, true);
                _objRewardlistRoot.SetActive(true);
                this.setButtonEnable(_btnRewardList, false);
                break;

			case "btTips":
				// The manual page reads its code from this stack key, so the key is set before the
				// page opens.
				SAStackManager.set("UIPageOther_Manual::ManualCode", "10008");
				OwnerScreenManager.PageOpen("RES_ID_UIPageOther_Manual", true);
				break;
        }
        AppDebug.Log("UIButtonClicked()_ : " + btn.name);
    }

	// 一度だけ状態を保持しながら表示する。（マニュアル）
	protected override bool isPopPageOnStartPage()
	{
		// The base call runs first, but this page's own check decides the return value.
		base.isPopPageOnStartPage();
		
		// The manual opens as an overframe page and true is returned only when its status reports
		// a first display for code 10008. Otherwise false is returned.
		if (UIPageOther_Manual.Status.IsDisplayFirstManual("10008"))
		{
			SAStackManager.set("UIPageOther_Manual::ManualCode", "10008");
			((SAUIOverFrameManager)OwnerScreenManager).PageOpenOverFrame("RES_ID_UIPageOther_Manual");
			return true;
		}
		else
		{
			return false;
		}
	}

	protected override void UIInitEnd ()
	{
        AppDebug.Log("UIPageCharaFormation : UIInitEnd()");
        // The panels need the loaded prefabs, so they are created here rather than in UIInit.
        _objLeaderBoard = SACustomBehaviour.CreateWork(this.SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJRANKING_LEADERBOARD"), _objLeaderBoardRoot.transform).GetComponent<UIObjRanking_LeaderBoard>();
        _objLeaderBoard.setData(_rankingInfoResult);

        _objRewardList = SACustomBehaviour.CreateWork(this.SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJRANKING_REWARD"), _objRewardlistRoot.transform).GetComponent<UIObjRanking_Reward>();
        _objRewardList.setData(_rankingInfoResult);


        // Tab state is applied after both panels exist and before the base end step runs.
        this.DisplayPage();

        base.UIInitEnd();
    }
	
	
    //===============================================================
    // SUB
    //===============================================================

	/// <summary>タブボタンの表示を切り替える</summary>
	/// <param name="btn">UIButton</param>
	/// <param name="isEnable">bool</param>
	private void setButtonEnable(UIButton btn, bool isEnable)
	{	
		// A disabled button is the selected tab: it gets the current sprite, the taller height and
		// the new-tab outline colour. An enabled button gets the idle look.
		if (!isEnable)
		{
			btn.isEnabled = false;

			btn.normalSprite = UIPageRanking_Main.CURRENT_TAB_SPRITE_NAME;
			btn.GetComponent<UISprite>().SetDimensions(UIPageRanking_Main.TAB_BUTTON_W_BASE, UIPageRanking_Main.TAB_BUTTON_H_CURRENT);

			btn.GetComponentInChildren<UILabelColorSetter>().OutLineColor = COLOR_CODE_LIST.COLOR.ORANGE_NEW_TAB;
		}
		else
		{
			btn.isEnabled = true;

			btn.normalSprite = UIPageRanking_Main.BASE_TAB_SPRITE_NAME;
			btn.GetComponent<UISprite>().SetDimensions(UIPageRanking_Main.TAB_BUTTON_W_BASE, UIPageRanking_Main.TAB_BUTTON_H_BASE);

			btn.GetComponentInChildren<UILabelColorSetter>().OutLineColor = COLOR_CODE_LIST.COLOR.ORANGE;
		}
	}
    
}
