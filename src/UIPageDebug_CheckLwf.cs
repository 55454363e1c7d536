/*
 * A debug page that plays LWF movies and jumps to screens using parameters typed into a text
 * field. Every button click goes to UIButtonClicked, which first parses the text into key/value
 * pairs with getLwfParam. Several movie buttons then place those pairs, or a built-in sample set
 * when the text gave none, into SAStackManager under "lwfParam", often with an "lwfName" path,
 * before OwnerScreenManager opens the page, so the stack is filled before PageOpen. The OK button
 * instead passes the text to btInteriorClicked, which builds per-screen parameter tables and
 * requests a change to the debug screen.
 */
using UnityEngine;
using WeldaNex;
using System.Collections;
using System.Collections.Generic;

public class UIPageDebug_CheckLwf : UIPageAppBase
{
	#region Inspecter
    /// <summary>
    /// Text source for both parsers; btCancel clears it.
    /// </summary>
    [SerializeField] UIInput _sentenceLabel;
	[SerializeField] UIGrid _gridRoot;
    [SerializeField] UIScrollView _scrollRoot;
	#endregion

	#region Override
	/// <summary>
	/// No setup here beyond marking initialisation complete.
	/// </summary>
	protected override void UIInit()
	{
        SetInitComplete();
	}

	protected override void UIButtonClicked(UIButton btn)
	{
        // Stays empty; the enhance case stores it as "lwfRepImage".
        Dictionary<string, string> paramData = new Dictionary<string, string>();
        // Parsed on every click, even for buttons that never use it, so each click also logs the
        // parsed pairs.
        Dictionary<string, string> lwfParam = getLwfParam();
		switch(btn.name)
		{
		case "btCancel":
            _sentenceLabel.value = string.Empty;
            // After the text is cleared, the grid and scroll view are re-laid out before the
            // button delegates are refreshed.
            _gridRoot.Reposition();
            _scrollRoot.ResetPosition();
			updateButtonDelegate();
			break;

        case "btOk":
            // Text of 8 characters or fewer, including empty text, only logs a warning; for
            // example "RES_ID_A" is exactly 8 and is rejected.
            if (false == _sentenceLabel.value.ToString().Equals(string.Empty) && 8 < _sentenceLabel.value.ToString().Length)
            {
                btInteriorClicked();
            }
            else
            {
                AppDebug.LogWarning("パラメータを入力してください");
            }
			break;

        case "btRaidBattle":
            OwnerScreenManager.PageOpen("RES_ID_UIObjectMainGame_StartRaidAnime", true);
            break;
        case "btBattleStart":
			OwnerScreenManager.PageOpen("RES_ID_UIPageCommon_BattleStartLwfMovie", true);
			break;
        case "btBossBattle":
			OwnerScreenManager.PageOpen("RES_ID_UIPageCommon_BossBattleLwfMovie", true);
			break;
        case "btSoulsBurst_Start":
            // Always uses this fixed two-entry set, replacing anything parsed from the text.
            Dictionary<string, string> lwfParam1 = new Dictionary<string, string>(){
                {"SRC_FILE_PATH1","i50110019"},
                {"SRC_FILE_PATH4", "i50140019"}
            };
            lwfParam = lwfParam1;
            SAStackManager.set("lwfParam", lwfParam);
            OwnerScreenManager.PageOpen("RES_ID_UIPAGECOMMON_SOULBURST_START_MOVIE", true);
            break;
        case "btSoulsBurst_01":
            OwnerScreenManager.PageOpen("RES_ID_UIPAGECOMMON_SOULBURST_MOVIE", true);
            break;
        case "btQuestClear":
			OwnerScreenManager.PageOpen("RES_ID_UIPageCommon_QuestClearLwfMovie", true);
			break;
		case "btGacha":
            // The sample set is used only when the text produced no pairs; otherwise the typed
            // pairs are passed unchanged.
            if (lwfParam.Count <= 0)
            {
                Dictionary<string, string> lwfParam2 = new Dictionary<string,string>(){
                    {"GACHA_ITEM_FILE_PATH","60100001"},
                    {"SENARIO_CHARA_ITEM_CODE", "60100001"},
                    {"RARE_RANK", "50"}
                };
                lwfParam = lwfParam2;
            }
            SAStackManager.set( "lwfParam", lwfParam );
            SAStackManager.set("lwfName", "Release/098_LWF/gacha/lwf_gacha");
            OwnerScreenManager.PageOpen("RES_ID_UIPageGacha_Movie", true);
			break;
		case "btWin":
			OwnerScreenManager.PageOpen("RES_ID_UIPageCommon_WinLwfMovie", true);
			break;
		case "btLose":
			OwnerScreenManager.PageOpen("RES_ID_UIPageCommon_LoseLwfMovie", true);
			break;
		case "btCutin":
			OwnerScreenManager.PageOpen("RES_ID_UIPageCommon_CutInLwfMovie", true);
            break;
        case "btTimeOver":
            OwnerScreenManager.PageOpen("RES_ID_UIPageCommon_TimeOverLwfMovie", true);
			break;
        case "btEnemyTurn":
            SAStackManager.set("lwfName", "Release/098_LWF/enemy_turn/enemy_turn");
            // Enemy and player turn share one page and differ only in the "lwfName" path set just
            // before opening it.
            OwnerScreenManager.PageOpen("RES_ID_UIPageCommon_SimpleLwfMovie", true);
            break;
        case "btPlayerTurn":
            SAStackManager.set("lwfName", "Release/098_LWF/player_turn/player_turn");
            OwnerScreenManager.PageOpen("RES_ID_UIPageCommon_SimpleLwfMovie", true);
            break;
        case "btEnhance":
            if (lwfParam.Count <= 0)
            {
                Dictionary<string, string> lwfParam3 = new Dictionary<string, string>(){
                    {"TARGET_FILE_PATH","i60100001"},
                    {"SRC_FILE_PATH1", "i60100002"},
                    {"SRC_FILE_PATH2", "i60100003"},
                    {"SRC_FILE_PATH3", "i60100004"},
                    {"SRC_FILE_PATH4", "i60100001"},
                    {"SRC_FILE_PATH5", "i60100002"},
                    {"SRC_ITEM_COUNT", "5"},
                    {"IS_SKILL_UP", "1"},
                    {"IS_RANK_UP", "1"},
                    {"SUCCESS_RANK", "1"}
                };
                lwfParam = lwfParam3;
            }
            SAStackManager.set("lwfParam", lwfParam);
            // Stores the empty dictionary created at the top of this method.
            SAStackManager.set("lwfRepImage", paramData);
            SAStackManager.set("lwfName", "Release/098_LWF/enhance/lwf_enhance");
            OwnerScreenManager.PageOpen("RES_ID_UIPageEnhance_Movie", true);
            break;
        case "btArousal":
            if (lwfParam.Count <= 0)
            {
                Dictionary<string, string> lwfParam4 = new Dictionary<string, string>(){
                    {"TARGET_FILE_PATH","i60100001"},
                    {"SRC_FILE_PATH1", "i60100002"},
                    {"SRC_FILE_PATH2", "i60100003"},
                    {"SRC_FILE_PATH3", "i60100004"},
                    {"SRC_FILE_PATH4", "i60100001"},
                    {"SRC_FILE_PATH5", "i60100002"},
                    {"SRC_ITEM_COUNT", "5"}
                };
                lwfParam = lwfParam4;
            }
            SAStackManager.set("lwfParam", lwfParam);
            SAStackManager.set("lwfName", "Release/098_LWF/arousal/lwf_arousal");
            OwnerScreenManager.PageOpen("RES_ID_UIPageArousal_Movie", true);
            break;
        case "btBack":
            OwnerScreenManager.BackPage();
			break;
		}
	}

