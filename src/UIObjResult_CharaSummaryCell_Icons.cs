/*
 * Shows one result-screen summary cell: a main character sprite chosen from the folder code, a
 * leader marker, and a thumbnail plus an experience gauge for each phantom entry, placed in the
 * matching slot root. SetData rebuilds the thumbnails, then a coroutine waits for prefab loading
 * before setting the sprite and leader state. Gauges report back through countFinishedGauge, and
 * once all gauges have finished the parent page is told through countFinishedSummary. Sound
 * requests from gauges are passed up to the parent page, and effect state changes are passed down
 * to every gauge.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;


public class UIObjResult_CharaSummaryCell_Icons : AppCustomBehaviour
{
    public Dictionary<string, Vector2> CHARA_IMG_OFFSET = new Dictionary<string, Vector2>
    {
        { ServerDataUtilFormula.LEADER_CHAR_FOLDER_CODE, new Vector2(-74f, 361f) },
        { ServerDataUtilFormula.PARTNER_CHAR_FOLDER_CODE, new Vector2(-43f, 329f) },
		{ "60100003", new Vector2(-58f, 399f) },
		{ "60100004", new Vector2(-58f, 399f) },
    };

    [SerializeField]
    private UISprite _sprMainCharacter;
	[SerializeField] private GameObject	_objLeader;
    [SerializeField]
    private UIGrid		_gridRoot;
    /// <summary>
    /// Slot roots are indexed by phantom position. More phantom entries than slots makes SetData
    /// throw an IndexOutOfRangeException.
    /// </summary>
    [SerializeField]
    private GameObject[] _objPhantomRootList;
    [SerializeField]
    private GameObject  _objPhantomFormationCell_pref;

    private List<UIObj_CharacterThumbnail> _cellObjects_Phantom;

    [SerializeField]
    private GameObject _objExpGauge_pref;

    private List<UIObjResult_ExpInfo> _objGaugeList;

    /// <summary>
    /// Counts gauges that have reported finishing, and is compared against the gauge list size.
    /// </summary>
    private int _finishedGaugeCount;


    private UIPageResult_Main               _parentObj;
    private API_maingame_getReward.folderInfo   _folderInfo;
	private bool					_isLeader;
    /// <summary>
    /// The lists are created here, so countFinishedGauge and the effect methods can run before
    /// SetData without a null list.
    /// </summary>
    public UIObjResult_CharaSummaryCell_Icons()
    {
		_cellObjects_Phantom = new List<UIObj_CharacterThumbnail>();
        _objGaugeList = new List<UIObjResult_ExpInfo>();
    }

    public void SetData(UIPageResult_Main parentObj, API_maingame_getReward.folderInfo folderInfo, bool isLeader)
    {
        AppDebug.Log("SetData() ====================================================");
        _parentObj = parentObj;
        _folderInfo = folderInfo;
		_isLeader = isLeader;
        

        //既にキャラが配置されている場合、破棄する
        foreach (var preCharaImg in _cellObjects_Phantom)
        {
            // Detaching first takes the old thumbnail out of the hierarchy at once, because
            // Destroy only takes effect at the end of the frame. Without it, the grid layout below
            // would still see the old thumbnail.
            preCharaImg.transform.parent = null;
            Destroy(preCharaImg.gameObject);
        }
        _cellObjects_Phantom = new List<UIObj_CharacterThumbnail>();


        

        int count = 0;
        AppDebug.Log("_folderInfo.phantomInfo.Count = " + _folderInfo.phantomInfo.Count + " ■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■");
        foreach (var phantomInfo in _folderInfo.phantomInfo)
        {
            // count pairs each phantom entry with its slot root. The thumbnail and its gauge both
            // go under that same root.
            GameObject OBJ = SACustomBehaviour.CreateWork(_objPhantomFormationCell_pref, _objPhantomRootList[count].transform);
            OBJ.transform.localScale = new Vector3(0.84f, 0.84f, 1f);

            UIObj_CharacterThumbnail charaThumbnail = OBJ.GetComponent<UIObj_CharacterThumbnail>();
            // Appends the slot index so the thumbnail names stay distinct.
            charaThumbnail.name = charaThumbnail.name + "_" + count;
            charaThumbnail.SetData(phantomInfo);

            _cellObjects_Phantom.Add(charaThumbnail);
        
            // ゲージ
            UIObjResult_ExpInfo gauge =
                 SACustomBehaviour.CreateWork(_objExpGauge_pref, _objPhantomRootList[count].transform)
                 .GetComponent<UIObjResult_ExpInfo>();

            // The gauge receives this cell so it can call countFinishedGauge and the sound methods
            // on it.
            gauge.SetData(this, phantomInfo, charaThumbnail);
            
            _objGaugeList.Add(gauge);

             count++;
           
        }

        
        _gridRoot.Reposition();
		
		// The sprite and leader setup wait in a coroutine until prefab loading has ended.
		base.StartCoroutine(LoadEndWait());
       
        AppDebug.Log("SetData()_ ====================================================");
    }

    private IEnumerator LoadEndWait()
    {
        while (!SACB_IsPrefabLoadEnd())
        {
            yield return 0;
        }
		
		DisplayPage();
		
		setLeaderInfo(_isLeader);

        yield return 0;
    }

    public void countFinishedGauge()
    {
        // The guard stops counting at the gauge total, so the parent is told only once. With 3
        // gauges, the third report notifies the parent and a fourth does nothing. With no gauges,
        // the parent is never notified.
        if (_finishedGaugeCount < _objGaugeList.Count)
        {
            _finishedGaugeCount++;

            if (_finishedGaugeCount >= _objGaugeList.Count)
            {
                _parentObj.countFinishedSummary();
            }
        }

    }


    private void DisplayPage()
    {
        // The sprite name is a fixed prefix plus the folder code as text.
        string charaImg = _folderInfo.FOLDER_CODE.ToString();
        _sprMainCharacter.spriteName = "CharaFormationScreen_thum_chara_01_i" + charaImg;
        _sprMainCharacter.gameObject.SetActive(true);
    }


    #region "エフェクト制御"
    /// <summary>
    /// Pushes one effect state to every gauge in the list.
    /// </summary>
    public void setAllGaugeEffectActive(UIObjResult_ExpInfo.EFFECT_STATE state)
    {
        foreach (var gauge in _objGaugeList)
        {
            gauge.effectState = state;
        }
    }
	
    public void finishAllGaugeEffectActive()
    {
        foreach (var gauge in _objGaugeList)
        {
            gauge.finishEffect();
        }
    }
	#endregion
	
	
	#region "リーダー表示制御"
	public void setLeaderInfo(bool isLeader)
	{
		//チェック
		_objLeader.SetActive(isLeader);
		_isLeader = isLeader;
	}
	#endregion
    
    /// <summary>パネルの深度を設定する</summary>
    /// <param name="baseDepth">Base depth.</param>
    public void setPanelDepth(int baseDepth)
    {
        AppDebug.Log("setPanelDepth(" + baseDepth + ") <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
        // Every UIPanel below this object has baseDepth added, but a panel on this object itself
        // is skipped. Calling the method twice adds the offset twice.
        UIPanel parentPanel = this.gameObject.GetComponent<UIPanel>();

        var panels = this.gameObject.GetComponentsInChildren<UIPanel>();
        foreach (var panel in panels)
        {
            if (panel != parentPanel)
            {
                panel.depth += baseDepth;
            }
        }
        AppDebug.Log("setPanelDepth(" + baseDepth + ")_ <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
    }
    
    public void playSE(string resId)
    {
        // Forwards to the parent page, so SetData must have run first.
        _parentObj.playSE(resId);
    }
    
    public void stopSE(string resId)
    {
        _parentObj.stopSE(resId);
    }
}
