// Stand-in for the host's input: typed commands, one a line, run between frames. The engine runs
// `send NAME METHOD [VALUE]` (an animation event; NGUI's OnPress true), `wait SECONDS`, `quit` and the screen tap of every `click` (alone,
// it taps the screen); the UI (NGUI's UICamera) adds `click NAME`, `input` and `show`. NAME#N names the Nth
// (from 1; from the end when negative) of the active objects named NAME.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
		/// <summary>前面でないページの中にあって、触れないか (スタートが UI の仕組みから教える)</summary>
		public static Func<GameObject, bool> isCovered = go => false;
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
			var parts = args.Split(new[] { ' ' }, 3);
			var go = GameObject.Find(parts[0]);
			int hash = parts[0].LastIndexOf('#'), nth;	// NAME#N: その名前のアクティブなオブジェクトの N 番目 (1 から、作られた順。負なら後ろから)
			if (hash > 0 && int.TryParse(parts[0].Substring(hash + 1), out nth))
			{
				var named = Engine.SceneObjects().Where(o => o.activeInHierarchy && o.name == parts[0].Substring(0, hash)).ToList();
				go = named.ElementAtOrDefault(nth > 0 ? nth - 1 : named.Count + nth);
			}
			if (go == null) { Debug.LogWarning("send: no active GameObject " + parts[0]); return; }
			object value = null;	// METHOD の後の値 (true/false・整数・文字列): NGUI の OnPress(true) などの引数
			bool flag; int number;
			if (parts.Length > 2) value = bool.TryParse(parts[2], out flag) ? (object)flag : int.TryParse(parts[2], out number) ? (object)number : parts[2];
			go.SendMessage(parts.Length > 1 ? parts[1] : "", value, SendMessageOptions.RequireReceiver);
		}
	}
}
