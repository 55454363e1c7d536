/*
 * Plays an LWF animation, triggers sound effects at fixed frames and closes a UI page when the
 * animation fires its "End" event. Start passes the byte file name to InitializeLwf, with
 * OnStartLWF as the callback. OnStartLWF resolves the camera, registers the root movie handlers
 * and loads the movie with that camera. It then registers the "End" handler and starts the root
 * movie at frame 1. One root handler calls updateEnterFrame, which looks up the current frame in
 * the frame-to-sound table and plays or stops the matching sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class LwfObject_SoulBurst : LWFObjectBase
{
	public class SoundData
	{
		public enum STATE
		{
			PLAY,
			STOP
		}
		public string resName;
		public LwfObject_SoulBurst.SoundData.STATE state;
		public SoundData(string name, LwfObject_SoulBurst.SoundData.STATE sts = LwfObject_SoulBurst.SoundData.STATE.PLAY)
		{
			// The prefix turns a name such as "SE_1402" into "RES_ID_SE_1402", the id handed to
			// the audio manager.
			this.resName = "RES_ID_" + name;
			this.state = sts;
		}
	}
	/// <summary>
	/// Keys are frame numbers as strings, so lookups must use currentFrame.ToString().
	/// </summary>
	private Dictionary<string, LwfObject_SoulBurst.SoundData> DIC_FRAME_SOUND;
	[SerializeField]
	public Camera lwfCamera;
	[SerializeField]
	private UIPageCommon_MGLwfMovie _uiPageScript;
	private string _bytesFileName;
	public LwfObject_SoulBurst()
	{
		Dictionary<string, LwfObject_SoulBurst.SoundData> dictionary = new Dictionary<string, LwfObject_SoulBurst.SoundData>();
		dictionary.Add("50", new LwfObject_SoulBurst.SoundData("SE_1402", LwfObject_SoulBurst.SoundData.STATE.PLAY));
		dictionary.Add("279", new LwfObject_SoulBurst.SoundData("SE_1403", LwfObject_SoulBurst.SoundData.STATE.PLAY));
		this.DIC_FRAME_SOUND = dictionary;
		this._bytesFileName = "LWF_SOULS_BURST_02";
	}
	private void Start()
	{
		base.InitializeLwf(this._bytesFileName, new System.Action(this.OnStartLWF));
	}
	private void OnStartLWF()
	{
		this.lwfName = WeldaNex.SAResourceManager.makeLoadInfo("RES_ID_" + this._bytesFileName)._resourceName;
		if (this.lwfCamera == null)
		{
			// Searched only when the inspector left the camera unassigned.
			this.lwfCamera = GameObject.Find("Camera(LWF)").GetComponent<Camera>();
		}
		if (this.lwfCamera == null)
		{
			AppDebug.Log("LWF描画用のcameraが取得できませんでした。");
		}
		base.SetMovieEventHandler("_root", delegate (LWF.Movie movie)
		{
			AppDebug.Log("●load : " + this.lwf.rootMovie.currentFrame);
		}, delegate (LWF.Movie movie)
		{
			AppDebug.Log("●postLoad : " + this.lwf.rootMovie.currentFrame);
		}, delegate (LWF.Movie movie)
		{
			AppDebug.Log("●unload" + this.lwf.rootMovie.currentFrame);
		}, delegate (LWF.Movie movie)
		{
			// This is the only handler with work to do; it drives the frame-based sounds.
			this.updateEnterFrame();
		}, delegate (LWF.Movie movie)
		{
		}, delegate (LWF.Movie movie)
		{
		});
		base.LoadLWF(this.lwfCamera);
		AppDebug.Log("LwfObject_SoulBurstがスタートしました lwfファイル名=" + this.lwfName);
		// _uiPageScript must be assigned, since this handler calls Close on it.
		base.SetEventHandler("End", delegate (LWF.Movie movie, LWF.Button button)
		{
			AppDebug.Log("lwfよりevent名'End'がコールされました -> 演出画面を閉じます");
			this._uiPageScript.Close();
		});
		base.GotoAndPlayMovie("_root", 1, true);
	}
	private void updateEnterFrame()
	{
		int currentFrame = this.lwf.rootMovie.currentFrame;
		// At frame 50 the key "50" matches and SE_1402 plays; frames without an entry do nothing.
		if (this.DIC_FRAME_SOUND.ContainsKey(currentFrame.ToString()))
		{
			LwfObject_SoulBurst.SoundData soundData = this.DIC_FRAME_SOUND[currentFrame.ToString()];
			string resName = soundData.resName;
			AppDebug.Log(string.Concat(new object[]
			{
				"サウンド再生：frame:",
				currentFrame,
				", resId",
				resName,
				string.Empty
			}));
			if (soundData.state == LwfObject_SoulBurst.SoundData.STATE.PLAY)
			{
				WeldaNex.SAAudioManager.Play(resName, false, 2f);
			}
			else
			{
				// Reached only for STOP entries; both entries in the table are PLAY.
				WeldaNex.SAAudioManager.Stop(resName, false, 2f);
			}
		}
	}
}
