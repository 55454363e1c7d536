/*
 * Wave-change fader that passes the fill mode to the animator's "bShow" flag. It becomes idle at
 * once when the mode is unchanged, because no animation plays. Otherwise it becomes idle when the
 * motion-end callback fires.
 */
using UnityEngine;
using WeldaNex;

public class UIFaderMainGame_WaveChange : SAUIFaderObjectBase {

	#region Fields
	[SerializeField] private SAUtil_AnimatorHelper	_animatorHelper		= default;
	
	bool	_faderModeFillOld	= false;

	#endregion

	#region Properties and Methods
	// Use this for initialization
	void Start () {
		_animatorHelper.setTriggerCallback( MotionEndCallback );
	}
	// 表示リクエスト、親フェーダーから呼ばれることが前提の関数
	public override void setFaderModeFill( bool mode )
	{
		base.setFaderModeFill( mode );

		if (_faderModeFill == _faderModeFillOld) {
			_faderIsIdle = true;
		}
		_faderModeFillOld = _faderModeFill;

		_animatorHelper.setBool( "bShow", _faderModeFill );
	}


	public void	MotionEndCallback( SAUtil_AnimatorHelper.TRIGGER	trg )
	{
		_faderIsIdle = true;
	}

	#endregion
	
}
