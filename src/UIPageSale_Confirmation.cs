/*
 * Confirms the sale of the characters chosen on the sale top page. LoadEndWait reads the selection
 * from SAStackManager, creates one thumbnail per character, totals SELL_VM into the price label
 * and records whether high-rarity, high-rank or awakened characters are included. btYes shows a
 * yes/no warning for the first such flag or sells at once; a yes answer sets _swapFlag, which
 * UIUpdate turns into LoadData once touch is enabled. LoadData sends SELL_EXECUTE and the callback
 * opens the result page. The footer navigation is disabled while this page or the request is
 * active and re-enabled on callback, error, cancel or back.
 */
using System.Collections;
using System.Collections.Generic;
using WeldaNex;
using UnityEngine;


/// <summary>
/// 売却確認UI
/// </summary>
public class UIPageSale_Confirmation : UIPageAppBase
{

	#region member 定数

	public const string LIST_OBJ_RES_ID = "RES_ID_UIOBJ_CHARACTERTHUMBNAIL";    // キャラ一覧を作るオブジェクトリソースID
	/// <summary>
	/// A character counts as high rarity only when RARE_RANK is above this: 31 sets the flag, 30
	/// does not.
	/// </summary>
	public const int RARE_RANK_BORDER = 30;		//４以上のレア
	/// <summary>
	/// A character counts as high rank only when RANK is above this: 3 sets the flag, 2 does not.
	/// </summary>
	public const int RANK_BORDER = 2;			//4以上のランク
	private bool _highRareFlag = false;			//レアランクが４以上
	private bool _arousalFlag = false;          // 覚醒済み
	private bool _highRankFlag = false;         // ランクが４以上
	/// <summary>
	/// Set by a yes answer in Confirmationg and consumed by UIUpdate, which then sends the sale.
	/// </summary>
	private bool _swapFlag = false;				//売却承諾
	/// <summary>
	/// Set after any warning dialog answer so isPopPageOnStartPage acts once for it.
	/// </summary>
	private bool _popPageFlag = false;
	private bool _apiLoadFlag = false;

	#endregion // member 定数
	// ----------------------------------------
	#region member 変数

	[SerializeField]
	UILabel _label = null;

	[SerializeField]
	UIGrid _gridRoot = null;			// 選択したキャラリスト

	// ----------------------------------------
	// ロード中
	[SerializeField]
	GameObject _loadObj = null;

    // ----------------------------------------

	private List<GameObject> _cellObjects = new List<GameObject>();

	/// <summary>
	/// Replaced by the stacked selection both when the page loads and when the sale is sent.
	/// </summary>
	private List<API_item_getList.charaInfo> _charaInfoList = new List<API_item_getList.charaInfo>();
	#endregion // member 変数
	// ----------------------------------------
	#region Overrid

    /// <summary>
    /// UIの初期化
    /// </summary>
    protected override void UIInit()
    {
		// Footer navigation is disabled while the confirmation is open.
		if(UIOverPageFooterGNavi.Instance != null)
			UIOverPageFooterGNavi.Instance.SetButtonEnable(false);
		else
			AppDebug.LogError("UIOverPageFooterGNavi=NULL");
		
        StartCoroutine( LoadEndWait() );
    }

