// Stand-in for the game's server (not on this machine): answers the client's calls on 127.0.0.1.
//
// API, for the start and the tests:
//   var server = new GameServer.Server();  // one user, seeded from user.json (embedded from stubs/GameServer/)
//   server.KeepIn(file);                   // the user's state kept in that file (read back if an earlier start kept it)
//   server.Start();                        // HttpListener on 127.0.0.1, a free port
//   server.Url    "http://127.0.0.1:<port>/": the game's domain-server setting (Common.DomainServerURL)
//                 points here; this path answers the domain reply (plain JSON), web/... and data/... the rest
//   server.Host   "127.0.0.1:<port>", given back as web_domain/asset_domain/page_domain
//   server.Port
//   server.Stop();
// Routing: a handler is a method of this partial class marked [Web("web/.../x.php")], taking the request's
// fields and returning the reply's keys; a later part adds its paths as such methods in its own file here.
// Handlers (web path -> handler) is filled from them. A request whose URL path ends with a key is decrypted
// (form field req_data, TextUtil's format with HttpSimple's key) and the handler's reply is sent back as
// 4 header bytes + the encrypted JSON that HttpRequest2.ParseResposData reads.
// The data server: "file_list.txt" lists every file under data/ (x.json served as x.dat, encrypted with
// the key its reader uses), and each listed file is served by its path; files under files/ are served as
// they are, and any .png answers empty.
// MainteMsg / BinVerMsg, when set, make every encrypted reply answer MAINTE / BIN_VERSION.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	// Marks a Server method as the handler of one web path.
	[AttributeUsage(AttributeTargets.Method)]
	class WebAttribute : Attribute
	{
		public readonly string Path;
		public WebAttribute(string path) { Path = path; }
	}

	public partial class Server
	{
		// Keys the client holds (placeholders in src, both ends agree).
		const string RequestKey = "YOUR_ENCRYPTION_KEY";           // HttpSimple
		const string ResponseKey = "YOUR_RESPONSE_KEY";            // HttpRequest2
		const string ExceptionKey = "ENCRYPTION_KEY_PLACEHOLDER";   // CrashReport
		const string DbKey = "DB_ENCODE_KEY_PLACEHOLDER";           // GameMgr

		// HttpRequest2.RESPONSE_CODE
		public const int OK = 0, ERROR = 1, MAINTE = 2, BIN_VERSION = 3;

		public readonly Dictionary<string, Func<Dictionary<string, string>, JsonObject>> Handlers =
			new Dictionary<string, Func<Dictionary<string, string>, JsonObject>>();

		// The one user's state; kept in _keep after each request, when the start names a file (KeepIn).
		public JsonObject User;
		string _keep;
		public string MainteMsg;
		public string BinVerMsg;

		public int Port { get; private set; }
		public string Host { get { return "127.0.0.1:" + Port; } }
		public string Url { get { return "http://" + Host + "/"; } }

		HttpListener _listener;
		Thread _thread;
		int _token_no;
		// data file path as the client asks for it -> served bytes
		readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>();
		string _file_list;

		public Server()
		{
			User = JsonNode.Parse(ReadResource("user.json")).AsObject();
			LoadDataFiles();
			foreach (MethodInfo m in typeof(Server).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
			{
				WebAttribute web = m.GetCustomAttribute<WebAttribute>();
				if (web != null)
				{
					Handlers[web.Path] = (Func<Dictionary<string, string>, JsonObject>)m.CreateDelegate(typeof(Func<Dictionary<string, string>, JsonObject>), this);
				}
			}
		}

		// The user's state as the game's server keeps it for the account: read back from the file if a start kept it there,
		// written there after each request from now on.
		public void KeepIn(string file)
		{
			_keep = file;
			if (File.Exists(file))
			{
				User = JsonNode.Parse(File.ReadAllText(file)).AsObject();
			}
		}

		public void Start()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();

			_listener = new HttpListener();
			_listener.Prefixes.Add(Url);
			_listener.Start();
			_thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
			_thread.Start();
		}

		public void Stop()
		{
			_listener.Stop();
			_listener.Close();
		}

		void Loop()
		{
			while (true)
			{
				HttpListenerContext ctx;
				try { ctx = _listener.GetContext(); }
				catch (HttpListenerException) { return; }
				catch (ObjectDisposedException) { return; }
				try
				{
					Answer(ctx);
					ctx.Response.Close();
				}
				catch (Exception e)
				{
					// The client sees a failed request (its retry panel).
					Console.Error.WriteLine("GameServer: " + ctx.Request.Url + ": " + e);
					ctx.Response.StatusCode = 500;
					ctx.Response.Close();
				}
			}
		}

		void Answer(HttpListenerContext ctx)
		{
			string path = ctx.Request.Url.AbsolutePath;
			string body = string.Empty;
			if (ctx.Request.HasEntityBody)
			{
				using (StreamReader r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
				{
					body = r.ReadToEnd();
				}
			}

			foreach (KeyValuePair<string, Func<Dictionary<string, string>, JsonObject>> h in Handlers)
			{
				if (path.EndsWith("/" + h.Key))
				{
					string key = h.Key == "web/common/local_exception.php" ? ExceptionKey : RequestKey;
					Dictionary<string, string> req = ReadRequest(body, key);
					// A plain GET (HttpSimple with no data) sends its fields in the query.
					foreach (string q in ctx.Request.QueryString.AllKeys)
					{
						if (q != null) req[q] = ctx.Request.QueryString[q];
					}
					// HttpRequest2 sends the opening-tutorial step when it changes.
					if (req.ContainsKey("req_openingStep"))
					{
						User["user"]["opening_step"] = int.Parse(req["req_openingStep"]);
					}
					JsonObject reply = h.Value(req);
					if (_keep != null)
					{
						Directory.CreateDirectory(Path.GetDirectoryName(_keep));
						File.WriteAllText(_keep, User.ToJsonString());
					}
					Send(ctx, EncodeReply(reply));
					return;
				}
			}
			if (path.EndsWith("/file_list.txt"))
			{
				Send(ctx, Encoding.UTF8.GetBytes(_file_list));
				return;
			}
			foreach (KeyValuePair<string, byte[]> f in _files)
			{
				if (path.EndsWith("/" + f.Key))
				{
					Send(ctx, f.Value);
					return;
				}
			}
			// GameMgr.GetCacheDateFileCoroutine: the characters' update dates (none: no cached character is out of date).
			if (path.EndsWith("/chara_cache.txt"))
			{
				Send(ctx, new byte[0]);
				return;
			}
			// The art is not here: an image answers empty (the client's textures are blank placeholders).
			if (path.EndsWith(".png"))
			{
				Send(ctx, new byte[0]);
				return;
			}
			if (path != "/")
			{
				Console.Error.WriteLine("GameServer: nothing at " + path);
				ctx.Response.StatusCode = 404;
				return;
			}
			// GameMgr.GetDomainCoroutine: plain JSON, no decryption.
			JsonObject domain = new JsonObject
			{
				["res_code"] = OK,
				["web_domain"] = Host,
				["asset_domain"] = Host,
				["page_domain"] = Host,
				["web_folder"] = "",
				["asset_folder"] = "data/",
				["info_base_url"] = Url,
				["is_https_mode"] = 0,
			};
			Send(ctx, Encoding.UTF8.GetBytes(domain.ToJsonString()));
		}

		static void Send(HttpListenerContext ctx, byte[] data)
		{
			ctx.Response.ContentLength64 = data.Length;
			ctx.Response.OutputStream.Write(data, 0, data.Length);
		}

		// HttpSimple: form field req_data = TextUtil.EncryptText(JSON of string fields).
		static Dictionary<string, string> ReadRequest(string body, string key)
		{
			Dictionary<string, string> fields = new Dictionary<string, string>();
			string req_data = null;
			foreach (string pair in body.Split('&'))
			{
				int eq = pair.IndexOf('=');
				if (eq > 0 && pair.Substring(0, eq) == "req_data")
				{
					req_data = WebUtility.UrlDecode(pair.Substring(eq + 1));
				}
			}
			if (req_data == null)
			{
				return fields;
			}
			foreach (KeyValuePair<string, JsonNode> p in JsonNode.Parse(Crypt.DecryptText(req_data, key)).AsObject())
			{
				fields[p.Key] = p.Value == null ? null : p.Value.ToString();
			}
			return fields;
		}

		// HttpRequest2.ParseResposData: 4 header bytes (anything but "MPRF") + TextUtil.EncryptText(JSON).
		// res_multi_mode 0 makes the client turn the whole JSON tree into dictionaries.
		byte[] EncodeReply(JsonObject reply)
		{
			// GameMgr.UpdateSystemRespons reads the user_info of every reply: a JSON text (UserInfo.cs).
			reply["user_info"] = UserInfo().ToJsonString();
			// Its bingo count pays a square just reached (GetBingoData): the items sent are those held after it.
			if (reply.ContainsKey("user_item")) AddUserItems(reply);
			if (BinVerMsg != null)
			{
				reply = new JsonObject { ["res_code"] = BIN_VERSION, ["bin_ver_msg"] = BinVerMsg };
			}
			else if (MainteMsg != null)
			{
				reply = new JsonObject { ["res_code"] = MAINTE, ["mainte_msg"] = MainteMsg };
			}
			if (!reply.ContainsKey("res_code"))
			{
				reply["res_code"] = OK;
			}
			reply["res_multi_mode"] = 0;
			reply["next_token"] = NewToken();
			string text = "JSON" + Crypt.EncryptText(reply.ToJsonString(), ResponseKey);
			return Encoding.UTF8.GetBytes(text);
		}

		string NewToken()
		{
			return "tk" + Interlocked.Increment(ref _token_no);
		}

		// Every data/<path>.json becomes <path>.dat, encrypted with the key its reader uses; every raw/<path> is
		// served as it is (the SSP bundle manifest, a blank placeholder; the tutorial settings list).
		void LoadDataFiles()
		{
			StringBuilder list = new StringBuilder();
			Assembly asm = typeof(Server).Assembly;
			List<string> names = new List<string>(asm.GetManifestResourceNames());
			names.Sort(StringComparer.Ordinal);
			foreach (string res in names)
			{
				if (res.StartsWith("raw/"))
				{
					using (Stream s = asm.GetManifestResourceStream(res))
					using (MemoryStream m = new MemoryStream())
					{
						s.CopyTo(m);
						string raw = res.Substring("raw/".Length);
						_files[raw] = m.ToArray();
						list.Append(raw).Append(',').Append(Crypt.Md5(_files[raw])).Append('\n');
					}
					continue;
				}
				if (res.StartsWith("files/"))
				{
					// Served as they are (story scripts).
					_files[res.Substring("files/".Length)] = Encoding.UTF8.GetBytes(ReadResource(res));
					continue;
				}
				if (!res.StartsWith("data/"))
				{
					continue;
				}
				string path = res.Substring("data/".Length);
				path = path.Substring(0, path.Length - ".json".Length) + ".dat";
				byte[] data = Encoding.UTF8.GetBytes(Crypt.EncryptText(ReadResource(res), DataKey(path)));
				_files[path] = data;
				list.Append(path).Append(',').Append(Crypt.Md5(data)).Append('\n');
			}
			Dictionary<string, byte[]> built = new Dictionary<string, byte[]>();
			AddDataFiles(built);
			foreach (KeyValuePair<string, byte[]> f in built)
			{
				_files[f.Key] = f.Value;
				list.Append(f.Key).Append(',').Append(Crypt.Md5(f.Value)).Append('\n');
			}
			_file_list = list.ToString();
		}

		// Data files a later part builds itself (path -> bytes), served and listed like the rest.
		partial void AddDataFiles(Dictionary<string, byte[]> files);

		static string ReadResource(string name)
		{
			using (Stream s = typeof(Server).Assembly.GetManifestResourceStream(name))
			using (StreamReader r = new StreamReader(s, Encoding.UTF8))
			{
				return r.ReadToEnd();
			}
		}
	}
}
