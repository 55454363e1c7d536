/*
 * Shows one magic-stone slot in a character's detail view. SetData stores the equip record and
 * display order, decides from USE_FLG whether a stone is attached, and shows or hides the stone
 * and rarity icons to match; the selection effect follows isSelected. For an attached stone, the
 * icon sprite name is built from ACCESARY_DIV and the number of filled slots, setRareRank picks
 * the rarity sprite, and the label shows the enhancement bonus.
 */
using UnityEngine;

public class UIObjCharaFormation_Detail_MagicStone : AppCustomBehaviour
{
	private const float LONG_TAP_TIME = 0.5f;

	[SerializeField] private	UISprite							_sprMagicStone;		 // 魔石アイコン
	[SerializeField] private	UISprite							_sprRarityIcon;		 // 魔石のレアリティ表示アイコン
	[SerializeField] private	UILabel								_labelEnhanceLevel;	 // 魔石の強化レベル表示
	[SerializeField] private	GameObject							_objSelectEffect;	 // 魔石選択エフェクト
	[SerializeField] private	GameObject							_objReadyEffect;	 // 強化プレビューエフェクト
	private						API_item_getList.equipInfo			_equipInfo;			 // 魔石情報
	private						int									_dispOrder;			 // 表示順
	public						bool								_isUsed;			 // アタッチ状態

	public int dispOrder
	{
		get { return _dispOrder; }
	}
	
	public API_item_getList.equipInfo EquipInfo
	{
		get { return _equipInfo; }
	}
	

	// データをセットして表示を行う.
	public void	SetData( int dispOrder, API_item_getList.equipInfo info, bool isSelected )
	{
		AppDebug.Log( "UIObjCharaFormation_Detail_MagicStone : SetData()" );

		_equipInfo = info;
		_dispOrder = dispOrder;
		
		AppDebug.Log( "_equipInfo = " + _equipInfo );
		AppDebug.Log( "_dispOrder = " + _dispOrder );

		// A null record and a zero USE_FLG both count as an empty slot.
		_isUsed = ( _equipInfo != null && 0 != _equipInfo.USE_FLG );

		_sprMagicStone.gameObject.SetActive( _isUsed );
		
		setSelectState( isSelected );

		_sprRarityIcon.gameObject.SetActive( _isUsed );
		
		// An empty slot clears the label and returns before any field of info is read, so a null
		// info never reaches the code below.
		if ( !_isUsed )
		{
			_labelEnhanceLevel.text = string.Empty;
			return;
		}

		// num counts the main slot plus each non-empty sub slot, giving 1 to 4. For example, with
		// SUB1 and SUB3 set, num is 3 and the sprite suffix is "_03".
		int num = 1;
		if ( !info.SUB1_SLOT.Equals( string.Empty ) )
		{
			num++;
		}

		if ( !info.SUB2_SLOT.Equals( string.Empty ) )
		{
			num++;
		}

		if ( !info.SUB3_SLOT.Equals( string.Empty ) )
		{
			num++;
		}

		_sprMagicStone.spriteName = "CharaFormationScreen_ico_stone_" + _equipInfo.ACCESARY_DIV.ToString( "D2" ) + "_" + num.ToString( "D2" );
		setRareRank( _equipInfo.RARE_RANK );
		// LEVEL 1 shows nothing and LEVEL 4 shows "+3". Cyan marks a stone at or above MAX_LEVEL.
		_labelEnhanceLevel.text = ( ( _equipInfo.LEVEL > 1 ) ? ( "+" + ( _equipInfo.LEVEL - 1 ).ToString() ) : string.Empty );
		_labelEnhanceLevel.color = ( ( _equipInfo.LEVEL >= _equipInfo.MAX_LEVEL ) ? Color.cyan : Color.white );

		AppDebug.Log( "UIObjCharaFormation_Detail_MagicStone : SetData()_" );
	}


	// 魔石選択状態を変更.
	public void setSelectState( bool isSelected )
	{
		AppDebug.Log( "_objSelectEffect = " + _objSelectEffect );
		
		_objSelectEffect.SetActive( isSelected );
	}

	
	// レア度を指定する
	public void	setRareRank( int rareRank )
	{
		_sprRarityIcon.gameObject.SetActive( true );
		// Ranks up to 60 use rareRank / 10 as the suffix, so 40 gives "_04"; integer division also
		// turns 45 into "_04". Anything above 60 uses the "_01" sprite.
		if ( rareRank <= 60 )
		{
			_sprRarityIcon.spriteName = "Common_UI_ico_rare_01_0" + ( rareRank / 10 ).ToString();
		}
		else
		{
			_sprRarityIcon.spriteName = "Common_UI_ico_rare_01_01";
		}
	}
}
