/*
 * Shows a number on a label and destroys itself when the animator fires ERACE. Setup must run
 * before Start, because Start copies _damageNum into the label only once.
 */
using UnityEngine;
using WeldaNex;

public class UIObjectMainGame_AnimateObjectCommon : SACustomBehaviour {

	#region Fields
	[SerializeField] private UILabel _labelNumber = default;
	[SerializeField] private SAUtil_AnimatorHelper	_animatorHelper		= default;


	private string _damageNum = string.Empty;
	#endregion

	#region Properties and Methods

	/// <summary>
	/// セットアップメソッド
	/// </summary>
	/// <param name="damageNumber">ダメージ値</param>
	public void Setup(int damageNumber)
	{
		_damageNum = damageNumber.ToString();
	}
	public void Setup(string damageNumber)
	{
		_damageNum = damageNumber;
	}

	// Use this for initialization
	void Start ()
	{
		this._labelNumber.text = this._damageNum;
		this._animatorHelper.setTriggerCallback( MotionEndCallback );
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void	MotionEndCallback( SAUtil_AnimatorHelper.TRIGGER	trg )
	{
		if (trg == SAUtil_AnimatorHelper.TRIGGER.ERACE) {
			Destroy(this.gameObject);
		}
	}

	#endregion
}
