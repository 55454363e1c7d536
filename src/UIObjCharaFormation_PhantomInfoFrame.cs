/*
 * Shows a phantom's header: rank icon, rarity frame, element icon, name and set marker.
 * setPhantomInfo unpacks a charaInfo record into setData and hides the whole info root when the
 * record is null. setData builds each sprite name from the numbers it gets and shows the root
 * again.
 */
using UnityEngine;

public class UIObjCharaFormation_PhantomInfoFrame : AppCustomBehaviour
{
	[SerializeField] private	UISprite							_sprRank;			// ランクアイコン
	[SerializeField] private	UISprite							_sprRarity;			// レアリティフレームアイコン
	[SerializeField] private	UISprite							_sprElement;		// 属性アイコン
	[SerializeField] private	UILabel								_labelPhantomName;	// ファントム名
	[SerializeField] private	GameObject							_objSetInfo;		// セット情報
	[SerializeField]	private	GameObject							_objInfoRoot;		// 情報表示のルートオブジェクト

	public void		setPhantomInfo( API_item_getList.charaInfo charainfo, bool isFormationSetting = false )
	{
		if ( charainfo == null )
		{
			_objInfoRoot.SetActive( false );
			return;
		}
		
		// RARE_RANK is divided by 10, so 40 becomes rarity 4. A nonzero IS_AROUSAL selects the
		// awakened frame set.
		setData(
			charainfo.RANK,
			charainfo.RARE_RANK / 10,
			( 0 != charainfo.IS_AROUSAL ),
			charainfo.ATTRIBUTE_CODE,
			charainfo.ITEM_NAME,
			isFormationSetting
		);
	}

	public	void	setData( int rank, int rarity, bool isArousal, int attributeCode, string name, bool isFormationSetting = false )
	{
		// A negative rank hides the rank icon; otherwise the sprite index is rank + 1, so rank 0
		// shows "_01".
		_sprRank.enabled = ( rank >= 0 );

		if ( _sprRank.enabled )
		{
			_sprRank.spriteName = "Common_UI_ico_rank_" + ( 1 + rank ).ToString( "D2" );
		}

		// Frame set "02" is used when awakened and "01" otherwise. For example, an awakened
		// phantom of rarity 4 gets "Common_UI_ico_rare_02_04".
		string transIdStr = ( ( isArousal ) ? 2 : 1 ).ToString("D2");
		
		_sprRarity.spriteName = "Common_UI_ico_rare_" + transIdStr + "_" + rarity.ToString( "D2" );

		_sprElement.spriteName = getAttributeIconSpriteName( attributeCode );

		_labelPhantomName.text = name;
		
		_objSetInfo.SetActive( isFormationSetting );
		
		_objInfoRoot.SetActive( true );
	}


	public	string	getAttributeIconSpriteName( int attributeCode )
	{
		// The sprite index per element is FIRE 01, GRASS 02, LIGHT 03 and WATER 04. Any other code
		// returns an empty name.
		switch ( attributeCode )
		{
		case ( int ) SMConstants.ATTRIBUTE_TYPE.FIRE :
			return "Common_UI_ico_attribute_01";
		
		case ( int ) SMConstants.ATTRIBUTE_TYPE.WATER :
			return "Common_UI_ico_attribute_04";
		
		case ( int ) SMConstants.ATTRIBUTE_TYPE.GRASS :
			return "Common_UI_ico_attribute_02";
		
		case ( int ) SMConstants.ATTRIBUTE_TYPE.LIGHT :
			return "Common_UI_ico_attribute_03";
		}
		
		return string.Empty;
	}
}
