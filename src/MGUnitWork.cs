/*
 * Places a battle unit. setParam stores the base position, the label text, the enemy flag and, for
 * enemies, a scale. Start applies that scale. Tween_MoveTarget moves the unit in local space with
 * iTween, and isTweenActive stays true until the TweenComplete callback runs. Every frame, Update
 * derives z and the renderer's sorting order from y.
 */
using UnityEngine;

public class MGUnitWork : AppCustomBehaviour
{
	Vector3 _basePosition;
	
	public Vector3 BasePosition
	{
		get{ return _basePosition; }
	}

	public Vector3 FootPosition
	{
		get{ return CacheTransform.localPosition; }
	}

	bool _isEnemy;

	bool _isTweenActive = false;

	/// <summary>
	/// 移動中
	/// </summary>
	public bool isTweenActive
	{
		get{ return _isTweenActive; }
	}

	/// <summary>
	/// 指定位置へ time 秒で移動する
	/// </summary>
	public void Tween_MoveTarget(Vector3 target, float time, iTween.EaseType easeType)
	{
		_isTweenActive = true;
		// Stops any running tween so the new move replaces it. The flag set above stays true until
		// this move completes.
		iTween.Stop(gameObject);
		System.Collections.Hashtable args = new System.Collections.Hashtable();
		args.Add("x", target.x);
		args.Add("y", target.y);
		args.Add("time", time);
		args.Add("easetype", easeType);
		args.Add("islocal", true);
		// iTween calls TweenComplete by name, so renaming that method stops isTweenActive from
		// ever clearing.
		args.Add("oncomplete", "TweenComplete");
		iTween.MoveTo(gameObject, args);
	}

	void TweenComplete()
	{
		_isTweenActive = false;
	}

	public void setParam(MGChrParam prm, Vector3 pos)
	{
		_basePosition = pos;

        UILabel label = GetComponentInChildren<UILabel>();
		if (label!=null)
		{
			label.text = prm.ExtraName;
		}

        _isEnemy = prm.IsEnemy;

        if (_isEnemy)
        {
            // For example, SIZE 5 gives 0.5, SIZE 20 is clamped to 1.0, and SIZE 0 is clamped to
            // 0.1.
            _unitScale = Mathf.Clamp(prm.EnemyInfo.SIZE * 0.1f, 0.1f, 1.0f);
        }
	}

	[SerializeField] Renderer _renderer;

	float _unitScale = 1.0f;

	// Use this for initialization
	void Start()
	{
		// The scale is applied only here, so setParam must be called before Start runs.
		if (_isEnemy)
		{
			CacheTransform.localScale = new Vector3(_unitScale, _unitScale, 1.0f);
		}
	}

	// Update is called once per frame
	void Update()
	{
		Vector3 pos = CacheTransform.localPosition;

		// For example, y 200 gives z 20 for an enemy and -80 for a player unit.
		pos.z = pos.y * 0.1f;
		if (_isEnemy == false)
		{
			pos.z -= 100;
		}
		CacheTransform.localPosition = pos;

        if (_renderer != null)
        {
			// For example, y 200 gives order 800, and any y of 1000 or more gives 0. Units with a
			// higher y draw behind units with a lower y.
			_renderer.sortingOrder = Mathf.Max(0, 1000 - (int)pos.y);
        }
	}
}
