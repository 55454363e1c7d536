/*
 * Rewrites the cell rectangles of the SpriteStudio parts under this object so they draw from a
 * replacement sprite sheet, merged with avatar sheets when any are usable. ReplaceImageCoroutine
 * drives the work: it parses each atlas JSON into a part-name to rectangle map and passes the
 * character map plus any avatar maps to ImageCompositor when at least one avatar qualifies. It
 * then swaps the material texture through materialImageChanger and walks every descendant's
 * Triangle2/Triangle4 animation cells, pointing them at the new rectangles. The replacement JSON
 * and image fields, ssRoot and callback must be set before the coroutine runs, and the outcome is
 * reported through PushCallback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MiniJSON;

public class ImageChangerMain : MonoBehaviour
{
	#region クラス
	/// <summary>
	/// One packed region: uv holds x, y, width and height in pixels as read from the atlas JSON,
	/// with y counted from the top of the sheet, and tex is the sheet it is cut from, filled in
	/// after parsing.
	/// </summary>
	public class PartsData
	{
		public Rect uv;
		public Texture2D tex;
	}
	public delegate void onComplete(bool isSuccecc);
	#endregion

	#region 変数
	protected TextAsset replaceCharJson;
	protected Texture2D replaceCharImage;
	protected List<TextAsset> replaceAvatarJsonList = new List<TextAsset>();
	protected List<Texture2D> replaceAvatarImageList = new List<Texture2D>();
	protected bool isLoading = false;
	protected bool isLoaded = false;
	protected bool isLoadError = true;
	protected Script_SpriteStudio_PartsRoot ssRoot;
	protected onComplete callback = null;

	Dictionary<string, PartsData> replaceCharJsonUvDataDic = null;
	/// <summary>
	/// Holds one entry per avatar JSON, including null for a missing one, so its indices stay
	/// aligned with both avatar lists.
	/// </summary>
	private List<Dictionary<string, PartsData>> replaceAvatarJsonUvDataDic = null;
	materialImageChanger matChanger;
	ImageCompositor imgCompositor;
	private Dictionary<string, GameObject> allChildList; // すべてのゲームオブジェクト情報

	/// <summary>
	/// Real-time stamp of the last yield; with coroutineTime it lets long loops give up a frame
	/// only after about 100 ms of work.
	/// </summary>
	float coroutineCheckTime = 0f; // 処理負荷分散用のカウンタ
	float coroutineTime	= 0.1f;	// 処理を分散させる間隔
	#endregion

	#region メソッド
	/// <summary>
	/// From the first cell named Name onward, returns the first cell whose name has an entry in the
	/// map; null cells are skipped, and null is returned if no such cell exists. For cells [A, B,
	/// C] with Name B and only C mapped, C's data is returned.
	/// </summary>
	private PartsData GetPartsData(Dictionary<string, PartsData> replaceUvDataDic, string Name, int TextureNo)
	{
		PartsData ret;
		bool flag = false;

		Script_SpriteStudio_PartsRoot.PartsImage parts = this.ssRoot.ListImage[TextureNo];
		for (int j = 0; j < parts.CellArea.Length; j++) {

			Script_SpriteStudio_PartsRoot.CellData cell = parts.CellArea[ j ];
			if (cell == null) {
				continue;
			}
			
			if (cell.Name == Name) {
				flag = true;
			}
			
			if (flag) {
				if (!replaceUvDataDic.TryGetValue(cell.Name, out ret)) {
					continue;
				}
				return ret;
			}
		}
		return null;
	}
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
		float nowTime	= Time.realtimeSinceStartup;
		float deltaTime	= nowTime - coroutineCheckTime;
		if (coroutineTime < deltaTime)
		{
			CoroutineTimeInit();
			return true;
		}
		return false;
	}
	#endregion

	#region コルーチン
	IEnumerator ReplaceImageCoroutine()
	{
		yield return null;
		CoroutineTimeInit();

		//キャラ云々
		ParseJsonToLayoutData(replaceCharJson, out replaceCharJsonUvDataDic);
		if (replaceCharJsonUvDataDic != null)
		{
			foreach (var pair in replaceCharJsonUvDataDic)
			{
				pair.Value.tex = replaceCharImage;
			}
		}

		// アバターのUV情報とテクスチャを取得
		{
			replaceAvatarJsonUvDataDic = new List<Dictionary<string, PartsData>>();
			for (int i = 0; i < replaceAvatarJsonList.Count; i++)
			{
				Dictionary<string, PartsData> parts;
				ParseJsonToLayoutData(replaceAvatarJsonList[i], out parts);
				replaceAvatarJsonUvDataDic.Add(parts);
				if (parts != null)
				{
					foreach (var pair in replaceAvatarJsonUvDataDic[i])
					{
						pair.Value.tex = replaceAvatarImageList[i];
					}
				}
			}
		}

		if( replaceCharJsonUvDataDic == null )
		{
			PushCallback( false );
			yield break;
		}

		if (CoroutineTimeUpdate())
		{
			yield return null;
		}

		Rect replaceRect = default(Rect);
		// The character map goes first, so ImageCompositor blends same-named avatar parts over
		// character parts.
		List<Dictionary<string, PartsData>> replaceJsonData = new List<Dictionary<string, PartsData>>();
		replaceJsonData.Add( replaceCharJsonUvDataDic );
		{
			for (int i = 0; i < replaceAvatarJsonList.Count; i++)
			{
				// Avatars lacking an image or a parsed map are left out; ImageCompositor is
				// fetched or added only when one qualifies, which is also the only case where
				// replaceJsonData holds more than one map.
				if (replaceAvatarImageList[i] != null && replaceAvatarJsonUvDataDic[i] != null) 
				{
					imgCompositor = this.GetComponent<ImageCompositor>();
				    if(!imgCompositor)
				    {
				        imgCompositor = gameObject.AddComponent<ImageCompositor>();
				    }
					replaceJsonData.Add( replaceAvatarJsonUvDataDic[i] );
				}

				if (CoroutineTimeUpdate())
				{
					yield return null;
				}
			}
		}

		// 指定した数のアバターが存在する場合は画像を合成する
		if (1 < replaceJsonData.Count)
		{
			float checkTime = Time.realtimeSinceStartup;
			// Waits for the full composite; afterwards compositTex and compositJsonUvDataDic hold
			// the merged sheet and its rectangles.
			yield return StartCoroutine( imgCompositor.compositeImage( replaceJsonData ) );
			checkTime = Time.realtimeSinceStartup - checkTime;
			AppDebug.Log( "CompositeTime : " + checkTime );

			if (CoroutineTimeUpdate())
			{
				yield return null;
			}
		}

		// 元の画像を差し替え（材質はそのまま利用）
	    matChanger = this.GetComponent<materialImageChanger>();
	    if(!matChanger)
	    {
    	    matChanger = gameObject.AddComponent<materialImageChanger>();
		}
		// アバター合成の有無で適用するテクスチャを変更
		Texture2D replaceImage;
		if (1 < replaceJsonData.Count)
		{
			// テクスチャ合成あり
			replaceImage = imgCompositor.compositTex;
		}
		else
		{
			// テクスチャ合成なし
			replaceImage = replaceCharImage;
		}
		matChanger.ChangeMaterial( replaceImage );
		
		// ゲームオブジェクトのUV情報をすべて取得
		allChildList = new Dictionary<string, GameObject>();
		// Names are keys, so among descendants sharing a name only the last one visited is
		// processed.
		GetAllChildList (allChildList, transform);
		
		Dictionary<string, PartsData> replaceUvDataDic;
		// UV情報の採用を設定する
		if (1 < replaceJsonData.Count)
		{
			// アバター合成後のUV情報を参照する
			replaceUvDataDic = imgCompositor.compositJsonUvDataDic;
		}
		else
		{
			// 合成しない場合はキャラクターの画像内容のみを参照する
			replaceUvDataDic = replaceCharJsonUvDataDic;
		}
		
		//ゲームオブジェクト数分ループ
		foreach (var pair in allChildList )
		{
			GameObject targetObj = pair.Value;
			// Triangle2 is tried before Triangle4; for either, SpriteStudioData is replaced by the
			// result of ClonePlaneArrayDataBodyCell and that new instance is edited below.
			Library_SpriteStudio.SpriteBase triangle = targetObj.GetComponent<Script_SpriteStudio_Triangle2>();
			Library_SpriteStudio.AnimationData SpriteStudioData = null;
			bool isTriang2 = true;
			if (triangle == null) {
				triangle = targetObj.GetComponent<Script_SpriteStudio_Triangle4>();
				if (triangle != null) {
					SpriteStudioData = ((Script_SpriteStudio_Triangle4)triangle).SpriteStudioData;
					((Script_SpriteStudio_Triangle4)triangle).SpriteStudioData = SpriteStudioData.ClonePlaneArrayDataBodyCell(); 
					SpriteStudioData = ((Script_SpriteStudio_Triangle4)triangle).SpriteStudioData;
					isTriang2 = false;
				}
			} else {
				SpriteStudioData = ((Script_SpriteStudio_Triangle2)triangle).SpriteStudioData;
				((Script_SpriteStudio_Triangle2)triangle).SpriteStudioData = SpriteStudioData.ClonePlaneArrayDataBodyCell(); 
				SpriteStudioData = ((Script_SpriteStudio_Triangle2)triangle).SpriteStudioData;
			}
			
			//triangleコンポーネントがない場合ループを飛ばす
			if (triangle == null)
			{
				continue;
			}
			
			//uvデータの取得
			PartsData pt;
			
			//キーがない時は非表示にして次に行く
			if (!replaceUvDataDic.TryGetValue(targetObj.name, out pt))
			{
				if (isTriang2) {
					( ( Script_SpriteStudio_Triangle2 )triangle).FlagHideForce = true;
				} else {
					( ( Script_SpriteStudio_Triangle4 )triangle).FlagHideForce = true;
				}
				continue;
			}
			
			// One pass per position key value; each break inside the switch ends only the current
			// frame, not the loop.
			int ValueLengthTarget = ValueLengthPair<Vector3>.revertToValueArray<Vector3ValueLengthPair>(SpriteStudioData.AnimationDataPosition).Length;
			for(int k = 0;k < ValueLengthTarget; k++)
			{
				Library_SpriteStudio.KeyFrame.ValueCell.Data DataBodyCell = null;
				switch( SpriteStudioData.KindDataFormat )
				{
				case Library_SpriteStudio.KindAnimationData.PLAIN:
					int IndexCell = SpriteStudioData.DataPlain.AnimationDataCell[k];
					
					DataBodyCell = ( ( ( SpriteStudioData.DataPlain.ArrayDataBodyCell != null ) && ( 0 < SpriteStudioData.DataPlain.ArrayDataBodyCell.Length ) && ( 0 <= IndexCell ) ) && ( 0 < SpriteStudioData.DataPlain.ArrayDataBodyCell.Length ) ) ? SpriteStudioData.DataPlain.ArrayDataBodyCell.searchFromArrayIndex( IndexCell ) : Library_SpriteStudio.KeyFrame.DummyDataCell;
					if( DataBodyCell == null )
					{
						break;
					}
					if( DataBodyCell.TextureNo < 0 )
					{
						break;
					}
					
					Rect originRect = new Rect( DataBodyCell.Rectangle.xMin, DataBodyCell.Rectangle.yMin, DataBodyCell.Rectangle.width, DataBodyCell.Rectangle.height );
					bool find = false;
					bool replaced = false;
					Script_SpriteStudio_PartsRoot.PartsImage parts = this.ssRoot.ListImage[DataBodyCell.TextureNo];
					// Same forward search as GetPartsData: from the cell named like the frame's
					// cell, the first cell with an entry in the chosen map supplies replaceRect.
					for ( int j = 0; j < parts.CellArea.Length; j++) {
						
						Script_SpriteStudio_PartsRoot.CellData cell = parts.CellArea[ j ];
						if (cell == null) {
							continue;
						}
						
						if (cell.Name == DataBodyCell.name) {
							find = true;
						}
						
						if (find) {
							if (!replaceUvDataDic.TryGetValue(cell.Name, out pt)) {
								continue;
							}
							replaceRect = pt.uv;
							replaced = true;
							break;
						}
					}
					if( !replaced )
					{ 
						break;
					}
					
					DataBodyCell.Rectangle.xMin = replaceRect.x;
					DataBodyCell.Rectangle.yMin = replaceRect.y;
					DataBodyCell.Rectangle.width = replaceRect.width;
					DataBodyCell.Rectangle.height = replaceRect.height;
					// The pivot moves by half the size change: a cell growing from 40 to 60 pixels
					// wide gets Pivot.x raised by 10.
					DataBodyCell.Pivot.x += (replaceRect.width - originRect.width) * 0.5f; //パーツの大きさが変わったのでPivotもずらす
					DataBodyCell.Pivot.y += (replaceRect.height - originRect.height) * 0.5f;
					// Takes the whole sheet size, which is compositTex when avatars were merged.
					DataBodyCell.SizeOriginal.x = replaceImage.width;
					DataBodyCell.SizeOriginal.y = replaceImage.height;
					break;
					
				case Library_SpriteStudio.KindAnimationData.FIX:
					break;
				}
			}
			if (CoroutineTimeUpdate())
			{
				yield return null;
			}
		}

		PushCallback(true);
	}
	#endregion

	#region 他スコープメソッド
	/// <summary>
	/// Depth-first walk adding every descendant by name, later entries overwriting earlier ones;
	/// always returns true.
	/// </summary>
	bool GetAllChildList(Dictionary<string, GameObject> list, Transform parent)
	{
		foreach (Transform child in parent) {
			list[child.name] = child.gameObject;
			if (child.childCount != 0) {
				GetAllChildList(list, child);
			}
		}
		return true;
	}
	
	protected void PushCallback(bool isSuccess)
	{
	  if( callback != null )
	  {
		callback( isSuccess );
	  }
	}
	#endregion

	/// <summary>
	/// Yields null only for a null asset, otherwise a map that is empty when the text does not
	/// parse to an object. Each key under "frames" is reduced to its file stem ("arm.png" becomes
	/// "arm"); x, y, w and h must be whole numbers, which MiniJSON returns as long, and two keys
	/// with one stem make Add throw.
	/// </summary>
	protected void ParseJsonToLayoutData(TextAsset jsonData, out Dictionary<string, PartsData> dataDic )
	{
		dataDic = null;
		if( jsonData == null )
		{
			return;
		}
	  
	  dataDic = new Dictionary<string, PartsData>();
		
		var jsonText = jsonData.text;
		if (jsonText != null)
		{
			var jsonDic = (Dictionary<string, object>)Json.Deserialize(jsonText);
			if (jsonDic != null)
			{
				var framesDic = (Dictionary<string, object>)jsonDic["frames"];

				foreach (var pair in framesDic)
				{
					//セルデータ取得
					string name = Path.GetFileNameWithoutExtension(pair.Key);
					
					var partsData = new PartsData();
					
					var valuesDic	= (Dictionary<string, object>)pair.Value;
					var frameDic	= (Dictionary<string, object>)valuesDic["frame"];
					var frameValue	= frameDic["x"];
					partsData.uv.x	= (long)frameValue;
					
					frameValue		= frameDic["y"];
					partsData.uv.y	= (long)frameValue;
					
					frameValue		= frameDic["w"];
					partsData.uv.width	= (long)frameValue;

					frameValue		= frameDic["h"];
					partsData.uv.height	= (long)frameValue;
					
					dataDic.Add(name, partsData);
				}
			}
		}
	}
}
