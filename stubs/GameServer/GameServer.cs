// Stand-in for the game's server: GetServerTimer and the four coupon calls of WWWNetwork, served
// with HttpListener on 127.0.0.1 only. Coupons are given at start; each user may use each once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

public class GameServer {
	// Coupon answer codes (localization keys, as Coupon_Event shows Localization.Get(code)).
	public const string CODE_USER = "Y";			// a user number given, in "desc"
	public const string CODE_USABLE = "NUC";		// check: the coupon may be used
	public const string CODE_OK = "Y";				// use / confirm done
	public const string CODE_UNKNOWN = "E01";		// no such coupon
	public const string CODE_USED = "E02";			// already used (or confirmed) by this user
	public const string CODE_NOT_USED = "E03";		// confirm of a coupon this user has not used

	HttpListener listener;
	readonly HashSet<string> coupons = new HashSet<string>();
	// "user|coupon" -> false once used, true once confirmed.
	readonly Dictionary<string, bool> uses = new Dictionary<string, bool>();
	int lastUserNo;

	public int port { get; private set; }

	public void start(int port, IEnumerable<string> couponList) {
		foreach (string c in couponList) {
			coupons.Add(c.Trim().ToUpperInvariant());
		}
		this.port = port;
		listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Task.Run(serve);
	}

	public void stop() {
		if (listener != null) {
			listener.Close();
			listener = null;
		}
	}

	// A free loopback port, for tests that start the server in-process.
	public static int freePort() {
		var l = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int p = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return p;
	}

	async Task serve() {
		HttpListener l = listener;
		while (l.IsListening) {
			HttpListenerContext ctx;
			try {
				ctx = await l.GetContextAsync();
			} catch (Exception) {
				return;	// stopped
			}
			try {
				answer(ctx);
			} catch (Exception e) {
				Console.Error.WriteLine("GameServer: " + e.Message);
				ctx.Response.StatusCode = 500;
			}
			ctx.Response.Close();
		}
	}

	void answer(HttpListenerContext ctx) {
		string path = ctx.Request.Url.AbsolutePath.TrimStart('/');
		string method = ctx.Request.HttpMethod;
		object body;
		if (method == "GET" && path == "GetServerTimer") {
			string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			body = new { Item = new[] { new { msgcode = "10000", msg = "success", servertime = now } } };
		} else if (method == "POST" && path.StartsWith("couponService/")) {
			string text;
			using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) {
				text = reader.ReadToEnd();
			}
			body = coupon(path, parseForm(text));
			if (body == null) {
				ctx.Response.StatusCode = 404;
				return;
			}
		} else {
			ctx.Response.StatusCode = 404;
			return;
		}
		byte[] bytes = JsonSerializer.SerializeToUtf8Bytes(body);
		ctx.Response.ContentType = "application/json; charset=utf-8";
		ctx.Response.ContentLength64 = bytes.Length;
		ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
	}

	static Dictionary<string, string> parseForm(string text) {
		var form = new Dictionary<string, string>();
		foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries)) {
			int eq = pair.IndexOf('=');
			string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
			form[key] = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
		}
		return form;
	}

	object coupon(string path, Dictionary<string, string> form) {
		lock (uses) {
			if (path == "couponService/init/excuteGenerateUser.ctv") {
				lastUserNo++;
				return reply(CODE_USER, lastUserNo.ToString());
			}
			string user, couponNum;
			form.TryGetValue("userId", out user);
			form.TryGetValue("couponNum", out couponNum);
			couponNum = (couponNum ?? string.Empty).Trim().ToUpperInvariant();
			string key = user + "|" + couponNum;
			bool confirmed;
			bool used = uses.TryGetValue(key, out confirmed);
			bool known = !string.IsNullOrEmpty(user) && coupons.Contains(couponNum);
			switch (path) {
			case "couponService/couponUs/excuteChkCoupon.ctv":
				if (!known) return reply(CODE_UNKNOWN, "unknown coupon");
				return used ? reply(CODE_USED, "coupon already used") : reply(CODE_USABLE, "coupon usable");
			case "couponService/couponUs/excuteUseCoupon.ctv":
				if (!known) return reply(CODE_UNKNOWN, "unknown coupon");
				if (used) return reply(CODE_USED, "coupon already used");
				uses[key] = false;
				return reply(CODE_OK, "coupon used");
			case "couponService/couponUs/excuteUseCouponConf.ctv":
				if (!known) return reply(CODE_UNKNOWN, "unknown coupon");
				if (!used) return reply(CODE_NOT_USED, "coupon not used");
				if (confirmed) return reply(CODE_USED, "coupon already confirmed");
				uses[key] = true;
				return reply(CODE_OK, "coupon confirmed");
			}
			return null;
		}
	}

	static object reply(string code, string desc) {
		return new { code = code, desc = desc };
	}
}
