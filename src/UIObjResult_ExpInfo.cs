/*
 * Animates one character's experience gauge on the result screen, from the experience held before
 * the reward up to NEXT_EXP, moving through the levels listed in phantomLevelUpInfo. SetData must
 * run first to seed the level, value and band. While effectState is PLAY, Update calls
 * updateGaugeValue once per frame until the value reaches NEXT_EXP. At that point the state
 * becomes FINISHED and the parent summary is told through countFinishedGauge. finishEffect jumps
 * straight to the end state. Sounds are routed through the parent summary.
 */
using UnityEngine;

public class UIObjResult_ExpInfo : AppCustomBehaviour
{
	public enum EFFECT_STATE
	{
		READY,
		PLAY,
		FINISHED,
	}

	[SerializeField]
	private GameObject _objGaugeValue;
	[SerializeField]
	private GameObject _objLevelUp;

	private UIObjResult_CharaSummaryCell_Icons _parentSummary;
	private API_maingame_getReward.phantomInfo _phantomInfo;
	private UIObj_CharacterThumbnail _parentCharaThumb;

	private int _currentLevel = 1;
	private int _currentValue;
	private int _minValue;
	private int _maxValue = 1;
	/// <summary>
	/// Upper limit on the per-frame step, so the fill runs for roughly 60 or more frames no matter
	/// how much experience was gained.
	/// </summary>
	private int _shiftValueMax = 1;

	private EFFECT_STATE _effectState = EFFECT_STATE.READY;

	public EFFECT_STATE effectState
	{
		get { return _effectState; }
		set { setEffectState( value ); }
	}

	/// <summary>
	/// Starts the gauge at the pre-reward level and value, using the band PRE_EXP_MIN..PRE_EXP_MAX,
	/// and derives the step limit. For example, with NEXT_EXP 1000 and PRE_EXP 400, _shiftValueMax
	/// is 600 / 60 = 10. If the gap is under 60, the division gives 0, which is raised to 1.
	/// </summary>
	public void SetData( UIObjResult_CharaSummaryCell_Icons parentSummary, API_maingame_getReward.phantomInfo phantomInfo, UIObj_CharacterThumbnail charaThumb )
	{
		AppDebug.Log( "SetData() ====================================================" );
		_phantomInfo = phantomInfo;
		_parentCharaThumb = charaThumb;
		_parentSummary = parentSummary;
		_currentLevel = _phantomInfo.PRE_LEVEL;
		_currentValue = _phantomInfo.PRE_EXP;
		if( _currentValue > _phantomInfo.NEXT_EXP )
		{	// 取得前経験値が 取得後の次のLv到達経験値以上の場合は カンスト１つ前の値に補正する
			// Keeping the value one below NEXT_EXP leaves updateGaugeValue at least one step to
			// animate before it finishes.
			_currentValue = _phantomInfo.NEXT_EXP - 1;
		}
		_minValue = _phantomInfo.PRE_EXP_MIN;
		_maxValue = _phantomInfo.PRE_EXP_MAX;
		_shiftValueMax = ( _phantomInfo.NEXT_EXP - _currentValue ) / 60;
		if( _shiftValueMax < 1 )
		{
			_shiftValueMax = 1;
		}
		setGaugeValue( _currentValue, _minValue, _maxValue );
		AppDebug.Log( "SetData()_ ====================================================" );
	}

	/// <summary>
	/// Advances the gauge only while PLAY. READY and FINISHED frames do nothing.
	/// </summary>
	private void Update()
	{
		if( _effectState == EFFECT_STATE.PLAY )
		{
			updateGaugeValue();
		}
	}

