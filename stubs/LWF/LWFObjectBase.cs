// Stand-in for the LWF component the movie scripts derive from (LWFObjectBase): it loads a stand-in LWF
// (stubs/LWF/LWF.cs), hands it the handlers, runs it every frame and passes it the screen's touches (the
// engine's taps: the console's `click`).
using System;
using System.Collections.Generic;
using UnityEngine;
using Movie = LWF.Movie;
using Button = LWF.Button;

public class LWFObjectBase : MonoBehaviour
{
	/// <summary>描画するムービーのデータ名</summary>
	public string lwfName;

	readonly List<Action<LWF.LWF>> pendingHandlers = new List<Action<LWF.LWF>>();
	readonly Dictionary<string, object> replacedTextures = new Dictionary<string, object>();
	Camera renderCamera;
	bool touchStart;
	bool touchEnd;

	public LWF.LWF lwf { get; private set; }

	/// <summary>データを用意して onStart を呼ぶ (読むファイルは無いのですぐに呼ぶ)</summary>
	protected void InitializeLwf(string bytesName, Action onStart)
	{
		Debug.Log("LWF: initialize " + bytesName);
		onStart();
	}

	/// <summary>LWF を作って再生を始める (それまでに設定されたハンドラを渡す)</summary>
	protected void LoadLWF(Camera camera)
	{
		renderCamera = camera;
		lwf = new LWF.LWF(lwfName);
		Debug.Log("LWF: load " + lwfName + (renderCamera == null ? "" : " (camera " + renderCamera.name + ")"));
		foreach (var apply in pendingHandlers) apply(lwf);
		pendingHandlers.Clear();
	}

	void WhenLoaded(Action<LWF.LWF> apply)
	{
		if (lwf != null) apply(lwf);
		else pendingHandlers.Add(apply);
	}

	/// <summary>ムービーのイベント (keyDown と keyUp はキー入力が無いので呼ばれない)</summary>
	protected void SetMovieEventHandler(string instanceName, Action<Movie> load, Action<Movie> postLoad, Action<Movie> unload, Action<Movie> enterFrame, Action<Movie> keyDown, Action<Movie> keyUp)
	{
		WhenLoaded(l => l.AddMovieEventHandler(instanceName, load, postLoad, unload, enterFrame));
	}

	protected void SetEventHandler(string eventName, Action<Movie, Button> handler)
	{
		WhenLoaded(l => l.AddEventHandler(eventName, handler));
	}

	/// <summary>immortal: スタンドインはどのムービーも残す</summary>
	protected void GotoAndPlayMovie(string instanceName, int frame, bool immortal)
	{
		if (Loaded(instanceName)) lwf.GetMovie(instanceName).GotoAndPlay(frame);
	}

	protected void GotoAndPlayMovie(string instanceName, string label, bool immortal)
	{
		if (Loaded(instanceName)) lwf.GetMovie(instanceName).GotoAndPlay(label);
	}

	protected void PlayMovie(string instanceName, bool immortal)
	{
		if (Loaded(instanceName)) lwf.GetMovie(instanceName).playing = true;
	}

	bool Loaded(string instanceName)
	{
		if (lwf == null) Debug.LogWarning("LWF: " + instanceName + ": no LWF loaded");
		return lwf != null;
	}

	/// <summary>ムービーの中の画像 baseImgName を objRes (Texture, Sprite, UIAtlas の GameObject) に替える</summary>
	protected void switchTextureWithObj(string baseImgName, string resID, Type type, object objRes)
	{
		replacedTextures[baseImgName] = objRes;
	}

	protected bool isTouchStart() { return touchStart; }
	protected bool isTouchEnd() { return touchEnd; }

	public virtual void OnTouchStart() { }
	public virtual void OnTouchEnd() { }

	public virtual void Update()
	{
		touchStart = Input.GetMouseButtonDown(0);
		touchEnd = Input.GetMouseButtonUp(0);
		if (touchStart) OnTouchStart();
		if (touchEnd) OnTouchEnd();
		if (lwf != null) lwf.Exec(Time.deltaTime);
	}

	void OnDestroy()
	{
		if (lwf != null) lwf.Destroy();
	}
}
