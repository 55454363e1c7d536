using System;
using WeldaNex;

/// <summary>
/// マップのエリア出現演出 (演出の終わりのアニメーションイベントで anmAction を呼ぶ)
/// </summary>
public class UIPageMap_Normal_Appear : SACustomBehaviour
{
	/// <summary>演出が終わった時に呼ぶ</summary>
	public Action anmAction;

	/// <summary>
	/// アニメーションイベント: 演出の終わり
	/// </summary>
	public void finishAnimation()
	{
		Action action = anmAction;
		anmAction = null;
		if (action != null)
		{
			action();
		}
		Destroy(gameObject);
	}
}
