/*
 * Shows the player level-up panel: the levels before and after, the max AP before and after (only
 * when it increased), and an AP gauge that fills from the current AP to the new max. SetData
 * starts a half-second delay. After the delay, Update drives updateGaugeValue every frame. On the
 * frame the delay ends, it restarts the gauge sound through the parent page. When the value
 * reaches the max, finishEffect fills the bar and stops SE audio.
 */
using UnityEngine;

public class UIObjResult_PlayerLevelUpInfo : AppCustomBehaviour
{
	public enum EFFECT_STATE
	{
		READY,
		PLAY,
		FINISHED,
	}

	[SerializeField]
	private UILabel _labelLvBfr;
	[SerializeField]
	private UILabel _labelLvAft;
	[SerializeField]
	private GameObject _objApInfoRoot;	// 次レベルMAX体力差分情報
	[SerializeField]
	private UILabel _labelApBfr;		// レベルアップ前の次レベルMAX体力
	[SerializeField]
	private UILabel _labelApAft;		// レベルアップ後の次レベルMAX体力	
	[SerializeField]
	private UILabel _labelApGauge;		// 現在体力数値

	[SerializeField]
	private GameObject _objGaugeValue;

	private UIPageResult_Main _parentObj;

	private API_maingame_getReward.playerLevelUpInfo _levelUpInfo;

	private int _currentValue;
	private int _minValue;
	private int _maxValue = 1;

	int _maxApBfr;		// レベルアップ前の次レベルMAX体力
	bool _isUpdateAp;	// 次レベルMAX体力の差分があるかどうか
	float _timeCount;	// ゲージ表示開始までの遅延時間

	public void SetData( UIPageResult_Main parentObj, int levelBfr, int maxApBfr, int currentAp, API_maingame_getReward.playerLevelUpInfo levelUpInfo )
	{
		_parentObj = parentObj;
		_levelUpInfo = levelUpInfo;
		_maxApBfr = maxApBfr;
		_labelLvBfr.text = levelBfr.ToString();
		_labelLvAft.text = _levelUpInfo.LEVEL.ToString();
		_labelApBfr.text = _maxApBfr.ToString();
		_labelApAft.text = _levelUpInfo.MAX_AP.ToString();
		_currentValue = currentAp;
		_minValue = 0;
		_maxValue = levelUpInfo.MAX_AP;
		// The AP difference rows are shown only when the new max AP is strictly greater than the
		// old one.
		_isUpdateAp = ( _maxApBfr < _levelUpInfo.MAX_AP );
		_objApInfoRoot.SetActive( _isUpdateAp );
		setGaugeValue( _currentValue, _minValue, _maxValue );
		// The negative start delays the gauge until Update has accumulated 0.5 seconds of
		// deltaTime.
		_timeCount = -0.5f;

	}

	private void Update()
	{
		float prevCount = _timeCount;
		_timeCount += Time.deltaTime;
		if( _timeCount < 0 )
		{
			return;
		}
		// True only on the single frame where the counter crosses from negative to zero or above.
		bool startSE = ( prevCount < 0 && 0 <= _timeCount );
		updateGaugeValue( startSE );
	}

	public void updateGaugeValue( bool startSE = false )
	{
		// Once the value reaches the max, later Update calls do nothing. A current AP at or above
		// the max never moves the gauge and never starts the sound.
		if( _currentValue < _maxValue )
		{
			AppDebug.Log("updateGaugeValue()-");
			// The step is a tenth of the remaining gap, with a minimum of 1. For example, max 100
			// and current 20 gives 81 / 10 = 8. At 96 it gives 5 / 10 = 0, which is raised to 1.
			int shiftValue = ( _maxValue + 1 - _currentValue ) / 10;
			if( shiftValue < 1 )
			{
				shiftValue = 1;
			}
			_currentValue += shiftValue;
			// If the very first step already reaches the max, it finishes here before the start
			// sound would play.
			if( _currentValue >= _maxValue )
			{
				finishEffect();
				return;
			}
			AppDebug.Log( "startSE = " + startSE );
			if( startSE ) {
				_parentObj.stopSE( "RES_ID_SE_0008" );
				_parentObj.playSE( "RES_ID_SE_0008" );
			}
			setGaugeValue( _currentValue, _minValue, _maxValue );
			AppDebug.Log("updateGaugeValue()---");
		}
	}

	public void finishEffect()
	{
		AppDebug.Log("finishEffect()");
		_currentValue = _maxValue;
		setGaugeValue( _currentValue, _minValue, _maxValue );
		WeldaNex.SAAudioManager.StopAllAtType( WeldaNex.AUDIO_TYPE.SE, false, 2 );
		AppDebug.Log("finishEffect()_");
	}

	public void setGaugeValue( int currentValue, int minValue, int maxValue )
	{
		float cv = (float)( currentValue - minValue );
		float mv = (float)( maxValue - minValue );
		float nv = 0f;
		if( mv > 0 )
		{
			nv = ( cv / mv );
			// The bar's scale is capped at full, but the text label below still shows the
			// unclamped numbers.
			if( nv > 1 )
			{
				nv = 1;
			}
		}
		_objGaugeValue.transform.localScale = new Vector2( nv, 1 );
		// With the minimum at 0, this reads as current AP over max AP, for example "20/100".
		_labelApGauge.text = cv.ToString() + "/" + mv.ToString();
	}
	
}
