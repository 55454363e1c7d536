// The game server stand-in: answers the client's HTTP requests on 127.0.0.1 from the data folder.
//   /db/db_version_info          the file data/db/db_version_info
//   /db/<dbVersion>              a SQLite file built from data/db/<dbVersion>.sql at Start (into the
//                                temp folder server-stand-in-<port>, emptied at each Start)
//   /resource/<path>             the file data/resource/<path>
//   /appli/<group>/<name>.json   the file data/appli/<group>/<name>.json (or <name>@<field>=<value>.json
//                                when the request's field has that value; <name>@<f1>=<v1>@<f2>=<v2>.json
//                                when each has, and the variant of the most conditions wins), each
//                                {{field}} in it replaced by the request's form field of that name
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

namespace Server
{
	/// <summary>
	/// Serves the client's requests from files through a loopback HttpListener; the constructor
	/// only fixes the port, URL and temp folder, so nothing answers until Start. Start opens the
	/// listener and rebuilds the SQLite files before the accept thread begins. That background
	/// thread hands each request to the thread pool, where Serve asks Answer for a body, turns
	/// false into a 404 and any exception into a 500, then closes the response and logs one line.
	/// Dispose closes the listener, which makes GetContext throw and so ends the accept loop, waits
	/// up to two seconds for it, and deletes the temp folder only once Start has built it.
	/// </summary>
	public sealed class GameServer : IDisposable
	{
		static readonly Regex Placeholder = new Regex(@"\{\{([A-Za-z0-9_]+)\}\}");

		readonly string dataFolder;
		readonly string dbFolder;
		readonly HttpListener listener = new HttpListener();
		Thread loop;
		bool built;

		// Called with one line a request ("POST /appli/user/login.json"); null prints nothing.
		public Action<string> Log;

		public int Port { get; }
		public string Url { get; }
		public string DataFolder { get { return dataFolder; } }

		// A port of 0 takes a free one.
		public GameServer(int port, string dataFolder)
		{
			Port = port != 0 ? port : FreePort();
			Url = "http://127.0.0.1:" + Port + "/";
			this.dataFolder = Path.GetFullPath(dataFolder);
			dbFolder = Path.Combine(Path.GetTempPath(), "server-stand-in-" + Port);
			listener.Prefixes.Add(Url);
		}

		public void Start()
		{
			listener.Start();
			BuildDatabases();
			loop = new Thread(Listen);
			loop.IsBackground = true;
			loop.Start();
		}

		public void Dispose()
		{
			try
			{
				listener.Close();
			}
			catch (ObjectDisposedException)
			{
			}
			if (loop != null)
			{
				loop.Join(2000);
			}
			if (built && Directory.Exists(dbFolder))
			{
				Directory.Delete(dbFolder, true);
			}
		}

		static int FreePort()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		// Each data/db/<version>.sql becomes the SQLite file <temp>/<version>.
		void BuildDatabases()
		{
			if (Directory.Exists(dbFolder))
			{
				Directory.Delete(dbFolder, true);
			}
			Directory.CreateDirectory(dbFolder);
			built = true;
			string sqlFolder = Path.Combine(dataFolder, "db");
			if (!Directory.Exists(sqlFolder))
			{
				return;
			}
			foreach (string sqlFile in Directory.GetFiles(sqlFolder, "*.sql"))
			{
				string dbFile = Path.Combine(dbFolder, Path.GetFileNameWithoutExtension(sqlFile));
				using (var connection = new SqliteConnection("Data Source=" + dbFile + ";Version=3"))
				{
					connection.Open();
					using (var transaction = connection.BeginTransaction())
					using (var command = connection.CreateCommand())
					{
						command.Transaction = transaction;
						command.CommandText = File.ReadAllText(sqlFile);
						command.ExecuteNonQuery();
						transaction.Commit();
					}
				}
			}
		}

