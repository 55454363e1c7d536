/*
 * Shows the character on the my-page and swaps its full-size image. setCharacterTexture raises the
 * change flag, reads and clears the one-shot IsSoulChange request, and loads the sprite
 * asynchronously. changeTexture then swaps the image, halfway through the soul-change animation
 * when one was requested, and lowers the flag. Callers poll getChangeFlg to know when a swap is
 * still running.
 */
using UnityEngine;
using System.Collections;
using WeldaNex;

/// <summary>
/// マイページに立つキャラクター (タップでソウルチェンジ、左右スワイプで入れ替え)
/// </summary>
[RequireComponent(typeof(OnDragButton))]
public class UIMyRoomCharacter : SACustomBehaviour
{
	/// <summary>ソウルチェンジの演出時間</summary>
	private const float SOUL_CHANGE_TIME = 0.5f;

	/// <summary>キャラのタップ</summary>
	public UIButton _button;

	[SerializeField]
	private UI2DSprite _charaImage;

	[SerializeField]
	private Animator _anim;

	/// <summary>次の画像の切り替えをソウルチェンジの演出で行う</summary>
	public bool IsSoulChange { get; set; }

	/// <summary>
	/// True from the start of setCharacterTexture until changeTexture finishes, including the time
	/// spent waiting for the resource to load.
	/// </summary>
	private bool _changeFlg;

	/// <summary>
	/// 画像の切り替え中か
	/// </summary>
	public bool getChangeFlg()
	{
		return _changeFlg;
	}

	/// <summary>
	/// キャラの画像を設定する
	/// </summary>
	public void setCharacterTexture(API_user_getUserInfo.charaInfo info)
	{
		_changeFlg = true;
		// The request is read and cleared at once, so only the next image change uses the
		// soul-change animation and later changes are plain.
		bool isSoulChange = IsSoulChange;
		IsSoulChange = false;
		if (isSoulChange)
		{
			_anim.SetTrigger("soulChange");
		}
		// The sprite arrives in a callback, and the coroutine starts only once it has loaded.
		SAResourceManager.GetObject("RES_ID_" + info.FILE_PATH.ToUpper() + "_FULL", typeof(Sprite), delegate(string resID, object result) {
			StartCoroutine(changeTexture(result as Sprite, isSoulChange));
		});
	}

	private IEnumerator changeTexture(Sprite sprite, bool isSoulChange)
	{
		// With a soul change the sprite swaps at 0.25 seconds and the flag clears at 0.5 seconds;
		// without one, both happen as soon as the sprite has loaded.
		if (isSoulChange)
		{
			// 演出の途中で画像を差し替える
			yield return new WaitForSeconds(SOUL_CHANGE_TIME / 2);
		}
		_charaImage.sprite2D = sprite;
		if (isSoulChange)
		{
			yield return new WaitForSeconds(SOUL_CHANGE_TIME / 2);
		}
		_changeFlg = false;
	}
}