	/// <summary>
	/// Each call moves the value one step toward NEXT_EXP. The step is a tenth of the remaining
	/// gap, clamped to 1.._shiftValueMax, so the gauge slows near the end. Example with NEXT_EXP
	/// 1000 and a limit of 10: at 400 the step is 601 / 10 = 60, which is clamped to 10. At 950 the
	/// step is 51 / 10 = 5. At 995 it is 0, which is raised to 1.
	/// </summary>
	public void updateGaugeValue()
	{
		// A value already equal to NEXT_EXP still runs the finish branch below, so it reports
		// completion on its first PLAY frame.
		bool isUpdate = _currentValue == _phantomInfo.NEXT_EXP;
		if( _currentValue < _phantomInfo.NEXT_EXP )
		{
			int shiftValue = ( _phantomInfo.NEXT_EXP + 1 - _currentValue ) / 10;
			if( shiftValue < 1 )
			{
				shiftValue = 1;
			}
			else
			if( shiftValue > _shiftValueMax )
			{
				shiftValue = _shiftValueMax;
			}
			_currentValue += shiftValue;
			// Passing the top of the current level band pins the value there. If a matching
			// next-level entry exists, that level is gained.
			if( _currentValue > _maxValue )
			{
				_currentValue = _maxValue;
				API_maingame_getReward.phantomLevelUpInfo levelUpInfo = _phantomInfo.phantomLevelUpInfo.Find( delegate( API_maingame_getReward.phantomLevelUpInfo info )
				{
					return ( info.LEVEL == ( _currentLevel + 1 ) );
				}
				);
				if( levelUpInfo != null )	// レベルアップ表示タイミング
				{
					_currentLevel++;
					_objLevelUp.SetActive( false );
					// Turning the object off and then on re-activates it, even when it is already
					// shown from an earlier level-up.
					_objLevelUp.SetActive( true );
					playSE( "RES_ID_SE_0009" );
					// The new band starts where the old one ended, so the gauge drops back to
					// empty for the new level.
					_minValue = _maxValue;
					_maxValue = levelUpInfo.EXP_MAX;
					_parentCharaThumb.SetCharaLevel( _currentLevel );
				}
			}
			isUpdate = true;
		}
		if( isUpdate )
		{
			if( _currentValue >= _phantomInfo.NEXT_EXP )
			{
				_currentValue = _phantomInfo.NEXT_EXP;
				_effectState = EFFECT_STATE.FINISHED;
				_parentSummary.countFinishedGauge();
			}
			setGaugeValue( _currentValue, _minValue, _maxValue );
		}
	}

	/// <summary>
	/// Skips the animation. Starting from the level after the current one, it applies each
	/// consecutive level entry found, so all remaining levels land at once. The loop stops at the
	/// first level number without an entry. The level-up object and its sound are shown only if
	/// they are not already active.
	/// </summary>
	public void finishEffect()
	{
		if( _phantomInfo.phantomLevelUpInfo.Count > 0 )
		{
			API_maingame_getReward.phantomLevelUpInfo levelUpInfo = null;
			_currentLevel++;
			while( ( levelUpInfo = _phantomInfo.phantomLevelUpInfo.Find( delegate( API_maingame_getReward.phantomLevelUpInfo info )
			{
				return ( info.LEVEL == _currentLevel );
			}
			) )
			       != null )
			{
				_minValue = _maxValue;
				_maxValue = levelUpInfo.EXP_MAX;
				_parentCharaThumb.SetCharaLevel( _currentLevel );
				_currentLevel++;
			}
			if( !_objLevelUp.activeSelf )
			{
				_objLevelUp.SetActive( true );
				playSE( "RES_ID_SE_0009" );
			}
		}
		_currentValue = _phantomInfo.NEXT_EXP;
		setGaugeValue( _currentValue, _minValue, _maxValue );
		_effectState = EFFECT_STATE.FINISHED;
	}

	private void setEffectState( EFFECT_STATE state )
	{
		_effectState = state;
	}

	/// <summary>
	/// Scales the bar horizontally by the value's fraction of its band. For example, band 100..300
	/// with value 200 gives a scale of 0.5. A zero or negative band width gives 0.
	/// </summary>
	public void setGaugeValue( int currentValue, int minValue, int maxValue )
	{
		float cv = (float)( currentValue - minValue );
		float mv = (float)( maxValue - minValue );
		float nv = 0f;
		if( mv > 0 )
		{
			nv = ( cv / mv );
		}
		_objGaugeValue.transform.localScale = new Vector2( nv, 1 );
	}

	public void playSE( string resId )
	{
		_parentSummary.playSE( resId );
	}
	public void stopSE( string resId )
	{
		_parentSummary.stopSE( resId );
	}

}
