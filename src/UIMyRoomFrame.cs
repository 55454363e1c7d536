using UnityEngine;

/// <summary>
/// マイページの枠 (メニューを開いた時に枠の演出を終わらせる)
/// </summary>
public class UIMyRoomFrame : MonoBehaviour
{
	[SerializeField]
	private Animator _animator;

	/// <summary>
	/// 枠のアニメーションを終わらせる
	/// </summary>
	public void FreamAnimEnd()
	{
		_animator.SetBool("endFlg", true);
	}
}
