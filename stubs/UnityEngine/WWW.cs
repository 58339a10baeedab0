// Stands in for UnityEngine.WWW: real downloads. http(s):// runs with HttpClient in the background;
// file:// URLs and plain paths are read at once. Yielding a WWW in a coroutine waits until isDone.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		// http downloads still running; Host.Run waits for them
		static int running;
		internal static bool Downloading { get { return Volatile.Read(ref running) > 0; } }

		readonly string m_url;
		volatile bool done;
		string m_error;
		byte[] m_bytes = new byte[0];

		public WWW(string url)
		{
			m_url = url;
			if (url != null && (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)))
			{
				Interlocked.Increment(ref running);
				Task.Run(Download);
			}
			else
				ReadFile();
		}

		async Task Download()
		{
			try
			{
				using (HttpResponseMessage response = await client.GetAsync(m_url))
				{
					m_bytes = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode) m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e) { m_error = e.InnerException != null ? e.InnerException.Message : e.Message; }
			done = true;
			Interlocked.Decrement(ref running);
		}

		void ReadFile()
		{
			try
			{
				string path = m_url;
				if (path != null && path.StartsWith("file:", StringComparison.OrdinalIgnoreCase)) path = new Uri(path).LocalPath;
				m_bytes = File.ReadAllBytes(path);
			}
			catch (Exception e) { m_error = "Couldn't open file " + m_url + ": " + e.Message; }
			done = true;
		}

		public string url { get { return m_url; } }
		public bool isDone { get { return done; } }
		public string error { get { return done ? m_error : null; } }
		public byte[] bytes { get { return done ? m_bytes : new byte[0]; } }
		public string text
		{
			get
			{
				byte[] b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}
		// A new texture on each call, as in Unity.
		public Texture2D texture
		{
			get
			{
				Texture2D tex = new Texture2D(2, 2);
				tex.LoadImage(bytes);
				return tex;
			}
		}

		public override bool keepWaiting { get { return !done; } }
		public void Dispose() { }

	}
}
