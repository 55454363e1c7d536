/*
 * Runs the battle menu overlay: the remaining time, the join count, the wave counter, the auto
 * battle toggle and, in raid battles, a paged stamp picker with a send cooldown. LoadData loads
 * the cell, page and pager prefabs and builds the stamp panel. It then waits for MGManager.InitEnd
 * before it reads the battle end time and, in raids, creates the raid gauge and the stamp manager.
 * Every arrow press, swipe and panel opening goes through SetPagerSprite, which keeps the pages,
 * the pager dots and the current page index in step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;

public class UIOverPageMainGame_MenuPage : SAUIOverFrameBase
{
	public const string    CELL_OBJ_RES_ID = "RES_ID_UIOBJECTMAINGAME_STAMPCELL"; 
	public const string    LIST_OBJ_RES_ID = "RES_ID_UIOBJECTMAINGAME_STAMPLISTCELL"; 
	public const string    PAGER_OBJ_RES_ID = "RES_ID_UIOBJ_PAGERCELL"; 
	public const string ON_PAGER_SPRITE_NAME = "Common_UI_deco_common_point_01";
	public const string OFF_PAGER_SPRITE_NAME = "Common_UI_deco_common_point_02";

	/// <summary>
	/// STAMP_NUM cells are split into pages of CELL_STAMP_NUM, so 12 and 8 give one page of 8 and
	/// one page of 4.
	/// </summary>
	public const int    STAMP_NUM		 = 12;
	public const int	CELL_STAMP_NUM		 = 8;
	public const int	CELL_DEPTH_NUM		 = 700;
	public const float  CELL_GRID_POS_Y	 = 58.0f;
	
	public const float  STAMP_WAIT_TIME_MAX	= 5.0f;

	[SerializeField] protected UILabel _labelRemineTime; 
	[SerializeField] protected GameObject _goAutoButoon; 
	[SerializeField] protected GameObject _goRushMenuBar; 
	[SerializeField] protected UILabel _labelRushCount; 
	[SerializeField] protected GameObject _goRaidMenuBar; 
	[SerializeField] protected GameObject _buttonStamp;

	[SerializeField] protected GameObject _stampPanel;
	[SerializeField] protected UILabel _labelJoinCount;
	[SerializeField] protected UIGrid _grid;
	[SerializeField] protected UIGrid _pagerGrid;
	[SerializeField] protected UIScrollView _scrollView; 

	[SerializeField] protected GameObject _goLeftArrow; 
	[SerializeField] protected GameObject _goRightArrow; 

	[SerializeField] protected GameObject _goTopFrame; 
	[SerializeField] protected GameObject _goBottomFrame; 

	/// <summary>
	/// SetPagerSprite walks _pagerList and reads _pageList at the same index, so it expects one
	/// page for each pager dot.
	/// </summary>
	List<UIObjectMainGame_StampCell> _stampCellList = new List<UIObjectMainGame_StampCell>();
	List<UISprite> _pagerList = new List<UISprite>();
	List<GameObject> _pageList = new List<GameObject>();
	System.DateTime _battleEndTime;
	/// <summary>
	/// Index of the page currently shown. Arrows and swipes change it first, and SetPagerSprite
	/// then clamps it and writes the clamped value back.
	/// </summary>
	int _nawPageNum = 0;
	float _stampWaitTime = 0;

	//--------------------------------!!UI_EVENT_PROC!!
	protected override void UIInit()
	{
		_stampPanel.SetActive(false);

		this.StartCoroutine(LoadData());
	}

	IEnumerator LoadData()
	{
		this.SACB_GetObjectRequest(CELL_OBJ_RES_ID, typeof(GameObject));
		this.SACB_GetObjectRequest(LIST_OBJ_RES_ID, typeof(GameObject));
		this.SACB_GetObjectRequest(PAGER_OBJ_RES_ID, typeof(GameObject));
		while(!this.SACB_IsPrefabLoadEnd())
		{
			yield return 0;
		}
		SetStampPanel();

		while( !MGManager.InitEnd ) yield return 0;

		_battleEndTime = MGManager.Battle.getBattleEndTime;
		
		//レイドならばゲージを初期化
		if(MGManager.Battle.IsRaidBattle)
		{
			SACustomBehaviour.CreateWork( MGManager.Prefab.get<GameObject>("RES_ID_UIOBJECTMAINGAME_GAUGERAIDBOSS") , this.CacheTransform ); 
			GameObject stampObj = SACustomBehaviour.CreateWork( MGManager.Prefab.get<GameObject>("RES_ID_UIOBJECTMAINGAME_STAMPMANAGER") , this.CacheTransform ); 
			stampObj.transform.parent = this.gameObject.transform.parent;	//parentを設定しないとスタンプが一時停止中も表示される
		}

		SetInitComplete();
		yield return null;
	}
	
	protected override void UIInitEnd()
	{
		base.UIInitEnd();
		
		_goAutoButoon.SetActive(MGManager.Battle.IsAuto);

		bool raid = MGManager.Battle.IsRaidBattle;

		_goRushMenuBar.SetActive(!raid);
		if(!raid)
		{
			// WaveCount is shown one-based, so with WaveCount 0 and WaveCountMax 3 the label reads
			// 1/3.
			setRushInfo( MGManager.Battle.WaveCount+1 , MGManager.Battle.WaveCountMax );
		}

		_goRaidMenuBar.SetActive(raid);
		_buttonStamp.SetActive(raid);

		if(MGManager.isTutorial)
		{
			_goTopFrame.SetActive(false);
			_goBottomFrame.SetActive(false);
		}
	}
	
	protected override void UIUpdate()
	{
	    if(MGManager.IsActive)
		{
			System.TimeSpan ts = _battleEndTime - System.DateTime.Now;
			// Negative parts are clamped to 0, so the label stays at 00:00 once the end time has
			// passed. Only the Minutes and Seconds components are used, so hours are not shown.
			_labelRemineTime.text = string.Format("{0:00}:{1:00}",Mathf.Max(0,ts.Minutes) ,Mathf.Max(0,ts.Seconds) );
			_labelJoinCount.text = MGManager.SoulBurst.GetUserCount+"/10";
			setRushInfo( MGManager.Battle.WaveCount+1 , MGManager.Battle.WaveCountMax );

			// Counts down only while a cooldown is running, and re-enables the stamp button when
			// it reaches zero.
			if(MGManager.Battle.IsRaidBattle && _stampWaitTime > 0.0f)
			{
				_stampWaitTime -= Time.deltaTime;
				if(_stampWaitTime <= 0.0f)
				{
					_stampWaitTime = 0.0f;
					this.setButtonActive( "btStamp" , true );
				}
			}
		}
	}
	
	protected override void UIButtonClicked( UIButton btn )
	{
		// Buttons are told apart by their GameObject name, and any name not listed here opens the
		// pause menu.
		switch(btn.name)
		{
		case "btChat":
			OwnerScreenManager.PageOpenOverFrame("RES_ID_UIPageChat");
			break;

		case "btAutoBattle":	//オートボタン
		case "btAutoBattleCancel":
			MGManager.Battle.setAuto(!MGManager.Battle.IsAuto);
			_goAutoButoon.SetActive(MGManager.Battle.IsAuto);
			break;

		case "btStamp":
			_stampPanel.SetActive(true);
			SetPagerSprite(_nawPageNum);
			updateButtonDelegate();
			break;

		case "btClose":
			_stampPanel.SetActive(false);
			break;

		case "btStampCell":
			_stampPanel.SetActive(false);

			GameObject gomoji = btn.gameObject.transform.parent.gameObject;
			UIObjectMainGame_StampCell stampCell = gomoji.GetComponent<UIObjectMainGame_StampCell>();
			//演出を再生                       
			UIObjectMainGame_StampManager.Instance.SetStamp(stampCell.StampID,AccountManager.UserName);

			// The stamp is drawn locally before it is sent. The button stays disabled until
			// UIUpdate brings _stampWaitTime back down to zero.
			this.setButtonActive( "btStamp" , false );
			_stampWaitTime = STAMP_WAIT_TIME_MAX;

			MGManager.SoulBurst.SendStampMessage(stampCell.StampID);

			break;
		
		case "btRightArrow":
			_nawPageNum += 1;
			SetPagerSprite(_nawPageNum);
			break;

		case "btLeftArrow":
			_nawPageNum -= 1;
			SetPagerSprite(_nawPageNum);
			break;

		default:
			OwnerScreenManager.PageOpenOverFrame("RES_ID_UIPageMainGame_PauseMenu");
			break;
        }
    }

	/// <summary>
	/// スタンプパネルを構築
	/// </summary>
	public void SetStampPanel()
	{
		// Creates the cells in order with IDs 1 to STAMP_NUM. Each time the number of kept cells
		// reaches a multiple of CELL_STAMP_NUM, that full group becomes a page, and any leftover
		// cells form a final shorter page.
		int forCount = 0;

		for(int num = 0 ; num < STAMP_NUM ; num++)
		{                            
			GameObject setObj = CreateWork(this.SACB_GetLoadedPrefab<GameObject>(CELL_OBJ_RES_ID),_grid.transform);
			UIObjectMainGame_StampCell cell = setObj.GetComponent<UIObjectMainGame_StampCell>();
			if(cell != null)
			{
				forCount++;
				cell.SetData(num+1);
				_stampCellList.Add(cell);
				cell.onDragButton.callback = SwapPage;

				//8の倍数なら親を作成
				if (_stampCellList.Count % CELL_STAMP_NUM == 0)
				{
					// forCount equals the kept cell count at this point, so with 8 cells the page
					// starts at index 0 and takes 8 cells.
					SetListObj(_stampCellList,forCount - CELL_STAMP_NUM, CELL_STAMP_NUM);
				}

			}
			else
			{
				Destroy(setObj);
			}
		}

		//余りが発生する場合は最後にもう一度実行
		if (_stampCellList.Count % CELL_STAMP_NUM != 0)
		{
			// With 12 cells the remainder is 4, so the last page starts at index 8 and holds 4
			// cells.
			SetListObj(_stampCellList, forCount - (_stampCellList.Count % CELL_STAMP_NUM), (_stampCellList.Count % CELL_STAMP_NUM));
		}

		SetPagerSprite(0);

		_grid.Reposition();
		_scrollView.ResetPosition();
	}

	/// <summary>
	/// スタンプリストのページを作成
	/// </summary>
	/// <param name="stampCellObjects"></param>
	/// <param name="stertNum"></param>
	/// <param name="setNum"></param>
	public void SetListObj(List<UIObjectMainGame_StampCell> stampCellObjects,int stertNum,int setNum = CELL_STAMP_NUM)
	{
		//表示数が不正
		if (setNum <= 0) {AppDebug.LogError("エラー : 設定数が小さすぎます"); return; }

		// Each call creates one page under _grid and one pager dot under _pagerGrid, then moves
		// setNum cells into the page, starting at stertNum.
		GameObject createObj = CreateWork(this.SACB_GetLoadedPrefab<GameObject>(LIST_OBJ_RES_ID),_grid.transform);
		UIObjectMainGame_StampListCell list = createObj.GetComponent<UIObjectMainGame_StampListCell>();

		//ページャーを作成
		GameObject createPager = CreateWork(this.SACB_GetLoadedPrefab<GameObject>(PAGER_OBJ_RES_ID), _pagerGrid.transform);
		createPager.name = "Pager";
		UISprite createPagerSprite = createPager.GetComponent<UISprite>();
		if (createPagerSprite)
		{
			createPagerSprite.depth = CELL_DEPTH_NUM;
			_pagerList.Add(createPagerSprite);
		}
		else { AppDebug.LogError("UISprite=NULL"); }

		//コンポーネントがないため起動せず
		if (list == null) { AppDebug.LogError("エラー : コンポーネントがありません"); return; }
		//オブジェクト数が不正
		if (stampCellObjects.Count-1 < stertNum) { AppDebug.LogError("エラー : オブジェクトがありません Count=" + stampCellObjects.Count); return; }

		//実行
		for(int num = 0;num < setNum;num++)
		{
			list.SetObj(stampCellObjects[stertNum + num].gameObject);
		}

		//個数が少ないときは位置を中央に
		if(stampCellObjects.Count - stertNum <= 4)
		{
			// A page starting at 8 out of 12 cells has 4 cells left, so its grid is moved to
			// CELL_GRID_POS_Y. The check counts the cells remaining in the whole list, not setNum.
			list.SetGridPosY(CELL_GRID_POS_Y);
		}

		//右・左ドラッグ可
		createObj.GetComponent<OnDragButton>().callback = SwapPage;

		//整列
		list.Reposition();
		_pageList.Add(createObj);
	}

	/// <summary>
	/// ページャーの画像を変更
	/// </summary>
	/// <param name="num"></param>
	public void SetPagerSprite(int num)
	{
		// Clamps num to the range 0 to _pagerList.Count-1, so with 2 pages a num of 5 becomes 1.
		// It then turns every dot off and disables centering on every page, and lights the chosen
		// dot and enables centering only on its page.
		int forCount = 0;
		//値が不正
		if (num < 0) { num = 0; }
		else if (num >= _pagerList.Count-1) { num = _pagerList.Count-1; }

		//全ページを灰色に設定
		foreach (UISprite sprite in _pagerList)
		{
			sprite.spriteName = OFF_PAGER_SPRITE_NAME;
			_pageList[forCount].GetComponent<UICenterOnChild>().enabled = false;
			forCount++;
		}

		//選択されたページを赤黒に設定
		if(_pagerList.Count > num && num >= 0)
		{
			_pagerList[num].spriteName = ON_PAGER_SPRITE_NAME;
			_pageList[num].GetComponent<UICenterOnChild>().enabled = true;
		}

		//連打防止指定
		if(num == 0) { _goLeftArrow.GetComponent<UIButton>().isEnabled = false; }
		else { _goLeftArrow.GetComponent<UIButton>().isEnabled = true; }
		// The left arrow is disabled on the first page and the right arrow on the last page, so
		// arrow presses cannot move past either end.
		if(num == _pagerList.Count-1) { _goRightArrow.GetComponent<UIButton>().isEnabled = false; }
		else { _goRightArrow.GetComponent<UIButton>().isEnabled = true; }

		//ページ記憶
		_nawPageNum = num;
	}

	/// <summary>
	/// true moves to the next page and false to the previous one, and SetPagerSprite handles the
	/// clamping.
	/// </summary>
	public void SwapPage(bool swapLeft)
    {
		if(swapLeft)
		{
			//左にスワイプ
			_nawPageNum += 1;
			SetPagerSprite(_nawPageNum);
		}
		else
		{
			//右にスワイプ
			_nawPageNum -= 1;
			SetPagerSprite(_nawPageNum);

		}
	}

	public void setRushInfo(int current,int max)
	{
		_labelRushCount.text = current+"/"+max;
	}

}
