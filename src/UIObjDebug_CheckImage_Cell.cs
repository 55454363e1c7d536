/*
 * A debug list cell that shows an image resource ID as label text and asks the resource manager to
 * load that image. The image kind decides whether the cell's GameObject uses a UISprite or a
 * UITexture, and the other component is removed first. When the load finishes, a callback hides
 * the label unless the result is the named fallback image, in which case the ID stays readable.
 * Image kinds not listed in the switch only set the label and load nothing.
 */
#pragma warning disable 0162

using System;

using UnityEngine;

using WeldaNex;

/// <summary>
/// 画像確認セル
/// </summary>
public class UIObjDebug_CheckImage_Cell : SACustomBehaviour
{
	/// <summary>
	/// 表示文字列
	/// </summary>
	[SerializeField]
	private UILabel _label = null;
	
	public string imageResId	= string.Empty;
	public UIPageDebug_CheckImage.IMAGE_DIV imageDiv	= UIPageDebug_CheckImage.IMAGE_DIV.NULL;
	
	public void SetData( string setImageResId, UIPageDebug_CheckImage.IMAGE_DIV setImageDiv )
	{
		// 画像のResID
		imageResId	= setImageResId;
		
		// 画像のDIV
		imageDiv	= setImageDiv;
		
		// 表示文字列を設定する
		if( _label != null ) {
			_label.text = setImageResId;
		} else {
			AppDebug.LogError( "UILabel=NULL" );
		}
		
		// 画像のDIVに応じて処理分岐
		switch( imageDiv ) {

			// スプライト画像
			case UIPageDebug_CheckImage.IMAGE_DIV.PHANTOM:
			case UIPageDebug_CheckImage.IMAGE_DIV.PHANTOM_EYE:
			case UIPageDebug_CheckImage.IMAGE_DIV.NPC:
			case UIPageDebug_CheckImage.IMAGE_DIV.SEOUL_UNIT:
			case UIPageDebug_CheckImage.IMAGE_DIV.ENEMY:
			case UIPageDebug_CheckImage.IMAGE_DIV.MAGIC_STONE:
			case UIPageDebug_CheckImage.IMAGE_DIV.ITEM:
			case UIPageDebug_CheckImage.IMAGE_DIV.BACK_GROUND:
			case UIPageDebug_CheckImage.IMAGE_DIV.MAP:

				// テクスチャ関連を非表示に
				if(gameObject.GetComponent<UITexture>()) {
					gameObject.GetComponent<UITexture>().enabled = false;
					GameObject.Destroy( gameObject.GetComponent<UITexture>() );
				}
				
				// スプライトを追加して取得
				if( gameObject.GetComponent<UISprite>() == null ) {
					gameObject.AddComponent<UISprite>();
				}
				UISprite Sprite = gameObject.GetComponent<UISprite>();
				Sprite.enabled = true;
				
				// 画像登録
				SAResourceManager.SetSprite( imageResId.ToUpper(), _setSpriteCallback, Sprite, false );
				
				break;
				
			// テクスチャ画像
			case UIPageDebug_CheckImage.IMAGE_DIV.PHANTOM_TEX:
			case UIPageDebug_CheckImage.IMAGE_DIV.SEOUL_UNIT_TEX:
			case UIPageDebug_CheckImage.IMAGE_DIV.ENEMY_TEX:
			case UIPageDebug_CheckImage.IMAGE_DIV.BACK_GROUND_TEX:

				// スプライトを非表示に
				if(gameObject.GetComponent<UISprite>()) {
					gameObject.GetComponent<UISprite>().enabled = false;
					GameObject.Destroy( gameObject.GetComponent<UISprite>() );
				}
				
				// テクスチャを追加して取得
				if( gameObject.GetComponent<UITexture>() == null ) {
					gameObject.AddComponent<UITexture>();
				}
				UITexture texture = gameObject.GetComponent<UITexture>();
				texture.enabled = true;
				
				// 画像登録
				SAResourceManager.SetTexture( setImageResId, typeof( Texture ), _setTextureCallback, texture, false );
				
				break;
		}
	}
	
	/// <summary>
	/// テクスチャ画像が読み込まれた時の処理
	/// </summary>
	private void _setTextureCallback( string resId, object newObj )
	{
		// If a later sprite-kind SetData has removed the texture component before this load
		// finished, the result is logged and ignored.
		if( gameObject.GetComponent<UITexture>() == null ) {
			AppDebug.LogError( "UITexture=NULL" );
			return;
		}
		
		// ロードデータのネームが「ImgNotFound」なら処理終了（ラベルはそのまま）
		if( gameObject.GetComponent<UITexture>().mainTexture.name == "ImgNotFound" ) {
			return;
		}
		
		// 文字列ラベルを非表示に
		_label.gameObject.SetActive( false );
	}
	
	/// <summary>
	/// スプライト画像が読み込まれた時の処理
	/// </summary>
	private void _setSpriteCallback( string resId, object newObj )
	{
		if( gameObject.GetComponent<UISprite>() == null ) {
			AppDebug.LogError( "UISprite=NULL" );
			return;
		}
		
		// ロードデータのネームが「Common_UI_bg_common_03」なら処理終了（ラベルはそのまま）
		if( gameObject.GetComponent<UISprite>().spriteName == "Common_UI_bg_common_03" ) {
			return;
		}
		
		// 文字列ラベルを非表示に
		_label.gameObject.SetActive( false );
	}
}
