// Stand-in for the game server: answers POST /<ApiType name> with <responses dir>/<name>.json, else with that API class's offline response; GET /<path> with the file <assets dir>/<path> (the downloads); prints each request it takes, one line, into the Player's log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace Evlelia.Stubs
{
	/// <summary>
	/// ゲームサーバーの代わり. 状態は持たない (最後のリクエストの記録のみ).
	/// </summary>
	public class GameServer
	{
		private const int START_TRIES = 5;
		private const string API_NAMESPACE = "Evlelia.Api.";

		/// <summary>受けたリクエストを 1 行ずつ書く先 (Player がそのログにする). サーバーのスレッドから書く.</summary>
		public static TextWriter output = Console.Out;

		private HttpListener f_listener;
		private Thread f_thread;
		private volatile bool f_running;
		private string f_responsesDir;
		private string f_assetsDir;
		private int f_port;
		private string f_url;
		private readonly Dictionary<string, string> f_lastRequests = new Dictionary<string, string>();

		public int port { get { return f_port; } }
		public string url { get { return f_url; } }

		private GameServer(string responsesDir, string assetsDir)
		{
			f_responsesDir = responsesDir;
			f_assetsDir = (assetsDir != null) ? Path.GetFullPath(assetsDir) : null;
		}

		/// <summary>
		/// 空いているポートで待ち受けを始める. responsesDir, assetsDir (GET で渡すファイルのフォルダ) は null でもよい.
		/// </summary>
		public static GameServer Start(string responsesDir, string assetsDir = null)
		{
			GameServer server = new GameServer(responsesDir, assetsDir);
			HttpListenerException last = null;
			for(int i = 0; i < START_TRIES; i++)
			{
				int freePort = GetFreePort();
				HttpListener listener = new HttpListener();
				listener.Prefixes.Add("http://127.0.0.1:" + freePort + "/");
				try
				{
					listener.Start();
				}
				catch(HttpListenerException e)
				{
					last = e;
					listener.Close();
					continue;
				}
				server.f_listener = listener;
				server.f_port = freePort;
				server.f_url = "http://127.0.0.1:" + freePort + "/";
				server.f_running = true;
				server.f_thread = new Thread(server.Serve);
				server.f_thread.IsBackground = true;
				server.f_thread.Name = "GameServer";
				server.f_thread.Start();
				return server;
			}
			throw new InvalidOperationException("GameServer: no free port on 127.0.0.1", last);
		}

		public void Stop()
		{
			if(!f_running)
			{
				return;
			}
			f_running = false;
			f_listener.Close();
			f_thread.Join();
		}

		/// <summary>
		/// その API に届いた最後のリクエストの本文 (まだなければ null).
		/// </summary>
		public string GetLastRequest(string apiName)
		{
			lock(f_lastRequests)
			{
				string body;
				return f_lastRequests.TryGetValue(apiName, out body) ? body : null;
			}
		}

		private static int GetFreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int freePort = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return freePort;
		}

		private void Serve()
		{
			while(f_running)
			{
				HttpListenerContext context;
				try
				{
					context = f_listener.GetContext();
				}
				catch(Exception)
				{
					if(!f_running)
					{
						return;
					}
					continue;
				}
				try
				{
					Answer(context);
				}
				catch(Exception e)
				{
					try
					{
						Reply(context.Response, 500, "text/plain", e.ToString());
					}
					catch(Exception)
					{
						context.Response.Abort();
					}
				}
			}
		}

		private void Answer(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			if(request.HttpMethod == "GET")
			{
				output.WriteLine("GET " + request.Url.AbsolutePath);
				AnswerFile(context);
				return;
			}
			string name = GetApiName(request.Url.AbsolutePath);
			if(name == null)
			{
				Reply(context.Response, 404, "text/plain", "no such API");
				return;
			}
			if(request.HttpMethod != "POST")
			{
				Reply(context.Response, 405, "text/plain", "POST only");
				return;
			}

			string body;
			using(StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
			{
				body = reader.ReadToEnd();
			}
			output.WriteLine("POST " + request.Url.AbsolutePath + (body.Length > 0 ? " " + body : string.Empty));

			string file = f_responsesDir != null ? Path.Combine(f_responsesDir, name + ".json") : null;
			if(file != null && System.IO.File.Exists(file))
			{
				SetLastRequest(name, body);
				Reply(context.Response, 200, "application/json", System.IO.File.ReadAllText(file, Encoding.UTF8));
				return;
			}

			Type apiType = typeof(Evlelia.Api.Base).Assembly.GetType(API_NAMESPACE + name);
			if(apiType == null || apiType.IsAbstract || !typeof(Evlelia.Api.Base).IsAssignableFrom(apiType))
			{
				Reply(context.Response, 404, "text/plain", "no such API: " + name);
				return;
			}
			SetLastRequest(name, body);
			Reply(context.Response, 200, "application/json", GetOfflineReply(apiType));
		}

		/// <summary>
		/// GET: assetsDir の下の、パスと同じ名前のファイル (なければ 404).
		/// </summary>
		private void AnswerFile(HttpListenerContext context)
		{
			string file = null;
			if(f_assetsDir != null)
			{
				file = Path.GetFullPath(Path.Combine(f_assetsDir, Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/')));
			}
			if(file == null || !file.StartsWith(f_assetsDir + Path.DirectorySeparatorChar) || !System.IO.File.Exists(file))
			{
				Reply(context.Response, 404, "text/plain", "no such file");
				return;
			}
			byte[] bytes = System.IO.File.ReadAllBytes(file);
			context.Response.StatusCode = 200;
			context.Response.ContentType = "application/octet-stream";
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		/// <summary>
		/// パスの最後の部分 (英数字と _ のみ). それ以外は null.
		/// </summary>
		private static string GetApiName(string path)
		{
			string name = path.TrimEnd('/');
			name = name.Substring(name.LastIndexOf('/') + 1);
			if(name.Length == 0)
			{
				return null;
			}
			foreach(char c in name)
			{
				if(!(c == '_' || (c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z')))
				{
					return null;
				}
			}
			return name;
		}

		/// <summary>
		/// API クラスのオフライン応答を、サーバーが送る形 {"header":{…},"data":{…}} にする.
		/// </summary>
		private static string GetOfflineReply(Type apiType)
		{
			Evlelia.Api.Base api = (Evlelia.Api.Base)Activator.CreateInstance(apiType);
			api.CreateOfflineResponse();
			FieldInfo field = apiType.GetField("response", BindingFlags.Public | BindingFlags.Instance);
			object response = field != null ? field.GetValue(api) : null;
			if(response == null)
			{
				throw new InvalidOperationException(apiType.Name + ": no offline response");
			}

			JsonObject whole = JsonNode.Parse(JsonHelper.ObjectToJson(response)).AsObject();
			JsonObject reply = new JsonObject();
			JsonObject data = new JsonObject();
			List<string> keys = new List<string>();
			foreach(KeyValuePair<string, JsonNode> member in whole)
			{
				keys.Add(member.Key);
			}
			foreach(string key in keys)
			{
				JsonNode value = whole[key];
				whole.Remove(key);
				if(key == "header")
				{
					reply.Insert(0, key, value);
				}
				else
				{
					data[key] = value;
				}
			}
			// (ja) データが空なら "data" は付けない (Base.responseData が "data":{ を文字列で外すため).
			if(data.Count > 0)
			{
				reply["data"] = data;
			}
			return reply.ToJsonString();
		}

		private void SetLastRequest(string apiName, string body)
		{
			lock(f_lastRequests)
			{
				f_lastRequests[apiName] = body;
			}
		}

		private static void Reply(HttpListenerResponse response, int status, string contentType, string text)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			response.StatusCode = status;
			response.ContentType = contentType + "; charset=utf-8";
			response.ContentLength64 = bytes.Length;
			response.OutputStream.Write(bytes, 0, bytes.Length);
			response.Close();
		}
	}
}
