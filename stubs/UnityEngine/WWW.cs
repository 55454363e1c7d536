// Stand-in for the Unity engine: WWW and WWWForm, making real HTTP requests on a worker thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		readonly List<string> fields = new List<string>();
		public void AddField(string fieldName, string value) { fields.Add(WWW.EscapeURL(fieldName) + "=" + WWW.EscapeURL(value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields.ToArray())); } }
	}

	public sealed class WWW : YieldInstruction, IDisposable
	{
		readonly HttpWebRequest request;
		volatile bool done;
		volatile float progressValue;
		byte[] result = new byte[0];
		string errorText;

		public WWW(string url) : this(url, (byte[])null) { }
		public WWW(string url, WWWForm form) : this(url, form.data) { }
		WWW(string url, byte[] postData)
		{
			this.url = url;
			try
			{
				request = (HttpWebRequest)WebRequest.Create(url);
				request.Method = postData == null ? "GET" : "POST";
				new Thread(() => Run(postData)) { IsBackground = true }.Start();
			}
			catch (Exception e)
			{
				Fail(e.Message);
			}
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) { return LoadFromCacheOrDownload(url, version, 0u); }
		/// <summary>
		/// The version is only recorded with Caching and the crc is ignored, so the URL is always
		/// downloaded again; Unity instead loads a stored asset bundle of that version from its
		/// cache and checks the crc.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
		{
			var www = new WWW(url);
			Caching.MarkCached(url, version);
			return www;
		}

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }

		public string url { get; private set; }
		public bool isDone { get { return done; } }
		public float progress { get { return progressValue; } }
		public string error { get { return done ? errorText : null; } }
		public byte[] bytes { get { return done ? result : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		internal override bool keepWaiting { get { return !done; } }

		void Run(byte[] postData)
		{
			try
			{
				if (postData != null)
				{
					request.ContentType = "application/x-www-form-urlencoded";
					request.ContentLength = postData.Length;
					using (var s = request.GetRequestStream()) s.Write(postData, 0, postData.Length);
				}
				HttpWebResponse response;
				try { response = (HttpWebResponse)request.GetResponse(); }
				catch (WebException e) when (e.Response != null) { response = (HttpWebResponse)e.Response; }
				using (response)
				using (var body = response.GetResponseStream())
				using (var buffer = new MemoryStream())
				{
					var chunk = new byte[8192];
					long total = response.ContentLength;
					for (int n; (n = body.Read(chunk, 0, chunk.Length)) > 0;)
					{
						buffer.Write(chunk, 0, n);
						if (total > 0) progressValue = Math.Min(0.99f, (float)buffer.Length / total);
					}
					result = buffer.ToArray();
					if ((int)response.StatusCode >= 400) errorText = (int)response.StatusCode + " " + response.StatusDescription;
				}
				progressValue = 1f;
				done = true;
			}
			catch (Exception e)
			{
				Fail(e.Message);
			}
		}

		void Fail(string message)
		{
			errorText = string.IsNullOrEmpty(message) ? "unknown error" : message;
			done = true;
		}

		public void Dispose()
		{
			if (!done && request != null) request.Abort();
		}
	}
}
