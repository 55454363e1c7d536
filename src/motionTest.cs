/*
 * Builds an MGUnitMotionSS5 unit on a child GameObject from the current character ID, weapon type
 * and gender. Each of setCharacter, setGender and setWeapon stores its value and rebuilds the unit
 * through Create, which destroys the old child. setMotion plays a motion on the current unit, and
 * Tween_MoveTarget moves this object with iTween while isTweenActive reports the move. Attack
 * triggers from the unit play the weapon's sound effect.
 */
using UnityEngine;
using System.Collections;
using WeldaNex;

public class motionTest : AppCustomBehaviour
{

	GameObject child;

	MGUnitMotionSS5 motionSS5;

    private MGDef.UNIT_GENDER_TYPE _gendercurrent;
    private MGDef.UNIT_WEAPON_TYPE _weaponcurrent;

	string	_currentCharacterId = "i50110000";

	// Use this for initialization
	IEnumerator Start ()
	{
		// Waits one frame before the first build.
		yield return 0;

		Create();

	}

	// Update is called once per frame
	void Update ()
	{

	}

	void OnGUI()
	{
	}

	/// <summary>
	/// モーション再生終了確認用
	/// </summary>
	/// <value><c>true</c> if this instance is motion end or idle; otherwise, <c>false</c>.</value>
	public bool IsMotionEndOrIdle
	{
		get
		{
			return motionSS5.IsMotionEndOrIdle;
		}
	}

	/// <summary>
	/// モーション再生用のインスタンスの取得
	/// </summary>
	/// <value>The get player unit.</value>
	public MGUnitMotionSS5 getPlayerUnit
	{
		get
		{
			return motionSS5;
		}
	}

	public void setCharacter(string name)
	{
		_currentCharacterId = name;

		Create ();
	}

	public void setMotion(MGDef.UNIT_MOTION motion)
	{
		// Before the first Create, motionSS5 is null and the request is dropped.
		if (motionSS5 != null)
		{
            motionSS5.Request(motion);
            motionSS5.setForceHide(false);
        }
	}

	public void setGender(MGDef.UNIT_GENDER_TYPE gender)
	{
        _gendercurrent = gender;

		Create ();
	}

    public void setWeapon(MGDef.UNIT_WEAPON_TYPE weapon)
    {
        _weaponcurrent = weapon;

		Create ();
	}

	bool _isTweenActive = false;

	/// <summary>
	/// 移動中
	/// </summary>
	public bool isTweenActive
	{
		get { return _isTweenActive; }
	}

	/// <summary>
	/// 指定位置 (ローカル座標) へ time 秒で移動する
	/// </summary>
	public void Tween_MoveTarget(Vector3 target, float time)
	{
		_isTweenActive = true;
		// Stopping first lets a new move replace an unfinished one, and the flag stays true until
		// the replacement finishes.
		iTween.Stop(gameObject);
		Hashtable args = new Hashtable();
		args.Add("x", target.x);
		args.Add("y", target.y);
		args.Add("z", target.z);
		args.Add("time", time);
		args.Add("easetype", iTween.EaseType.linear);
		args.Add("islocal", true);
		// iTween sends a message by this name to this GameObject when the move ends, which clears
		// the flag.
		args.Add("oncomplete", "TweenComplete");
		iTween.MoveTo(gameObject, args);
	}

	void TweenComplete()
	{
		_isTweenActive = false;
	}

	public string getDebugText()
	{
		return "武器:" + _weaponcurrent + "\n性別:" + _gendercurrent + "\n進化先:" + _currentCharacterId;
	}

    void Create()
    {
		// Destroying the old child keeps a single unit under this object, and clearing motionSS5
		// drops the reference to the old unit.
		if (child != null)
		{
			Destroy(child);

			motionSS5 = null;
		}

		child = new GameObject();
		child.transform.parent = this.transform;
		child.transform.localScale = Vector3.one;
		child.transform.localPosition = Vector3.zero;

        motionSS5 = child.AddComponent<MGUnitMotionSS5>();
        motionSS5.SetData(_currentCharacterId, (int)_weaponcurrent, (int)_gendercurrent, 1);
		motionSS5.AddTriggerCB (TriggerCallback);
    }

	public void TriggerCallback(string trigger)
	{
        // Only triggers whose name contains "ATK_TRG" play a sound, which is looked up from the
        // current weapon type.
        if (trigger.Contains("ATK_TRG"))
		{
            SAAudioManager.Play(MGDef.WeaponInfo.GetSE_RESID((int)_weaponcurrent, 2), false, 2.0f);
		}
	}
}
