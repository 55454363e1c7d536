/*
 * Runs the notice screen. UIInit waits for the cell prefab to load before marking init complete,
 * isPopPageOnStartPage requests the notice list, and the success callback rebuilds one
 * UIObjOther_InfoCell per message under the table. On back, the REG_IDs of cells whose
 * GetNewSelect is true are sent in one request before returning to the previous page. Banner taps
 * and the static BannerSceneTransition send a notice either to a web view dialog or to a screen
 * chosen by its division code.
 */
using WeldaNex;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// お知らせ画面
/// </summary>
public class UIPageInfo_Top : UIPageAppBase
{
	public const string LIST_OBJ_RES_ID = "RES_ID_UIOBJOTHER_INFOCELL";
	public const	float	GRID_OVER_TOP_MAX		= 330.0f;
	public const	float	GRID_OVER_UNDER_MAX	= 110.0f;
	[SerializeField]
	private	GameObject	_uIObj_ItemListFrame;
	
	private	List<UIObjOther_InfoCell>	_cellObjects = new List<UIObjOther_InfoCell>();

	[SerializeField]
	private	UITable	_tableRoot;

	[SerializeField]
	private	UIScrollView	_scrollRoot;

	[SerializeField]
	private	GameObject	_LoadLabel;

	/// <summary>お知らせ取得APIの結果</summary>
	private API_info_getInfo.result		_info_getListAPIResult	= new API_info_getInfo.result();

	//API読み込みができただろうか
	private	bool	apiLoadFlag;

	//----------------------------------------------
	protected override void UIInit()
	{
		// Init stays incomplete until the cell prefab is loaded, because DisplayPage instantiates
		// it.
		StartCoroutine(LoadEndWait());
	}


	protected override void UIShowContentTriggerd()
	{
		base.UIShowContentTriggerd();

		_scrollRoot.ResetPosition();
	}


	//-------------------------------------
	protected override void APISuccessCallback(DRWwwBase.Header header)
	{
		// Without a table, the result is dropped and the page is left as it is.
		if (_tableRoot == null)
		{
			return;
		}


		_info_getListAPIResult = header.getResult<API_info_getInfo.result>();
		DisplayPage();
	}

	//--------------------------------------
	private IEnumerator LoadEndWait()
	{
		SACB_GetObjectRequest(LIST_OBJ_RES_ID, typeof(GameObject));

		while(!SACB_IsPrefabLoadEnd()) yield return 0;

		SetInitComplete();
		yield return 0;
	}

	//-------------------------------------
	/// <summary>受け取った値を元にお知らせ表示ページを作成する</summary>
	private void DisplayPage()
	{
		//読み込み中メッセージを非表示
		_LoadLabel.SetActive(false);

		//前に作られたオブジェクトを削除するよ
		foreach (UIObjOther_InfoCell obj in _cellObjects)
		{
			// Detaching before Destroy removes the old cell from the table at once, since Unity
			// finishes Destroy only at the end of the frame and Reposition would otherwise still
			// see it.
			obj.transform.parent = null;
			Destroy(obj.gameObject);
		}
		_cellObjects = new List<UIObjOther_InfoCell>();

		API_info_getInfo.result result = _info_getListAPIResult;
		// Cell names continue from the server's offset: with offset 20, the cells get the suffixes
		// 21, 22 and so on.
		int offset = (int)result.offset;

		foreach(API_info_getInfo.messageInfo o in result.messageInfoList)
		{
			offset++;
			
			GameObject createObj = CreateWork(SACB_GetLoadedPrefab<GameObject>(LIST_OBJ_RES_ID) , _tableRoot.transform);
			createObj.name += offset.ToString();

			UIObjOther_InfoCell infoCell = createObj.GetComponent<UIObjOther_InfoCell>();
			if (infoCell)
			{
				infoCell.SetData(o);
			}

			_cellObjects.Add(infoCell);
		}

		// The table is laid out and the scroll reset only after every cell has its final height
		// from SetData.
		_tableRoot.Reposition();
		_scrollRoot.ResetPosition();
		updateButtonDelegate();
	}

