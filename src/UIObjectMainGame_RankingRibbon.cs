/*
 * Shows a ranking mark and text given to setup, applying them once in Start after waiting at most
 * one frame for the manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//=============================================================================
/**
 * ランキングテキスト
 */
//=============================================================================
public class UIObjectMainGame_RankingRibbon : WeldaNex.SACustomBehaviour {
	[SerializeField]
		UISprite			_spriteRankingMark	= null;
	[SerializeField]
		UILabel				_labelRankingText	= null;
		
		int					_index		= -1;
		string				_text		= string.Empty;

	IEnumerator Start() {

		if ( ! MGManager.InitEnd ) {
			yield return 0;
		}

		if ( _index >= 0 ) {
			// The index is 0-based: 0 selects ico_battle_ranking_01, and a negative index leaves
			// the sprite unchanged.
			_spriteRankingMark.spriteName	= "ico_battle_ranking_0" + ( _index + 1 ).ToString();
		}
		
		_labelRankingText.text		= _text;
	}
	
	public void	setup( int index , string text ) {
		_index		= index;
		_text		= text;
	}

	void Update() {
		
	}
}
