/*
 * Base for unit motion players. Callers give unit data with SetData and ask for a motion with
 * Request, which only stores it in _unitActionReq. Update calls the subclass's updateMotion every
 * frame, and updateMotion compares the request with the current _unitAction and plays any change.
 * Attack trigger callbacks are kept in a list that subclasses call when a motion fires.
 */
using UnityEngine;
using System.Collections.Generic;
using WeldaNex;

public abstract class MGUnitMotionBase : SACustomBehaviour
{
	[SerializeField] protected MGDef.UNIT_MOTION _unitAction = MGDef.UNIT_MOTION.NONE;
	/// <summary>
	/// Pending motion. While it differs from _unitAction, a change is waiting to be played.
	/// </summary>
	protected MGDef.UNIT_MOTION _unitActionReq = MGDef.UNIT_MOTION.NONE;

	protected bool _isInit = false;
	protected bool _autoIdle = false;

	protected int _weaponType;
	protected int _genderType;
	protected int _elementType;

	protected string _filePath = string.Empty;

	public MGDef.UNIT_MOTION Motion { get { return _unitAction; } }

	protected List<TriggerCallback> _atkCallbackList = new List<TriggerCallback>();

	/// <summary>
	/// Adding the same delegate twice has no effect, because Contains uses delegate equality of
	/// target and method.
	/// </summary>
	public void AddTriggerCB(TriggerCallback value)
	{
		if (!_atkCallbackList.Contains(value))
		{
			_atkCallbackList.Add(value);
		}
	}

	public void RemoveTriggerCB(TriggerCallback value)
	{
		if (_atkCallbackList.Contains(value))
		{
			_atkCallbackList.Remove(value);
		}
	}

	public virtual bool IsMotionEndOrIdle { get { return true; } }
    public bool IsInit { get { return _isInit; } }

    public virtual void setForceHide(bool flag)
    {

    }

    // Use this for initialization
    void Start()
    {
        this.Request(MGDef.UNIT_MOTION.IDLE);
    }

    // Update is called once per frame
    void Update()
    {
        this.updateMotion();
    }

	public void SetData(string filePath, int weaponType, int gender, int element)
	{
		_filePath = filePath;
		_weaponType = weaponType;
		_genderType = gender;
		_elementType = element;
	}

    /// <summary>
    /// Only the last request made before the next updateMotion is played, because each call
    /// overwrites the earlier one.
    /// </summary>
    public void Request(MGDef.UNIT_MOTION action)
    {
        _unitActionReq = action;
    }

	public delegate void TriggerCallback( string trigger );

	public virtual void CleanUp()
	{

	}

	protected abstract void updateMotion();
}
