/*
 * Moves and scales the registered wave transforms so that a chosen point is centred at a chosen
 * zoom, easing linearly from the current state over a set time. Shake adds a random offset each
 * frame, and hit stop scales the time step for a number of frames. Both feed into the same Update,
 * which writes the combined result to every registered transform.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// バトルのカメラ: 注目する位置と拡大率に向けて、ウェーブの座標系 (キャラクター・ゲージ) を動かす。揺れとヒットストップを持つ
/// </summary>
[DisallowMultipleComponent]
public class MGCameraMover : AppCustomBehaviour
{
	private List<Transform> _targetTransforms = new List<Transform>();

	private Vector3 _position = Vector3.zero;
	private float _scale = 1.0f;

	private Vector3 _fromPosition = Vector3.zero;
	private float _fromScale = 1.0f;
	private Vector3 _toPosition = Vector3.zero;
	private float _toScale = 1.0f;
	private float _moveTime = 0.0f;
	private float _moveTimeCount = 0.0f;

	private float _shakeTime = 0.0f;
	private int _shakePower = 0;
	private int _hitStopFrame = 0;

	/// <summary>今の注目位置</summary>
	public Vector3 Position { get { return _position; } }

	/// <summary>今の拡大率</summary>
	public float Scale { get { return _scale; } }

	/// <summary>
	/// カメラで動かす座標系を登録
	/// </summary>
	public void AddTargetTransform(Transform trs)
	{
		// Null and repeated transforms are ignored, so each transform is driven only once per
		// frame.
		if (trs != null && !_targetTransforms.Contains(trs))
		{
			_targetTransforms.Add(trs);
		}
	}

	/// <summary>
	/// 注目する位置と拡大率へ time 秒で動く (拡大率 0 は今のまま)
	/// </summary>
	public void setTarget(Vector3 position, float scale, float time)
	{
		_fromPosition = _position;
		_fromScale = _scale;
		_toPosition = position;
		// A scale of zero or less keeps the current zoom, so only the position changes.
		_toScale = scale > 0.0f ? scale : _scale;
		_moveTime = Mathf.Max(0.0f, time);
		_moveTimeCount = 0.0f;
		// A time of zero or less snaps straight to the target. Update then skips the easing,
		// because the counter is not below the time.
		if (_moveTime <= 0.0f)
		{
			_position = _toPosition;
			_scale = _toScale;
		}
	}

	/// <summary>
	/// 元の位置 (全体) へ戻る
	/// </summary>
	public void resetTarget(float time)
	{
		setTarget(Vector3.zero, 1.0f, time);
	}

	/// <summary>
	/// time 秒揺れる (power: 揺れ幅)
	/// </summary>
	public void setShake(float time, int power)
	{
		// Taking the larger values means a weaker shake requested during a stronger one cannot
		// shorten or soften it.
		_shakeTime = Mathf.Max(_shakeTime, time);
		_shakePower = Mathf.Max(_shakePower, power);
	}

	/// <summary>
	/// frame フレームの間カメラを止める (scale: その間の動きの速さ)
	/// </summary>
	public void setHitStop(int frame, float scale)
	{
		_hitStopFrame = Mathf.Max(_hitStopFrame, frame);
		// The frame count keeps the larger request, but the speed factor is always the latest one
		// passed in.
		_hitStopScale = scale;
	}
	private float _hitStopScale = 0.0f;

	void Update()
	{
		float deltaTime = Time.deltaTime;
		if (_hitStopFrame > 0)
		{
			_hitStopFrame--;
			// A factor of 0 freezes easing and shake for those frames; 0.5 halves their progress.
			deltaTime *= _hitStopScale;
		}

		if (_moveTimeCount < _moveTime)
		{
			_moveTimeCount = Mathf.Min(_moveTime, _moveTimeCount + deltaTime);
			// The rate is linear. With a 0.5 s move, after 0.25 s the rate is 0.5 and position and
			// scale are halfway.
			float rate = _moveTime > 0.0f ? _moveTimeCount / _moveTime : 1.0f;
			_position = Vector3.Lerp(_fromPosition, _toPosition, rate);
			_scale = Mathf.Lerp(_fromScale, _toScale, rate);
		}

		Vector3 shake = Vector3.zero;
		if (_shakeTime > 0.0f)
		{
			_shakeTime -= deltaTime;
			// Integer Random.Range excludes its upper bound, so a power of 4 gives offsets from -4
			// to 3.
			shake = new Vector3(Random.Range(-_shakePower, _shakePower), Random.Range(-_shakePower, _shakePower), 0.0f);
			if (_shakeTime <= 0.0f)
			{
				_shakeTime = 0.0f;
				_shakePower = 0;
			}
		}

		foreach (Transform trs in _targetTransforms)
		{
			if (trs == null) continue;
			trs.localScale = new Vector3(_scale, _scale, 1.0f);
			// The target point is scaled and then moved to the origin. A position of (100, 0) at
			// scale 2 gives a local position of (-200, 0), plus any shake.
			trs.localPosition = -_position * _scale + shake;
		}
	}
}
