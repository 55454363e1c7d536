using UnityEngine;

/// <summary>
/// 説明: チュートリアル用画面
/// </summary>
public class UIScreenTutorial : WeldaNex.SAUIScreenBase
{
	// Use this for initialization
	protected override void UIInit () 
    {
        _defaultPageResourceID = "RES_ID_UIPageTutorial_Top";
        SetInitComplete();
	}
}
