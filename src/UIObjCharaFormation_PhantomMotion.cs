/*
 * Keeps up to four child motion objects under this transform, indexed by motionId. Create replaces
 * the object in a slot with a new one that carries MGUnitMotionSS5, at the given local position
 * and a fixed scale. setMotion passes a motion request to that component.
 */
using UnityEngine;

public class UIObjCharaFormation_PhantomMotion : MonoBehaviour
{
	private	Vector3		UNIT_BASE_SCALE	= new Vector3( 0.7f, 0.7f, 1.0f );
	/// <summary>
	/// motionId must be 0 to 3, and setMotion needs Create to have filled that slot first.
	/// </summary>
	private	GameObject[]		childList	= new GameObject[4];
	
	// モーション切替.
	public void	setMotion( int motionId, MGDef.UNIT_MOTION motion )
	{
		MGUnitMotionSS5 ss5Motion = this.childList[ motionId ].GetComponent<MGUnitMotionSS5>();

		if ( ss5Motion != null )
		{
			ss5Motion.Request( motion );
		}
	}


	// アニメーション生成.
	public void	Create( int motionId, string filepath, int gender, int weapon, Vector3 genPos )
	{
		if ( this.childList[ motionId ] != null )
		{
			// The old object is destroyed so that repeated Create calls on one slot do not pile up
			// children.
			GameObject.Destroy( this.childList[ motionId ] );
		}
		
		this.childList[ motionId ] = new GameObject();
		this.childList[ motionId ].name = "PhantomMotion" + motionId;
		this.childList[ motionId ].transform.parent = this.transform;
		this.childList[ motionId ].transform.localPosition = genPos;
		this.childList[ motionId ].transform.localScale = this.UNIT_BASE_SCALE;

		MGUnitMotionSS5 ss5Motion = this.childList[ motionId ].AddComponent<MGUnitMotionSS5>();
		ss5Motion.SetData( filepath, weapon, gender, 0 );
	}
}
