namespace MGDef
{
	/// <summary>
	/// スキル効果の終了タイミング区分 (FINISH_TIMING_DIV)。EFFECT_TURN をどこで減らすか
	/// </summary>
	public enum SKILL_FINISH_TIMING_DIV
	{
		/// <summary>終了しない (ウェーブ中ずっと)</summary>
		NONE = 0,
		/// <summary>効果を受けたキャラの行動終了ごと</summary>
		ACTION = 1,
		/// <summary>効果を受けたキャラの通常攻撃終了ごと</summary>
		ATTACK = 2,
		/// <summary>タイムラインの進行 (時間)</summary>
		TIMELINE = 3,
	}
}
