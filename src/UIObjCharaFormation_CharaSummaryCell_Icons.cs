/*
 * Builds a summary card for one deck member. The card has a main character sprite picked by folder
 * code, one smaller thumbnail per entry in charaInfoList, a leader mark, and either the edit or
 * the view controls. SetData stores its inputs, switches between the edit and view UI, requests
 * the thumbnail prefab and starts a coroutine. Once the prefab has loaded, the coroutine merges
 * panel depths, rebuilds the display and applies the leader state, in that order. setLeaderInfo
 * can also be called again later to update the leader state alone.
 */
using UnityEngine;
using WeldaNex;
using System.Collections;
using System.Collections.Generic;

using UIObjInfo = UIObjCommon_DeckInfo;

public class UIObjCharaFormation_CharaSummaryCell_Icons  :AppCustomBehaviour

{

	//いわゆる定数
	public Dictionary<string, Vector2> 	CHARA_IMG_OFFSET = new Dictionary<string, Vector2>{
        { "60100001", new Vector2(-74,361)},
        { "60100002", new Vector2(-43,329)},
        { "60100003", new Vector2(-58,399)},
        { "60100004", new Vector2(-58,399)}
    };

    [SerializeField]
	private UISprite 		_sprMainCharacter;
	[SerializeField]
	private GameObject 		_objLeader;
	[SerializeField]
	private GameObject		_objUIEdit;			//編集UI
	[SerializeField]
	private GameObject		_objUICheck;	//閲覧UI
	[SerializeField]
	private UIButton		_bt_Change;
	[SerializeField]
	private UIButton		_bt_Leader;

	[SerializeField]
	private UIGrid			_gridRoot;
	/// <summary>
	/// Slots for the phantom thumbnails: entry i receives the i-th charaInfoList item, so the array
	/// must be at least as long as that list.
	/// </summary>
	[SerializeField]
	private GameObject[]	_objPhantomRootList;
	private GameObject 		_objPhantomFormationCell_pref;
	/// <summary>
	/// Thumbnails built by the last DisplayPage call; they are destroyed and replaced on every
	/// rebuild.
	/// </summary>
	private List<UIObj_CharacterThumbnail>
							_cellObjects_Phantom = new List<UIObj_CharacterThumbnail>();

	private UIObjInfo.CharaSummary _charaSummary;

	// 親オブジェクト
	private UIObjCharaFormation_LeaderInfo	_leaderInfo;
	private bool					_isLeader;
	/// <summary>
	/// Set in SetData; controls whether setLeaderInfo touches the leader button.
	/// </summary>
	private bool					_isEditMode;

	public UIObjInfo.CharaSummary charaSummary{
		get{
			return _charaSummary; 
		}
		set { 
			_charaSummary = value;
		}
	} 

	public void SetData(UIObjInfo.CharaSummary charaSummary
                        ,bool isLeader
                        ,bool isEditMode)
	{
		AppDebug.Log("SetData() ====================================================");
		//body情報セット
		_charaSummary = charaSummary;
		_isLeader = isLeader;
		_isEditMode = isEditMode;

		_objUIEdit.SetActive(isEditMode);
		_objUICheck.SetActive(!isEditMode);

		// The prefab is not usable until SACB_IsPrefabLoadEnd reports true, so the rest of the
		// setup is done in LoadEndWait.
		SACB_GetObjectRequest("RES_ID_UIOBJ_CHARACTERTHUMBNAIL", typeof(GameObject));
		StartCoroutine(LoadEndWait());

		AppDebug.Log("SetData()_ ====================================================");
	}
	
	private IEnumerator LoadEndWait()
    {
        // Waits one frame at a time. After the wait, setPanelDepth must run before DisplayPage
        // because it reads this object's UIPanel depth and then destroys that panel.
        while (!SACB_IsPrefabLoadEnd())
        {
            yield return 0;
        }
        //Prefab取得
		_objPhantomFormationCell_pref	= SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJ_CHARACTERTHUMBNAIL");

		//Depthセット
		setPanelDepth(this.gameObject.GetComponent<UIPanel>().depth);

		//画面更新
		DisplayPage();

		//リーダーでなければ無効
		setLeaderInfo( _isLeader);

        yield return 0;
    }
	
