// Stand-in for Google Play Games services (a sign-in service): signs in at once and counts the events
// on the device; nothing is sent.
using System.Collections.Generic;

/// <summary>
/// Google Play ゲームサービスの呼び出し窓口 (サインインとイベントの記録)
/// </summary>
public class AppGPGSHandler
{
	private static AppGPGSHandler _instance;

	private bool _isSignedIn;
	private Dictionary<string, int> _eventCount = new Dictionary<string, int>();

	public static AppGPGSHandler Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new AppGPGSHandler();
			}
			return _instance;
		}
	}

	/// <summary>
	/// イベントの回数を進める (サインインしていなければ先にサインインする)
	/// </summary>
	public void incrementEvent(string eventId, int steps)
	{
		if (!_isSignedIn)
		{
			AppDebug.Log("GPGS: サインイン");
			_isSignedIn = true;
		}
		int count;
		_eventCount.TryGetValue(eventId, out count);
		_eventCount[eventId] = count + steps;
		AppDebug.Log("GPGS: イベント " + eventId + " +" + steps + " (" + _eventCount[eventId] + ")");
	}
}