		void Listen()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				ThreadPool.QueueUserWorkItem(_ => Serve(context));
			}
		}

		void Serve(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			HttpListenerResponse response = context.Response;
			string path = Uri.UnescapeDataString(request.Url.AbsolutePath);
			int status = 200;
			try
			{
				byte[] body;
				string type;
				if (Answer(request, path, out body, out type))
				{
					response.ContentType = type;
				}
				else
				{
					status = 404;
					body = Encoding.UTF8.GetBytes("not found: " + path + "\n");
					response.ContentType = "text/plain; charset=utf-8";
				}
				response.StatusCode = status;
				response.ContentLength64 = body.Length;
				response.OutputStream.Write(body, 0, body.Length);
			}
			catch (Exception e)
			{
				status = 500;
				Log?.Invoke("  " + e.Message);
				try
				{
					response.StatusCode = status;
				}
				catch (Exception)
				{
				}
			}
			finally
			{
				try
				{
					response.Close();
				}
				catch (Exception)
				{
				}
			}
			Log?.Invoke(request.HttpMethod + " " + path + (status == 200 ? "" : " (" + status + ")"));
		}

		bool Answer(HttpListenerRequest request, string path, out byte[] body, out string type)
		{
			body = null;
			type = "application/octet-stream";
			string[] parts = path.Trim('/').Split('/');
			if (Array.IndexOf(parts, "..") >= 0 || parts.Length < 2)
			{
				return false;
			}
			string rest = string.Join("/", parts, 1, parts.Length - 1);
			switch (parts[0])
			{
			case "db":
				if (parts.Length != 2)
				{
					return false;
				}
				if (parts[1] == "db_version_info")
				{
					type = "application/json; charset=utf-8";
					return ReadFile(Path.Combine(dataFolder, "db", "db_version_info"), out body);
				}
				return ReadFile(Path.Combine(dbFolder, parts[1]), out body);
			case "resource":
				if (rest.EndsWith(".txt", StringComparison.Ordinal))
				{
					type = "text/plain; charset=utf-8";
				}
				return ReadFile(Path.Combine(dataFolder, "resource", rest), out body);
			case "appli":
				if (!rest.EndsWith(".json", StringComparison.Ordinal))
				{
					return false;
				}
				string file = Path.Combine(dataFolder, "appli", rest);
				if (!File.Exists(file))
				{
					return false;
				}
				Dictionary<string, string> form = ReadForm(request);
				file = AnswerFor(file, form);
				string text = Placeholder.Replace(File.ReadAllText(file), m => JsonEscape(form.TryGetValue(m.Groups[1].Value, out string value) ? value : ""));
				type = "application/json; charset=utf-8";
				body = Encoding.UTF8.GetBytes(text);
				return true;
			}
			return false;
		}

		// <name>@<field>=<value>.json beside <name>.json answers when the request's field has that value
		// (<name>@<f1>=<v1>@<f2>=<v2>.json when each field has its value: the most conditions win).
		static string AnswerFor(string file, Dictionary<string, string> form)
		{
			string name = Path.GetFileNameWithoutExtension(file);
			string answer = file;
			int answerConditions = 0;
			foreach (string variant in Directory.GetFiles(Path.GetDirectoryName(file), name + "@*=*.json"))
			{
				string[] conditions = Path.GetFileNameWithoutExtension(variant).Substring(name.Length + 1).Split('@');
				bool holds = conditions.Length > answerConditions;
				foreach (string c in conditions)
				{
					string[] condition = c.Split(new[] { '=' }, 2);
					holds = holds && condition.Length == 2 && form.TryGetValue(condition[0], out string value) && value == condition[1];
				}
				if (holds)
				{
					answer = variant;
					answerConditions = conditions.Length;
				}
			}
			return answer;
		}

		static bool ReadFile(string file, out byte[] body)
		{
			body = File.Exists(file) ? File.ReadAllBytes(file) : null;
			return body != null;
		}

		// The query string's fields, then the form body's (application/x-www-form-urlencoded).
		static Dictionary<string, string> ReadForm(HttpListenerRequest request)
		{
			var form = new Dictionary<string, string>();
			AddFields(form, request.Url.Query.TrimStart('?'));
			if (request.HasEntityBody)
			{
				using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
				{
					AddFields(form, reader.ReadToEnd());
				}
			}
			return form;
		}

		static void AddFields(Dictionary<string, string> form, string encoded)
		{
			foreach (string pair in encoded.Split('&'))
			{
				if (pair.Length == 0)
				{
					continue;
				}
				int equals = pair.IndexOf('=');
				string name = equals < 0 ? pair : pair.Substring(0, equals);
				string value = equals < 0 ? "" : pair.Substring(equals + 1);
				form[Unescape(name)] = Unescape(value);
			}
		}

		static string Unescape(string text)
		{
			return Uri.UnescapeDataString(text.Replace('+', ' '));
		}

		// A value put in place of {{field}} inside a JSON string stays a valid JSON string.
		static string JsonEscape(string text)
		{
			var builder = new StringBuilder();
			foreach (char c in text)
			{
				switch (c)
				{
				case '"':
					builder.Append("\\\"");
					break;
				case '\\':
					builder.Append("\\\\");
					break;
				default:
					if (c < ' ')
					{
						builder.Append("\\u").Append(((int)c).ToString("x4"));
					}
					else
					{
						builder.Append(c);
					}
					break;
				}
			}
			return builder.ToString();
		}
	}
}
