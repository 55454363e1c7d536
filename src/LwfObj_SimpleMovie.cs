/*
 * Plays a single LWF movie whose name is read from the shared stack under "lwfName", then closes
 * the simple-movie UI page when the movie fires its "End" event. Start derives the upper-cased
 * name and passes OnStartLWF to InitializeLwf as the callback that loads the movie and starts it
 * at frame 1.
 */
using LWF;
using System;
using WeldaNex;
using UnityEngine;

/// <summary>
/// 汎用的なLwfComponentScript
/// </summary>
[ExecuteInEditMode]
public class LwfObj_SimpleMovie : LWFObjectBase {

	[SerializeField]
	public Camera lwfCamera;

	private string lwfNameBase = string.Empty;

	void Start(){
		string lwfName = SAStackManager.get ("lwfName") as string;
		// Keeps only the text after the last slash, then upper-cases it, e.g. "movie/intro"
		// becomes "INTRO" and the resource looked up is "RES_ID_INTRO".
		if (lwfName.LastIndexOf ('/') >= 0) {
			lwfName = lwfName.Substring(lwfName.LastIndexOf ('/')+1);
		}
		this.lwfNameBase = lwfName.ToUpper ();
		InitializeLwf ( lwfNameBase , OnStartLWF);
	}
	
	void OnStartLWF()
	{
		lwfName = SAResourceManager.makeLoadInfo("RES_ID_"+lwfNameBase)._resourceName;


		if(lwfCamera == null) 
		{
			lwfCamera = GameObject.Find("Camera(LWF)").GetComponent<Camera>();
		}

		if(lwfCamera == null) 
		{
			AppDebug.Log("LWF描画用のcameraが取得できませんでした。");
		}
		
		LoadLWF(lwfCamera);


		SetEventHandler("End", (movie, button) => {
			AppDebug.Log("lwfよりevent名'End'がコールされました -> 演出画面を閉じます");
			var uiPage = GameObject.Find ("UIPageCommon_SimpleLwfMovie").GetComponent<UIPageCommon_SimpleLwfMovie> ();
			if (uiPage == null) {
				AppDebug.Log ("UIPageの制御スクリプトが取得できませんでした");
			}
			uiPage.Close ();
		});

		GotoAndPlayMovie( "_root"  ,1, true );
	}
}
