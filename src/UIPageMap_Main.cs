/*
 * Builds and drives the world map page: on init it loads the map point and cloud prefabs and
 * requests map info, and the map info response rebuilds every area point, draws curved route
 * markers between consecutive main areas and centres the scroll view. Areas whose group code is
 * not yet in AccountManager.AreaFirstShowList trigger unlock demos (a camera pan, a point
 * animation and a dialog). These demos chain through checkDemoReq, and the control buttons stay
 * disabled until none are left. Button clicks open other pages, offer an AP recovery with gems or
 * toggle zoom, and pinch input rescales the map when no demo runs. _mapResult feeds the area
 * rebuild and relation lookups, and dragAmountPos carries the scroll position between centring,
 * demo pans and zoom.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using WeldaNex;

public class UIPageMap_Main : UIPageMap_Base
{
	public const string RES_ID = "RES_ID_UIPageMap_Main";
	/// <summary>
	/// Map size in pixels (W, H) and the area coordinate extents (SCALE_X, SCALE_Y) used to convert
	/// area coordinates to pixels in getMapPosVec and getDragAmountPosVec.
	/// </summary>
	public const float MAP_SPLIT_W = 1768F;
	public const float MAP_SPLIT_H = 2048F;
	public const float MAP_SPLIT_SCALE_X = 110F;
	public const float MAP_SPLIT_SCALE_Y = 128F;
	
	//ルートマーカー全体の分割数
	public const int ROAD_POINT_BASE_DIV_NUM = 16;
	//ルートマーカーの最小分割数
	public const int ROAD_POINT_MIN_DIV_NUM = 4;
	//ルートマーカー間の距離
	public const int ROAD_POINT_BASE = 3;
	
	/// <summary>
	/// Pairs an area group (areaDict) with the areaInfo entry found in that group's areaList; built
	/// only by getRelationAreaData.
	/// </summary>
	public class RelationAreaData{
		public API_maingame_getMapInfo.areaDict AreaDict;
		public API_maingame_getMapInfo.areaInfo AreaInfo;
		
		public RelationAreaData(API_maingame_getMapInfo.areaDict areaDict,API_maingame_getMapInfo.areaInfo areaInfo)
		{
			this.AreaDict = areaDict;
			this.AreaInfo = areaInfo;			
		}
	}

	/// <summary>
	/// Compared as int against areaDict.AREA_TYPE; only CRYSTAL is used as a key in
	/// _demoReqMapPointDic.
	/// </summary>
	public enum AREA_TYPE
	{
		MAIN = 0,
		RARE_RAID = 1,
		CRYSTAL = 2,
	}

	/// <summary>
	/// While this is not NONE, UIUpdate skips pinch handling so the demo pan owns the scroll
	/// position.
	/// </summary>
	public enum DEMO_MODE
	{
		NONE = 0,
		NEW_AREA = 1,
		CRYSTAL_AREA = 2,
	}
	
	[SerializeField] private Transform _pointRoot;
	[SerializeField] private UIPopupList _popMapMove;

	//クエスト中断ボタン	
	[SerializeField] private UIButton _buttonConnectBattle;

	[SerializeField] private UIScrollView _scrollView;
    private UIPanel _scrollPanel;

	/// <summary>
	/// Normalised scroll drag amount last set by centring or a demo pan; zooming back to full scale
	/// restores it instead of the current scroll position.
	/// </summary>
	private Vector3 dragAmountPos = Vector3.zero;
	
	[SerializeField] private GameObject _exp_detail;
	[SerializeField] private UIMapTweenUpdate _tweenUpdate;

	/// <summary>
	/// Used by btZoom to turn the clip offset into a drag amount, e.g. clipOffset.x 0 gives (0 +
	/// 562) / 1124 = 0.5.
	/// </summary>
	private float offsetMax_x = 562f;
	private float offsetMax_y = 537f;
	float pinchLength;
	float pinch_x;
	float pinch_y;
	/// <summary>
	/// Current pinch scale, kept within 0.5..1.0; zoomFlg is true while the next btZoom press
	/// should zoom out.
	/// </summary>
	float mapSize = 1.0f;
	bool zoomFlg = true;
	
		
	/// <summary>
	/// Sent as quest_map_code and also matched in GetMapInfo and passed to EncountInfo.
	/// </summary>
	private int _currentQuestMapCode = 101;

	/// <summary>クエストの途中中断時のクエストID</summary>
	private int _lastQuestID;
	/// <summary>クエストの途中中断時のステータス</summary>
	private int _lastQuestStatus;
	/// <summary>エンカウント情報</summary>
	private UIPageMap_Encount.EncountInfo _encountInfo;

	/// <summary>
	/// Holds the main and rare area points destroyed and rebuilt by ChangeDifficulty; crystal
	/// points are not added here.
	/// </summary>
	private List<UIObj_MapPoint> _mapPointList = new List<UIObj_MapPoint>();
	private API_maingame_getMapInfo.areaDict selectInfo;

	/// <summary>
	/// Route marker objects of the most recent demo route, replaced each time drawLine runs with a
	/// finish action.
	/// </summary>
	private List<GameObject> _objWayList;
	[SerializeField] private List<UIButton> _controlButtonList;
	[SerializeField] private GameObject _objButtonMask;
	[SerializeField] private GameObject _objPrefPoint;

	private DEMO_MODE _demoMode;
	private Vector3 _demoCamPos = Vector3.zero;
	/// <summary>
	/// Queue of crystal area points waiting for their unlock demo; index 0 is taken by
	/// startCrystalAreaDemo.
	/// </summary>
	private Dictionary<AREA_TYPE, List<UIObj_MapPoint>> _demoReqMapPointDic = new Dictionary<AREA_TYPE, List<UIObj_MapPoint>>();

	public UIPageMap_Main()
	{
	}

	private API_maingame_getMapInfo.result _mapResult = new API_maingame_getMapInfo.result();
	private API_user_useGem.result _apResult = new API_user_useGem.result();

	/// <summary>
	/// Registers the page on the stack, starts asset loading and sends the map info request without
	/// waiting for the loads.
	/// </summary>
	protected override void UIInit()
	{
		base.UIInit();
		
		SAStackManager.set<UIPageMap_Base>(this);
		StartCoroutine(setup());
		
		Dictionary<string, string> apiParam = new Dictionary<string, string>() {
			{ "quest_map_code", _currentQuestMapCode.ToString() }
		};
		SetApiCall(apiParam);

       	// getDragAmountPosVec and the zoom handling read this panel's size and clip offset.
       	_scrollPanel = _scrollView.GetComponent<UIPanel>();
        _popMapMove.gameObject.SetActive(false);
	}

	/// <summary>
	/// Waits frame by frame until both prefabs and manual 10013 are loaded, then starts the cloud
	/// loop and reports init complete.
	/// </summary>
	IEnumerator setup()
	{
		SACB_GetObjectRequest("RES_ID_UIOBJ_MAPPOINT", typeof(GameObject));
		SACB_GetObjectRequest("RES_ID_UIMAP_CLOUDOBJECT", typeof(GameObject));
		
		UIPageOther_Manual.Status.GetLoadRequest("10013");
		
		while (!SACB_IsPrefabLoadEnd())
			yield return 0;
		
		//マニュアル読み込み待ち
		while (!UIPageOther_Manual.Status.IsLoadEnd("10013"))
			yield return 0;
				
		StartCoroutine(CreateCloud(0));

		AppGPGSHandler.Instance.incrementEvent("GPGS_EVENT_ID_PLACEHOLDER",1);

		SetInitComplete();
		yield return 0;
	}

	protected override void UIUpdate()
	{
		base.UIUpdate();
		if (_demoMode != DEMO_MODE.NONE) return;
		PinchInOut();
	}

   /// <summary>
   /// Spawns one cloud under _pointRoot, so it scales with the map, and then reschedules itself
   /// every 5 to 10 seconds for as long as the coroutine keeps running.
   /// </summary>
   IEnumerator CreateCloud(float time)
    {
        yield return new WaitForSeconds(time);

        var pref = SACB_GetLoadedPrefab<GameObject>("RES_ID_UIMAP_CLOUDOBJECT");
        SACustomBehaviour.CreateWork(pref, _pointRoot);

        float next = Random.Range(5f, 10f);
        StartCoroutine(CreateCloud(next));
    }

	/// <summary>
	/// Handles named buttons by name and returns early for each of them; any other button is looked
	/// up as a map point.
	/// </summary>
	protected override void UIButtonClicked(UIButton btn)
	{
        //ランキングを見る
        if (btn.name == "btRanking")
        {
			SAUISystemManager.setScreenChange(
				"RES_ID_UISCREENRANKING");
			return;
        }else if(btn.name == "btBack"){
			SAUISystemManager.setScreenChange(
				"RES_ID_UISCREENMYPAGE");
			return;
		}else if(btn.name == "btEvent"){ 
			OwnerScreenManager.PageOpen("RES_ID_UIPAGEMAP_EVENTMAIN");
			return;
		}else if (btn.name == "bt_Ap") {
			// On confirmation, calls USER_USEGEM with the gem count; the stored result is handled
			// in AppPageBaseAPIPopOnStartPage.
			if (!_isApFull) {
				StringBuilder sb = new StringBuilder();
				sb.Append("ソウルジェムを").Append(_apRecoverGemCount.ToString()).Append("個使って\nAPを回復しますか？");
				UIPageCommon_YesNoDialog.OpenDialog(OwnerScreenManager, "AP回復", sb.ToString(), string.Empty, (dialogResult) => {
					if (dialogResult) {
						Dictionary<string, string> apiParam = new Dictionary<string, string>() {
							{ "device_model_name", UIPageMypage_Top.getDeviceModelName() },
							{ "use_div", "1" },
							{ "use_cnt", _apRecoverGemCount.ToString() }
						};
						AppPageBaseCallWebAPI(DRWwwManager.API.USER_USEGEM, apiParam);
					}
				});
			}
			return;

		} else if(btn.name == "btZoom"){

			// Zooms out to 0.65 over 0.3 s and hands the current clip offset to the tween as a
			// drag amount, e.g. clipOffset (0, 0) becomes (0.5, 0.5).
			if(zoomFlg){				
				Hashtable args = new Hashtable();
				args.Add("x", 0.65f);
				args.Add("y", 0.65f);
				args.Add("time", 0.3f);
				args.Add("onupdate","UpdateHandler");
				
				iTween.ScaleTo(_pointRoot.gameObject, args);
				
				if(_scrollPanel == null) {
	               	_scrollPanel = _scrollView.GetComponent<UIPanel>();
	            }

		        float new_x = _scrollPanel.clipOffset.x;
		        float new_y = _scrollPanel.clipOffset.y;
				
				_tweenUpdate.setScrollViewAmount((new_x + offsetMax_x) / (offsetMax_x * 2), (-new_y + offsetMax_y) / (offsetMax_y * 2));
				zoomFlg = false;
				
				
			}else{

				// Zooming back uses dragAmountPos, so the view returns to the last centred or demo
				// position rather than where the user scrolled while zoomed out.
				Hashtable args = new Hashtable();
				args.Add("x", 1.0f);
				args.Add("y", 1.0f);
				args.Add("time", 0.3f);
				args.Add("onupdate","UpdateHandler");
				iTween.ScaleTo(_pointRoot.gameObject, args);
								
				_tweenUpdate.setScrollViewAmount(dragAmountPos.x, dragAmountPos.y);
				zoomFlg = true;
			}
			return;


		}else if(btn.name == "btNowConnectBattle"){	//マップ画面戦闘中ボタン
			// Builds the encounter info from the current user info and opens the battle detail
			// page with it.
			var nowConnectBattleCounterInfo = new UIPageMap_Encount.EncountInfo(_result.userInfo);
			SAStackManager.set(nowConnectBattleCounterInfo);
			OwnerScreenManager.PageOpen("RES_ID_UIPageMap_BattleDetail", true);
			return;
		}
		
		else if (btn.name == "bt_NowRelief") {
			((SAUIOverFrameManager)OwnerScreenManager).PageOpenOverFrame("RES_ID_UIPageMypage_ReliefList");
		}

		//エリアIDを検索する
		UIObj_MapPoint ptn = btn.gameObject.GetComponent<UIObj_MapPoint>();
		// A crystal area is blocked only when it has relation data and that group's IS_CLEAR is 0;
		// with no relation data it opens normally.
		if (ptn) {
			if (ptn.AreaDict.AREA_TYPE == ((int)AREA_TYPE.CRYSTAL)) {
				var relationAreaData = ptn.RelationAreaData;
				var relationAreaDict = relationAreaData != null ? relationAreaData.AreaDict : null;
				var isLock = !(relationAreaDict == null || 0 != relationAreaDict.IS_CLEAR);
				if (isLock) {
					var relationAreaInfo = relationAreaData.AreaInfo;
					var relationName = getAreaNameSplit(relationAreaInfo.QUEST_AREA_NAME);
					var msg = "このエリアは\n\n";
					msg += "「[ffff00]" + relationName + "[-]」\n\n";
					msg += "をクリア後に解放されます。";
					UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "未解放のエリアです", msg);
					return;
				}
				PlayerPrefs.SetInt("MODE_NUMBER", 0);
			}
			// Pushes the chosen area and clears any event area so that AreaSelect works on this
			// map area.
			SAStackManager.set(ptn.AreaDict);
			SAStackManager.set<API_maingame_getEventAreaInfo.areaDict>(null);
			OwnerScreenManager.PageOpen("RES_ID_UIPageMap_AreaSelect", true);
		}
    }

#region マップポイント設定

	/// <summary>
	/// Rebuilds all area points from _mapResult. Non-rare areas form a chain in server order: an
	/// area stays visible when it or the one before it is cleared, and the first uncleared area
	/// after a cleared one becomes start. Routes are drawn from each cleared area to the next.
	/// Crystal areas are then queued for demos, the view is centred, and either the new-area demo
	/// or checkDemoReq runs.
	/// </summary>
	private void ChangeDifficulty()
	{
		foreach(UIObj_MapPoint mapPoint in _mapPointList)
		{
			UnityEngine.Object.Destroy(mapPoint.gameObject);
		}
		
		_mapPointList = new List<UIObj_MapPoint>();

		bool isClear;
		bool beforeIsClear = false;

		API_maingame_getMapInfo.areaDict beforeMapInfo = null;
		API_maingame_getMapInfo.areaDict beforeArea = null;
		API_maingame_getMapInfo.areaDict start = null;

		int areaGroupCode = 0;

		bool isNewArea = false;
		
		int firstLocationDivNum  = 0;

		// Same list object as the account's; group codes added below mark a group as already shown
		// and are written back afterwards.
		List<int> firstShowList = AccountManager.AreaFirstShowList;

		_demoReqMapPointDic = new Dictionary<AREA_TYPE, List<UIObj_MapPoint>>();

		foreach(API_maingame_getMapInfo.areaDict mapInfo in _mapResult.areaDict)
		{
			areaGroupCode = mapInfo.QUEST_AREA_GROUP_CODE;
			
			var objMapPoint = SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJ_MAPPOINT"), _pointRoot);
			UIObj_MapPoint mapPointScript = objMapPoint.GetComponent<UIObj_MapPoint>();
			mapPointScript.SetData(mapInfo, getRelationAreaData(mapInfo.RELATION_QUEST_AREA_CODE));
			
			if(mapInfo.IS_RARE_AREA <= 0)
			{
				// The first non-rare area counts as preceded by a cleared one. Example with
				// IS_CLEAR values 1, 0, 0: the second area becomes start and the third is set
				// invisible.
				beforeIsClear = beforeMapInfo == null || 0 < beforeMapInfo.IS_CLEAR;
				isClear = 0 < mapInfo.IS_CLEAR;
				if(!beforeIsClear && !isClear)
				{
					mapPointScript.SetInvisibleArea(false);
				}else{			
					//解放されているか？
					isNewArea = !firstShowList.Contains(areaGroupCode);
				}
				
				// If every area is cleared, start stays null here and later falls back to the last
				// non-rare area.
				if(beforeIsClear && !isClear)
				{
					//最後に解放されているエリアに移動する
					start = mapInfo;
					
					// The first sighting of this group records it, arms the point's show animation
					// with checkDemoReq as the callback, clears BEFORE_BATTLE_AREA and remembers
					// the previous area for the demo.
					if(isNewArea){
						if(!firstShowList.Contains(areaGroupCode)){
							firstShowList.Add(areaGroupCode);
						}
						mapPointScript.readyToShowAnim(checkDemoReq);
						SAStackManager.set("BEFORE_BATTLE_AREA",null);
						beforeArea = beforeMapInfo;
					}else{
						mapPointScript.SetNewText();
					}
				}
				
				if(beforeMapInfo != null && beforeIsClear)
				{
					// Passing startShowAreaEffect makes this a demo route whose last marker fires
					// the area effect.
					int divNum = drawLine(beforeMapInfo,mapInfo,isNewArea && !isClear ? new System.Action(mapPointScript.startShowAreaEffect) : null);


					// The segment count sets the pan time in showNewArea, e.g. 20 segments give 2
					// s.
					if(isNewArea && !isClear){
						firstLocationDivNum = divNum;
						_demoCamPos = getDragAmountPosVec((float)mapInfo.POS_X,(float)mapInfo.POS_Y);
					}
				}
				
				beforeMapInfo = mapInfo;
			}else{
				// Rare areas leave beforeMapInfo unchanged, so they never join the route chain,
				// and their group is marked shown, so they never start a demo.
				if(!firstShowList.Contains(areaGroupCode)){
					firstShowList.Add(areaGroupCode);
				}
			}
			
			_mapPointList.Add(mapPointScript);
		}

		//クリスタルエリアデモ用
		_demoReqMapPointDic[(AREA_TYPE.CRYSTAL)] = new List<UIObj_MapPoint>();
		// Each crystal area gets a point; it is queued for a demo only when its relation area info
		// has nonzero IS_CLEAR and its group has not been shown.
		foreach(API_maingame_getMapInfo.areaDict cryst in _mapResult.crystalAreaDict){
			var objMapPoint = SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJ_MAPPOINT"), _pointRoot);
			UIObj_MapPoint mapPointScript = objMapPoint.GetComponent<UIObj_MapPoint>();
			var relationCrystArea = getRelationAreaData(cryst.RELATION_QUEST_AREA_CODE);
			mapPointScript.SetData(cryst, relationCrystArea);

			var isLock = !(relationCrystArea == null || relationCrystArea.AreaInfo.IS_CLEAR == 0);
			if(isLock){
				areaGroupCode = cryst.QUEST_AREA_GROUP_CODE;
				if(!firstShowList.Contains(areaGroupCode)){
					firstShowList.Add(areaGroupCode);
					_demoReqMapPointDic[AREA_TYPE.CRYSTAL].Add(mapPointScript);
				}

			}
		}//クリスタルエリアデモ用

		//--新規エリア追加判定用
		if(start == null) start = beforeMapInfo;
		AppDebug.Log("firstShowList.Count = "+firstShowList.Count);
		AccountManager.AreaFirstShowList = firstShowList;
		foreach(int key in firstShowList){
			AppDebug.Log("⇒ "+key);
		}
		
		// When the saved start has the same group name as the current one and a battle area was
		// stored, that area stays selected. This path needs at least one non-rare area, or start
		// is null.
		if(SAStackManager.get("BEFORE_MAPPOINT") != null)
		{
			API_maingame_getMapInfo.areaDict beforeMapPoint = SAStackManager.get("BEFORE_MAPPOINT") as API_maingame_getMapInfo.areaDict;
			if(beforeMapPoint.QUEST_AREA_GROUP_NAME == start.QUEST_AREA_GROUP_NAME
				&& SAStackManager.get("BEFORE_BATTLE_AREA") != null)
			{
				//エリア内で難易度を変更した場合は元の難易度を選択する
				selectInfo = SAStackManager.get("BEFORE_BATTLE_AREA") as API_maingame_getMapInfo.areaDict;
			}else{
				//エリアごとでずれているので再度探す
				selectInfo = start;
			}
		}else{
			selectInfo = start;
		}
		SAStackManager.set("BEFORE_MAPPOINT",start);

		Vector3 nowVec = new Vector3((float)selectInfo.POS_X,(float)selectInfo.POS_Y,0);		
		//前回位置から新規エリアのデモよう
		if(beforeArea != null){
			Vector3 preVec = new Vector3((float)beforeArea.POS_X,(float)beforeArea.POS_Y,0);
			nowVec = preVec + (nowVec - preVec) * 0;
		}//新規エリアのデモよう
		
		// Centres the scroll view on the selected area without animation.
		dragAmountPos = getDragAmountPosVec((float)nowVec.x,(float)nowVec.y);
		
		_scrollView.SetDragAmount(dragAmountPos.x, dragAmountPos.y,false);
		updateButtonDelegate();
		
		//新規エリア追加判定用
		if(firstLocationDivNum > 0){
			// Controls stay disabled until the demo chain reaches checkDemoReq's final branch.
			showNewArea(firstLocationDivNum);
			_demoMode = DEMO_MODE.NEW_AREA;
			setControlButtonState(false);

		}else{
			checkDemoReq();
		}
	}
	
	/// <summary>
	/// Converts area coordinates to pixels centred on the map with y flipped: posX 0 gives -884 and
	/// 110 gives 884, posY 0 gives 1024 and 128 gives -1024.
	/// </summary>
	public static Vector3 getMapPosVec(float posX,float posY)
	{
		return new Vector3(MAP_SPLIT_W / MAP_SPLIT_SCALE_X * posX - MAP_SPLIT_W * 0.5f,-(MAP_SPLIT_H / MAP_SPLIT_SCALE_Y) * posY + MAP_SPLIT_H * 0.5f,0);
	}
	/// <summary>
	/// Turns area coordinates into a drag amount that centres the panel on them. Example: with a
	/// panel 768 wide, scrollW is 1000, and posX 55 gives (884 - 384) / 1000 = 0.5. Points near the
	/// edges fall outside 0..1, and a panel as large as the map divides by zero.
	/// </summary>
	public Vector3 getDragAmountPosVec(float posX,float posY)
	{
		float scrollW = MAP_SPLIT_W - _scrollPanel.width;
		float scrollH = MAP_SPLIT_H - _scrollPanel.height;

		float x1 = ((MAP_SPLIT_W * posX) / MAP_SPLIT_SCALE_X - (MAP_SPLIT_W - scrollW) * 0.5f) / scrollW;
		float y1 = ((MAP_SPLIT_H * posY) / MAP_SPLIT_SCALE_Y - (MAP_SPLIT_H - scrollH) * 0.5f) / scrollH;
		return new Vector3(x1,y1,0);
	}
#endregion マップポイント設定

#region 新規開放デモ
	/// <summary>
	/// 新規エリアデモ
	/// </summary>
	/// <param name="div">等分割数</param>
	private void showNewArea(int div)
	{
		Hashtable args = new Hashtable();
		args.Add("from", dragAmountPos);
		args.Add("delay", 1.1f);
		args.Add("easeType", "easeInOutQuad");
		args.Add("time", (float)div * 0.1f);
		args.Add("to", _demoCamPos);
		args.Add("onupdate", "updateDemoCam");
		args.Add("oncomplete", "startNewAreaDemo");
		iTween.ValueTo(this.gameObject,args);

	}
	/// <summary>
	/// デモカメラスクロール時の更新
	/// </summary>
	/// <param name="vec">Vec.</param>
	public void updateDemoCam(Vector3 vec)
	{
		dragAmountPos = vec;
		_scrollView.SetDragAmount(dragAmountPos.x,dragAmountPos.y,false);
	}
	/// <summary>
	/// デモカメラズーム時の更新
	/// </summary>
	/// <param name="vec">Vec.</param>
	public void updateDemoCamScale(Vector3 vec)
	{
		_pointRoot.localScale = vec;
	}
	/// <summary>
	/// 新規エリアデモ開始
	/// </summary>
	public void startNewAreaDemo()
	{
		AppDebug.Log("startNewAreaDemo() <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
	}

	/// <summary>
	/// クリスタルエリアデモ
	/// </summary>
	private void showCrystalArea()
	{
		Hashtable args = new Hashtable();
		args.Add("from", dragAmountPos);
		args.Add("delay", 0.5f);
		args.Add("easeType", "easeInOutQuad");
		args.Add("time", 11.0f /10);
		args.Add("to", _demoCamPos);
		args.Add("onupdate", "updateDemoCam");
		args.Add("oncomplete", "startCrystalAreaDemo");
		iTween.ValueTo(this.gameObject,args);
	}
	/// <summary>
	/// Takes the queue head, remembers it so checkDemoReq shows its unlock dialog once the
	/// animation ends, and for group code 1001 arms the manual tips.
	/// </summary>
	private void startCrystalAreaDemo(){
		UIObj_MapPoint cryst = _demoReqMapPointDic[AREA_TYPE.CRYSTAL][0];
		if (cryst.AreaDict.QUEST_AREA_GROUP_CODE == 1001) _isShowTips = true;
		_demoReqMapPointDic[AREA_TYPE.CRYSTAL].Remove(cryst);
		_firstCrystalAreaMapPoint = cryst;
		cryst.startShowCrystalAreaAnim(checkDemoReq);

	}

	/// <summary>
	/// Replaces only the first underscore with a space, and only when it is not the first
	/// character: "A_B_C" becomes "A B_C", and "_A" is unchanged.
	/// </summary>
	private string getAreaNameSplit(string baseName)
	{
		string areaName = baseName;
		int index = areaName.IndexOf("_");
		if (0 < index) {
			areaName = areaName.Substring(0, index) + " " + areaName.Substring(index + 1);
		}
		return areaName;
	}

	UIObj_MapPoint _firstCrystalAreaMapPoint;
	private bool _isShowTips;

	/// <summary>
	/// Advances the demo chain and runs as the callback of every point animation. A pending unlock
	/// dialog comes first, and closing it calls back here. Next comes a pan to the next queued
	/// crystal point, and with nothing left, demo mode ends. Example: with two queued points the
	/// order is pan, animation, dialog, pan, animation, dialog, then NONE.
	/// </summary>
	private void checkDemoReq()
	{
		AppDebug.Log("checkDemoReq() : _demoReqMapPointDic[AREA_TYPE.CRYSTAL].Count = " + _demoReqMapPointDic[(AREA_TYPE.CRYSTAL)].Count);
		AppDebug.Log("checkDemoReq() : _firstCrystalAreaMapPoint = " + _firstCrystalAreaMapPoint);
		if (_firstCrystalAreaMapPoint != null) {
			// Queued crystal points always have relation data, since the queueing check requires
			// it.
			API_maingame_getMapInfo.areaInfo aInfo = _firstCrystalAreaMapPoint.RelationAreaData.AreaInfo;
			var areaName = getAreaNameSplit(aInfo.QUEST_AREA_NAME);
			string msg = "「" + areaName + "」をクリアしたので\n\n";
			msg += "「[ffff00]" + _firstCrystalAreaMapPoint.AreaDict.QUEST_AREA_GROUP_NAME + "[-]」\n\n";
			msg += "に入れるようになりました。";
			UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "エリア解放", msg, false, delegate {
				_firstCrystalAreaMapPoint = null;
				checkDemoReq();
			}, string.Empty);
		} else if(_demoReqMapPointDic[(AREA_TYPE.CRYSTAL)].Count > 0){
			_demoMode = DEMO_MODE.CRYSTAL_AREA;
			setControlButtonState(false);
			var demoReqMapPoint = _demoReqMapPointDic[(AREA_TYPE.CRYSTAL)][0];
			API_maingame_getMapInfo.areaDict mapInfo = demoReqMapPoint.AreaDict;
			_demoCamPos = getDragAmountPosVec((float)mapInfo.POS_X,(float)mapInfo.POS_Y);
			showCrystalArea();
		}else{
			_demoMode = DEMO_MODE.NONE;
			setControlButtonState(true);
		}
		
	}
	/// <summary>
	/// Also toggles the footer navigation, found by name on each call so it must exist in the
	/// scene, and shows the input mask while controls are disabled.
	/// </summary>
	private void setControlButtonState(bool isEnable)
	{
		foreach(var button in _controlButtonList){
			setButtonActive(button.name,isEnable);
		}
		GameObject.Find("UIOverPageFooterGNavi").GetComponent<UIOverPageFooterGNavi>().SetButtonEnable(isEnable);
		_objButtonMask.SetActive(!isEnable);
	}

#endregion
#region ルート描画
	/// <summary>
	/// エリア間のルートマーカーを配置する
	/// </summary>
	/// <returns>分割数</returns>
	private int drawLine(API_maingame_getMapInfo.areaDict areaStart, API_maingame_getMapInfo.areaDict areaEnd, System.Action finishAction = null)
	{
		bool isDemo = finishAction != null;
		Vector3 vecStart = new Vector3((float)areaStart.POS_X,(float)areaStart.POS_Y,0);
		Vector3 vecEnd = new Vector3((float)areaEnd.POS_X,(float)areaEnd.POS_Y,0);
		Vector3 vecCnt1 = new Vector3((float)areaStart.LD_X,(float)areaStart.LD_Y,0);
		Vector3 vecCnt2 = new Vector3((float)areaEnd.RD_X,(float)areaEnd.RD_Y,0);

		// Length is measured in area units, approximated with 16 chords.
		float totalLength = getBezierTotalLength(vecStart, vecEnd, vecCnt1, vecCnt2, ROAD_POINT_BASE_DIV_NUM);
		int divNum = Mathf.RoundToInt(totalLength / ROAD_POINT_BASE);

		if(isDemo){
			_objWayList = new List<GameObject>();
		}

		int lastIndex = divNum - 1;
		// Starting at 2 leaves a gap next to the start area, and no marker is placed at the end
		// area.
		for(int i = 2; i < divNum; i++)
		{
			float time = getDivisionTime(vecStart, vecEnd, vecCnt1, vecCnt2, (float)i / (float)divNum, ROAD_POINT_BASE_DIV_NUM);
			Vector3 vec = getBezierVec(vecStart, vecEnd, vecCnt1, vecCnt2, time);
			GameObject objPoint = SACustomBehaviour.CreateWork(_objPrefPoint, _pointRoot, getMapPosVec(vec.x, vec.y));
			if(isDemo){
				objPoint.GetComponent<UIObjMap_RoadPoint>().SetData(i, i == lastIndex ? finishAction : null);
				_objWayList.Add(objPoint);
			}
		}
		// With 2 or fewer segments no marker exists to fire the finish action, so it runs at once.
		if(isDemo && lastIndex < 2){
			finishAction();
		}
		return divNum;
	}

	/// <summary>
	/// 3次ベジェ曲線上の座標
	/// </summary>
	private Vector3 getBezierVec(Vector3 vecStart, Vector3 vecEnd, Vector3 vecCnt1, Vector3 vecCnt2, float divTime)
	{
		float t = divTime;
		float rev = 1f - t;
		return rev * rev * rev * vecStart
			+ 3f * rev * rev * t * vecCnt1
			+ 3f * rev * t * t * vecCnt2
			+ t * t * t * vecEnd;
	}

	/// <summary>
	/// 3次ベジェ曲線の全長
	/// </summary>
	private float getBezierTotalLength(Vector3 vecStart, Vector3 vecEnd, Vector3 vecCnt1, Vector3 vecCnt2, int divNum = ROAD_POINT_BASE_DIV_NUM)
	{
		float totalLength = 0f;
		Vector3 prevVec = getBezierVec(vecStart, vecEnd, vecCnt1, vecCnt2, 0f);
		for(int i = 1; i <= divNum; i++)
		{
			Vector3 nowVec = getBezierVec(vecStart, vecEnd, vecCnt1, vecCnt2, (float)i / (float)divNum);
			float dx = nowVec.x - prevVec.x;
			float dy = nowVec.y - prevVec.y;
			totalLength += Mathf.Sqrt(dx * dx + dy * dy);
			prevVec = nowVec;
		}
		return totalLength;
	}

	/// <summary>
	/// 曲線の長さの割合から媒介変数を求める
	/// </summary>
	private float getDivisionTime(Vector3 vecStart, Vector3 vecEnd, Vector3 vecCnt1, Vector3 vecCnt2, float divTime, int divNum = ROAD_POINT_BASE_DIV_NUM)
	{
		// With too few samples, or with a fraction outside (0, 1), the fraction is used as the
		// parameter unchanged.
		if(divNum < ROAD_POINT_MIN_DIV_NUM) return divTime;
		if(divTime <= 0f || divTime >= 1f) return divTime;

		float[] lengthTable = new float[divNum + 1];
		Vector3 prevVec = getBezierVec(vecStart, vecEnd, vecCnt1, vecCnt2, 0f);
		lengthTable[0] = 0f;
		for(int i = 1; i <= divNum; i++)
		{
			Vector3 nowVec = getBezierVec(vecStart, vecEnd, vecCnt1, vecCnt2, (float)i / (float)divNum);
			float dx = nowVec.x - prevVec.x;
			float dy = nowVec.y - prevVec.y;
			lengthTable[i] = lengthTable[i - 1] + Mathf.Sqrt(dx * dx + dy * dy);
			prevVec = nowVec;
		}

		//全長に対する割合にする
		for(int i = 1; i <= divNum; i++)
		{
			lengthTable[i] /= lengthTable[divNum];
		}

		int index = 0;
		for(; index < divNum; index++)
		{
			if(divTime >= lengthTable[index] && divTime <= lengthTable[index + 1]) break;
		}
		if(index >= divNum) return divTime;

		float range = lengthTable[index + 1] - lengthTable[index];
		// Keeps a zero-length segment from dividing by zero.
		if(range < 0.0001f) range = 0.0001f;
		float rate = (divTime - lengthTable[index]) / range;
		return (index * (1f - rate) + (index + 1f) * rate) / divNum;
	}
#endregion
#region API
	/// <summary>
	/// API通信
	/// </summary>
	/// <param name="apiParam">API通信用のパラメータ</param>
	private void SetApiCall(Dictionary<string, string> apiParam = null)
	{
		//マップ情報取得
		var isApiSuccess = AppPageBaseCallWebAPI(DRWwwManager.API.MAINGAME_GET_MAPINFO, apiParam);
		if (isApiSuccess) 
		{
			//用事なし
		}
	}
	//API通信時のコールバック
	protected override void AppPageBaseAPICallback(APICallHandler handle, DRWwwBase.Header header)
	{
		switch (handle.APICode)
		{
			case DRWwwManager.API.MAINGAME_START_QUEST:
				{
					API_maingame_startQuest.result startQuestResult = 
						header.getResult<API_maingame_startQuest.result>();

					//問題なければシーンを進める
					if(!startQuestResult.isError)
					{
						SAStackManager.set(startQuestResult);
						SAUISystemManager.setScreenChange("RES_ID_UIScreenMainGame");
						
					}
				}
				break;
			case DRWwwManager.API.MAINGAME_GET_MAPINFO:
				{
					//マップ情報取得の最終通信
					_mapResult = header.getResult<API_maingame_getMapInfo.result>();
					// EncountInfo and LAST_QUEST_ID are stacked for other pages; a quest ID of 0
					// hides the resume-battle button.
					_encountInfo = new UIPageMap_Encount.EncountInfo(_currentQuestMapCode, _mapResult);
					SAStackManager.set(_encountInfo);
					_lastQuestID = _mapResult.questId;
					_lastQuestStatus = _mapResult.questStatus;
					SAStackManager.set("LAST_QUEST_ID", _mapResult.questId);

					//受けているクエストがあれば戦闘に戻る
					if (_lastQuestID == 0)
					{
						_buttonConnectBattle.gameObject.SetActive(false);
					}
					else
					{
						SAStackManager.set("BATTLE_BUTTON", _buttonConnectBattle);
					}

					AppDebug.LogWarning("現在のクエスト：" + _lastQuestID + " ステータス:" + _lastQuestStatus);

					//難易度変更ポップアップを生成
					_popMapMove.Clear();

					// The popup is shown only if it has items, with the first one selected.
					_popMapMove.gameObject.SetActive(true);
					if(_popMapMove.items.Count > 0){
						_popMapMove.value = _popMapMove.items[0];
					}else{
						_popMapMove.gameObject.SetActive(false);
					}
					
					//マップポイントの設定処理
					ChangeDifficulty();
					
					//ユーザー情報取得
					Dictionary<string, string> apiParam = new Dictionary<string, string>() {
						{ "target_user_id", UserInfoManager.Instance.GetUserId().ToString() }
					};
					// The user info request goes through APICallbackFunc rather than this switch.
					DRWwwManager.Instance.callWebAPI2(DRWwwManager.API.USER_GET_INFO, APICallbackFunc, apiParam);
				}
				
				break;
			case DRWwwManager.API.USER_USEGEM:
				_apResult = header.getResult<API_user_useGem.result>();
				break;
		}
	}
	
	
	/// <summary>
	/// マップイベント情報の取得
	/// </summary>
	/// <returns>The map event info.</returns>
	/// <param name="param">Parameter.</param>
	private API_maingame_getMapInfo.mapInfo GetMapInfo(API_maingame_getMapInfo.result param, int code)
	{
		foreach(API_maingame_getMapInfo.mapInfo info in param.mapInfoList)
		{
			if(_currentQuestMapCode == info.QUEST_MAP_CODE)
			{
				return info;
			}
		}
		return null;
	}
	
	/// <summary>
	/// If the base handles the start page, nothing else runs. Otherwise it plays the show animation
	/// of the visible battle and relief buttons and opens manual 10013 once tips are armed and no
	/// demo is running.
	/// </summary>
	protected override bool isPopPageOnStartPage() {
		if (base.isPopPageOnStartPage()) return true;

		if(_buttonConnectBattle.gameObject.activeSelf)
			_buttonConnectBattle.GetComponent<Animator>().SetBool ("showFlg", true);

		if(null != _btNowRelief && _btNowRelief.gameObject.activeSelf)
			_btNowRelief.GetComponent<Animator>().SetBool ("showFlg", true);

		if (_isShowTips && _demoMode == DEMO_MODE.NONE){
			_isShowTips = false;
			if(UIPageOther_Manual.Status.IsDisplayFirstManual("10013")){
				SAStackManager.set("UIPageOther_Manual::ManualCode","10013");
				OwnerScreenManager.PageOpen("RES_ID_UIPageOther_Manual",true);
			}
		}

		return false;
	}
	
	protected override bool AppPageBaseAPIPopOnStartPage() 
	{
		switch (APILastCallhandler.APICode)
		{
		case DRWwwManager.API.MAINGAME_GET_MAPINFO:
			CheckCurrentStatus(_encountInfo);
			break;
		case DRWwwManager.API.USER_USEGEM:
			// Error code -108 offers the shop, other negative codes are ignored, and success shows
			// a dialog and refreshes the AP display from the result.
			if (_apResult.ERR_CODE < 0) {
				switch (_apResult.ERR_CODE) {
				case -108:
					//宝石足りない場合の処理
					UIPageCommon_YesNoDialog.OpenDialog(OwnerScreenManager, "回復できません", "ソウルジェムが足りません\n購入しますか？", string.Empty, (dialogResult) => {
						if (dialogResult) {
							SAUISystemManager.setScreenChange("RES_ID_UIScreenShop".ToUpper());
						}
					});
					break;
				default:
					break;
				}
			} else {
				//回復がうまくいった場合、スキップ出来ないのでダイアログで表示
				UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "確認", "APを回復しました！", true);
				SetAPInfo(_apResult.AP, _apResult.MAX_AP, _apResult.apRecoveryTime, _apResult.AP_MAX_RECOVERY_TIME, _apResult.GEM);
			}
			break;
		default:
			break;
		}
		return false;
	}

#endregion

	/// <summary>
	/// With two or more touches, scrolling is nearly frozen so dragging does not fight the pinch.
	/// Spreading the fingers by 100 px adds 100 / 2 × 0.004 = 0.2 to the scale, clamped to
	/// 0.5..1.0. The drag amount is then recomputed for the new scale so the view keeps its place.
	/// With fewer than two touches normal scrolling returns.
	/// </summary>
	void PinchInOut() {

		if (Input.touchCount >= 2)
		{
			//2本指の取得
			var touchOne = Input.GetTouch(0);
			var touchOther = Input.GetTouch(1);

			_scrollView.customMovement = new Vector2 (0.0001f, 0.0001f);

			if (touchOther.phase == TouchPhase.Began) {

				//初期の2本指の距離を取得しておく
				pinchLength = Vector2.Distance(touchOne.position, touchOther.position);
	            // The moved branch below reads this panel, so it is fetched when the pinch begins.
	            if(_scrollPanel == null) {
	                _scrollPanel = _scrollView.GetComponent<UIPanel>();
	            }
			}

			//2本指が動いてる場合
			else if (touchOne.phase == TouchPhase.Moved && touchOther.phase == TouchPhase.Moved) 
			{
				//2本指の現在の距離を取得
				var currentLength = Vector2.Distance(touchOne.position, touchOther.position);
				
				mapSize -= (pinchLength - currentLength) / 2 * 0.004f;

				float minScaleValue = 0.5f;
				float maxScaleValue = 1.0f;
				
				mapSize = Mathf.Clamp (mapSize, minScaleValue, maxScaleValue);
				
				_pointRoot.localScale = new Vector2 (mapSize, mapSize);
				
				//ピンチして距離を更新
				pinchLength = currentLength;
				//ピンチしたら、現在のdragAmountを計算しておき、手を離した時に反映する
				float scrollOffsetX = ((MAP_SPLIT_W * mapSize) - _scrollPanel.width) / 2 + _scrollPanel.clipSoftness.x;
				float scrollOffsetY = ((MAP_SPLIT_H * mapSize) - _scrollPanel.height) / 2 + _scrollPanel.clipSoftness.y;

		        pinch_x = (_scrollPanel.clipOffset.x + scrollOffsetX) / (scrollOffsetX * 2);
        		pinch_y = (-_scrollPanel.clipOffset.y + scrollOffsetY) / (scrollOffsetY * 2);

				_scrollView.ResetPosition();
				_scrollView.SetDragAmount (pinch_x, pinch_y, false);
			}
		} else {
			_scrollView.customMovement = new Vector2 (1, 1);
		}
	}


	/// <summary>
	/// The experience detail is shown only while the level button is held.
	/// </summary>
	public void LevelButtonOnPress()
	{
		_exp_detail.SetActive(true);
	}
	public void LevelButtonOnRelease()
	{
		_exp_detail.SetActive(false);
	}

	/// <summary>
	/// Searches every area group for an area with this code and returns the first match paired with
	/// its group, or null when none matches.
	/// </summary>
	private RelationAreaData getRelationAreaData(int relationAreaCode)
	{
		foreach (var areaDict in _mapResult.areaDict) {
			var areaInfo = areaDict.areaList.Find( info => info.QUEST_AREA_CODE == relationAreaCode);
			if (areaInfo != null) return new RelationAreaData(areaDict, areaInfo);
		}
		return null;
	}
}
