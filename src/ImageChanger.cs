/*
 * Replaces the images of a SpriteStudio animation with a character image, its UV data and optional
 * avatar layers, and flags when the replacement has reported back. ReplaceImage fills the
 * inherited fields, resets the state flags and starts the replacement coroutine by name, with
 * OnReplaceComplete as the callback that turns the outcome into the load flags.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// SpriteStudio のユニットの画像を、キャラクターの画像とUV情報 (とアバターの画像) で差し替える
/// </summary>
public class ImageChanger : ImageChangerMain
{
	private bool _isComplete = false;

	/// <summary>差し替えが終わった</summary>
	public bool IsComplete { get { return _isComplete; } }

	/// <summary>
	/// 差し替えを始める
	/// </summary>
	/// <param name="root">差し替えるアニメーション</param>
	/// <param name="charImage">キャラクターの画像</param>
	/// <param name="charJson">キャラクターの画像のUV情報</param>
	/// <param name="avatarDic">重ねるアバターのUV情報と画像 (無ければ null)</param>
	public void ReplaceImage(Script_SpriteStudio_PartsRoot root, Texture2D charImage, TextAsset charJson, Dictionary<TextAsset, Texture2D> avatarDic)
	{
		ssRoot = root;
		replaceCharImage = charImage;
		replaceCharJson = charJson;
		replaceAvatarJsonList = new List<TextAsset>();
		replaceAvatarImageList = new List<Texture2D>();
		if (avatarDic != null)
		{
			// Key and value go in during the same pass, so index i of the JSON list and index i of
			// the image list belong to the same avatar.
			foreach (var pair in avatarDic)
			{
				replaceAvatarJsonList.Add(pair.Key);
				replaceAvatarImageList.Add(pair.Value);
			}
		}
		_isComplete = false;
		isLoading = true;
		isLoaded = false;
		callback = OnReplaceComplete;
		StartCoroutine("ReplaceImageCoroutine");
	}

	private void OnReplaceComplete(bool isSuccess)
	{
		isLoading = false;
		isLoaded = true;
		// A failed replacement still counts as complete; callers tell failure from success through
		// the load error flag.
		isLoadError = !isSuccess;
		_isComplete = true;
	}
}
