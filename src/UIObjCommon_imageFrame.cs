/*
 * Frames an image on the character detail page. Setup places the frame and loads the texture
 * asynchronously; once the texture arrives it starts a fade-in and enables the scale tween. IsInit
 * becomes true only when the fade-in finishes. Close plays the fade in reverse and destroys the
 * object when that finishes.
 */
using WeldaNex;
using UnityEngine;

/// <summary>
/// キャラクター詳細ページのグループ画像のフレーム
/// </summary>
public class UIObjCommon_imageFrame : SACustomBehaviour {

	[SerializeField]
	private UITexture _mainTexture;
	[SerializeField]
	private TweenAlpha _twAlpha;
	[SerializeField]
	private TweenScale _twScale;
	private bool _isInit;

	public bool IsInit{
		get {
			return _isInit;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="targetPos">表示位置</param>
	public void Setup(string resID, Vector2 targetPos) {
		CacheTransform.localPosition = targetPos;

		// The resource ID is "RES_ID_" plus the upper-cased resID. The tweens start only inside
		// this callback, so nothing animates until the texture has loaded.
		SAResourceManager.GetObject( "RES_ID_" + resID.ToUpper(), typeof(Texture), delegate(string resid, object obj) {
			_mainTexture.mainTexture = obj as Texture;
			_mainTexture.MakePixelPerfect();

			_twAlpha.enabled = true;
			_twAlpha.PlayForward();
			EventDelegate.Add(_twAlpha.onFinished, ShowEnd);

			_twScale.enabled = true;
		});
	}

	/// <summary>
	/// Showの完了
	/// </summary>
	void ShowEnd() {
		_isInit = true;
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public void Close() {
		_twAlpha.PlayReverse ();
		_twAlpha.AddOnFinished(() => {
			Destroy(gameObject);
		});
	}
}