	IEnumerator LoadEndWait()
	{
		// 売却選択一覧で使うオブジェクトをロードしておく
		this.SACB_GetObjectRequest( LIST_OBJ_RES_ID, typeof( GameObject ) );

		while( !SACB_IsPrefabLoadEnd() )
			yield return 0;




		// 表示データ生成
		int priceAll = 0;
		UIPageSale_Top.ScreenMoveParam screenMoveParam = SAStackManager.get<UIPageSale_Top.ScreenMoveParam>();
		// selectCharaInfo is the list picked on the sale top page.
		_charaInfoList = screenMoveParam.selectCharaInfo;
		for( int i = 0; i < _charaInfoList.Count; i++ )
		{
			// キャラ情報
			GameObject goTarget = null;

			// 合計を加算
			priceAll += _charaInfoList[i].SELL_VM;
			
			// ソウルユニットウィンドウUIプレハブを読み込んで表示
			goTarget = SACustomBehaviour.CreateWork( this.SACB_GetLoadedPrefab( LIST_OBJ_RES_ID ) as GameObject, _gridRoot.transform );
			goTarget.name = "CharaItem";
			
			// The collider matches one grid cell so taps cover the whole cell.
			goTarget.GetComponent<BoxCollider>().size = new Vector3(
				_gridRoot.cellWidth,
				_gridRoot.cellHeight,
				0f
				);

			UIObj_CharacterThumbnail co = goTarget.GetComponent<UIObj_CharacterThumbnail>();
			
			// Without a thumbnail component the object is destroyed, left out of _cellObjects, and
			// the character's warning flags are not checked.
			if( co )
			{
				{
					co.SetData( this.OwnerScreenManager, _charaInfoList[i]);
					
					// 追加
					_cellObjects.Add( goTarget );

					// レア度４以上を売るかどうか
					if( _highRareFlag == false && _charaInfoList[i].RARE_RANK > RARE_RANK_BORDER )	//レアランクが４以上
					{
						_highRareFlag = true;
					}

					// 覚醒済みを売るかどうか
					if( _arousalFlag == false && _charaInfoList[i].IS_AROUSAL > 0 )
					{
						_arousalFlag = true;
					}

					// ランクが４以上を売るかどうか
					if( _highRankFlag == false && _charaInfoList[i].RANK > RANK_BORDER )	
					{
						_highRankFlag = true;
					}
				}
			}
			else
			{
				AppDebug.LogError( "エラー : co == null" );
				Destroy( goTarget );
			}
		}
		
		// 値段の更新
		_label.text = priceAll.ToString();
		
		// 再配置
		_gridRoot.Reposition();

		
        updateButtonDelegate();
        
        // リソースロード終了
        SetInitComplete();
		yield return 0;    
	}

	/// <summary>
	/// パラメータを作成しAPIを呼び出す
	/// </summary>
	public void LoadData()
	{
		// Disabled again because a cancelled dialog re-enables the footer.
		if(UIOverPageFooterGNavi.Instance != null)
			UIOverPageFooterGNavi.Instance.SetButtonEnable(false);	// Gナビボタン直接対応
		else
			AppDebug.LogError("UIOverPageFooterGNavi=NULL");

		// 選び完了データから一覧リスト作成
		UIPageSale_Top.ScreenMoveParam screenMoveParam = SAStackManager.get<UIPageSale_Top.ScreenMoveParam>();
		_charaInfoList = screenMoveParam.selectCharaInfo;
		if( _charaInfoList != null )
		{
			//--------------------------------------------------------------
			// APIを呼ぶ
            var args = new Dictionary<string, string>
            {
                { "sell_chara_count", _charaInfoList.Count.ToString() }
            };
            for (int num = 0; num < _charaInfoList.Count; num++)
            {
                // Keys are numbered from 1: two characters give sell_chara_count 2, sell_chara_id1
                // and sell_chara_id2.
                args.Add("sell_chara_id" + (num + 1), _charaInfoList[num].CHARA_ID.ToString());
            }
            AppPageBaseCallWebAPI(DRWwwManager.API.SELL_EXECUTE, args);
		}
	}
	
	protected override void APISuccessCallback( DRWwwBase.Header header )
	{
	}

	// 売却API
	protected override void AppPageBaseAPICallback( APICallHandler handle, DRWwwBase.Header header )
	{
		// Gナビボタンの戻し
		if(UIOverPageFooterGNavi.Instance != null)
			UIOverPageFooterGNavi.Instance.SetButtonEnable(true);	// Gナビボタン直接対応
		else
			AppDebug.LogError("UIOverPageFooterGNavi=NULL");
		
		// A non-null result opens the result page; otherwise the error is only logged and this
		// page stays open.
		if( header.getResult<API_sell_execute.result>() != null )
		{
			API_sell_execute.result result = header.getResult<API_sell_execute.result>();
			
			// 結果表示
			OwnerScreenManager.PageOpen( "RES_ID_UIPAGESALE_RESULT", true);

		}
		else
		{
			AppDebug.LogError( "コールバックエラー : API_sell_execute.result=NULL" );
		}
	}
	
	/// <summary>
	/// 共通ポップアップでのエラー時
	/// </summary>
	protected override void Error()
	{
		// Restores the footer when the common error popup is used.
		if(UIOverPageFooterGNavi.Instance != null)
			UIOverPageFooterGNavi.Instance.SetButtonEnable(true);
		else
			AppDebug.LogError("UIOverPageFooterGNavi=NULL");
	}
	
	//----------------------------------------------
    protected override void UIInitEnd()
    {
        base.UIInitEnd();

    }
    
    /// <summary>
    /// 更新
    /// </summary>
    protected override void UIUpdate()
    {
        base.UIUpdate();
        
		// The sale is sent only on a frame where the screen accepts touch; until then _swapFlag
		// waits.
		if( IsTouchEnable )
		{
			if( _swapFlag )
			{
				_swapFlag = false;
				LoadData();
			}
		}
    }
    