	/// <summary>
	/// Requests the prefab, polls every frame until loading ends, creates it under this transform,
	/// hides the page frame for 5 seconds, then destroys the instance and shows the frame again.
	/// </summary>
	private IEnumerator Show_StartRaidAnim()
	{
		string resName = "RES_ID_UIPageMaingame_StartRaidAnim";
		SACB_GetObjectRequest(resName, typeof(GameObject));
		yield return 0;
		
		while (!SACB_IsPrefabLoadEnd())
		{
			yield return 0;
		}
		
		GameObject go = CreateWork(SACB_GetLoadedPrefab<GameObject>(resName), transform);
		GameObject baseObj = GameObject.Find("UIPageDebug_CheckLwf/frame");
		baseObj.SetActive(false);
		yield return new WaitForSeconds(5f);
		
		Destroy(go);
		baseObj.SetActive(true);
	}

	protected override bool isPopPageOnStartPage()
	{
		return false;
	}
    #endregion

    #region CUSTOM_CODE

    /// <summary>
    /// Commas and line breaks both separate entries, lines starting with '#' are skipped, and each
    /// entry splits at its first colon, so "A:1, B:x:y\n#C:2" yields A=1 and B=x:y. Entries with no
    /// colon or a leading colon are dropped, and a repeated key keeps its last value.
    /// </summary>
    private Dictionary<string, string> getLwfParam()
    {
        Dictionary<string, string> lwfParam = new Dictionary<string, string>();
        AppDebug.Log("getLwfParam start");
        string sentence = _sentenceLabel.value;
        sentence = sentence.Replace(",", "\n");
        sentence = sentence.Replace("\r\n", "\n");
        string[] sentenceList = sentence.Split('\n');
        foreach (string paramStr in sentenceList)
        {
            if (paramStr.Trim().StartsWith("#")) continue;
            int idx = paramStr.IndexOf(":");
            if (0 >= idx) continue;
            string key = paramStr.Substring(0, idx).Trim();
            string value = paramStr.Substring(idx + 1).Trim();
            lwfParam[key] = value;
        }

        string paramLog = string.Empty;
        foreach (string key in lwfParam.Keys)
        {
            paramLog += "[" + key + "] = [" + lwfParam[key] + "]"+ System.Environment.NewLine;
        }
        AppDebug.Log("getLwfParam パラメータ = " + paramLog);

        return lwfParam;
    }

