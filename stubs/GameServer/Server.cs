// Stand-in for the game's own server: progress copies, remote config, purchase events, news, newsletter
// signup and the reviewers' unlock code, on 127.0.0.1. It routes on the query parameter c and the end of the
// path. Run alone with `dotnet run --project stubs/GameServer [port]`, or start it in-process with Server.Start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
	public class Server
	{
		readonly HttpListener listener = new HttpListener ();
		readonly Dictionary<string, string> progress = new Dictionary<string, string> ();

		public string Address { get; private set; }

		public static Server Start (int port = 0)
		{
			if (port == 0) {
				TcpListener probe = new TcpListener (IPAddress.Loopback, 0);
				probe.Start ();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop ();
			}
			Server server = new Server { Address = "http://127.0.0.1:" + port };
			server.listener.Prefixes.Add (server.Address + "/");
			server.listener.Start ();
			new Thread (server.Serve) { IsBackground = true }.Start ();
			return server;
		}

		public void Stop ()
		{
			listener.Close ();
		}

		void Serve ()
		{
			while (listener.IsListening) {
				try {
					HttpListenerContext context = listener.GetContext ();
					string answer = Answer (context.Request);
					byte[] body = Encoding.UTF8.GetBytes (answer);
					context.Response.ContentType = answer.StartsWith ("{") ? "application/json" : "text/plain";
					context.Response.OutputStream.Write (body, 0, body.Length);
					context.Response.Close ();
				} catch (Exception e) when (e is ObjectDisposedException || e is HttpListenerException) {
					// Stop closed the listener, with or without a request in hand; the loop's test ends it.
				}
			}
		}

		string Answer (HttpListenerRequest request)
		{
			string path = request.Url.AbsolutePath;
			Dictionary<string, string> form = ReadForm (request);
			string udid = request.QueryString["udid"] ?? string.Empty;
			switch (request.QueryString["c"]) {
			case "config":
				return ReadFile ("config.json");
			case "put":
				lock (progress) {
					progress[udid] = form.GetValueOrDefault ("data", string.Empty);
				}
				return "{\"status\":\"OK\"}";
			case "get":
				lock (progress) {
					string data;
					if (!progress.TryGetValue (udid, out data)) {
						return "{\"status\":\"NOT_FOUND\"}";
					}
					return "{\"status\":\"OK\",\"data\":" + JsonSerializer.Serialize (data) + "}";
				}
			case "purchased":
				return "{\"status\":\"OK\"}";
			}
			if (path.Contains ("/news/")) {
				return ReadFile ("news.json");
			}
			if (path.EndsWith ("/tinyletter_proxy")) {
				Console.WriteLine ("Newsletter signup: " + form.GetValueOrDefault ("emailaddress"));
				return "subscribed";
			}
			if (path.EndsWith ("/check_reviewers_unlock_code")) {
				return "invalid";
			}
			return "{\"status\":\"UNKNOWN\"}";
		}

		static Dictionary<string, string> ReadForm (HttpListenerRequest request)
		{
			Dictionary<string, string> form = new Dictionary<string, string> ();
			if (!request.HasEntityBody) {
				return form;
			}
			string body = new StreamReader (request.InputStream, Encoding.UTF8).ReadToEnd ();
			foreach (string pair in body.Split ('&', StringSplitOptions.RemoveEmptyEntries)) {
				string[] parts = pair.Split ('=', 2);
				form[WebUtility.UrlDecode (parts[0])] = parts.Length > 1 ? WebUtility.UrlDecode (parts[1]) : string.Empty;
			}
			return form;
		}

		static string ReadFile (string name)
		{
			return File.ReadAllText (Path.Combine (AppContext.BaseDirectory, name));
		}

		public static void Main (string[] args)
		{
			Server server = Start (args.Length > 0 ? int.Parse (args[0]) : 8080);
			Console.WriteLine ("Game server stand-in on " + server.Address + " (set GAME_SERVER to it)");
			Thread.Sleep (Timeout.Infinite);
		}
	}
}
