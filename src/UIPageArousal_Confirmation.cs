/*
 * Confirmation page for an arousal. It reads the screen parameters left on the stack, shows the
 * target character's thumbnail and status list, and shows one thumbnail plus the owned count for
 * each material. Yes sends the request to the arousal API. If any material's RARE_RANK is above
 * RARE_RANK_BORDER, a Yes/No dialog comes first; its callback only sets a flag, and UIUpdate sends
 * the request on a later frame once touch is enabled. The footer navigation is disabled while the
 * page is shown and while the request runs, and it is re-enabled on No or on an error. A
 * successful response stores the result in the parameters and changes to the result page.
 */
using UnityEngine;
using WeldaNex;
using System.Collections;
using System.Collections.Generic;

public class UIPageArousal_Confirmation : UIPageAppBase
{
    public const string PAGE_ID = "31";
    /// <summary> 対象選択アイテム */
    public const string TAGET_OBJ_RES_ID = "RES_ID_UIOBJ_CHARACTERTHUMBNAIL";
    /// <summary> リスト用アイテム */
    public const string LIST_OBJ_RES_ID = "RES_ID_UIOBJ_MATERIALTHUMBNAIL";
	/// <summary>レア度がこの値より大きいと、警告メッセージ</summary>
	public const int RARE_RANK_BORDER = 30;

    [SerializeField]
    UIGrid _gridRoot;

    /// <summary>
    /// Indexed by material position, so there must be at least as many labels as selected
    /// materials.
    /// </summary>
    [SerializeField]
    List<UILabel> _haveMaterialLabelList = new List<UILabel>();


    [SerializeField]
    UIPageCharaEnhance_StatusList _statusList;

    [SerializeField]
    private Transform _selectDrawItemObjPos = null;
    [SerializeField]
    private GameObject _loadObj = null;
	
	/// <summary>
	/// Material thumbnails that were created successfully; failed instances are destroyed and not
	/// added.
	/// </summary>
	List<GameObject>		_cellObjects = new List<GameObject>();

    UIObj_CharacterThumbnail _selectDrawItemObj;

	/// <summary>
	/// Set by the dialog callback and consumed once in UIUpdate.
	/// </summary>
	bool _apiLoadFlag;

    //能力強化パラメータ格納クラス
    UIPageArousal.ScreenMoveParam _screenMoveParam = new UIPageArousal.ScreenMoveParam();
    /// <summary>
    /// True when any material's RARE_RANK is above 30: a rank of 31 sets it, while 30 does not.
    /// </summary>
    bool _highRareFlag = false;

    protected override void UIInit()
    {
        // The loading overlay starts hidden; Error hides it again.
        _loadObj.SetActive(false);

        // GNavi制御
        if( UIOverPageFooterGNavi.Instance != null )
        {
            UIOverPageFooterGNavi.Instance.SetButtonEnable( false );
        }
        else
        {
            AppDebug.LogError( "UIOverPageFooterGNavi=NULL" );
        }
        StartCoroutine(LoadEndWait());
    }

    IEnumerator LoadEndWait()
    {
        // Both prefabs are requested before the wait, so a single load-end check covers them.
        SACB_GetObjectRequest(TAGET_OBJ_RES_ID, typeof(GameObject));
        SACB_GetObjectRequest(LIST_OBJ_RES_ID, typeof(GameObject));

        while (!SACB_IsPrefabLoadEnd())
        {
            yield return 0;
        }
        // The previous page must have stored the parameters on the stack; they replace the default
        // instance created in the field initializer.
        _screenMoveParam = SAStackManager.get<UIPageArousal.ScreenMoveParam>();

        GameObject work = (GameObject)SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>(TAGET_OBJ_RES_ID), _selectDrawItemObjPos);
        work.name = "UIObj_CharacterThumbnail";
        // If the prefab has no thumbnail component, the instance is destroyed and
        // _selectDrawItemObj stays null.
        if (work.GetComponent<UIObj_CharacterThumbnail>() == null)
        {
            AppDebug.LogError("UIObj_CharacterThumbnail=NULL");
            Destroy(work);
        }
        else
        {
            _selectDrawItemObj = work.GetComponent<UIObj_CharacterThumbnail>();
            _selectDrawItemObj.SetData(OwnerScreenManager, _screenMoveParam.selectCharaInfo);
            _selectDrawItemObj.SetCharaDarkCover(false);
        }

		_statusList.SetData(_screenMoveParam.selectCharaInfo,0,false);


