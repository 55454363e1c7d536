/*
 * Stores a serialized reference to an owning SACustomBehaviour so handlers on this object can find
 * it.
 */
using UnityEngine;
using WeldaNex;

/// <summary>
/// ボタンなどに付けて、持ち主のオブジェクト (リストのセルなど) を覚えておく
/// </summary>
public class SAUtil_OwnerObjectHolder : MonoBehaviour
{
	[SerializeField]
	private SACustomBehaviour _target = null;

	/// <summary>持ち主</summary>
	public SACustomBehaviour Target
	{
		get { return _target; }
		set { _target = value; }
	}
}
