// Stand-in for the root of a SpriteStudio 5 animation object (Script_SpriteStudio_PartsRoot): it plays an
// animation of its data (a range of the data's frames) forward a number of times, calls the user-data
// callback on the keys it passes and the end callback when the plays are done. Nothing is drawn. Missing art
// is blank: an animation the data does not list is a blank one of BLANK_FRAMES frames.
using System;
using UnityEngine;

public class Script_SpriteStudio_PartsRoot : MonoBehaviour
{
	/// <summary>再生のしかた (スタンドインは前へ再生するだけなので、今のしかたのまま)</summary>
	public enum PlayStyle { NO_CHANGE }

	[Serializable]
	public class PartsImage
	{
		public CellData[] CellArea = new CellData[0];
	}

	[Serializable]
	public class CellData
	{
		public string Name = "";
	}

	const int BLANK_FRAMES = 20;

	public Library_SpriteStudio.DataAnimation SpriteStudioDataReferenced = new Library_SpriteStudio.DataAnimation();
	public PartsImage[] ListImage = new PartsImage[0];
	/// <summary>テクスチャひとつに Mix, Add, Sub, Mul の4つ</summary>
	public Material[] TableMaterial = { new Material(), new Material(), new Material(), new Material() };
	public bool FlagHideForce;
	public Library_SpriteStudio.FunctionCallBackPlayEnd FunctionPlayEnd;
	public Library_SpriteStudio.FunctionCallBackUserData FunctionUserData;

	int animationNo = -1;
	int frameFirst;
	int frameLast;
	int frame;
	int timesPlay;
	int timesPlayed;
	float rateTime = 1f;
	bool playing;
	bool entered;
	float elapsed;

	/// <summary>アニメーションの番号 (データに無い名前は空のアニメーションとして足す)</summary>
	public int AnimationGetIndexNo(string animationName)
	{
		var list = SpriteStudioDataReferenced.ListInformationPlay;
		var index = Array.FindIndex(list, a => a.Name == animationName);
		if (index >= 0) return index;
		var start = list.Length == 0 ? 0 : list[list.Length - 1].FrameEnd + 1;
		Array.Resize(ref list, list.Length + 1);
		list[list.Length - 1] = new Library_SpriteStudio.AnimationInformation { Name = animationName, FrameStart = start, FrameEnd = start + BLANK_FRAMES - 1 };
		SpriteStudioDataReferenced.ListInformationPlay = list;
		return list.Length - 1;
	}

	/// <summary>
	/// 再生する。timesPlay: 回数 (0 以下はずっと)、frameInitial: 始めのフレーム (区間の中で)、rateTime: 速さ。
	/// 区間はアニメーションの始めと終わりにオフセットを足したもの (データにラベルは無いので labelStart と labelEnd は始めと終わり)。
	/// </summary>
	public bool AnimationPlay(int animationNo, int timesPlay, int frameInitial, float rateTime, PlayStyle style, string labelStart, int offsetStart, string labelEnd, int offsetEnd)
	{
		var list = SpriteStudioDataReferenced.ListInformationPlay;
		if (animationNo < 0 || animationNo >= list.Length) return false;
		var info = list[animationNo];
		this.animationNo = animationNo;
		frameFirst = (int)Math.Max(info.FrameStart, Math.Min(info.FrameEnd, (long)info.FrameStart + offsetStart));
		frameLast = (int)Math.Max(frameFirst, Math.Min(info.FrameEnd, (long)info.FrameEnd + offsetEnd));
		frame = Mathf.Clamp(frameFirst + frameInitial, frameFirst, frameLast);
		this.timesPlay = timesPlay;
		timesPlayed = 0;
		this.rateTime = rateTime;
		entered = false;
		elapsed = 0f;
		playing = true;
		return true;
	}

	void Update()
	{
		if (!playing) return;
		var frameTime = 1f / SpriteStudioDataReferenced.ListInformationPlay[animationNo].FramePerSecond;
		elapsed += Time.deltaTime * rateTime;
		while (playing && elapsed >= frameTime)
		{
			elapsed -= frameTime;
			Step();
		}
	}

	void Step()
	{
		if (!entered) { entered = true; Enter(); return; }
		if (frame < frameLast) frame++;
		else if (PlayedOnce()) frame = frameFirst;
		else return;
		Enter();
	}

	/// <summary>1回の再生が終わった (続けるなら true、終わりなら終わりのコールバックを呼んで false)</summary>
	bool PlayedOnce()
	{
		timesPlayed++;
		if (timesPlay <= 0 || timesPlayed < timesPlay) return true;
		playing = false;
		if (FunctionPlayEnd != null && !FunctionPlayEnd(gameObject)) Destroy(gameObject);
		return false;
	}

	void Enter()
	{
		if (FunctionUserData == null) return;
		var info = SpriteStudioDataReferenced.ListInformationPlay[animationNo];
		foreach (var node in SpriteStudioDataReferenced.ListNodeAnimationData)
		{
			if (frame >= node.AnimationDataUser.Length) continue;
			var index = node.AnimationDataUser[frame];
			if (index < 0 || index >= node.ArrayDataBodyUser.Length) continue;
			FunctionUserData(gameObject, node.Name, node, animationNo, frame - info.FrameStart, frame - info.FrameStart, node.ArrayDataBodyUser[index], false);
		}
	}
}
