/*
 * Shows the given enemy texture on both enemy images and starts the raid start animation, then
 * sets a flag that other code can poll once the animator helper reports a trigger.
 */
using UnityEngine;
using WeldaNex;

public class UIObjectMainGame_StartRaidAnime : SACustomBehaviour
{
	[SerializeField] SAUtil_AnimatorHelper _anmHelper;
	[SerializeField] UnityEngine.Animator _animator;

	[SerializeField] UITexture _imageEnemy;
	[SerializeField] UITexture _imageEnemyAdd;

	bool _isAnimationEnd = false;
	public bool IsAnimationEnd { get{ return _isAnimationEnd; } }

	//---------------------------------------------------------- Public Methods
	public void Setup(Texture tex)
	{
		_imageEnemy.mainTexture = tex;
		_imageEnemyAdd.mainTexture = tex;
	}

	//----------------------------------------------------------- Event Methods
	void Start()
	{
		_anmHelper.setTriggerCallback( new SAUtil_AnimatorHelper.MotionCallback( this.triggerCallback ) );
		_animator.SetBool( "bShow" , true );
	}

	/// <summary>
	/// Any trigger kind marks the animation as ended, because the argument is never checked.
	/// </summary>
	void triggerCallback( SAUtil_AnimatorHelper.TRIGGER trg )
	{
		_isAnimationEnd = true;
	}
}
