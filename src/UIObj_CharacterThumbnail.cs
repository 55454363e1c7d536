/*
 * Shows one character thumbnail. Its many SetData overloads each accept a different API record and
 * fill only the parts that record carries. The character-list overloads also cache stats for the
 * public getters. Several flags feed SetCheckCharaDarkCover, which decides by a fixed priority
 * whether the dark cover shows. Update turns a held press into opening the detail page, and pulses
 * the level label against the rank icon. The pulse is timed from a static base time, so every live
 * thumbnail pulses in step.
 */
using UnityEngine;
using WeldaNex;

public class UIObj_CharacterThumbnail : UIObjCommon_SetStatus {

	/// <summary>
	/// Seconds of real time a press must be held before Update opens the detail page.
	/// </summary>
	private const float LONG_TAP_TIME = 0.5f;

	// サムネイルキャラクターの数
	public static int DispCharacterThumbnailNum = 0;

	/// <summary>
	/// Angular speed and amplitude of the shine sine wave, and the offset added before the alpha is
	/// clamped to 0 to 1.
	/// </summary>
	public static float TweenSpead = 1.1f;
	public static float TweenSharp = 4.5f;
	public static float BottomUp = 0.4f;
	/// <summary>
	/// Time.time when the first of the currently live thumbnails started. Every thumbnail measures
	/// its shine phase from this value.
	/// </summary>
	private static float TweenBaseTime;

	[SerializeField]
	private UISprite _characterIcon;
	[SerializeField]
	private UISprite _rarityIcon;
	[SerializeField]
	private UISprite _selectNumIcon;
	[SerializeField]
	private UISprite _rankIcon;
	[SerializeField]
	private UILabel _hpLabel;
	[SerializeField]
	private UILabel _atkLabel;
	[SerializeField]
	private UILabel _defLabel;
	[SerializeField]
	private UILabel _spdLabel;
	[SerializeField]
	private UILabel _lvLabel;
	[SerializeField]
	GameObject _load_wait;
	[SerializeField]
	private GameObject _statusListObj;
	[SerializeField]
	private GameObject _nawFormationObj;
	[SerializeField]
	private GameObject _selectNumObj;
	[SerializeField]
	private GameObject _darkCoverObj;
	[SerializeField]
	private GameObject _baseIconObj;

	/// <summary>
	/// realtimeSinceStartup when the current press began. Zero means no long press is pending.
	/// </summary>
	private float _lastPressTime;
	private int _number;
	/// <summary>
	/// These flags are inputs to SetCheckCharaDarkCover. Changing any of them through its setter
	/// re-evaluates the cover.
	/// </summary>
	private bool _selectFlag = false;
	private bool _formationFlag = false;
	private bool _formationNotDarkCoverFlag = false;
	private bool _statusFlag = false;
	private bool _thumbnailFlag = false;
	private bool _darkFlag = false;
	private bool _formationScreenFlag = false;

	private int _id;
	private int _level;
	private int _atk;
	private int _def;
	private int _spd;
	private int _hp;
	private int _rank;
	private int _rareRank;
	private int _charaID;
	private int _itemCode;
	private int _attributeCode;

	private API_gacha_execute.gachaResultInfo _gachaInfo = null;
	public API_gacha_execute.gachaResultInfo GachaInfo
	{
		get { return _gachaInfo ; }
	}

	private API_library_getList.libraryCharaInfo _libraryInfo = null;
	public API_library_getList.libraryCharaInfo LibraryInfo
	{
		get { return _libraryInfo ; }
	}

	private API_item_getList.charaInfo _charaInfo = null;
	public API_item_getList.charaInfo CharaInfo
	{
		get { return _charaInfo ; }
	}

	private	API_formation_getList.charaInfo			_formation_charaInfo	= null;

	private API_evolution_getArousalInfo.result _materialResult = null;
	private API_evolution_getArousalInfo.material _materialInfo = null;

	private SAUIContentManager _manager = null;

	public int ID
	{
		get { return _id ; }
	}

	public int LEVEL
	{
		get { return _level ; }
	}

	public int ATK
	{
		get { return _atk ; }
	}

	public int DEF
	{
		get { return _def ; }
	}

	public int SPD
	{
		get { return _spd ; }
	}

	public int HP
	{
		get { return _hp ; }
	}

	public int RANK
	{
		get { return _rank ; }
	}

	public int RARE_RANK
	{
		get { return _rareRank ; }
	}

	public int CHARA_ID
	{
		get { return _charaID ; }
	}

