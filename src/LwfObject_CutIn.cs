/*
 * Plays the cut-in LWF movie, triggers sounds on specific root-movie frames and closes its UI page
 * on the "End" event. OnStartLWF runs as the InitializeLwf callback. It registers the root movie
 * handlers, loads with the LWF camera, wires "End" and then starts playback at frame 1. The
 * enter-frame handler calls updateEnterFrame, which looks up the current frame in DIC_FRAME_SOUND
 * and plays or stops the matching resource.
 */
using WeldaNex;
using System.Collections.Generic;
using UnityEngine;
using LWF;

public class LwfObject_CutIn : LWFObjectBase
{
	public class SoundData
	{
		public enum STATE
		{
			PLAY,
			STOP,
		};
		
		public string resName;
		public STATE state;
		
		/// <summary>
		/// The resource ID is the given name prefixed with "RES_ID_", so "SE_0041" becomes
		/// "RES_ID_SE_0041".
		/// </summary>
		public SoundData(string name, STATE sts = STATE.PLAY)
		{
			resName = "RES_ID_" + name;
			state = sts;
		}
	}
	
	/// <summary>
	/// Keys are frame numbers as strings, matched against currentFrame.ToString(); frames with no
	/// key do nothing.
	/// </summary>
	private Dictionary<string, SoundData> DIC_FRAME_SOUND = new Dictionary<string, SoundData>
	{
		{ "1" , new SoundData("SE_0041", SoundData.STATE.PLAY)}	//出現時
	};
	
	private void updateEnterFrame()
	{
		int frame = lwf.rootMovie.currentFrame;
		if( DIC_FRAME_SOUND.ContainsKey( frame.ToString() ))
		{
			SoundData data = DIC_FRAME_SOUND[frame.ToString()];
			string resId = data.resName;
			AppDebug.Log("サウンド再生：frame:" + frame + ", resId"+resId+"");
			if( data.state == SoundData.STATE.PLAY )
			{
				SAAudioManager.Play( resId , false, 2.0f );
			}
			else
			{
				SAAudioManager.Stop( resId , false, 2.0f );
			}
		}
	}
	//--------------------------------------------------
	//サウンド系
	//--------------------------------------------------
	void StopLoopSound(){
		SAAudioManager.StopAllAtType(WeldaNex.AUDIO_TYPE.SE, false, 2.0f);

	}

	[SerializeField]
	public Camera lwfCamera;

	/// <summary>
	/// Nothing looks this up at runtime, so it has to be assigned in the inspector for the End
	/// handler to close the page.
	/// </summary>
	[SerializeField]
	private UIPageCommon_MGLwfMovie _uiPageScript;



	void Start ()
	{
		InitializeLwf( "CUTIN" , OnStartLWF);
	}
	
	void OnStartLWF()
	{
		lwfName = SAResourceManager.makeLoadInfo("RES_ID_CUTIN")._resourceName;
		if(lwfCamera == null) 
		{
			lwfCamera = GameObject.Find("Camera(LWF)").GetComponent<Camera>();
		}
		
		if(lwfCamera == null) 
		{
			AppDebug.Log("LWF描画用のcameraが取得できませんでした。");
		}
		SetMovieEventHandler("_root", 
		                                  (movie) =>
		                                  {
			AppDebug.Log("●load : " + lwf.rootMovie.currentFrame);
		},
		                                  (movie) =>
		                                  {
			AppDebug.Log("●postLoad : " +  lwf.rootMovie.currentFrame);
		},
		                                  (movie) =>
		                                  {
			AppDebug.Log("●unload" + lwf.rootMovie.currentFrame);
		},
		                                  (movie) =>
		                                  {
			updateEnterFrame();
		},
		                                  (movie) =>
		                                  {
		},
		                                  (movie) =>
		                                  {
		});
		
		LoadLWF(lwfCamera);
		AppDebug.Log("LwfObject_Gachaがスタートしました lwfファイル名=" + lwfName);
		
		SetEventHandler("End", (movie, button) => {
			AppDebug.Log("event:Endがコールされました");
			// All SE-type audio is stopped before the page is closed.
			this.StopLoopSound ();
			this._uiPageScript.Close();
		});

		GotoAndPlayMovie( "_root" ,  1  , true );
		
	}
}
