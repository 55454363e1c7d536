/*
 * Shows the tutorial gacha results. It reads the stacked gacha result, requests the first item's
 * full character sprite and creates one icon per result item in the grid. Init completes only
 * after that request finishes and every icon reports IsInit. When content is shown, the icons
 * tween in one by one. Next advances the tutorial step and reloads the tutorial screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;

public class UIPageTutorial_GachaResult : UIPageAppBase
{

    private int _playStep = 0;

    [SerializeField]
    private UIGrid _gridRoot;
    [SerializeField]
    private GameObject _iconGO;

    List<UIObj_TutorialGachaIcon> _iconObjectsList = new List<UIObj_TutorialGachaIcon>();

    protected override void UIInit()
    {
        SAAudioManager.Play(AUDIO.BGM.BGM_0004);
        API_gacha_execute.gachaResult result = SAStackManager.get<API_gacha_execute.gachaResult>();
        // Only the first item's full character image is requested; the other items get icons only.
        string characterFilePath = AppManager.GetFilePathToResourceID(AppDef.RESOURCE_TYPE.UNIT_FULL, result.ITEM[0].FILE_PATH, 0);
        SACB_GetObjectRequest(characterFilePath, typeof(Sprite));
        foreach (var data in result.ITEM)
        {
            var work = CreateWork(_iconGO, _gridRoot.transform);
            var ico = work.GetComponent<UIObj_TutorialGachaIcon>();
            ico.SetUp(data.FILE_PATH, data.RARE_RANK);
            _iconObjectsList.Add(ico);
        }
        // repositionNow makes the grid lay out all icons at once, after the loop has added them.
        _gridRoot.repositionNow = true;
        StartCoroutine(loadEndWait(characterFilePath));
    }
    private IEnumerator loadEndWait(string resID)
    {
        while (SACB_IsPrefabLoadEnd() == false) { yield return 0; }
        bool IconLoadWait = true;
        // Checks every icon on each pass until none has IsInit false. The yield after each pass
        // means at least one frame passes even if every icon is already loaded.
        while (IconLoadWait == true)
        {
            IconLoadWait = false;
            foreach (var io in _iconObjectsList)
            {
                if (io.IsInit == false)
                {
                    IconLoadWait = true;
                }
            }
            yield return 0;
        }
        SetInitComplete();
    }
    protected override void UIShowContentTriggerd()
    {
        base.UIShowContentTriggerd();
        StartCoroutine(showIcons());
    }

    private IEnumerator showIcons()
    {
        SAAudioManager.Play(AUDIO.SE.SE_1405);
        foreach (var ico in _iconObjectsList)
        {
            ico.SetShow();
            // 0.05 s between icons, after the sound effect has played once.
            yield return new WaitForSeconds(0.05f);
        }
        
    }

    protected override bool isPopPageOnStartPage()
    {
        return base.isPopPageOnStartPage();
    }

    protected override void UIButtonClicked(UIButton btn)
    {
        switch (btn.name)
        {
            case "btNext":
                // Passes in the current step so the tutorial moves past it before the screen
                // reloads.
                UIPageTutorial_Top.ProgressTutorialStep(UIPageTutorial_Top.GetCurrentTutorialStep());
                SAUISystemManager.setScreenChange("RES_ID_UIScreenTutorial");
                break;
        }
    }

}
