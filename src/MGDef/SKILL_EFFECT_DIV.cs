namespace MGDef
{
	/// <summary>
	/// スキル効果の区分 (SKILL_EFFECT_DIV)。
	/// 同じ値に複数の名前があるのは、効果の呼び名 (スキルアイコン) と戦闘での扱い (状態) の両方から参照されるため
	/// </summary>
	public enum SKILL_EFFECT_DIV
	{
		NONE = 0,

		/// <summary>1.単体攻撃</summary>
		ATTACK_1 = 1,
		/// <summary>2.全体攻撃</summary>
		ATTACK_ALL = 2,

		/// <summary>10.バフ</summary>
		BUF = 10,
		/// <summary>11.デバフ</summary>
		DEBUF = 11,

		/// <summary>15.回復効果増加</summary>
		RECOVER_AMPLIFICATION = 15,
		/// <summary>15.攻撃範囲拡大 (対象数の制限なし)</summary>
		TARGET_RANGE_MULTI = 15,

		/// <summary>20.行動を停止させる</summary>
		STATE_ERROR_STUN = 20,
		POISON = 20,
		/// <summary>21.毒 (受けるダメージ増)</summary>
		STATE_ERROR_POISON = 21,
		REGENERATION = 21,
		/// <summary>22.眠り (ダメージで解除)</summary>
		STATE_ERROR_SLEEP = 22,
		GUARD = 22,
		/// <summary>23.回復効果を低下させる</summary>
		STATE_ERROR_RECOVERRY_FAIL = 23,
		/// <summary>23.不可視</summary>
		INVISIBLE = 23,
		/// <summary>24.近距離攻撃できない (狙われやすい)</summary>
		STATE_ERROR_NARROW_RANGE = 24,
		SLIP_DAMAGE = 24,

		/// <summary>30.死亡時に復活</summary>
		RESURRECTION = 30,
		FIXED_DAMAGE = 30,

		/// <summary>40.防壁 (ダメージを OPT_1 まで吸収)</summary>
		PROTECTION = 40,
		SHIELD = 40,
		/// <summary>41.攻撃をミス (回避)</summary>
		MISS = 41,

		/// <summary>50.属性の弱点を消す</summary>
		ERACE_WEAK_ATTRIBUTE = 50,
		REDUCE_ATK_RATE = 50,
		/// <summary>51.弱点属性の効果増</summary>
		ATTRIBUTE_GROW = 51,
		REDUCE_ATK_AVOID_RATE = 51,
		/// <summary>52.耐性属性の効果増</summary>
		ATTRIBUTE_REDUCE = 52,
		REDUCE_CHR_AVOID_RATE = 52,
		/// <summary>53.属性の効果を変える (弱点・耐性とも)</summary>
		ATTRIBUTE_CHANGE_ALL = 53,
		REDUCE_SKILL_EFFECT = 53,

		/// <summary>101.ライフ吸収</summary>
		LIFE_STEAL = 101,
		/// <summary>102.生命力回復</summary>
		LIFE_RECOVER = 102,
		/// <summary>104.カウンター</summary>
		COUNTER = 104,
		/// <summary>105.必ずクリティカル</summary>
		CRITICAL_ABSOLUTE = 105,
		DAMAGE_RUTIO_CRITICAL = 105,
		/// <summary>106.残りHPに比例してダメージアップ</summary>
		DAMAGE_HP_RATE = 106,
		/// <summary>110.被ダメージ軽減</summary>
		DAMAGE_REDUCE = 110,
		TELEPATHY = 110,
		/// <summary>111.バフを受けない</summary>
		PASSING_DIV10 = 111,
		CHARM = 111,
		/// <summary>112.バフを消す</summary>
		ERACE_DIV10 = 112,
		INVISIBLE_AVOID = 112,
		/// <summary>113.状態異常を受けない</summary>
		PASSING_DIV20 = 113,
		IKIADE = 113,
		/// <summary>114.デバフを消す</summary>
		ERACE_DIV11 = 114,
		ESCAPE = 114,
		/// <summary>115.デバフを受けない</summary>
		PASSING_DIV11 = 115,
		SESSION = 115,
		/// <summary>116.状態異常を消す</summary>
		ERACE_DIV20 = 116,
		APPRAISe = 116,
		/// <summary>120.被クリティカル率</summary>
		SUFFER_CRITICAL_RATE = 120,
		CRITICAL = 120,
	}
}