	public int ITEM_CODE
	{
		get { return _itemCode ; }
	}

	public int ATTRIBUTE_CODE
	{
		get { return _attributeCode ; }
	}

	/// <summary>
	/// Gacha results set only the rarity and the image. The cached stats keep their previous
	/// values.
	/// </summary>
	public void SetData( SAUIContentManager manager, API_gacha_execute.gachaResultInfo info) {
		_gachaInfo = info;
		_manager = manager;
		// レアリティ
		_rarityIcon.spriteName = SetReraRankSpriteName( info.RARE_RANK , 0 );

		// 画像
		SetCharacterImage( info.FILE_PATH.ToString() );
	}

	public void SetData( SAUIContentManager manager, API_library_getList.libraryCharaInfo info, int id) {
		_libraryInfo = info;
		_manager = manager;

		// レアリティ
		_rarityIcon.spriteName = SetReraRankSpriteName( info.RARE_RANK , 0);

		// 画像
		if(info.HAS_ITEM > 0)
		{
			SetCharacterImage( info.FILE_PATH.ToString() );
		}
		else
		{
			// A library character the player does not hold uses the "_ICON_G" resource instead of
			// the normal icon.
			SAResourceManager.SetSprite( "RES_ID_" + info.FILE_PATH.ToUpper() + "_ICON_G", setImageCallback, _characterIcon, false);
		}

		_id = id;
		_rareRank = info.RARE_RANK;
		_itemCode = info.ITEM_CODE;
		_attributeCode = info.ATTRIBUTE_CODE;
	}

	/// <summary>
	/// The formation screen flag is set before SetCharacterData, so the cover check inside
	/// SetFormation already sees it. SetFormationIconDraw must follow SetCharacterData because it
	/// only acts once _formationFlag is set.
	/// </summary>
	public void SetData( SAUIContentManager manager, API_item_getList.charaInfo info, bool formationIconDrawFlag ) {
		_charaInfo = info;
		_manager = manager;
		SetFormationScreenFlag( true );
		SetCharacterData( info );
		SetFormationIconDraw( formationIconDrawFlag );
		SetFormationDarkCover( ! formationIconDrawFlag );
	}

	public void SetData( SAUIContentManager manager, API_item_getList.charaInfo info ) {
		_charaInfo = info;
		_manager = manager;
		SetCharacterData( info );
	}

	/// <summary>
	/// IS_AROUSAL is passed as the second argument when choosing the rarity sprite. This overload
	/// stores nothing in the cached stats.
	/// </summary>
	public void SetData( API_formation_getList.charaInfo info )
	{
		_formation_charaInfo = info;
		
		// レアリティ
		_rarityIcon.spriteName = SetReraRankSpriteName( info.RARE_RANK , info.IS_AROUSAL);
		
		// 画像
		if (info.FILE_PATH != null) {	// arousal=0の時はFILE_PATHがnullになる場合がある。ゲーム開始直後のキャラ選択画面で発生
			SetCharacterImage( info.FILE_PATH );
		}
	
		SetCharaRank( info.RANK );

		// キャラLv
		_lvLabel.text = "Lv" + info.LEVEL.ToString();

	}

	public void SetData( API_present_getList.presentInfo info)
	{
		// 画像
		if (info.FILE_PATH != null) {	// arousal=0の時はFILE_PATHがnullになる場合がある。ゲーム開始直後のキャラ選択画面で発生
			SetCharacterImage( info.FILE_PATH );
		}
	}

	public void SetData( API_mvp_getMyList.presentInfo info)
	{
		// 画像
		if (info.FILE_PATH != null) {	// arousal=0の時はFILE_PATHがnullになる場合がある。ゲーム開始直後のキャラ選択画面で発生
			SetCharacterImage( info.FILE_PATH );
		}
	}

	public void SetData( API_mission_getList.missionInfo info)
	{
		// 画像
		if (info.REWARD_ITEM_FILE_PATH != null) {
			SetCharacterImage( info.REWARD_ITEM_FILE_PATH );
			SetRankAndLevelDraw( false );
		}
	}

	public void SetData( API_present_receivePresent.receivedPresentInfo info)
	{
		// 画像
		if (info.FILE_PATH != null) {	// arousal=0の時はFILE_PATHがnullになる場合がある。ゲーム開始直後のキャラ選択画面で発生
			SetCharacterImage( info.FILE_PATH );
		}
	}

