/*
 * Controls how a map point appears. On first display it loads and spawns an appear effect, waits
 * for that effect's completion action, then makes the widget opaque and sets the animator's show
 * flag. Otherwise it shows the widget at once and marks the animation finished. On the first path,
 * only finishApperAnimation sets IsAnimationEnd.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;

public class UIObj_TutorialMapPoint : SACustomBehaviour
{
    [SerializeField]
    private Animator _animatorWork;
    [SerializeField]
    private UIWidget _widget;

    private bool _isAnimationEnd = false;
    public bool IsAnimationEnd{ get{ return _isAnimationEnd;} }

	void Start ()
    {
	
	}
	
    public void SetUp(bool isFrist)
    {
        if (isFrist == true)
        {
            StartCoroutine(dispProcess());
        }
        else
        {
            _isAnimationEnd = true;
            _widget.alpha = 1.0f;
        }
    }

    // マップ場所アピア演出
    private IEnumerator dispProcess()
    {
        SACB_GetObjectRequest("RES_ID_UIPAGEMAP_NORMAL_APPEAR", typeof(GameObject));
        while (SACB_IsPrefabLoadEnd() == false) { yield return 0; }
        var go = SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIPAGEMAP_NORMAL_APPEAR"), CacheTransform);
        var apper = go.GetComponent<UIPageMap_Normal_Appear>();
        bool isEffectEnd = false;
        // The appear effect reports completion through anmAction; the loop below waits one frame
        // at a time until then.
        apper.anmAction = () => { isEffectEnd = true; };
        while (isEffectEnd == false) { yield return 0; }
        _widget.alpha = 1.0f;
        _animatorWork.SetBool("showFlg", true);
        yield return 0;
    }
    public void finishApperAnimation()
    {
        _isAnimationEnd = true;
    }


}
