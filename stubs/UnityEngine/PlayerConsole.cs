// Stand-in for the host's input: typed commands, one a line, run between frames. The engine runs
// `send NAME METHOD` (an animation event), `wait SECONDS`, `quit` and the screen tap of every `click` (alone,
// it taps the screen); the UI (NGUI's UICamera) adds `click NAME`, `input` and `show`.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace UnityEngine
{
	public static class PlayerConsole
	{
		static readonly Dictionary<string, Action<string>> commands = new Dictionary<string, Action<string>>
		{
			{ "send", Send },
			{ "wait", args => resumeAt = Time.time + float.Parse(args, System.Globalization.CultureInfo.InvariantCulture) },
			{ "quit", args => Application.Quit() },
		};
		static readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
		static float resumeAt;
		static bool inputClosed;

		/// <summary>いちばん前のページ (スタートが UI の仕組みから教える)</summary>
		public static Func<GameObject> frontPage = () => null;
		/// <summary>画面とページのスタックの説明 (スタートが教える)</summary>
		public static Func<string> describeScreen = () => "";

		public static void Register(string verb, Action<string> run) { commands[verb] = run; }

		/// <summary>コマンドを読み始める (入力が閉じたら最後のコマンドの後で終了する)</summary>
		public static void Listen(TextReader input)
		{
			new Thread(() =>
			{
				for (string line; (line = input.ReadLine()) != null;) lines.Enqueue(line);
				inputClosed = true;
			}) { IsBackground = true }.Start();
		}

		/// <summary>コマンドをひとつ実行する (フレームの間に呼ばれる)</summary>
		internal static void RunNext()
		{
			if (Time.time < resumeAt) return;
			string line;
			if (!lines.TryDequeue(out line))
			{
				if (inputClosed) Application.Quit();
				return;
			}
			line = line.Trim();
			if (line.Length == 0) return;
			var space = line.IndexOf(' ');
			var verb = space < 0 ? line : line.Substring(0, space);
			var args = space < 0 ? "" : line.Substring(space + 1).Trim();
			if (verb == "click")
			{
				Input.Tap();
				if (args.Length == 0) return;
			}
			Action<string> run;
			if (!commands.TryGetValue(verb, out run))
			{
				Debug.LogWarning("unknown command: " + verb + " (" + string.Join(", ", commands.Keys) + ")");
				return;
			}
			try { run(args); }
			catch (Exception e) { Debug.LogWarning(line + ": " + e.Message); }
		}

		static void Send(string args)
		{
			var parts = args.Split(new[] { ' ' }, 2);
			var go = GameObject.Find(parts[0]);
			if (go == null) { Debug.LogWarning("send: no active GameObject " + parts[0]); return; }
			go.SendMessage(parts.Length > 1 ? parts[1] : "", SendMessageOptions.RequireReceiver);
		}
	}
}
