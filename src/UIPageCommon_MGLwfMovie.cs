using UnityEngine;
using WeldaNex;

/// <summary>
/// バトルの演出ムービー (LWF) のページ。
/// ページのプレハブごとに演出のLWFオブジェクト (LwfObject_*) を子に持ち、ムービーの End で閉じる
/// </summary>
public class UIPageCommon_MGLwfMovie : SAUIPageBase
{
	private bool _isClose = false;

	protected override void UIInit()
	{
		SetInitComplete();
	}

	/// <summary>
	/// ムービーが終わった (ページを閉じて、開いたページに戻る)
	/// </summary>
	public void Close()
	{
		if (_isClose)
		{
			return;
		}
		_isClose = true;
		OwnerScreenManager.BackPage();
	}
}