	public void SetData( API_mvp_receivePresent.receivedPresentInfo info)
	{
		// 画像
		if (info.FILE_PATH != null) {	// arousal=0の時はFILE_PATHがnullになる場合がある。ゲーム開始直後のキャラ選択画面で発生
			SetCharacterImage( info.FILE_PATH );
		}
	}

	public void SetData( API_ranking_getRankingInfo.rankingInfo info ){
		SetCharaRareRank( info.CHARA_RARE_RANK, info.IS_AROUSAL );
		SetCharacterImage( info.ICON_FILE_PATH );
		SetCharaRank( info.CHARA_RANK );
		SetCharaLevel( info.CHARA_LEVEL );
	}

	/// <summary>
	/// 汎用(簡易表示)
	/// </summary>
	/// <param name="info">Info.</param>
	public void SetData( API_ranking_getRankingInfo.itemList info ){
		SetCharaRareRank( info.RARE_RANK , 0);
		SetCharacterImage( info.FILE_PATH );
		SetRankAndLevelDraw( false );
	}

	/// <summary>
	/// ロビー画面用(簡易表示)
	/// </summary>
	/// <param name="info">Info.</param>
	public void SetData( API_maingame_getReward.joinUserList info ){
		// The lobby form hides the rarity icon entirely. SetCharaRareRank turns it back on.
		_rarityIcon.gameObject.SetActive(false);
		SetCharacterImage( info.ICON_FILE_PATH );
		SetRankAndLevelDraw( false );
	}

	/// <summary>
	/// 結果画面入手キャラクター用
	/// </summary>
	/// <param name="info">Info.</param>
	public void SetData( API_maingame_getReward.rewardInfo info ){
		SetCharaRareRank( info.RARE_RANK , 0);
		SetCharacterImage( info.FILE_PATH );
		SetRankAndLevelDraw( false );
	}

	/// <summary>
	/// 結果画面ファントム用
	/// </summary>
	/// <param name="info">Info.</param>
	public void SetData( API_maingame_getReward.phantomInfo info ){
		SetCharaRareRank( info.RARE_RANK, info.IS_AROUSAL_FLG);
		SetCharacterImage( info.FILE_PATH );
		SetCharaRank( info.RANK );
		SetCharaLevel( info.PRE_LEVEL );
	}



	/// <summary>
	/// Fills the icons and stat labels, sets the formation state, which may change the cover, and
	/// caches the values the public properties return.
	/// </summary>
	public void SetCharacterData( API_item_getList.charaInfo info){

		SetCharaRareRank( info.RARE_RANK, info.IS_AROUSAL );
		SetCharacterImage( info.FILE_PATH.ToString() );
		SetCharaRank( info.RANK );
		SetFormation( info.USE_FLG );
		_hpLabel.text = info.TOTAL_HP.ToString();
		_atkLabel.text = info.TOTAL_ATTACK.ToString();
		_defLabel.text = info.TOTAL_DEFENSE.ToString();
		_spdLabel.text = info.TOTAL_SPEED.ToString();
		
		// キャラLv
		_lvLabel.text = "Lv" + info.LEVEL.ToString();


		// データ保存部分
		_level = info.LEVEL;
		_atk = info.TOTAL_ATTACK;
		_def = info.TOTAL_DEFENSE;
		_spd = info.TOTAL_SPEED;
		_hp = info.TOTAL_HP;
		_rank = info.RANK;
		_rareRank = info.RARE_RANK;
		_charaID = info.CHARA_ID;
		_itemCode = info.ITEM_CODE;
		_attributeCode = info.ATTRIBUTE_CODE;
	}

	/// <summary>
	/// Reactivates the rarity icon first, undoing the lobby overload's hiding.
	/// </summary>
	public void SetCharaRareRank( int rareRank, int num) {

		_rarityIcon.gameObject.SetActive( true );
		_rarityIcon.spriteName = SetReraRankSpriteName( rareRank , num);
	}

	public void SetCharaRank( int rank) {

		// Rank 0 maps to "Common_UI_ico_rank_01" and rank 5 to "_06". Any rank above 5 falls back
		// to "_01".
		if( rank <= 5 ){
			_rankIcon.spriteName = "Common_UI_ico_rank_0"+ (rank + 1).ToString();
		}
		else{
			_rankIcon.spriteName = "Common_UI_ico_rank_01";
		}
	}

	public void SetCharaLevel( int level){
		_level = level;
		// キャラLv
		_lvLabel.text = "Lv" + level.ToString();
	}

	/// <summary>
	/// Showing the status list counts as the status view in the cover priority, so the cover turns
	/// on unless a higher flag wins.
	/// </summary>
	public void DrawStatus( bool flag ){
		_statusListObj.SetActive( flag );
		_statusFlag = flag;

		SetCheckCharaDarkCover();
	}

