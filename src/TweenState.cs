/// <summary>
/// TweenObjectController / TweenObjectBase の再生状態
/// </summary>
public enum TweenState
{
	/// <summary>未設定</summary>
	None,
	/// <summary>初期位置に戻す</summary>
	Init,
	/// <summary>開く (from → stay)</summary>
	Open,
	/// <summary>閉じる (stay → to)</summary>
	Close,
	/// <summary>待機</summary>
	Stay,
}
