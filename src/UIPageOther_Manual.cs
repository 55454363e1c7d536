/*
 * Manual viewer that shows the pages of one manual, chosen by a code placed on SAStackManager, as
 * scrolled image panels with a title and description for the current page. LoadEndWait filters the
 * static page table by that code and loads a panel prefab plus one sprite per page. It then builds
 * the panels and fills in the first page's text before marking init complete, and UIUpdate keeps
 * the pager and labels in step with the custom scroller. The nested Status class holds a static
 * per-code cache of the server's shown flag. The page reads that cache to decide when back appears
 * and, on a first view, waits for the server to confirm the flag before leaving.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;
using System;

// マニュアルページ
public class UIPageOther_Manual : UIPageAppBase {

	/// <summary>
	/// The caller stores the manual code under this key on SAStackManager before opening the page;
	/// UIInit reads it back as a string.
	/// </summary>
	public const string STACK_KEY_MANUAL_CD = "UIPageOther_Manual::ManualCode";

	/// <summary>ユニット編成</summary>
	public const string MANUAL_CD_CHARA_FORMATION = "10001";

	/// <summary>マジックストーン</summary>
	public const string MANUAL_CD_EQUIPMENT = "10002";

	/// <summary>ユニットの強化</summary>
	public const string MANUAL_CD_CHARA_ENHANCE = "10003";

	/// <summary>ユニットの覚醒</summary>
	public const string MANUAL_CD_CHARA_AROUSAL = "10004";

	/// <summary>アチーブメント</summary>
	public const string MANUAL_CD_ACHIEVEMENT = "10005";

	/// <summary>ギルド</summary>
	public const string MANUAL_CD_GUILD = "10006";

	/// <summary>フレンド</summary>
	public const string MANUAL_CD_FRIEND = "10007";

	/// <summary>ランキング</summary>
	public const string MANUAL_CD_RANKING = "10008";

	/// <summary>通常クエスト</summary>
	public const string MANUAL_CD_QUEST_BASIC = "10009";

	/// <summary>エール</summary>
	public const string MANUAL_CD_QUEST_YELL = "10010";

	/// <summary>レイドバトル</summary>
	public const string MANUAL_CD_QUEST_RAID_BATTLE = "10011";

	/// <summary>レアレイドバトル</summary>
	public const string MANUAL_CD_QUEST_LIMITED_BATTLE = "10012";

	/// <summary>水晶の迷宮</summary>
	public const string MANUAL_CD_QUEST_CRYSTAL_AREA = "10013";

	/// <summary>解説パネルリソース名</summary>
	private const string RES_ID_PANEL_PREFAB = "RES_ID_UIOBJOTHER_MANUAL_CELL";


	[SerializeField]
	private UIGrid _gridRoot;					// グリッドルート
	[SerializeField]
	private UIScrollView _scrollRoot;			// スクロールバー
	[SerializeField]
	private UIPageOther_Manual_CustomPageScroller _customScroller;

	[SerializeField]
	private GameObject _btRightArrow;			// 右矢印ボタン
	[SerializeField]
	private GameObject _btBack;					// 戻るボタン
	[SerializeField]
	private UIObjCommon_Pager _pagerIcon;		// インジゲータアイコン
	[SerializeField]
	private UILabel _lblMessage;				// 説明文
	[SerializeField]
	private UILabel _lblTitle;					// 題名
	[SerializeField]
	private UISprite _sprChara;					// キャラ

	/// <summary>
	/// Code read in UIInit; it selects the pages and is the key for every Status lookup.
	/// </summary>
	[SerializeField]
	[Disable]
	private string _manualCode;					// マニュアルコードセット
	[SerializeField]
	[Disable]
	private List<ManualDef> _manualInfo;		// マニュアル情報

	/// <summary>
	/// Set by the back button; UIUpdate leaves the page once this is set and the code no longer
	/// reads as a first view.
	/// </summary>
	private bool _backFlag = false;

	// 閲覧できる解説画像リスト
	private List<ManualDef> ManualDefList = new List<ManualDef>(){
		new ManualDef(MANUAL_CD_CHARA_FORMATION, "manual_CharaFormation1", "Common_UI_deco_common_05", "ユニット編成について", "ユニットを手に入れたら、まずは「編成」を行ってみましょう。手に入れたユニットは「編成」に組み込まないとバトルで扱えませんのでご注意ください。"),
		new ManualDef(MANUAL_CD_CHARA_FORMATION, "manual_CharaFormation2", string.Empty, "属性について", "ユニットと敵には属性が存在し、ユニットも4つの属性に別れたものがほとんどです。属性は火→風→土→水→火…という優劣が決まっています。"),
		new ManualDef(MANUAL_CD_CHARA_FORMATION, "manual_CharaFormation3", string.Empty, "ソウルチェンジについて", "「ソウルチェンジ」でユニットの見た目やステータスを変化させましょう！思わぬ突破口が見つかるかも!?"),

		// マジックストーン
		new ManualDef(MANUAL_CD_EQUIPMENT, "manual_Equipment1", "Common_UI_deco_common_05", "マジックストーンの効果", "マジックストーンを装備すると、ユニットのパラメーターを上昇させることができます！種類によって上昇するパラメーターは変化しますので、色々とお試し下さい！"),
		new ManualDef(MANUAL_CD_EQUIPMENT, "manual_Equipment2", string.Empty, "強化とレアリティについて", "マジックストーンは強化を行うことでレベルを上昇する事が出来ます。\n最大レベルまで上昇させれば、ユニットのパラメータもアップします！"),
		new ManualDef(MANUAL_CD_EQUIPMENT, "manual_Equipment3", string.Empty, "セットボーナスについて", "同じカテゴリのマジックストーンを複数装備することで、パラメーターの上昇効果がアップします。敵に合わせてユニットをカスタマイズしましょう！"),

		// ユニットの強化
		new ManualDef(MANUAL_CD_CHARA_ENHANCE, "manual_CharaEnhance1", "Common_UI_deco_common_06", "ユニットの強化方法その1", "手に入れたユニットは「強化」を行うことが出来ます。ベースのユニットに不要なユニットや強化素材を掛け合わせることでユニットの経験値を得ます。"),
		new ManualDef(MANUAL_CD_CHARA_ENHANCE, "manual_CharaEnhance2", string.Empty, "ユニットの強化方法その2", "手に入れたユニットを編成してバトルに勝利すれば、ユニット経験値を得ることが出来ます。中には高い経験値を持つレアボスも存在するという噂も…？"),
		new ManualDef(MANUAL_CD_CHARA_ENHANCE, "manual_CharaEnhance3", string.Empty, "ユニットのランクについて", "レベルを最大まで上げたユニットと「同じRANK」のユニットを、「RANK数と同じ数だけ」素材とすると、RANKが上昇し最大レベルがアップします。"),

		// ユニット覚醒
		new ManualDef(MANUAL_CD_CHARA_AROUSAL, "manual_CharaArousal1", "Common_UI_deco_common_04", "覚醒について", "ユニットは「覚醒」することでパラメーターをさらに引き上げる事が出来ます。「覚醒」には覚醒素材が必要になります。"),
		new ManualDef(MANUAL_CD_CHARA_AROUSAL, "manual_CharaArousal2", string.Empty, "覚醒素材について", "覚醒素材は、曜日限定ダンジョンでバトルすると、敵がドロップします。曜日ごとでドロップする覚醒素材の種類が変わります。"),

		// アチーブメント
		new ManualDef(MANUAL_CD_ACHIEVEMENT, "manual_Achievement1", "Common_UI_deco_common_04", "アチーブメントについて", "ゲーム内のお題をクリアすることで様々な褒賞を受け取ることができます。貴重なアイテムも含まれていますので、こまめにチェックしましょう！"),

		// ギルド
		new ManualDef(MANUAL_CD_GUILD, "manual_Guild1", "Common_UI_deco_common_06", "ギルドの入り方、探し方", "自分の遊び方に合ったギルドを探して申請ボタンをタップしましょう。ギルドに入ればギルドチャットが利用できるようになります。"),
		new ManualDef(MANUAL_CD_GUILD, "manual_Guild2", string.Empty, "ギルドの作り方", "自分のギルドを作ることができます。ギルド名やスタイルを決定したら、仲の良い友達を誘ってみましょう！"),

		// フレンド
		new ManualDef(MANUAL_CD_FRIEND, "manual_Friend1", "Common_UI_deco_common_07", "フレンドについて", "レイドバトルに参加したプレイヤーに「フレンド申請」を送ってみましょう！仲間と共に戦えば、勝利した時の喜びも倍です！"),

		// ランキング
		new ManualDef(MANUAL_CD_RANKING, "manual_Ranking1", "Common_UI_deco_common_07", "週間ランキングについて", "クエストやレイドバトルに勝利し、「ソウルポイント」を集めましょう！週間ランキング上位者には、貴重なレアアイテムをプレゼント！"),

		// 通常クエスト
		new ManualDef(MANUAL_CD_QUEST_BASIC, "manual_QuestBasic1", "Common_UI_deco_common_04", "クエストについて", "クエストMAPのエリアをタップすると、エリア内のクエストが表示されます。高難易度の敵にも、是非挑戦してみてください！"),

		// エール
		new ManualDef(MANUAL_CD_QUEST_YELL, "manual_QuestYell1", "Common_UI_deco_common_05", "エールについて", "バトル選択時に他プレイヤーに「エール」を送ってみましょう。育てた自分のユニットが他プレイヤーのバトルで活躍してくれます！"),

		// レイドバトル
		new ManualDef(MANUAL_CD_QUEST_RAID_BATTLE, "manual_RaidBattle1", "Common_UI_deco_common_06", "レイドバトルについて", "レイドバトルとは、複数のプレイヤーが協力して敵を討伐するバトルです。最大10人まで参加可能なので、仲間と協力してバトルに挑みましょう！"),
		new ManualDef(MANUAL_CD_QUEST_RAID_BATTLE, "manual_RaidBattle2", string.Empty, "レイドバトルについて2", "レイドバトルの参戦プレイヤーがコンボ数を貯めることで、「ソウルバースト」を放つことができます。自慢のパーティーでコンボを繋げましょう！"),
		new ManualDef(MANUAL_CD_QUEST_RAID_BATTLE, "manual_RaidBattle3", string.Empty, "レイドバトルについて3", "レイドバトル勝利時、参戦プレイヤーの中からMVPを選出することが出来ます。MVPに選ばれた方は特別褒章をGETできるので、大活躍を目指しましょう！"),

		// 突発レイドバトル
		new ManualDef(MANUAL_CD_QUEST_LIMITED_BATTLE, "manual_LimitedBattle1", "Common_UI_deco_common_07", "レアレイドについて", "レアレイドとは、突発的に始まるレイドバトルのことを指します。レアレイド発生時を見逃さないよう、定期的にクエストチェックしましょう！"),

		// 水晶のダンジョン
		new ManualDef(MANUAL_CD_QUEST_CRYSTAL_AREA, "manual_Questcrystal1", "Common_UI_deco_common_07", "水晶の迷宮について", "「水晶の迷宮」は1日に1度だけ挑戦できる、\nユニット育成用ダンジョンです。\nマップに表示された3つのダンジョンは、\n特定のエリアをクリアすると挑戦可能です。")
	};

	/// <summary>
	/// Linear filter of ManualDefList that keeps table order, so a manual's pages appear in the
	/// order they are listed. An unmatched code gives an empty list, but LoadEndWait needs at least
	/// one entry because it reads element 0.
	/// </summary>
	private List<ManualDef> getManualImageList(string manualCode) {
		List<ManualDef> returnList = new List<ManualDef> ();

		foreach (ManualDef setImage in ManualDefList) {
			if (setImage.ManualId != manualCode) {
				continue;
			}
			returnList.Add (setImage);
		}
		return returnList;
	}

	/// <summary>
	///  初期処理
	/// </summary>
	protected override void UIInit() {
		// The as cast yields null if the stored value is not a string.
		_manualCode =  SAStackManager.get (STACK_KEY_MANUAL_CD) as string;

		// On a repeat view, back shows at once; on a first view it stays hidden until UIUpdate
		// reaches the last page. A code never requested through Status.GetLoadRequest also counts
		// as not first, because IsDisplayFirstManual returns false for it.
		if (!UIPageOther_Manual.Status.IsDisplayFirstManual (_manualCode)) {
			_btBack.SetActive (true);
		} else {
			_btBack.SetActive (false);
		}

		// リソースをロードして、その後 初期化を終了する
		StartCoroutine (LoadEndWait ());
	}

	/// <summary>
	///  更新処理
	/// </summary>
	protected override void UIUpdate() {
		if (!IsTouchEnable) {
			return;
		}
		// 解説を進めるとページ数が上がっていく
		if( _pagerIcon.getCurrentPage() != _customScroller._nowPage ) { 
			_pagerIcon.setCurrentPage( _customScroller._nowPage );
			_lblMessage.text = _manualInfo [_customScroller._nowPage].Descrption;
			_lblTitle.text = _manualInfo [_customScroller._nowPage].Title;
		}
	
		// 閲覧していない場合は戻る処理を実行
		if (_backFlag && !UIPageOther_Manual.Status.IsDisplayFirstManual (_manualCode)) {
			OwnerScreenManager.BackPage ();
			return;
		}

		// 解説の最終ページでは、次へボタンを「戻る」ボタンへ変更
		if (_customScroller.IsDisplayLastPage ()) {
			_btRightArrow.SetActive (false);
			_btBack.SetActive (true);
		} else {
			_btRightArrow.SetActive (true);
		}


		updateButtonDelegate ();
	}
	/// <summary>
	///  ロード待ち
	/// </summary>
	private IEnumerator LoadEndWait() {
		// Each page's sprite resource is named by prefixing RES_ID_ to ImageFileName, so
		// manual_Guild1 becomes RES_ID_manual_Guild1; the same name fetches the loaded sprite
		// below.
		_manualInfo = getManualImageList (_manualCode);

		// プレハブのロード
		this.SACB_GetObjectRequest (RES_ID_PANEL_PREFAB, typeof(GameObject));
		foreach (ManualDef resName in _manualInfo) {
			this.SACB_GetObjectRequest ("RES_ID_" + resName.ImageFileName, typeof(Sprite));
		}
		// これがロード中を表すもの
		while (!this.SACB_IsPrefabLoadEnd()) {
			yield return 0;
		}
		GameObject prefabObj = this.SACB_GetLoadedPrefab<GameObject> (RES_ID_PANEL_PREFAB);
		foreach (ManualDef resName in _manualInfo) {
			// One panel per page, in page order; the prefab must carry a UI2DSprite for the sprite
			// assignment.
			GameObject go = SACustomBehaviour.CreateWork(prefabObj, _gridRoot.transform, Vector3.zero);

			// アトラスを使わず、シングルスプライトのテクスチャを設定する
			UI2DSprite uiSprite = go.GetComponent<UI2DSprite>();
			uiSprite.sprite2D = this.SACB_GetLoadedPrefab<Sprite> ("RES_ID_"+resName.ImageFileName);
		}
			
		// Scroller pages run from 0 to Count-1, matching indexes into _manualInfo.
		_customScroller._maxPage = _manualInfo.Count;
		_customScroller._nowPage = 0;

		_pagerIcon.init (1, _manualInfo.Count);
		_lblMessage.text = _manualInfo [_customScroller._nowPage].Descrption;
		_lblTitle.text = _manualInfo [_customScroller._nowPage].Title;

		if (1 == _manualInfo.Count)	{
			_pagerIcon.gameObject.SetActive(false);
		}

		// Only the first entry's character sprite is used, since later entries carry string.Empty;
		// an empty name leaves _sprChara unchanged.
		string strCharaSpriteName = _manualInfo [0].CharaFilename;
		if (!String.IsNullOrEmpty(strCharaSpriteName))	{
			_sprChara.spriteName = strCharaSpriteName;
		}

		_gridRoot.Reposition ();					// リストの調整
		_scrollRoot.ResetPosition ();				// スクロール位置を初期化

		// スクロール横に解説がズレないよう調整
		Vector3 curPos = _scrollRoot.transform.localPosition;
		// After ResetPosition, local x is forced to 0 so the panels line up with the view.
		curPos.x = 0;
		_scrollRoot.transform.localPosition = curPos;

		_ArrowAnimation( _btRightArrow );


		SetInitComplete();
	}

	/// <summary>
	///  アニメーション設定
	/// </summary>
	private void _ArrowAnimation(GameObject targetObj) {
		// Moves the arrow from 0.01 right of its current world position back to that position over
		// one second, restarting each cycle; z is set to 0 in both path points.
		Hashtable hash = new Hashtable();								// ハッシュテーブル
		float offsetX = 0.01f;											// 移動量(オフセット)
		Vector3[] path = new Vector3[] {								// 移動経路
			new Vector3(targetObj.transform.position.x + offsetX, targetObj.transform.position.y, 0),
			new Vector3(targetObj.transform.position.x, targetObj.transform.position.y, 0),	
		};
		
		hash.Add("path", path);											// パス登録
		hash.Add("time", (float)1);										// 移動にかかる時間(秒)
		hash.Add("easetype", iTween.EaseType.linear);					// 移動タイプ：直線
		hash.Add("looptype", iTween.LoopType.loop);						// 繰り返しタイプ：ループ

		// iTween実行
		iTween.MoveTo(targetObj, hash);
	}

	protected override void UIButtonClicked( UIButton btn ) {
		switch( btn.name ) {
		// 次のページへスクロールする
		case "btRightArrow":
			// Advances the scroller one page; UIUpdate then picks up the new _nowPage and rewrites
			// the labels.
			_customScroller.MovePage(1);
			break;

		case "btBack":
			// Leaving is deferred to UIUpdate, which checks the first-view state each frame.
			_backFlag = true;

			// On a first view the server is asked to mark the code as shown; the cache changes
			// only when that call returns.
			if (UIPageOther_Manual.Status.IsDisplayFirstManual (_manualCode)) {
				UIPageOther_Manual.Status.SetDisplayFlg_ForFirstManual (_manualCode);
			}
			break;
		}
	}

	protected override void APISuccessCallback(DRWwwBase.Header header) {
	}


	/// <summary>
	/// Plain record for one page; the constructor takes the image name before the character name,
	/// the reverse of the field order.
	/// </summary>
	private class ManualDef {
		public string ManualId;
		public string CharaFilename;
		public string ImageFileName;
		public string Title;
		public string Descrption;

		public ManualDef(string manualId, string imageFilename, string charaFilename, string title, string description) {
			this.ManualId = manualId;
			this.CharaFilename = charaFilename;
			this.ImageFileName = imageFilename;
			this.Title = title;
			this.Descrption = description;
		}

		public override string ToString() {
			return this.ManualId + ", " + this.ImageFileName + ", " + this.Title + ", " + this.Descrption;
		}
	}


	/// <summary>
	/// マニュアル情報
	/// </summary>
	public class Status {
		/// <summary>
		///  リストセット
		/// </summary>
		public static Dictionary<string, string> _displayFlgList = new Dictionary<string, string> ();

		/// <summary>
		///  ロードの要求
		/// </summary>
		public static void GetLoadRequest(string manualCd) {
			// Cache states: an absent key means never requested, null means pending, "0" means not
			// yet shown, and any other value means shown. The null entry is added before sending,
			// so repeated calls for one code send only one request.
			if (_displayFlgList.ContainsKey(manualCd)) {
				return;
			}
			_displayFlgList.Add (manualCd, null);

			Dictionary<string, string> param = new Dictionary<string, string> (); 
			param.Add ("manual_code", manualCd);
			// 処理が必要なAPIを通信する
			DRWwwManager.Instance.callWebAPI2 (DRWwwManager.API.USER_GETMANUALINFO, APICallbackFunc, param);
		}

		/// <summary>
		///  ロードが終了しているかどうか
		/// </summary>
		public static bool IsLoadEnd(string manualCd) {
			// Absent codes log an error and, like pending ones, return false.
			if (!_displayFlgList.ContainsKey (manualCd)) {
				// 要求していないのに、利用するとエラー
				AppDebug.LogError ("未要求のmanualCodeが指定された CODE=" + manualCd);
				return false;
			}
			if (_displayFlgList [manualCd] == null) {
				return false;
			}

			return true;
		}

		/// <summary>
		///  初回表示かどうか
		/// </summary>
		/// <returns><c>true</c>, if display first manual was ised, <c>false</c> otherwise.</returns>
		public static bool IsDisplayFirstManual(string manualCd) {
			if (!_displayFlgList.ContainsKey (manualCd)) {
				// 要求していないのに、利用するとエラー
				AppDebug.LogError ("未要求のmanualCodeが指定された CODE=" + manualCd);
				return false;
			}
			// Only the exact string "0" counts as a first view; a pending null returns false.
			if (_displayFlgList[manualCd] != "0") {
				return false;
			}

			return true;
		}

		/// <summary>
		///  初回表示のフラグをセットする
		/// </summary>
		/// <param name="manualCd">Manual cd.</param>
		public static void SetDisplayFlg_ForFirstManual(string manualCd) {
			// The cache is not touched here; it becomes "1" only when the response arrives.
			Dictionary<string, string> param = new Dictionary<string, string> (); 
			param.Add ("manual_code", manualCd);
			// 処理が必要なAPIを通信する
			DRWwwManager.Instance.callWebAPI2 (DRWwwManager.API.USER_SETMANUALINFO, APICallbackFunc, param);
		}

		/// <summary>
		///  API通信結果の受け取り
		/// </summary>
		public static void APICallbackFunc(DRWwwBase.Header header) {
			// ここで何かを処理する場合は、段階を踏んで処理する
			if (header._errorCode != 0) {
				// On error the cache is left as it is. A failed get keeps the null entry, which
				// GetLoadRequest will not resend because the key exists; a failed set keeps "0",
				// so a waiting manual page stays open.
				AppDebug.LogError ("通信エラーが発生しました " + header.requestUrl);
				return;
			}

			// Responses are told apart by request URL, and the cache key comes from the response's
			// MANUAL_CODE. A response of 10001 with IS_SHOWN 0 stores "10001" -> "0", so the key
			// must print the same as the requested code to fill that entry.
			switch( header.requestUrl ) {
			case "user/getManualInfo.json":
				API_user_getManualInfo.result res = header.getResult<API_user_getManualInfo.result> ();
				_displayFlgList [res.MANUAL_CODE.ToString() ] = res.IS_SHOWN.ToString();
				break;

			case "user/setManualInfo.json":
				API_user_setManualInfo.result res2 = header.getResult<API_user_setManualInfo.result> ();
				_displayFlgList [res2.MANUAL_CODE.ToString() ] = "1";
				break;
			}
		}
	}
}
