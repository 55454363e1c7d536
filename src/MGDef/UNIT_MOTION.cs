namespace MGDef
{
	/// <summary>
	/// ユニットのモーション
	/// </summary>
	public enum UNIT_MOTION
	{
		NONE = 0,
		/// <summary>待機</summary>
		IDLE,
		/// <summary>登場</summary>
		APPER,
		/// <summary>攻撃待機 (指示済み)</summary>
		ATK_IDLE,
		/// <summary>攻撃のための移動</summary>
		ATK_MOVE,
		/// <summary>攻撃</summary>
		ATTACK,
		/// <summary>必殺技・スキル</summary>
		SPECIAL,
		/// <summary>被ダメージ</summary>
		DAMAGE,
		/// <summary>ダウン (死亡)</summary>
		DOWN,
		/// <summary>勝利</summary>
		WIN,
	}
}
