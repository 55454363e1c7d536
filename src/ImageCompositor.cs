/*
 * Merges several part-name to region maps into one sprite sheet. compositeImage, run as a
 * coroutine, cuts out each distinct part name, blending same-named regions from later maps over
 * the first, and gives every tile a transparent COMPOSIT_MARGINE border. It then packs the tiles
 * in rows bounded by COMPOSIT_IMAGE_WIDTH into a power-of-two compositTex and records each tile's
 * inner rectangle in compositJsonUvDataDic. isCompositing is set while a run is in progress, and
 * long loops yield a frame after 0.1 s of real time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ImageCompositor : MonoBehaviour
{
	/// <summary>
	/// Border in pixels on every side of each tile; stored rectangles are shrunk by it again, so it
	/// only separates tiles.
	/// </summary>
	public const int COMPOSIT_MARGINE = 10;
	public const int COMPOSIT_IMAGE_WIDTH = 2048;

	private float coroutineCheckTime = 0f; // 処理負荷分散用のカウンタ
	private float coroutineTime = 0.1f;	// 処理を分散させる間隔

	public  bool		isCompositing;
	public  Texture2D		compositTex;
	public  Dictionary<string, ImageChangerMain.PartsData> compositJsonUvDataDic;

	#region 他メソッド
	//============================================================================
	// 処理負荷分散用コルーチン時間初期化
	//============================================================================
	protected void CoroutineTimeInit()
	{
		coroutineCheckTime = Time.realtimeSinceStartup;
	}
	//============================================================================
	// 処理負荷分散用コルーチン時間をチェック
	//============================================================================
	protected bool CoroutineTimeUpdate()
	{
		float nowTime = Time.realtimeSinceStartup;
		float deltaTime = nowTime - coroutineCheckTime;
		if (coroutineTime < deltaTime)
		{
			CoroutineTimeInit();
			return true;
		}
		return false;
	}
	#endregion

	#region Json
	public IEnumerator compositeImage(List<Dictionary<string, ImageChangerMain.PartsData>> dataList)
	{
		if( dataList == null )
		{
			yield break;
		}

		CoroutineTimeInit();
		isCompositing = true;

		int ListNum = dataList.Count;
		compositJsonUvDataDic = new Dictionary<string, ImageChangerMain.PartsData>();
		//合成用辞書リストの作成
		{
			Texture2D tempTex = null;
			// A name first seen in map i is built from map i and any later maps that have it;
			// later occurrences are skipped by the TryGetValue check.
			for (int i = 0; i < ListNum ; ++i )
			{
				Dictionary<string, ImageChangerMain.PartsData> jsonDic = dataList[ i ];
				foreach( var pair in jsonDic )
				{
					string key = pair.Key;
					ImageChangerMain.PartsData pd = pair.Value;

					ImageChangerMain.PartsData pdTmp;
					// 既に合成済のパーツは無視
					if (compositJsonUvDataDic.TryGetValue(key, out pdTmp))
					{
				    	continue;
					}
					
					//同一パーツのリストを作成する
					List<ImageChangerMain.PartsData> samePartsList = new List<ImageChangerMain.PartsData>();
					samePartsList.Add( pd );
					for( int j = i + 1; j < ListNum; ++j )
					{
						Dictionary<string, ImageChangerMain.PartsData> checkJsonDic = dataList[ j ];
						if( checkJsonDic.TryGetValue( key , out pdTmp) )
						{
							samePartsList.Add(pdTmp);
						}
					}
					//パーツ画像テクスチャ無しなのでスキップ
					if( samePartsList.Count == 0 )
					{
						continue;
					}
					else if( samePartsList.Count == 1 )
					{
						// 合成がない場合はそのまま利用する
						// 他ユーザーと共有するので切り抜く
						tempTex = clippingTexture(pd.tex, (int)pd.uv.x, (int)pd.uv.y, (int)pd.uv.width, (int)pd.uv.height);
					}
					else
					{
						//同一のパーツが複数ある場合は合成する
						tempTex = getCompositeImage( samePartsList );
					}
					
					if( tempTex )
					{
						pd = new ImageChangerMain.PartsData();
						pd.tex = tempTex;
						compositJsonUvDataDic.Add( key , pd );
						tempTex = null;
					}
					
					//ループの回数が多い場合は処理を待つ
					if (CoroutineTimeUpdate())
					{
						yield return null;
					}
				}
			}
		}
		
		//合成されたタグの数が１個以上ならテクスチャ作る
		if( 0 < compositJsonUvDataDic.Count )
		{
			Texture2D tempTex = null;
			int startX = 0;
			int startY = 0;
			int maxX = 0;
			int maxY = 0;
			//コンポジットされたテクスチャの配置を計算する
			foreach( var pair in compositJsonUvDataDic )
			{
				Texture2D tex = pair.Value.tex;
				Rect uv = new Rect();
				//横幅が合成テクスチャを超えたら折り返して縦方向に移動する
				if( COMPOSIT_IMAGE_WIDTH <= startX + tex.width )
				{
					startX = 0;
					startY = maxY;
					maxY = 0;
				}
				
				uv.x = startX;
				uv.y = startY;
				uv.width	= tex.width;
				uv.height	= tex.height;
				
				//合成テクスチャの幅を計算
				if( maxX < startX + (int)uv.width )
				{
					maxX = startX + (int)uv.width;
				}
				//縦幅を計算
				if( maxY < startY + (int)uv.height )
				{
					maxY =  startY + (int)uv.height;
				}
				
				//横方向の配置を移動
				startX += (int)uv.width;
				
				pair.Value.uv = uv;
			}
			
			// Halving until zero gives the smallest power of two strictly above the extent: 1000
			// yields 1024, while 1024 yields 2048.
			int texX = 1;
			int texY = 1;
			while( 0 != maxX )
			{
				texX *= 2;
				maxX /= 2;
			}
			while( 0 != maxY )
			{
				texY *= 2;
				maxY /= 2;
			}
			
			compositTex = new Texture2D( texX, texY, TextureFormat.ARGB32, false );
			int addNum = 0;
			
			foreach( var pair in compositJsonUvDataDic )
			{
				tempTex = pair.Value.tex;
				Rect uv = pair.Value.uv;
				//ピクセル値の引数がint型だったのでキャストを追加
				compositTex.SetPixels( (int)uv.x, texY - (int)uv.y - tempTex.height, tempTex.width, tempTex.height, tempTex.GetPixels( 0, 0, tempTex.width, tempTex.height ) );
				
				//合成UVの参照位置をマージンの分だけ移動する
				pair.Value.uv.x += COMPOSIT_MARGINE;
				pair.Value.uv.y += COMPOSIT_MARGINE;
				pair.Value.uv.width -= COMPOSIT_MARGINE * 2;
				pair.Value.uv.height -= COMPOSIT_MARGINE * 2;
				
				++addNum;
				//ループの回数が多い為待たせる
				if (CoroutineTimeUpdate())
				{
					yield return null;
				}
			}
			compositTex.Apply();

		}

		isCompositing = false;

	}

	/// <summary>
	/// Sizes one tile to the largest width and height in partsList plus the margin on each side,
	/// centres every region in it and blends them in list order with source-over on straight alpha,
	/// so later entries cover earlier ones. With widths 40 and 60 the tile is 80 wide and the
	/// 40-wide part starts at x = 20.
	/// </summary>
	private Texture2D getCompositeImage(List<ImageChangerMain.PartsData> partsList)
	{
		Texture2D compTex = null;
		int width = 0;
		int height = 0;
		for( int i = 0; i < partsList.Count; ++i)
		{
			width = width < (int)partsList[i].uv.width ? (int)partsList[i].uv.width : width;
			height = height < (int)partsList[i].uv.height ? (int)partsList[i].uv.height : height ;
		}
		width +=  COMPOSIT_MARGINE * 2;
		height +=  COMPOSIT_MARGINE * 2;
		compTex = new Texture2D( width, height, TextureFormat.RGBA32, false);
		for( int i = 0; i < height; ++i )
		{
			for( int j = 0; j < width; ++j )
			{
				compTex.SetPixel( j, i,  Color.clear );
			}
		}
		
		Color[] newCol = new Color[width * height];
		for( int i = 0; i < height; ++i )
		{
			for( int j = 0; j < width; ++j )
			{
				newCol[ i * width + j] = Color.clear;
			}
		}
		
		Color newColor = new Color();
		for( int num = 0; num < partsList.Count; ++num )
		{
			int startX = (width - (int)partsList[num].uv.width) / 2;
			int startY = (height - (int)partsList[num].uv.height) / 2;
			
			//元の画像から切り出す位置
			int cutX = (int)partsList[num].uv.x;
			// Rows are flipped because uv.y counts from the top of the sheet.
			int cutY = (int)partsList[num].tex.height - (int)partsList[num].uv.y - (int)partsList[num].uv.height;
			
			//切り出す大きさ
			int cutWidth = (int)partsList[num].uv.width;
			int cutHeight = (int)partsList[num].uv.height;
			
			Color[] inCol = partsList[num].tex.GetPixels( cutX, cutY, cutWidth, cutHeight);
			Color fromCol, toCol;
			for( int j = 0; j < cutHeight; ++j )
			{
				for( int i = 0; i < cutWidth; ++i)
				{
					fromCol = inCol[i + cutWidth * j];
					toCol = newCol[startX + i + (startY + j) * width];
                    newColor.a = fromCol.a + (1.0f - fromCol.a) * toCol.a;
					// A fully transparent result gets black instead of a division by zero.
					if( newColor.a != 0.0f )
					{
						newColor.r = ( fromCol.r * fromCol.a + toCol.r * toCol.a * (1 - fromCol.a) ) / newColor.a;
						newColor.g = ( fromCol.g * fromCol.a + toCol.g * toCol.a * (1 - fromCol.a) ) / newColor.a;
						newColor.b = ( fromCol.b * fromCol.a + toCol.b * toCol.a * (1 - fromCol.a) ) / newColor.a;						
					}else{
						newColor.r = 0.0f;
						newColor.g = 0.0f;
						newColor.b = 0.0f;
					}
					
					
					newCol[startX + i + (startY + j) * width].r = newColor.r;
					newCol[startX + i + (startY + j) * width].g = newColor.g;
					newCol[startX + i + (startY + j) * width].b = newColor.b;
					newCol[startX + i + (startY + j) * width].a = newColor.a;
				}
			}
		}
		compTex.SetPixels(newCol);
		compTex.Apply();
		return compTex;
	}	
	
	/// <summary>
	/// Sets every pixel without calling Apply; the caller applies later.
	/// </summary>
	private void fillTexture(Texture2D tex, Color color)
	{
		Color[] newCol = new Color[tex.width * tex.height];
		for(int i = 0; i < tex.height; ++i )
		{
			for(int j = 0; j < tex.width; ++j )
			{
				newCol[i * tex.width + j] = color;
			}
		}
		tex.SetPixels( newCol );
	}

	/// <summary>
	/// Paints a band width pixels thick along each edge: full-width strips at bottom and top, then
	/// side strips between them, all from one array sized for the longest edge. A texture narrower
	/// than width is filled entirely.
	/// </summary>
	private void drawFrame(Texture2D tex, Color color, int width)
	{
		int length = tex.width > tex.height ? tex.width : tex.height;
		
		if( tex.width < width )
		{
			fillTexture( tex, color );
			return;
		}
		
		int arrayNum = length * width;
		
		Color[] col = new Color[arrayNum];
		for(int i = 0; i < arrayNum; ++i )
		{
			col[i] = color;
		}
		
		tex.SetPixels( 0, 0, tex.width, width, col );
		tex.SetPixels( 0, tex.height - width, tex.width, width, col );
		tex.SetPixels( 0, width, width, tex.height - width * 2, col );
		tex.SetPixels( tex.width - width, width, width, tex.height - width * 2, col );
	}
	
	/// <summary>
	/// Copies the region at (x, y), y measured from the top, into a texture with a cleared margin
	/// border; for a 512-high img, y 0 and height 64, rows 448 upward are read. Returns null for a
	/// null img.
	/// </summary>
	private Texture2D clippingTexture(Texture2D img, int x, int y, int width, int height)
	{
		if( img == null )
		{
			return null;
		}
		
		Texture2D texture = new Texture2D( width + COMPOSIT_MARGINE*2, height + COMPOSIT_MARGINE*2, TextureFormat.RGBA32, false );
		drawFrame( texture, Color.clear, COMPOSIT_MARGINE );
		texture.SetPixels( COMPOSIT_MARGINE, COMPOSIT_MARGINE, width, height, img.GetPixels( x, img.height - y - height, width , height ) );
		texture.Apply();
		return texture;
	}
	#endregion
}
