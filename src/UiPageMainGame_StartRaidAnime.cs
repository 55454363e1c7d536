/*
 * Raid opening animation. The Sender's file path is turned into an enemy start-image resource,
 * which is loaded and applied to both enemy textures. After touch is enabled, the animator's show
 * flag starts the animation, and the helper's trigger callback sets a flag that lets the coroutine
 * close the page.
 */
using UnityEngine;
using System.Collections;
using WeldaNex;

/////////////////////////////////////////////////////////////////
//013 メイン開始レイドアニメ
/////////////////////////////////////////////////////////////////
public class UIPageMainGame_StartRaidAnime : SAUIPageBase
{
    //=========================
    //編集情報
    //=========================
	[SerializeField]
	private SAUtil_AnimatorHelper	_anmHelper;
	[SerializeField]
	private Animator				_animator;
    [SerializeField]
    private UITexture				_imageEnemy;
    [SerializeField]
    private UITexture				_imageEnemyAdd;

    //送信情報
	public class Sender : SAUIContentBase.SenderBase
	{
		public string FilePath = string.Empty;
	}

	//=========================
	//初期化
	//=========================
	private bool					_isAnimationEnd;

    protected override void UIInit()
    {
    	_anmHelper.setTriggerCallback(triggerCallback);

        StartCoroutine(waitAnimationEnd());
        // Init completes as soon as the coroutine starts, before the texture has loaded.
        SetInitComplete();
    }
    private IEnumerator waitAnimationEnd()
    {
        var sender = GetSenderObject<Sender>();
			// There is no null check on the sender; the raid start page passes one carrying the
			// boss file path.
			var resName = AppManager.GetFilePathToResourceID(AppDef.RESOURCE_TYPE.ENEMY_BTSTART, sender.FilePath, 0);
			SACB_GetObjectRequest(resName, 	typeof(Texture));
			while(!SACB_IsPrefabLoadEnd())
				yield return 0;
			_imageEnemy.mainTexture 	= SACB_GetLoadedPrefab<Texture>(resName);
			// The same loaded texture is assigned to both images.
			_imageEnemyAdd.mainTexture 	= SACB_GetLoadedPrefab<Texture>(resName);
        while (!IsTouchEnable)
        {
            yield return 0;
        }
        //開始
        _animator.SetBool("bShow", true);
        // Any trigger sets the flag and it is never reset, so the page closes on the first
        // trigger.
        while (!_isAnimationEnd)
        {
            yield return 0;
        }
        OwnerScreenManager.BackPage();
    }

    //=========================
    // ボタンが押された
    //=========================
    protected override void UIButtonClicked(UIButton btn)
    {
    }

    //=========================
    // アニメ終了トリガー
    //=========================
    private void triggerCallback(SAUtil_AnimatorHelper.TRIGGER trg)
    {
        _isAnimationEnd = true;
    }
}
