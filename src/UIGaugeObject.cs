using UnityEngine;

/// <summary>
/// ゲージ (経験値・APなど): 現在値と最大値の割合を表示する
/// </summary>
public class UIGaugeObject : MonoBehaviour
{
	[SerializeField]
	private UISlider _gauge;

	/// <summary>
	/// ゲージの値を設定する
	/// </summary>
	/// <param name="point">現在値</param>
	/// <param name="maxPoint">最大値</param>
	public void SetGaugePoint(int point, int maxPoint)
	{
		float rate = (maxPoint > 0) ? (float)point / (float)maxPoint : 0.0f;
		_gauge.value = Mathf.Clamp01(rate);
	}
}
