/*
 * Plays a raid battle LWF animation and drives sound effects from its frames. Start loads the
 * bytes file, and once it is loaded OnStartLWF resolves the resource name, finds a camera,
 * registers root movie handlers, loads the movie and plays it from frame 1. On each enter-frame
 * callback, the current root frame is looked up in a frame-keyed table, and any sound listed there
 * is played or stopped. An "End" event stops sound effects and closes the UI page.
 */
using System.Collections.Generic;
using UnityEngine;

public class LwfObject_RaidBattle : LWFObjectBase
{
	public class SoundData
	{
		public enum STATE
		{
			PLAY,
			STOP
		}

		public string resName;

		public STATE state;

		public SoundData(string name, STATE sts = STATE.PLAY)
		{
			// The prefix lets entries go straight to the audio manager, so "SE_0041" becomes
			// "RES_ID_SE_0041".
			resName = "RES_ID_" + name;
			state = sts;
		}
	}

	/// <summary>
	/// Keys are frame numbers as strings, compared with currentFrame.ToString(), so frames 30 and
	/// 60 each play the same effect.
	/// </summary>
	private Dictionary<string, SoundData> DIC_FRAME_SOUND = new Dictionary<string, SoundData>
	{
		{ "30", new SoundData("SE_0041", SoundData.STATE.PLAY) },
		{ "60", new SoundData("SE_0041", SoundData.STATE.PLAY) }
	};

	[SerializeField]
	public Camera lwfCamera;

	[SerializeField]
	private UIPageCommon_MGLwfMovie _uiPageScript;

	private string _bytesFileName = "LWF_RAID_BATTLE";

	private void Start()
	{
		InitializeLwf(_bytesFileName, OnStartLWF);
	}

	private void OnStartLWF()
	{
		lwfName = WeldaNex.SAResourceManager.makeLoadInfo("RES_ID_" + _bytesFileName)._resourceName;
		if (lwfCamera == null)
		{
			lwfCamera = GameObject.Find("Camera(LWF)").GetComponent<Camera>();
		}
		if (lwfCamera == null)
		{
			AppDebug.Log("LWF描画用のcameraが取得できませんでした。");
		}
		SetMovieEventHandler("_root", delegate(LWF.Movie movie)
		{
			AppDebug.Log("●load : " + lwf.rootMovie.currentFrame);
		}, delegate(LWF.Movie movie)
		{
			AppDebug.Log("●postLoad : " + lwf.rootMovie.currentFrame);
		}, delegate(LWF.Movie movie)
		{
			AppDebug.Log("●unload" + lwf.rootMovie.currentFrame);
		}, delegate(LWF.Movie movie)
		{
			updateEnterFrame();
		}, delegate
		{
		}, delegate
		{
		});
		LoadLWF(lwfCamera);
		AppDebug.Log("LwfObject_Gachaがスタートしました lwfファイル名=" + lwfName);
		SetEventHandler("End", delegate(LWF.Movie movie, LWF.Button button)
		{
			AppDebug.Log("event:Endがコールされました");
			StopLoopSound();
			_uiPageScript.Close();
		});
		GotoAndPlayMovie("_root", 1, true);
	}

	private void StopLoopSound()
	{
		WeldaNex.SAAudioManager.StopAllAtType(WeldaNex.AUDIO_TYPE.SE, false, 2f);
	}

	private void updateEnterFrame()
	{
		int currentFrame = lwf.rootMovie.currentFrame;
		// Frames missing from the table do nothing, so a sound triggers only on the exact frames
		// listed.
		if (DIC_FRAME_SOUND.ContainsKey(currentFrame.ToString()))
		{
			SoundData soundData = DIC_FRAME_SOUND[currentFrame.ToString()];
			string resName = soundData.resName;
			AppDebug.Log("サウンド再生：frame:" + currentFrame + ", resId" + resName + string.Empty);
			switch (soundData.state)
			{
			case SoundData.STATE.PLAY:
				WeldaNex.SAAudioManager.Play(resName, false, 2f);
				break;
			case SoundData.STATE.STOP:
				WeldaNex.SAAudioManager.Stop(resName, false, 2f);
				break;
			}
		}
	}
}
