/*
 * Makes its object gently pulse in height by driving localScale.y along a sine wave each frame,
 * leaving x and z as they are.
 */
using UnityEngine;

public class MGCharScaleIdleing : MonoBehaviour
{
    //-------------------------------------------------------------------------
    // member
    //-------------------------------------------------------------------------
    /// <summary>
    /// 更新速度
    /// </summary>
    [SerializeField]
    private float _speed = 1.0f;
    /// <summary>
    /// スケール幅
    /// </summary>
    [SerializeField]
    private float _scale = 0.01f;

    /// <summary>
    /// タイマー
    /// </summary>
    private float _timer;
    private Transform _trs;

    //-------------------------------------------------------------------------
    // method
    //-------------------------------------------------------------------------
    
	void Start () 
    {
        _trs = transform;
	}

    void Update ()
    {
        // The phase grows with real time scaled by _speed, so one full pulse takes 2π/_speed
        // seconds.
        _timer += Time.deltaTime * _speed;
        Vector3 s = _trs.localScale;
        // Y is overwritten each frame. With _scale 0.01 it swings between 0.99 and 1.01, centred
        // on 1 whatever the starting scale was.
        s.y = 1.0f + Mathf.Sin(_timer) * _scale;
        _trs.localScale = s;

    }
}
