using UnityEngine;

/// <summary>
/// 画面遷移用ボードオブジェクトクラス
/// </summary>
public class UIObjTransitionBoard : AppCustomBehaviour
{
	[SerializeField] public UIPageTitle_Top parentPage;

	/// <summary>
	/// 親ページにクリック通知
	/// </summary>
	public void moveToNext(){
		if (parentPage != null){
			parentPage.MoveToNextScreen ();
		}
	}
}
