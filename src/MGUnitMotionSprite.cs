/*
 * Plays an enemy unit's motions with a sprite and an Animator. The Start coroutine loads the enemy
 * texture and a shared shadow sprite, sets _isInit and requests APPER. Each frame, updateMotion
 * plays a pending request once: it sets animator parameters, plays sounds, calls the base class's
 * trigger callbacks with a trigger string, then makes the request current. When the animator
 * helper reports a trigger, motionTriggerCallback requests IDLE for motions that return to idle on
 * their own and sets _motionEnd, which IsMotionEndOrIdle reads.
 */
using UnityEngine;
using System.Collections;
using WeldaNex;

public class MGUnitMotionSprite : MGUnitMotionBase
{
	[SerializeField] private SpriteRenderer _sprite;
	[SerializeField] private SpriteRenderer _spriteShadow;

	[SerializeField] private Animator _animator;

	bool _motionEnd = false;

	public override bool IsMotionEndOrIdle
	{
		get
		{
			// A request that has not been played yet counts as busy.
			if (_unitAction != _unitActionReq)
			{
				return false;
			}
			// Idleになったら終わる
			if (_unitAction == MGDef.UNIT_MOTION.IDLE)
			{
				return true;
			}
			else
			{
				return _motionEnd;
			}
		}
	}

	// Use this for initialization
	IEnumerator Start()
	{
		SAUtil_AnimatorHelper motionChecker = _animator.gameObject.GetComponent<SAUtil_AnimatorHelper>();
		motionChecker.setTriggerCallback(new SAUtil_AnimatorHelper.MotionCallback(motionTriggerCallback));

		string enemyResName = AppManager.GetFilePathToResourceID(AppDef.RESOURCE_TYPE.ENEMY_TEX, _filePath);
		
		SACB_GetObjectRequest(enemyResName, typeof(Sprite));
		// The shadow uses a fixed resource ID, shared by every unit.
		SACB_GetObjectRequest("RES_ID_ENSHADOW_TEX", typeof(Sprite));
		
		while( !SACB_IsPrefabLoadEnd() )
		{
			yield return 0;
		}
		
		_sprite.sprite = SACB_GetLoadedPrefab< Sprite >(enemyResName);
		_spriteShadow.sprite = SACB_GetLoadedPrefab< Sprite >("RES_ID_ENSHADOW_TEX");
        
        _isInit = true;
		Request( MGDef.UNIT_MOTION.APPER );
	}
	
	// Update is called once per frame
	void Update()
	{
		this.updateMotion();
	}

	/// <summary>
	/// Only the path is stored. Start reads it, so call this before Unity runs Start.
	/// </summary>
	public void setup(string filePath, int scaleID)
	{
		_filePath = filePath;
	}

	protected override void updateMotion()
	{
		if (_unitAction == _unitActionReq)
		{
			return;
		}
		// Requests made before loading finishes are not lost. They stay pending and play once
		// _isInit is set.
		if (!_isInit)
		{
			return;
		}

		// APPER, ATTACK, DAMAGE and other motions go back to IDLE on their next animator trigger.
		// IDLE and DOWN clear this flag below.
		_autoIdle = true;
		_motionEnd = false;

		switch (_unitActionReq)
		{
		case MGDef.UNIT_MOTION.APPER:
			_animator.SetBool("bShow", true);
			break;
		case MGDef.UNIT_MOTION.IDLE:
			_autoIdle = false;
			break;
		case MGDef.UNIT_MOTION.ATTACK:
			SAAudioManager.Play("RES_ID_SE_1031", false, 2.0f);
			_animator.SetTrigger("bAttack");
			foreach (TriggerCallback trigger in _atkCallbackList)
			{
				trigger("ATK_TRG");
			}
			break;
		case MGDef.UNIT_MOTION.DAMAGE:
			_animator.SetTrigger("bDamage");
			foreach (TriggerCallback trigger in _atkCallbackList)
			{
				trigger("EFF:001");
			}
			break;
		case MGDef.UNIT_MOTION.DOWN:
			SAAudioManager.Play("RES_ID_SE_0002", false, 2.0f);
			_animator.SetBool("isDead", true);
			_autoIdle = false;
			break;
		default:
			// A motion with no case ends at once. Because _autoIdle is true here, this also
			// requests IDLE.
			motionTriggerCallback(SAUtil_AnimatorHelper.TRIGGER.NONE);
			break;
		}

		// Once DOWN is current, a new request still runs its case above. The unit stays DOWN,
		// though: the request is reset to DOWN and _motionEnd is set, so IsMotionEndOrIdle returns
		// true.
		if (_unitAction != MGDef.UNIT_MOTION.DOWN)
		{
			_unitAction = _unitActionReq;
		}
		else
		{
			_motionEnd = true;
			_unitActionReq = _unitAction;
		}
	}

	void motionTriggerCallback(SAUtil_AnimatorHelper.TRIGGER trigger)
	{
		if (_autoIdle)
		{
			Request (MGDef.UNIT_MOTION.IDLE);
		}

		_motionEnd = true;
	}
}
