// Stand-in for the Unity engine (not rebuilt here): a download. A file:// address is read at once;
// an http:// or https:// address is fetched in the background with HttpClient (a form is posted).
// A coroutine may yield it until it is done.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IEngineWait, IDisposable
	{
		static readonly HttpClient http = new HttpClient();

		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly Task fetch;
		byte[] data;
		string failure;
		AssetBundle bundle;
		bool bundleMade;

		public WWW(string url) : this(url, (WWWForm)null) { }

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			if (url != null && url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
			{
				ReadFile(url);
				fetch = Task.CompletedTask;
			}
			else if (url != null && (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)))
			{
				fetch = Fetch(url, form);
			}
			else
			{
				failure = "Unsupported URL: " + url;
				fetch = Task.CompletedTask;
			}
		}

		readonly string url;

		public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;

		public bool isDone { get { return fetch.IsCompleted; } }

		// Nothing is streamed: 0 until the download is over, then 1.
		public float progress { get { return isDone ? 1f : 0f; } }

		// Null while the download runs and when it succeeded.
		public string error { get { return isDone ? failure : null; } }

		public byte[] bytes { get { return isDone && data != null ? data : new byte[0]; } }

		public int size { get { return bytes.Length; } }

		public int bytesDownloaded { get { return bytes.Length; } }

		public string text { get { return isDone && data != null ? Assets.DecodeText(data) : ""; } }

		// The download read as an asset bundle (see AssetBundle.cs); null on failure or when empty.
		public AssetBundle assetBundle
		{
			get
			{
				if (!isDone || failure != null)
				{
					return null;
				}
				if (!bundleMade)
				{
					bundleMade = true;
					bundle = AssetBundle.FromBytes(Path.GetFileNameWithoutExtension(LocalName()), data);
				}
				return bundle;
			}
		}

		public void Dispose() { cancel.Cancel(); }

		// Undoes the %xx escapes and '+' for space of a URL part.
		public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }

		string LocalName()
		{
			string u = url;
			int q = u.IndexOfAny(new[] { '?', '#' });
			return q < 0 ? u : u.Substring(0, q);
		}

		void ReadFile(string fileUrl)
		{
			string path = Uri.UnescapeDataString(LocalName().Substring("file:".Length));
			path = "/" + path.TrimStart('/');
			if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows) && path.Length > 2 && path[2] == ':')
			{
				path = path.Substring(1);
			}
			try
			{
				data = File.ReadAllBytes(path);
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
			{
				failure = "Couldn't open file " + path;
			}
		}

		async Task Fetch(string address, WWWForm form)
		{
			try
			{
				HttpResponseMessage response;
				if (form != null)
				{
					response = await http.PostAsync(address, new ByteArrayContent(form.data) { Headers = { { "Content-Type", "application/x-www-form-urlencoded" } } }, cancel.Token).ConfigureAwait(false);
				}
				else
				{
					response = await http.GetAsync(address, cancel.Token).ConfigureAwait(false);
				}
				using (response)
				{
					byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode)
					{
						failure = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
					data = body;
				}
			}
			catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is OperationCanceledException || e is IOException)
			{
				failure = e.Message;
			}
		}
	}
}