	// リプレイ等で使われる際にキャラID参照での処理になるので分離。
	public void SetCharacterImage(string filePath) {
		// The sprite resource ID is "RES_ID_" plus the upper-cased path plus "_ICON". The callback
		// only hides the loading indicator.
		SAResourceManager.SetSprite("RES_ID_" + filePath.ToUpper() + "_ICON", setImageCallback, _characterIcon, false);
	}

	private void setImageCallback(string resID, object newObj) {
		_load_wait.SetActive(false);
	}

	public API_library_getList.libraryCharaInfo GetLibraryInfo()
	{
		return _libraryInfo;
	}

	public API_item_getList.charaInfo GetCharaInfo()
	{
		return _charaInfo;
	}

	public API_evolution_getArousalInfo.result GetMaterial()
	{
		return _materialResult;
	}

	public void SetMaterial( API_evolution_getArousalInfo.result info ){
		_materialResult = info;
	}


	/// <summary>
	/// Only the first call while unselected has an effect. Later calls are ignored until
	/// ReSetSelectFlag runs. flag hides the number badge without undoing the selection.
	/// </summary>
	public void SetSelectNum( int num, bool flag = true)
	{
		// 強化合成時の素材一覧のサムネイル専用。
		if( ! _selectFlag )
		{
			_selectFlag = true;

			SetNumSprite( num );
			_number = num;
			_selectNumObj.SetActive( flag );
			SetCheckCharaDarkCover();
		}
	}

	public void SetNumSprite( int num ){
		string str = string.Empty;

		// Numbers below 10 are zero-padded to two digits, so 3 uses "Common_UI_ico_num_03_03" and
		// 12 uses "_12".
		if( num < 10 ){
			str = "0" + num.ToString();
		}
		else{
			str = num.ToString();
		}
		_selectNumIcon.spriteName = "Common_UI_ico_num_03_"+ str;

		// キャラクター暗幕のチェック
		SetCheckCharaDarkCover();
	}

	public int GetNumber(){
		return _number;
	}

	/// <summary>
	/// Changes the shown number without touching the selection flag, unlike SetSelectNum.
	/// </summary>
	public void SetNumber( int num ){
		_number = num;
		SetNumSprite( num );
	}

	public bool GetSelectFlag(){
		return _selectFlag;
	}

	/// <summary>
	/// Resets the select flag.
	/// </summary>
	public void ReSetSelectFlag(){
		_selectNumObj.SetActive( false );
		_selectFlag = false;

		// キャラクター暗幕のチェック
		SetCheckCharaDarkCover();
	}

	public void SetFormation( int useFlag ){
		_formationFlag = ( useFlag == 1 ) ? true : false;
		// キャラクター暗幕のチェック
		SetCheckCharaDarkCover();
	}
	public void SetFormationIconDraw(bool flag ){
		if( _formationFlag ){
			_nawFormationObj.SetActive( flag );
		}
	}

	public void SetDerkFlag( bool flag ){
		_darkFlag = flag;
		// キャラクター暗幕のチェック
		SetCheckCharaDarkCover();
	}

	/// <summary>
	/// The first matching flag wins: dark forces the cover; thumbnail mode clears it; status view
	/// covers; formation screen clears; selection covers; a formation member covers unless
	/// _formationNotDarkCoverFlag is set; otherwise nothing. For example, a selected thumbnail on
	/// the formation screen gets no cover.
	/// </summary>
	public void SetCheckCharaDarkCover(){

		if( _darkFlag ){
			_darkCoverObj.SetActive( true );
		}
		else if( _thumbnailFlag ){
			_darkCoverObj.SetActive( false );
		}
		else if( _statusFlag ){
			_darkCoverObj.SetActive( true );
		}
		else if( _formationScreenFlag ){
			_darkCoverObj.SetActive( false );
		}
		else if( _selectFlag ){
			_darkCoverObj.SetActive( true );
		}
		else if( _formationFlag ){
			if( _formationNotDarkCoverFlag ){
				_darkCoverObj.SetActive( false );
			}
			else{
				_darkCoverObj.SetActive( true );
			}
		}
		else{
			_darkCoverObj.SetActive( false );
		}
	}

	public void SetRankAndLevelDraw( bool flag){
		_rankIcon.gameObject.SetActive( flag );
		_lvLabel.gameObject.SetActive( flag );
	}