	/// <summary>API経由でお知らせを読み込む</summary>
	private void LoadNoticeInfo()
	{
		_LoadLabel.SetActive(true);
		
		Dictionary<string, string>	wwwParam	= SAStackManager.get<Dictionary<string, string>>();
		DRWwwManager.Instance.callWebAPI2(DRWwwManager.API.INFO_GETINFO , APICallbackFunc, wwwParam);
	}
	protected override void Error()
	{
		SAUISystemManager.setScreenChange(UIScreenMypage.RES_ID);
	}

	//----------------------------------------------
	protected override void UIButtonClicked(UIButton btn)
	{
		switch(btn.name)
		{
			// 戻るボタン
			case "btBack":
				// Parameters are numbered from 1: two selected cells send reg_id1, reg_id2 and
				// reg_id_count 2.
				Dictionary<string, string>	wwwParam		= new Dictionary<string, string>();
				int							newInfoCount	= 0;

				foreach(UIObjOther_InfoCell o in _cellObjects)
				{
					if(o.GetNewSelect())
					{
						newInfoCount++;
						wwwParam.Add("reg_id"+newInfoCount.ToString(), o.GetMessageInfo().REG_ID.ToString());
					}
				}
				wwwParam.Add("reg_id_count" ,newInfoCount.ToString());
				
				// The update request is made only when a cell was selected, and BackPage is called
				// right after in either case.
				if(newInfoCount > 0)
				{
					DRWwwManager.Instance.callWebAPI2(DRWwwManager.API.INFO_SETINFO , APICallbackFunc, wwwParam);
				}
				OwnerScreenManager.BackPage();
				break;
			
			case "btBanner":
				GameObject				parent		= btn.gameObject.transform.parent.gameObject;
				UIObjOther_InfoCell		infoCell	= parent.GetComponent<UIObjOther_InfoCell>();
				API_info_getInfo.messageInfo info = infoCell.GetMessageInfo();
		
				// A LINK_DIV of 0 falls back to INFORMATION_DIV, so the notice's own category
				// picks the destination.
				int divCode = info.LINK_DIV;
				if(divCode == 0)
				{
					divCode = info.INFORMATION_DIV;
				}
				BannerSceneTransition(OwnerScreenManager, divCode, info.TRANSITION_URL, info.LINK_DETAIL);
				break;
		}
	}


	//----------------------------------------------
	public static void BannerSceneTransition(SAUIContentManager manager, int divCode, string setTransitionURL = null, int detail = -1)
	{
		// A non-empty URL takes precedence over the division code and opens in a web view dialog.
		if(string.IsNullOrEmpty(setTransitionURL) == false)
		{
			UIPageCommon_WebViewDialog.openDialog(manager, string.Empty, setTransitionURL, null);
		} 
		else
		{
			switch(divCode)
			{
		  // Code 10 and unknown codes do nothing. Code 30 passes detail to the gacha screen, 40
		  // and 41 open different shop tabs, and 99 calls BannerWall in landscape orientation.
		  case 10:
		    break;
		  // イベント
		  case 20:
				SAUISystemManager.setScreenChange(UIScreenMap.RES_ID, UIPageMap_EventMain.RES_ID);
		    break;
		  // 特別ガチャ
		  case 30:
				SAUISystemManager.setScreenChange(UIScreenGacha.RES_ID, new UIScreenGacha.Sender(detail));
				
		    break;
		  // アイテムショップ
		  case 40:
				SAUISystemManager.setScreenChange(UIScreenShop.RES_ID, new UIScreenShop.Sender(UIPageGemShop.TAB_LIST.CASH_ITEM));
				
		    break;
		  case 41:
				SAUISystemManager.setScreenChange(UIScreenShop.RES_ID, new UIScreenShop.Sender(UIPageGemShop.TAB_LIST.SOUL_GEM));
		    break;
		  // 広告枠
		  case 99:
		    NoahUnity.Noah.Instance.BannerWall(NoahUnity.Noah.Orientation.LANDSCAPE);
		    break;
		  default:
		    break;
		}
		}
	}

	//-------------------------------------
	protected override bool isPopPageOnStartPage()
	{
		// Requests the notice list each time this hook runs, and then returns false.
		LoadNoticeInfo();
		return false;
	}
}