	private void DisplayPage()
	{
		//メインキャラ表示
		string folderCode = _charaSummary.folderInfo.FOLDER_CODE.ToString();
		// The folder code is appended to a fixed sprite prefix; for example, folder code 3 selects
		// "CharaFormationScreen_thum_chara_01_i3".
		_sprMainCharacter.spriteName = "CharaFormationScreen_thum_chara_01_i"+folderCode;
		_sprMainCharacter.gameObject.SetActive(true);

		//ファントムキャラ表示
		//中身をデストロイ
		foreach(UIObj_CharacterThumbnail temp in _cellObjects_Phantom){
			temp.transform.parent = null;
			Destroy(temp.gameObject);
		}
		
		//フォーマットCell生成
		_cellObjects_Phantom  = new List<UIObj_CharacterThumbnail>();
		// Walks _objPhantomRootList in step with charaInfoList.
		int i=0;
		foreach(API_formation_getList.charaInfo info in _charaSummary.charaInfoList){
			GameObject go = SACustomBehaviour.CreateWork(
				_objPhantomFormationCell_pref,
				_objPhantomRootList[i].transform,
				Vector3.zero
			);
			// Shrinks each thumbnail to 84% to fit its slot.
			go.transform.localScale = new Vector3(0.84f,0.84f,1f);

			UIObj_CharacterThumbnail		scriptCell = go.GetComponent<UIObj_CharacterThumbnail>();
			//動的情報セット
			go.name = scriptCell.name + "_" + info.DISP_ORDER;
			scriptCell.SetData(info);
			_cellObjects_Phantom.Add( scriptCell );
			i++;
		}
		
		_gridRoot.Reposition();	//リポジション

		// Passes the current summary to the change button, so the button acts on this card's data.
		UIObjCharaFormation_bt_Change	scr = _bt_Change.GetComponent<UIObjCharaFormation_bt_Change>();
		scr._CharaSummery	= _charaSummary;
	}

	//Leaderenableをセットする
	public void setLeaderInfo( bool isLeader){
		_isLeader = isLeader;
		
		//リーダーマーク表示
		_objLeader.SetActive(_isLeader);
		
		//リーダー情報
		if(_leaderInfo!=null){
			_leaderInfo.setLeaderInfo( _isLeader);
		}
		
		//リーダー情報ボタン
		if(_isEditMode){
			// In edit mode, the leader button is disabled for the current leader and enabled for
			// the others. In view mode, the button is left as it is.
			_bt_Leader.isEnabled = !_isLeader;
		}
	}

	//CharaSummary取得
	public UIObjInfo.CharaSummary	getCharaSummary(){
		return _charaSummary;
	}

	public void setPanelDepth(int baseDepth)
	{
		AppDebug.Log("setPanelDepth("+baseDepth+") <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
		//depthが無いParticleコンポーネント用にDepthを作る。子(孫の子まで)供にしかかからないっぽい
		UIPanel panel = this.gameObject.GetComponent<UIPanel>();
		// GetComponentsInChildren includes this object's own panel and skips inactive children.
		// That is why the loop skips the own panel and destroys it separately after the loop.
		UIPanel[] panels = this.gameObject.GetComponentsInChildren<UIPanel>();

		foreach (UIPanel childPanel in panels)
		{
			if (childPanel != panel)
			{
				// Each child panel's depth is offset by the base; for example, base 10 plus child
				// depth 2 gives 12, and then that panel is destroyed.
				childPanel.depth += baseDepth;
				Destroy(childPanel);
			}
		}

		//Destroy封印を解除
		Destroy(panel);
		AppDebug.Log("setPanelDepth("+baseDepth+")_ <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
	}
	
}
