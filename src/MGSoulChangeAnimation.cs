/*
 * Plays a before/after sprite swap animation. SetUp stores two file paths and hides the animator
 * object. Unity then runs Start as a coroutine: it turns both paths into resource IDs, requests
 * both sprites, waits frame by frame until loading ends, and gives each sprite to a plain and an
 * "_add" renderer before IsInit turns true. Start reads the stored paths, so SetUp must be called
 * before Unity runs Start. StartAnimation shows the animator, and the animator helper's trigger
 * callback then raises IsHalfComplete and IsComplete, which callers poll.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;

public class MGSoulChangeAnimation : SACustomBehaviour
{
	[SerializeField] private SpriteRenderer _spriteBeforeImage;
	[SerializeField] private SpriteRenderer _spriteBeforeImage_add;
	[SerializeField] private SpriteRenderer _spriteAfterImage;
	[SerializeField] private SpriteRenderer _spriteAfterImage_add;
	
	string _beforeFilePath = string.Empty;
	string _afterFilePath = string.Empty;
	
	[SerializeField] private Animator _animator;
	
	[SerializeField] private SAUtil_AnimatorHelper _anHelper;
	
	bool _initComplete = false;
	bool _isHalfComplete = false;
	bool _isComplete = false;
	
	public bool IsInit { get { return _initComplete; } }
	public bool IsComplete { get { return _isComplete; } }
	public bool IsHalfComplete { get { return _isHalfComplete; } }
	
	
	public void SetUp(string beforeName, string afterName)
	{
		this._beforeFilePath = beforeName;
		this._afterFilePath = afterName;
		// The animator object stays inactive until StartAnimation activates it.
		_animator.gameObject.SetActive(false);
	}
	
	public void StartAnimation()
	{
		_animator.gameObject.SetActive(true);
	}
	
	
	IEnumerator Start()
	{
		_anHelper.setTriggerCallback(new SAUtil_AnimatorHelper.MotionCallback(animationEndCallback));
		
		string beforeResName = AppManager.GetFilePathToResourceID(AppDef.RESOURCE_TYPE.UNIT_BTBACK, _beforeFilePath);
		string afterResName = AppManager.GetFilePathToResourceID(AppDef.RESOURCE_TYPE.UNIT_BTBACK, _afterFilePath);
		SACB_GetObjectRequest(AppManager.GetFilePathToResourceID(AppDef.RESOURCE_TYPE.UNIT_BTBACK, _beforeFilePath), typeof(Sprite));
		SACB_GetObjectRequest(AppManager.GetFilePathToResourceID(AppDef.RESOURCE_TYPE.UNIT_BTBACK, _afterFilePath), typeof(Sprite));
		
		// Yields one frame per pass until every requested load has ended.
		while( !SACB_IsPrefabLoadEnd() )
		{
			yield return 0;
		}
		
		_spriteBeforeImage.sprite = SACB_GetLoadedPrefab< Sprite >(beforeResName);
		// The additive renderer shows the same sprite as the plain one.
		_spriteBeforeImage_add.sprite = SACB_GetLoadedPrefab< Sprite >(beforeResName);
		_spriteAfterImage.sprite = SACB_GetLoadedPrefab< Sprite >(afterResName);
		_spriteAfterImage_add.sprite = SACB_GetLoadedPrefab< Sprite >(afterResName);
		
		_initComplete = true;
	}
	
	
	void Update()
	{
		
	}
	
	
	/// <summary>
	/// Any trigger other than ERACE counts as the half-way point. Neither flag is ever cleared, so
	/// each instance reports completion only once.
	/// </summary>
	void animationEndCallback( SAUtil_AnimatorHelper.TRIGGER trigger )
	{
		if ( trigger == SAUtil_AnimatorHelper.TRIGGER.ERACE )
		{
			_isComplete = true;
		}
		else
		{
			_isHalfComplete = true;
		}
	}
}