    /// <summary>
    /// The text is split into '#'-separated sections; in each section the first line without a
    /// colon becomes the screen key and the lines with colons become its parameters. For
    /// "RES_ID_X\nhp:10#RES_ID_Y\nmp:5" the result is RES_ID_X→{hp:10} and RES_ID_Y→{mp:5}.
    /// </summary>
    public void btInteriorClicked()
    {

        Dictionary<string, Dictionary<string, string>> screenData = new Dictionary<string, Dictionary<string, string>>();
        Dictionary<string, string> paramData = new Dictionary<string, string>();



        string[] paramList = _sentenceLabel.value.ToString().Split('#');

        // A blank or whitespace-only first section has no destination.
        if ( paramList[0] != null && paramList[0].Trim().Equals(string.Empty) )
        {
            AppDebug.LogWarning( "遷移先のRES_IDを正しく指定してください" );
            return;
        }
        else if ( false == paramList[0].StartsWith( "RES_ID" ) )
        {
            AppDebug.LogWarning( "遷移先のRES_IDを正しく指定してください" );
            return;
        }


        for (int listcnt = 0;listcnt < paramList.Length;listcnt++)
        {

            string screenKey = string.Empty;
            paramData = new Dictionary<string, string>();


            int cnt = 0;
            foreach (string paramStr in paramList[listcnt].Split('\n'))
            {
                string[] paramStrList = paramStr.Split(':');
                // A line with no colon is a key candidate; only the first such line in a section
                // is kept.
                if( paramStrList.Length < 2 )
                {
                    if( screenKey.Equals( string.Empty ) )
                    {
                        screenKey = paramStrList[0].Trim();
                    }
                    continue;
                }

                // Split on every colon with only the first two parts kept, so "k:a:b" stores k=a.
                paramData[paramStrList[0].Trim()] = paramStrList[1].Trim();
                AppDebug.Log("パラメータ paramStr" + cnt + ": [" + paramStrList[0].Trim() + "]" + paramStrList[1].Trim());
                cnt++;
            }

            // Sections without a key line are dropped along with their parameters.
            if (false == screenKey.Equals(string.Empty))
            {
                // Add throws if two sections use the same key.
                screenData.Add(screenKey, paramData);
                AppDebug.Log("パラメータKEY : " + screenKey);
            }

        }




        // Stored under its type rather than a string key.
        SAStackManager.set<Dictionary<string, Dictionary<string, string>>>(screenData);
        // The whole trimmed first section is passed, parameter lines included, not only its first
        // line.
        SAUISystemManager.setScreenChange("RES_ID_UISCREENDEBUG", paramList[0].Trim());
    }
    #endregion
}
