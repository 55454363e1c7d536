/*
 * Raid boss panel that each frame drives the soul-link gauge effects from GaugePar and shows the
 * boss's HP, name, element and skill icons. The boss is fetched from the battle manager after the
 * info update. So details first appear on the frame after the boss exists. HP text is rebuilt only
 * when HP changes, and negative HP is shown as 0.
 */
using UnityEngine;
using System.Collections.Generic;

//=============================================================================
/**
 * レイドボスゲージ
 */
//=============================================================================
public class UIObjectMainGame_GaugeRaidBoss : WeldaNex.SACustomBehaviour {
	[SerializeField]
		UISlider			_sliderBossGauge	= null;
	[SerializeField]
		UILabel				_labelName			= null;			// 名前のラベルオブジェクト
	[SerializeField]
		UILabel				_labelHP			= null;			// HPのラベルオブジェクト
	[SerializeField]
		UILabel				_labelHPMax			= null;			// HPのラベルオブジェクト
	[SerializeField]
		UILabel				_labelSourLink		= null;
	[SerializeField]
	ParticleSystem			_psSourBurstFireEffect;				// 炎表示するパーティクル
	
	[SerializeField]
		UIGrid				_gridRoot;
	[SerializeField]
		UISprite			_spriteElementMark;						// 属性表示用スプライト
	
	[SerializeField]
	UITexture _gaugeTextureAdditive;
	[SerializeField]
	TweenColor _gaugeTextureColorTweener;
	
			int					_nowHp				= 0;
			int					_skillAffectID		= 0;
			int					_elementOld			= 0;
			MGChrParam			_prm				= null;
			
			float				_soulLinkOldCount	= -1.0f;

	// 表示しているスキルＩＣＯＮオブジェクト一覧
			List<GameObject>	_goSkillIconList	= new List<GameObject>();

	void Start() {
	}
	
	void Update() {

		UpdateSoulLinkGauge();
		UpdateBossInfomation();
		if ( _prm == null ) {
			_prm		= MGManager.Battle.BossParam;
		}
	}
	
	void UpdateSoulLinkGauge() {
		// ソウルリンクバーのエフェクト早さ
		if ( _gaugeTextureColorTweener != null ) {
			// At GaugePar 0 the tween lasts 1.2 s and at 1 it lasts 0.3 s, so the colour pulses
			// faster as the gauge fills.
			_gaugeTextureColorTweener.duration = 1.2f - 0.9f * MGManager.SoulBurst.GaugePar;
		}
		
		// ソウルリンクバーの発光
		if ( _gaugeTextureAdditive != null ) {
			_gaugeTextureAdditive.alpha = 0.9f * MGManager.SoulBurst.GaugePar;	// アルファはこの値だけだと眩しすぎるので調整
		}
		
		// ソウルリンクゲージをし消滅する炎のエミッター径
		if ( _labelSourLink ) {
			// The particle size grows with the gauge and never drops below 0.05; GaugePar 0.1
			// gives 0.025, which is raised to 0.05.
			_psSourBurstFireEffect.startSize	= Mathf.Max( 0.05f , 0.25f * MGManager.SoulBurst.GaugePar );
		
			float v	= MGManager.SoulBurst.GaugePar * 100.0f;
			// Starting at -1 forces the first write; the label shows the rounded percentage, e.g.
			// GaugePar 0.456 shows 46%.
			if( _soulLinkOldCount != v ) {
				_soulLinkOldCount = v;
				_labelSourLink.text	= _soulLinkOldCount.ToString( "0" ) + "%";
			}
		}
	}
	
	void UpdateBossInfomation() {
		// 用意チェック
		if ( _prm == null ) return;
		
		// ゲージ描画
		if ( _sliderBossGauge ) {
			_sliderBossGauge.value		= _prm.NowHpRate;
		}
		
		// 名前表示
		if ( _labelName ) {
			_labelName.text			= MGManager.Battle.BossParam.Name;
		}

		
		// HP描画
		if ( _labelHP ) {
			// Compared against the unclamped HP, so a negative value is written once and not
			// rewritten every frame.
			if( _nowHp != MGManager.Battle.BossParam.NowHp ) {
				_labelHPMax.text	= " / " + MGManager.Battle.BossParam.MaxHp;
				int 		hp		= MGManager.Battle.BossParam.NowHp;
				
				// Negative HP is shown as 0; the maximum label is rewritten on each change as
				// well.
				if( hp < 0 )	hp	= 0;
				_labelHP.text	= hp.ToString();
				
				_nowHp		= MGManager.Battle.BossParam.NowHp;
			}
		}
		
		// スキルIDを監視して表示更新
		if ( _prm.Skill.SkillAffectUniqID != _skillAffectID ) {
			_goSkillIconList	= MGUtility.UpdateSkillIcon( _gridRoot , _prm , _goSkillIconList );
			_skillAffectID		= _prm.Skill.SkillAffectUniqID;
		}
		
		// 属性表示の再計算
		if ( _elementOld != _prm.Element ) {
			_spriteElementMark.spriteName	= "ico_attribute_" + _prm.Element.ToString("00");
			_elementOld						= _prm.Element;
		}
		
	}
}
