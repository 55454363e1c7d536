/*
 * Forwards framework log messages unchanged to Unity's Debug.Log, LogWarning and LogError, one
 * static wrapper per severity.
 */
using UnityEngine;

namespace WeldaNex
{
	/// <summary>
	/// フレームワークのログ
	/// </summary>
	public static class WeldaNexDebug
	{
		public static void Log(object message)
		{
			Debug.Log(message);
		}

		public static void LogWarning(object message)
		{
			Debug.LogWarning(message);
		}

		public static void LogError(object message)
		{
			Debug.LogError(message);
		}
	}
}