	/// <summary>
	/// When true, a formation member stays uncovered, but only if no higher-priority flag decides
	/// first.
	/// </summary>
	public void SetFormationDarkCover( bool flag ){
		_formationNotDarkCoverFlag = flag;
		// キャラクター暗幕のチェック
		SetCheckCharaDarkCover();
	}

	public void SetThumbnailFlag(bool flag){
		_thumbnailFlag = flag;

		SetCheckCharaDarkCover();
	}

	public void SetBaseIconDraw( bool flag){
		_baseIconObj.SetActive( flag );
	}

	public void SetFormationObj( bool flag ){
		_nawFormationObj.SetActive( flag );
	}

	/// <summary>
	/// Sets the cover directly, bypassing the flags. The next SetCheckCharaDarkCover call overrides
	/// it.
	/// </summary>
	public void SetCharaDarkCover( bool flag ){
		_darkCoverObj.SetActive( flag );
	}

	/// <summary>
	/// Unlike the other flag setters, this one does not re-evaluate the cover.
	/// </summary>
	public void SetFormationScreenFlag( bool flag ){
		_formationScreenFlag = flag;
	}

	/// <summary>
	/// Looks under the item's "thumbRoot" child for an object named with Unity's "(Clone)"
	/// instantiation suffix. Returns null when no thumbnail has been placed there.
	/// </summary>
	static public UIObj_CharacterThumbnail GetCharacterThumbnail(UIObj_PhantomListItem phantomItem) {
		GameObject wItemRoot = phantomItem.gameObject;
		GameObject wThumbRoot = wItemRoot.transform.FindChild("thumbRoot").gameObject;
		if (wThumbRoot.transform.FindChild("UIObj_CharacterThumbnail(Clone)") == null) {
			return null;
		}
		GameObject wThumb = wThumbRoot.transform.FindChild("UIObj_CharacterThumbnail(Clone)").gameObject;
		return wThumb.GetComponent<UIObj_CharacterThumbnail>();
	}

	/// <summary>
	/// The first thumbnail to start while none are alive resets the shared base time, which
	/// restarts the shine phase.
	/// </summary>
	void Start()
	{
		if( UIObj_CharacterThumbnail.DispCharacterThumbnailNum == 0 ){
			UIObj_CharacterThumbnail.TweenBaseTime = Time.time;
		}
		UIObj_CharacterThumbnail.DispCharacterThumbnailNum++;
	}
	override protected void OnDestroySafety() {
		UIObj_CharacterThumbnail.DispCharacterThumbnailNum--;
	}

	void Update(){
		// The page opens only for thumbnails filled from character-list data, because only those
		// overloads set both _charaInfo and _manager. Clearing _lastPressTime makes it fire once
		// per press.
		if( _lastPressTime > 0 ){
			float wTime = Time.realtimeSinceStartup - _lastPressTime;
			if (_charaInfo != null && _manager != null && wTime > LONG_TAP_TIME ) {
				AppDebug.Log( "長押し : キャラ詳細表示" ) ;
				_lastPressTime = 0;
				SAStackManager.set( "STACK_CURRENT_PHANTOM_INFO", _charaInfo ) ;
				((SAUIOverFrameManager)_manager).PageOpenOverFrame( "RES_ID_UIPAGECHARAFORMATION_DETAIL" ) ;
			}
		}

		// シャイン
		float nowTime = Time.time - TweenBaseTime;
		// The level label uses +wSin and the rank icon uses -wSin, so they cross-fade. At a peak
		// of 4.5 the label alpha clamps to 1 and the icon to 0; at zero both are 0.4.
		float wSin = Mathf.Sin(nowTime * TweenSpead) * TweenSharp ;
		setWidgetAlpha(_lvLabel,wSin);
		setWidgetAlpha(_rankIcon,-wSin);
	}

	private void setWidgetAlpha(UIWidget widget,float sin){
		if(widget != null){
			widget.alpha = Mathf.Clamp(sin + BottomUp, 0.0f, 1.0f);
		}
	}

	#region イベントハンドラ
	
	/// <summary>
	/// Releasing before LONG_TAP_TIME cancels the pending long press.
	/// </summary>
	void OnPress(bool pressed) {
		if (pressed) {
			_lastPressTime = Time.realtimeSinceStartup;
		} else {
			_lastPressTime = 0;
		}
	}
	/// <summary>
	/// Starting a drag also cancels it, so scrolling a list does not open the detail page.
	/// </summary>
	void OnDragStart() {
		_lastPressTime = 0;
	}
	#endregion

}
