/*
 * Builds the tutorial area list once the data manager is ready and the cell prefab has loaded. It
 * creates one cell per hardcoded mission name and uses the current tutorial step to decide which
 * area is active and which are cleared. Cells are then shown one after another, and IsInit turns
 * true only after every show flag has been set. Close plays the hide animation on the same cells
 * in the same order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;

public class UIObj_TutorialAreaMenu : SACustomBehaviour
{
    private bool _init = false;
    public bool IsInit { get { return _init; } }

    [SerializeField]
    private UITable _tableRoot;

    private List<UIObj_TutorialAreaCell> _cellObjects = new List<UIObj_TutorialAreaCell>();

    private IEnumerator Start()
    {
        // データマネージャーの初期化を待つ
        while (SADataManager.IsInit == false) { yield return 0; }

        SACB_GetObjectRequest("RES_ID_UIOBJ_TUTORIALAREACELL", typeof(GameObject));
        while(SACB_IsPrefabLoadEnd() == false){yield return 0;}

        // missionName and stepList run in parallel: index i names area i+1 and matches the step at
        // the same index.
        string[] missionName = {"戦闘の基本", "攻撃とキャンセル", "コンボとダメージ倍率", "スキルと属性" ,"レイドバトルとソウルバースト"};
        List<UIPageTutorial_Top.TUTORIAL_STATE> stepList = new List<UIPageTutorial_Top.TUTORIAL_STATE>()
                                                                {
                                                                    UIPageTutorial_Top.TUTORIAL_STATE.STEP_100_MAP,
                                                                    UIPageTutorial_Top.TUTORIAL_STATE.STEP_110_MAP,
                                                                    UIPageTutorial_Top.TUTORIAL_STATE.STEP_120_MAP,
                                                                    UIPageTutorial_Top.TUTORIAL_STATE.STEP_131_MAP,
                                                                    UIPageTutorial_Top.TUTORIAL_STATE.STEP_150_MAP
                                                                };
        // If the current step is not one of the listed map steps, current stays 0: the first area
        // is active and none is cleared. For STEP_120_MAP, current is 2, so areas 1 and 2 are
        // cleared and area 3 is active.
        int current = 0;
        if (stepList.Contains(UIPageTutorial_Top.GetCurrentTutorialStep()))
        {
            current = stepList.IndexOf(UIPageTutorial_Top.GetCurrentTutorialStep());
        }
        for ( int i = 0 ; i < missionName.Length ; i ++)
        {
            var go = SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJ_TUTORIALAREACELL"), _tableRoot.transform);
            var cell = go.GetComponent<UIObj_TutorialAreaCell>();
            cell.SetUp(missionName[i], i + 1, (i == current) ,  i < current );
            _cellObjects.Add(cell);
        }

        // Repositioned once after all cells are added, so the table lays them out in a single
        // pass.
        _tableRoot.Reposition();

        foreach (var cell in _cellObjects)
        {
            cell.Helper.setBool("bShow", true);
            // 0.1 s between cells, so with five cells about half a second passes before _init
            // becomes true.
            yield return new WaitForSeconds(0.1f);
        }

        _init = true;

    }

    public void Close()
    {
        StartCoroutine(CloseProcess());
    }

    /// <summary>
    /// Hides the cells 0.05 s apart; the cells are neither destroyed nor removed from _cellObjects.
    /// </summary>
    private IEnumerator CloseProcess()
    {
        foreach (var cell in _cellObjects)
        {
            cell.Helper.setBool("bShow", false);
            yield return new WaitForSeconds(0.05f);
        }
    }
}
