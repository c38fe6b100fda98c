// Stand-in for UnityEngine.WWW: real HTTP (GET, or POST with a body) and file:// reads, on a background task with HttpClient; while a transfer is pending, the first look at isDone in a frame waits for it at most one frame step of real time (as a device's frame lasts), so replies land in repeatable frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		private const string CONTENT_TYPE = "Content-Type";
		private const string CONTENT_TYPE_DEFAULT = "application/x-www-form-urlencoded";

		private static readonly HttpClient f_client = CreateClient();

		private readonly string f_url;
		private readonly CancellationTokenSource f_cancel = new CancellationTokenSource();
		private readonly System.Threading.Tasks.Task f_task;
		private readonly Dictionary<string, string> f_responseHeaders = new Dictionary<string, string>();
		private volatile bool f_isDone;
		private byte[] f_bytes = new byte[0];
		private string f_error;
		private string f_text;
		private int f_waitedFrame = -1;
		private bool f_isDisposed;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, byte[] postData) : this(url, postData, null)
		{
		}

		/// <summary>
		/// POST when postData is given (even empty), else GET. A file:// URL is read from the disk.
		/// </summary>
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			f_url = url;
			Dictionary<string, string> headersCopy = (headers != null) ? new Dictionary<string, string>(headers) : new Dictionary<string, string>();
			CancellationToken token = f_cancel.Token;
			f_task = System.Threading.Tasks.Task.Run(async () => await Transfer(url, postData, headersCopy, token));
		}

		public string url
		{
			get { return f_url; }
		}

		/// <summary>
		/// The transfer has ended (with the reply or with an error).
		/// </summary>
		public bool isDone
		{
			get
			{
				if (!f_isDone && !f_isDisposed && f_waitedFrame != Time.frameCount)
				{
					f_waitedFrame = Time.frameCount;
					f_task.Wait(TimeSpan.FromSeconds(Time.unscaledDeltaTime));
				}
				return f_isDone;
			}
		}

		public override bool keepWaiting
		{
			get { return !isDone; }
		}

		/// <summary>
		/// 0 while the transfer is pending, 1 when it has ended.
		/// </summary>
		public float progress
		{
			get { return f_isDone ? 1.0f : 0.0f; }
		}

		/// <summary>
		/// null, or the failure ("404 Not Found", the connection's error, "aborted").
		/// </summary>
		public string error
		{
			get { return f_isDone ? f_error : null; }
		}

		public byte[] bytes
		{
			get { return f_isDone ? f_bytes : new byte[0]; }
		}

		/// <summary>
		/// The body as UTF-8 text (empty until done).
		/// </summary>
		public string text
		{
			get
			{
				if (!f_isDone)
				{
					return string.Empty;
				}
				if (f_text == null)
				{
					f_text = Encoding.UTF8.GetString(f_bytes);
				}
				return f_text;
			}
		}

		/// <summary>
		/// The reply's headers; "STATUS" holds the status line, as Unity gives it.
		/// </summary>
		public Dictionary<string, string> responseHeaders
		{
			get { return f_isDone ? f_responseHeaders : new Dictionary<string, string>(); }
		}

		/// <summary>
		/// Aborts a pending transfer.
		/// </summary>
		public void Dispose()
		{
			if (f_isDisposed)
			{
				return;
			}
			f_isDisposed = true;
			f_cancel.Cancel();
		}

		/// <summary>
		/// URL-encodes (UTF-8; a space becomes '+').
		/// </summary>
		public static string EscapeURL(string s)
		{
			return System.Web.HttpUtility.UrlEncode(s, Encoding.UTF8);
		}

		private static HttpClient CreateClient()
		{
			HttpClient client = new HttpClient();
			client.Timeout = Timeout.InfiniteTimeSpan;
			return client;
		}

		private async System.Threading.Tasks.Task Transfer(string url, byte[] postData, Dictionary<string, string> headers, CancellationToken token)
		{
			try
			{
				Uri uri = new Uri(url);
				if (uri.IsFile)
				{
					f_bytes = await System.IO.File.ReadAllBytesAsync(uri.LocalPath, token);
					return;
				}

				using (HttpRequestMessage request = new HttpRequestMessage((postData != null) ? HttpMethod.Post : HttpMethod.Get, uri))
				{
					if (postData != null)
					{
						request.Content = new ByteArrayContent(postData);
						string contentType;
						if (!headers.TryGetValue(CONTENT_TYPE, out contentType))
						{
							contentType = CONTENT_TYPE_DEFAULT;
						}
						request.Content.Headers.TryAddWithoutValidation(CONTENT_TYPE, contentType);
					}
					foreach (KeyValuePair<string, string> header in headers)
					{
						if (header.Key != CONTENT_TYPE)
						{
							request.Headers.TryAddWithoutValidation(header.Key, header.Value);
						}
					}

					using (HttpResponseMessage response = await f_client.SendAsync(request, token))
					{
						f_bytes = await response.Content.ReadAsByteArrayAsync(token);
						f_responseHeaders["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
						foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers)
						{
							f_responseHeaders[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
						}
						foreach (KeyValuePair<string, IEnumerable<string>> header in response.Content.Headers)
						{
							f_responseHeaders[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
						}
						if (!response.IsSuccessStatusCode)
						{
							f_error = (int)response.StatusCode + " " + response.ReasonPhrase;
						}
					}
				}
			}
			catch (OperationCanceledException)
			{
				f_bytes = new byte[0];
				f_error = "aborted";
			}
			catch (Exception e)
			{
				f_bytes = new byte[0];
				f_error = e.Message;
			}
			finally
			{
				f_isDone = true;
			}
		}
	}
}
