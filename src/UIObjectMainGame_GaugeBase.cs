/*
 * Base for HP gauges that follow a character. SetParam supplies the character and hides the
 * cursor, and Start sets the element icon. Each frame UpdateMain fades the widget, places it 20
 * units below the character, sets the HP slider and rebuilds the element icon when the element
 * changes. Subclasses extend UpdateMain and call the base first.
 */
using UnityEngine;

public abstract class UIObjectMainGame_GaugeBase : WeldaNex.SACustomBehaviour {
	[SerializeField]
		UISlider			_sliderHP			= null;
	[SerializeField]
		protected UILabel	_labelInfo			= null;
	[SerializeField]
		UISprite			_spriteElementMark	= null;		// 属性マークスプライト
	[SerializeField]
		protected GameObject	_currentCursor	= null;		// 行動対象であることを示すカーソルオブジェクト	
	[SerializeField]
		UIWidget			_baseWidget		= null;		// アップデート対象のウィジェット
	
		protected MGChrParam	_prm			= null;
		
		int						_elementOld		= 0;

	public	void	SetParam( MGChrParam prm ) {
		
		_prm		= prm;
		_currentCursor.SetActive( false );
		
	}

	/// <summary>
	/// Reads _prm, so SetParam must be called before Start runs.
	/// </summary>
	void Start() {
		_spriteElementMark.spriteName	= "ico_attribute_" + _prm.Element.ToString("00");
		_elementOld						= _prm.Element;
	}
	
	void Update() {

		// Nothing moves or redraws while the manager is inactive or before SetParam.
		if ( ! MGManager.IsActive ) return;
		
		// 用意チェック
		if ( _prm == null ) return;
		
		UpdateMain();
	}

	protected virtual void UpdateMain() {
		
		// 非表示処理
		UpdateDrawMode();
		
		// 表示位置の更新
		if ( _prm.Work ) {
			var		pos		= _prm.Work.BasePosition;
					pos.y	-= 20.0f;
			transform.localPosition	= pos;
		}
		
		// 共通描画部分
		_sliderHP.value		= _prm.NowHpRate;
		
		// 属性表示の再計算
		if ( _elementOld != _prm.Element ) {
			_spriteElementMark.spriteName	= "ico_attribute_" + _prm.Element.ToString("00");
			_elementOld						= _prm.Element;
		}
	}
	
	// 描画状態アップデート
	void	UpdateDrawMode() {
	
		var		vis		= _prm.Motion.IsInit && ( ! _prm.IsDead );
		if ( vis ) {
			_baseWidget.alpha	= Mathf.Min( 1.0f , _baseWidget.alpha + Time.deltaTime );
		} else {
			_baseWidget.alpha	= Mathf.Max( 0.0f , _baseWidget.alpha - Time.deltaTime );
		}
	}
}
