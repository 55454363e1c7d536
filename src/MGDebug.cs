using UnityEngine;

using WeldaNex;

/// <summary>
/// Debugに関する情報をまとめたコンポーネント.
/// </summary>
[DisallowMultipleComponent]
public class MGDebug : SACustomBehaviour
{
	/// <summary>
	/// 表示用の、ゲーム中のチャットログ
	/// </summary>
	[SerializeField]
	private UILabel _labelRaidChat = null;

	/// <summary>
	/// 表示用の、ゲーム中の戦闘ログ
	/// </summary>
	[SerializeField]
	private UILabel _labelBattleLog = null;
}
