// Stand-in for the analytics endpoint that Analytics posts its match statistics to.
// Usage: AnalyticsServer <port> [file]. Listens on 127.0.0.1:<port>, also as an HTTP proxy (absolute-URI request
// lines), takes form POSTs to the script Analytics uses (any path ending in Script below), appends each record as one JSON line to the file
// (default analytics.log) and answers 200 with that line. Anything else gets 404. Runs until killed.
// Tests start it in-process with AnalyticsServer.Start (port 0 picks a free one) and stop the listener it returns.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

public static class AnalyticsServer {
	public const string Script = "/analytics.php";
	static readonly object fileLock = new object();
	static readonly JsonSerializerOptions json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	static void Main(string[] args) {
		string file = args.Length > 1 ? args[1] : "analytics.log";
		var listener = Start(int.Parse(args[0]), file, Console.Out);
		Console.WriteLine($"Analytics stand-in on http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}, storing to {System.IO.Path.GetFullPath(file)}");
		Thread.Sleep(Timeout.Infinite);
	}

	/// <summary>Listens on 127.0.0.1:port (0: a free port) and serves each connection in the background until the listener is stopped.</summary>
	public static TcpListener Start(int port, string file, TextWriter log) {
		var listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Task.Run(() => {
			while (true) {
				TcpClient client;
				try { client = listener.AcceptTcpClient(); } catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException) { return; }
				Task.Run(() => { using (client) try { Handle(client.GetStream(), file, log); } catch (Exception e) { log.WriteLine("error: " + e.Message); } });
			}
		});
		return listener;
	}

	static void Handle(NetworkStream net, string file, TextWriter log) {
		var s = new BufferedStream(net);
		var parts = ReadLine(s).Split(' ');
		if (parts.Length < 3) return;
		string method = parts[0], target = parts[1];
		// Through a proxy the target is the absolute URL (POST http://host/path HTTP/1.1); directly it is just the path.
		string path = target.StartsWith("http://", StringComparison.OrdinalIgnoreCase) ? new Uri(target).AbsolutePath : target.Split('?')[0];
		var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		for (string line; (line = ReadLine(s)).Length > 0;) {
			int i = line.IndexOf(':');
			if (i > 0) headers[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
		}
		if (headers.TryGetValue("Expect", out var expect) && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase)) {
			net.Write(Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
		}
		var body = new byte[headers.TryGetValue("Content-Length", out var len) ? int.Parse(len) : 0];
		s.ReadExactly(body);
		log.WriteLine($"{method} {target}");
		if (method != "POST" || !path.EndsWith(Script)) { Reply(net, "404 Not Found", "text/plain", "not found"); return; }
		headers.TryGetValue("Content-Type", out var type);
		var record = ParseForm(Encoding.UTF8.GetString(body), type ?? "");
		string stored = JsonSerializer.Serialize(record, json);
		lock (fileLock) File.AppendAllText(file, stored + "\n");
		log.WriteLine("stored " + stored);
		Reply(net, "200 OK", "application/json; charset=utf-8", stored);
	}

	static Dictionary<string, string> ParseForm(string body, string type) {
		var fields = new Dictionary<string, string>();
		int b = type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
		if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase) && b >= 0) {
			// Each part: headers naming the field (Content-Disposition: form-data; name="..."), a blank line, the value.
			foreach (var part in body.Split("--" + type.Substring(b + 9).Trim('"'))) {
				int split = part.IndexOf("\r\n\r\n");
				var name = split < 0 ? null : Regex.Match(part.Substring(0, split), "\\bname=\"?([^\";\r\n]*)");
				if (name == null || !name.Success) continue;
				string value = part.Substring(split + 4);
				fields[name.Groups[1].Value] = value.EndsWith("\r\n") ? value.Substring(0, value.Length - 2) : value;
			}
			return fields;
		}
		foreach (var pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries)) {
			int i = pair.IndexOf('=');
			fields[WebUtility.UrlDecode(i < 0 ? pair : pair.Substring(0, i))] = i < 0 ? "" : WebUtility.UrlDecode(pair.Substring(i + 1));
		}
		return fields;
	}

	static void Reply(NetworkStream net, string status, string type, string text) {
		var body = Encoding.UTF8.GetBytes(text);
		net.Write(Encoding.ASCII.GetBytes($"HTTP/1.1 {status}\r\nContent-Type: {type}\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n"));
		net.Write(body);
	}

	static string ReadLine(Stream s) {
		var line = new StringBuilder();
		for (int c; (c = s.ReadByte()) >= 0 && c != '\n';) if (c != '\r') line.Append((char)c);
		return line.ToString();
	}
}
