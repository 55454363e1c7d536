/*
 * Tracks audio by resource id. The type comes from the id: ids containing "_BGM_" are music and
 * every other id is a sound effect. Play records the id in a static playing list, keeps at most
 * one current BGM by stopping the previous one first, and logs the play with the type's volume.
 * Stop removes one entry and clears the current BGM when it matches. All state is static, so every
 * instance shares it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace WeldaNex
{
	/// <summary>
	/// 音の再生 (BGM は1曲、SE は重ねて鳴る)。種類ごとの音量を持つ
	/// </summary>
	public class SAAudioManager : SAManagerBase<SAAudioManager>
	{
		private static Dictionary<AUDIO_TYPE, float> _volume = new Dictionary<AUDIO_TYPE, float>();
		private static List<string> _playing = new List<string>();
		private static string _currentBGM = string.Empty;

		private static AUDIO_TYPE getType(string resID)
		{
			// The check ignores case: "res_bgm_title" becomes "RES_BGM_TITLE" and counts as BGM.
			return resID.ToUpper().Contains("_BGM_") ? AUDIO_TYPE.BGM : AUDIO_TYPE.SE;
		}

		public static void Play(string resID, bool isLoop = false, float fadeTime = 0f)
		{
			if (getType(resID) == AUDIO_TYPE.BGM)
			{
				// Stopping the old BGM first keeps one BGM entry at a time, even when the same id
				// is played again.
				Stop(_currentBGM);
				_currentBGM = resID;
			}
			// Sound effects may appear several times in the list, and each Stop removes only one
			// occurrence.
			_playing.Add(resID);
			Debug.Log("Audio: play " + resID + " volume " + GetVolumeAtType(getType(resID)));
		}

		public static void Stop(string resID, bool isWait = false, float fadeTime = 0f)
		{
			if (_playing.Remove(resID))
			{
				Debug.Log("Audio: stop " + resID);
			}
			if (resID == _currentBGM)
			{
				_currentBGM = string.Empty;
			}
		}

		public static void StopAllAtType(AUDIO_TYPE type, bool isWait = false, float fadeTime = 0f)
		{
			// The loop runs over a copy because Stop removes items from the list.
			foreach (string resID in _playing.ToArray())
			{
				if (getType(resID) == type)
				{
					Stop(resID);
				}
			}
		}

		public static void StopAll()
		{
			StopAllAtType(AUDIO_TYPE.BGM);
			StopAllAtType(AUDIO_TYPE.SE);
		}

		public static string GetCurrentBGMResID()
		{
			return _currentBGM;
		}

		public static void SetVolumeAtType(AUDIO_TYPE type, float volume)
		{
			_volume[type] = volume;
		}

		public static float GetVolumeAtType(AUDIO_TYPE type)
		{
			float volume;
			// A type whose volume was never set plays at 1.
			return _volume.TryGetValue(type, out volume) ? volume : 1f;
		}
	}
}
