/*
 * Shows one status row: the title is used directly as the sprite name and the value as plain text.
 * The buff gets a plus sign only when positive, so 0 gives an empty label and 12 gives "+12".
 */
using UnityEngine;
using WeldaNex;

public class UIObjCharaFormation_PhantomStatusCell : SACustomBehaviour
{
	[SerializeField]	private	UISprite		_sprTitle;		// ステータスタイトルアイコンスプライト
	[SerializeField]	private	UILabel			_labelValue;	// ステータス値（枠付きラベル）
	[SerializeField]	private	UILabel			_labelBuff;		// 魔石などによる上昇値表示
	
	// データをセットして表示する.
	public void	SetData( string strTitle, int value, int buff )
	{
		AppDebug.Log( "SetData()" );

		_sprTitle.spriteName = strTitle;
		_labelValue.text = value.ToString();
		_labelBuff.text = ( buff > 0 ) ? ( "+" + buff.ToString() ) : string.Empty;
		
		AppDebug.Log( "SetData()_" );
	}
}
