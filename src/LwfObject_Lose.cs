/*
 * Plays the lose LWF movie with frame-keyed sounds. It pauses on the "Stop" event until the player
 * touches, and closes its UI page on "End". MOVIE_STATE tracks this: OnStartLWF sets playing, the
 * Stop handler sets paused, and OnTouchEnd resumes the root movie only from paused, moving to
 * finished. _bytesFileName names both the LWF passed to InitializeLwf and the "RES_ID_" resource
 * looked up in OnStartLWF.
 */
using WeldaNex;
using System.Collections.Generic;
using UnityEngine;
using LWF;

public class LwfObject_Lose : LWFObjectBase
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
		
		public SoundData(string name, STATE sts = STATE.PLAY)
		{
			resName = "RES_ID_" + name;
			state = sts;
		}
	}
	
	/// <summary>
	/// Frame 1 plays RES_ID_SE_0070 and frame 30 plays RES_ID_BGM_0012. Both entries use
	/// STATE.PLAY, so with these entries updateEnterFrame never takes its Stop branch.
	/// </summary>
	private Dictionary<string, SoundData> DIC_FRAME_SOUND = new Dictionary<string, SoundData>
	{
		{ "1", new SoundData ("SE_0070", SoundData.STATE.PLAY)},	//スライド時
		{ "30", new SoundData("BGM_0012", SoundData.STATE.PLAY) },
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
		// Only audio of type SE is stopped here.
		SAAudioManager.StopAllAtType(WeldaNex.AUDIO_TYPE.SE, false, 2.0f);

	}

	[SerializeField]
	private MOVIE_STATE state;

	[SerializeField]
	public Camera lwfCamera;

	[SerializeField]
	private UIPageCommon_MGLwfMovie _uiPageScript;
	
	private string _bytesFileName;

	public LwfObject_Lose()
	{
		this._bytesFileName = "LWF_LOSE";
	}

	void Start ()
	{
		InitializeLwf( this._bytesFileName , OnStartLWF);
	}
	
	void OnStartLWF()
	{
		// For "LWF_LOSE" this looks up "RES_ID_LWF_LOSE". Setting the state to playing makes
		// touches do nothing until the Stop event arrives.
		lwfName = SAResourceManager.makeLoadInfo("RES_ID_" + this._bytesFileName)._resourceName;
		state = MOVIE_STATE.MOVIE_PLAYING;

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

		// Only records the paused state that OnTouchEnd checks; no playback call is made here.
		SetEventHandler("Stop", (movie, button) => {
			AppDebug.Log("event:Stopがコールされました");
			state = MOVIE_STATE.MOVIE_PAUSED;
		});

		SetEventHandler("End", (movie, button) => {
			AppDebug.Log("event:Endがコールされました");
			this.StopLoopSound ();
			this._uiPageScript.Close();
		});
		
		GotoAndPlayMovie( "_root" ,  1  , true );

	}
	
	private enum MOVIE_STATE
	{
		MOVIE_PLAYING,
		MOVIE_PAUSED,
		MOVIE_FINISHED,
	};

	public override void OnTouchEnd()
	{
		// Only the paused state reacts. Each Stop event therefore allows one resume, and touches
		// in the playing or finished state are ignored.
		switch( this.state )
		{
		case MOVIE_STATE.MOVIE_PAUSED:
			state = MOVIE_STATE.MOVIE_FINISHED;
			PlayMovie ("_root", false);
			break;
		}
	}
}