        // selectMaterialHaveList and _haveMaterialLabelList are read with the same index as
        // selectCharaMaterial, so all three must be at least as long as the material list.
        for (int i = 0; i < _screenMoveParam.selectCharaMaterial.Count; i++)
        {
            _haveMaterialLabelList[i].text = string.Format("所持数\n{0}", _screenMoveParam.selectMaterialHaveList[i]);

            GameObject work1 = (GameObject)SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>(LIST_OBJ_RES_ID), _gridRoot.transform);
            work1.name = "CharaItem";
            // Sizes the collider to one grid cell so the whole cell area takes touches.
            work1.GetComponent<BoxCollider>().size = new Vector3(_gridRoot.cellWidth, _gridRoot.cellHeight, 0);
			work1.transform.localScale = new Vector3(0.84f,0.84f,1f);
            UIObj_MaterialThumbnail co = work1.GetComponent<UIObj_MaterialThumbnail>();
            // Uses Unity's overloaded bool test, which is false for a missing component.
            if (co)
            {
                co.SetData(_screenMoveParam.selectCharaMaterial[i]);
                _cellObjects.Add(work1);
				if( _screenMoveParam.selectCharaMaterial[i].RARE_RANK > RARE_RANK_BORDER ){
					_highRareFlag = true;
				}
            }
            else
            {
                AppDebug.LogError("エラー : co == null");
                GameObject.Destroy(work1);
            }
        }
        // Called once after all cells have been added, so the grid lays out the full list.
        _gridRoot.Reposition();

        updateButtonDelegate();
		// Init is reported complete only after every thumbnail and label has been filled in.
		SetInitComplete();

        yield return 0;
    }

    protected override void UIInitEnd()
    {
        base.UIInitEnd();
    }

    protected override void UIUpdate()
    {
        base.UIUpdate();
        // The flag is cleared before LoadData so the request is sent only once per confirmed
        // dialog.
        if (_apiLoadFlag && IsTouchEnable)
		{
            _apiLoadFlag = false;
			LoadData();
		}
    }

    protected override void UIButtonClicked(UIButton btn)
    {
        switch (btn.name)
        {
            case "btYes":
				if(_highRareFlag ){
				    UIPageCommon_YesNoDialog.OpenDialog(
				        this.OwnerScreenManager, 
				        "確認",
				        "★4以上の覚醒素材を消費して、\n覚醒を実行しますがよろしいですか？",
				        string.Empty,
				        Confirmationg,
				        string.Empty,string.Empty
				        );
				}else{
                	// Without a high-rarity material, the request is sent at once with no dialog.
                	LoadData();
				}
                break;
            case "btNO":
                // GNavi制御
                if( UIOverPageFooterGNavi.Instance != null )
                {
                    UIOverPageFooterGNavi.Instance.SetButtonEnable( true );
                }
                else
                {
                    AppDebug.LogError( "UIOverPageFooterGNavi=NULL" );
                }
                // The footer is re-enabled first because this page disabled it in UIInit.
                OwnerScreenManager.BackPage();
                break;
        }
    }


    /// <summary>
    /// Only a Yes answer arms the request. No leaves the page open with nothing sent.
    /// </summary>
    private void Confirmationg( bool dialogResult )
    {
        if( dialogResult )
        {
			_apiLoadFlag = true;
        }
    }

    protected override bool isPopPageOnStartPage()
    {
        // Returning false keeps this page from being popped by the start-page check.
        return false;
    }

    protected override void UIShowContentTriggerd()
    {
        base.UIShowContentTriggerd();
    }

    protected override bool UITouchEnableTriggerd()
    {
        return base.UITouchEnableTriggerd();
    }

    protected override void UITouchDisableTriggerd()
    {
        base.UITouchDisableTriggerd();
    }

    protected override void UIHideContentTriggerd()
    {
        base.UIHideContentTriggerd();
    }

    public override void UIDeleteTriggerd()
    {
        base.UIDeleteTriggerd();
    }

    public void LoadData()
    {
        // GNavi制御
        if( UIOverPageFooterGNavi.Instance != null )
        {
            UIOverPageFooterGNavi.Instance.SetButtonEnable( false );
        }
        else
        {
            AppDebug.LogError( "UIOverPageFooterGNavi=NULL" );
        }
        // With two materials, for example, the post holds use_item_count "2", then use_item_code1,
        // use_item_amount1, use_item_code2 and use_item_amount2, because the counter is increased
        // before each key is built.
        Dictionary<string, string> postData = new Dictionary<string, string>();
        int i = 0;
        
        postData.Add("enhance_chara_id", _screenMoveParam.selectCharaInfo.CHARA_ID.ToString());
        postData.Add("use_item_count", _screenMoveParam.selectCharaMaterial.Count.ToString());
        foreach (var chaInfo in _screenMoveParam.selectCharaMaterial)
        {
            i++;
            postData.Add("use_item_code" + i.ToString(), chaInfo.ITEM_CODE.ToString());
            postData.Add("use_item_amount" + i.ToString(), chaInfo.AMOUNT.ToString());
        }
        this.AppPageBaseCallWebAPI(DRWwwManager.API.EVOLUTION_AROUSAL, postData);
    }

    protected override void Error()
    {
        // Hides the loading overlay and re-enables the footer so the user can leave after a failed
        // request.
        _loadObj.SetActive(false);

        // GNavi制御
        if( UIOverPageFooterGNavi.Instance != null )
        {
            UIOverPageFooterGNavi.Instance.SetButtonEnable( true );
        }
        else
        {
            AppDebug.LogError( "UIOverPageFooterGNavi=NULL" );
        }
    }

    protected override void AppPageBaseAPICallback(APICallHandler handle, DRWwwBase.Header header)
    {
        // 結果取得
         _screenMoveParam.evolutionArousalResult = (API_evolution_arousal.result)(header.getResult<API_evolution_arousal.result>());
         // The updated parameters are stored back on the stack so the result page can read the
         // arousal result from them.
         SAStackManager.set<UIPageArousal.ScreenMoveParam>(_screenMoveParam);
        //画面遷移
        SAUISystemManager.setScreenChange("RES_ID_UIScreenArousal", "RES_ID_UIPageCharaArousal_Result");
    }
}
