using System;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// In-process tests run the engine's frames themselves; each starts from an empty scene. Game time runs
/// Speed times as fast as real time (the waits of the console too).
/// </summary>
static class Scene
{
	public const int Speed = 4;

	/// <summary>
	/// Runs once per process, so every test shares the time scale, the empty scene and one fresh
	/// data folder under the temp path.
	/// </summary>
	static Scene()
	{
		Time.timeScale = Speed;
		Engine.scenes["empty"] = () => { };
		Application.persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "scene-" + Guid.NewGuid().ToString("N"));
	}

	public static void Clear()
	{
#pragma warning disable CS0618
		Application.LoadLevel("empty");
#pragma warning restore CS0618
		Engine.Frame();
	}

	/// <summary>Runs frames until done() (false when it has not happened within the seconds).</summary>
	public static bool RunUntil(Func<bool> done, float seconds = 10f)
	{
		var end = Time.realtimeSinceStartup + seconds;
		while (!done())
		{
			// The limit is in real time, which the time scale does not affect, so ten seconds at
			// Speed 4 allow about forty seconds of game time.
			if (Time.realtimeSinceStartup > end) return false;
			Engine.Frame();
			Thread.Sleep(1);
		}
		return true;
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++) Engine.Frame();
	}
}