    /// <summary>
    /// ボタンがクリックされた
    /// </summary>
    protected override void UIButtonClicked(UIButton btn)
    {
        switch (btn.name)
        {
		case "btYes":
			// Only the first matching warning is shown, checked in order rarity, rank, awakened.
			if( _highRareFlag )	// レアランク4以上がある場合 確認切り替え
			{
				UIPageCommon_YesNoDialog.OpenDialog(
					OwnerScreenManager
					, "確認"
					, "★4以上のソウルユニットを売却しようとしています。\n売却を行いますか？"
					, ""
					, Confirmationg
					, "");
			}
			else if( _highRankFlag )    // ランクが４以上
			{
				UIPageCommon_YesNoDialog.OpenDialog(
					OwnerScreenManager
					, "確認"
					, "RANK4以上のソウルユニットを売却しようとしています。\n売却を行いますか？"
					, ""
					, Confirmationg
					, "");
			}
			else if( _arousalFlag ) // 覚醒済み
			{
				UIPageCommon_YesNoDialog.OpenDialog(
					OwnerScreenManager
					, "確認"
					, "覚醒済みのソウルユニットを売却しようとしています。\n売却を行いますか？"
					, ""
					, Confirmationg
					, "");
			}
			else{
				// Nothing risky is selected, so the sale is sent without a dialog.
				LoadData();
			}
			break;
			
		// 閉じる
		case "btNO":
			if(UIOverPageFooterGNavi.Instance != null)
				UIOverPageFooterGNavi.Instance.SetButtonEnable(true);	// Gナビボタン直接対応
			else
				AppDebug.LogError("UIOverPageFooterGNavi=NULL");
			OwnerScreenManager.BackPage();
			break;
        }
    }

	void Confirmationg( bool dialogResult )
	{
		if (dialogResult) {
			// The sale itself is sent later from UIUpdate, not from this callback.
			_swapFlag = true;
		} else {
			_swapFlag = false;
			if(UIOverPageFooterGNavi.Instance != null)
				UIOverPageFooterGNavi.Instance.SetButtonEnable(true);	// Gナビボタン直接対応
			else
				AppDebug.LogError("UIOverPageFooterGNavi=NULL");
		}
		_popPageFlag = true;
	}
	
    /// <summary>
    /// 戻るボタンが押された
    /// 呼ばれたら自分でキューを下げてください
    /// 戻るを禁止したい場合は何もしなければＯＫ
    /// メッセージボックスの場合は閉じる、メニューだった場合は下げるといった処理をここで処理
    /// </summary>
    protected override bool isPopPageOnStartPage()
    {
		// Always returns false; with no dialog answered nothing happens, after a yes the page
		// stays, and after a no every page is backed out.
		if( _popPageFlag == false)
			return false;
		
		// 必要なら戻る
		if( _swapFlag )
		{
		}
		else
		{
			// 戻る
			OwnerScreenManager.BackPageAll();
		}
		_popPageFlag = false;
		
		return false;
    }

    /// <summary>
    /// 開く / 戻ってきた / スタックマネージでgetするたびに発生
    /// </summary>
    protected override void UIShowContentTriggerd()
    {
        base.UIShowContentTriggerd();
    }

    /// <summary>
    /// ページを始める状況になった場合の通知を受けるトリガー
    /// 画面全体のタッチ可能状況が変わると呼ばれます。
    /// UIロード時にも呼ばれます
    /// true 受け入れる
    /// false 受け入れない
    /// </summary>
    protected override bool UITouchEnableTriggerd()
    {
        return base.UITouchEnableTriggerd();
		
    }

    /// <summary>
    /// ページを受けられなかった場合に呼ばれるトリガー
    /// 画面全体のタッチ可能状況が変わると呼ばれます。
    /// UITouchEnableTriggerd でfalseの場合データが始まる前はこれが呼ばれますが
    /// 始まった後には呼び出せないためデータが始まった後に受けられなかった場合のみ呼ばれるトリガーとなる
    /// </summary>
    protected override void UITouchDisableTriggerd()
    {
        base.UITouchDisableTriggerd();
        
    }

    /// <summary>
    /// 隠す
    /// </summary>
    protected override void UIHideContentTriggerd()
    {
        base.UIHideContentTriggerd();
    }
   
    /// <summary>
    /// 消える
    /// </summary>
    public override void UIDeleteTriggerd()
    {
        base.UIDeleteTriggerd();
    }
	
	// ----------------------------------------
	#endregion // Overrid
}
