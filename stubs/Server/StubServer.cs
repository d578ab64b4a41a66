// Stand-in for the app's servers, on 127.0.0.1 only: the game server (TCP, CMsg frames), the platform
// user system (HTTP), the CMsg POST of GHttp.Post and the resource files of the data root (HTTP, Range).
// State lives in small text files under <dataRoot>/state/ (users, codes, free cards, version, phones).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using game;
using game.GMainMenu;
using game.GMsg;
using game.GUser;

public class StubServer : IDisposable
{
	readonly string root;
	readonly TcpListener game, http;
	readonly object gate = new object();
	readonly Dictionary<int, Conn> sessions = new Dictionary<int, Conn>();
	readonly List<Conn> conns = new List<Conn>();
	readonly Dictionary<int, string> flags = new Dictionary<int, string>();
	readonly HashSet<string> usedFlags = new HashSet<string>();
	readonly Random rnd = new Random();
	volatile bool stopped;
	// Every message the game dispatcher got, in order (tests read it under its lock).
	public readonly List<CMsg> Got = new List<CMsg>();
	// Every HTTP request target (path and query) the server got, in order (tests read it under its lock).
	public readonly List<string> Targets = new List<string>();

	public int GamePort { get { return ((IPEndPoint)game.LocalEndpoint).Port; } }
	public int HttpPort { get { return ((IPEndPoint)http.LocalEndpoint).Port; } }

	StubServer(string dataRoot, int gamePort, int httpPort)
	{
		root = Path.GetFullPath(dataRoot);
		game = new TcpListener(IPAddress.Loopback, gamePort);
		http = new TcpListener(IPAddress.Loopback, httpPort);
	}

	public static StubServer Start(string dataRoot, int gamePort, int httpPort)
	{
		StubServer s = new StubServer(dataRoot, gamePort, httpPort);
		s.game.Start();
		s.http.Start();
		s.Accept(s.game, s.ServeGame);
		s.Accept(s.http, s.ServeHttp);
		return s;
	}

	public void Dispose()
	{
		stopped = true;
		game.Stop();
		http.Stop();
		lock (gate) foreach (Conn c in conns) c.Close();
	}

	void Accept(TcpListener l, Action<TcpClient> serve)
	{
		new Thread(() =>
		{
			while (!stopped)
			{
				TcpClient c;
				try { c = l.AcceptTcpClient(); } catch { return; }
				new Thread(() => { try { serve(c); } catch { } finally { c.Close(); } }) { IsBackground = true }.Start();
			}
		}) { IsBackground = true }.Start();
	}

	// A connection of the game protocol; one without a stream (HTTP POST) collects its replies.
	class Conn
	{
		public Stream s;
		public int uid;
		public List<CMsg> outbox = new List<CMsg>();
		public void Send(CMsg m)
		{
			if (s == null) { outbox.Add(m); return; }
			byte[] b = Ser(m), f = new byte[b.Length + 4];
			f[0] = (byte)(b.Length >> 24); f[1] = (byte)(b.Length >> 16); f[2] = (byte)(b.Length >> 8); f[3] = (byte)b.Length;
			b.CopyTo(f, 4);
			try { lock (this) s.Write(f, 0, f.Length); } catch { }
		}
		public void Close() { try { s?.Close(); } catch { } }
	}

	static byte[] Ser(object o)
	{
		MemoryStream ms = new MemoryStream();
		ProtoBuf.Meta.RuntimeTypeModel.Default.Serialize(ms, o);
		return ms.ToArray();
	}

	static T Des<T>(byte[] b)
	{
		return (T)ProtoBuf.Meta.RuntimeTypeModel.Default.Deserialize(typeof(T), new MemoryStream(b ?? new byte[0]), null);
	}

	static bool ReadFull(Stream s, byte[] b)
	{
		for (int n = 0, r; n < b.Length; n += r) if ((r = s.Read(b, n, b.Length - n)) <= 0) return false;
		return true;
	}

	void ServeGame(TcpClient tc)
	{
		Conn c = new Conn { s = tc.GetStream() };
		lock (gate) conns.Add(c);
		byte[] head = new byte[4];
		try
		{
			while (ReadFull(c.s, head))
			{
				byte[] body = new byte[head[0] << 24 | head[1] << 16 | head[2] << 8 | head[3]];
				if (!ReadFull(c.s, body)) break;
				Dispatch(c, Des<CMsg>(body));
			}
		}
		finally
		{
			lock (gate)
			{
				conns.Remove(c);
				if (c.uid != 0 && sessions.TryGetValue(c.uid, out Conn o) && o == c) sessions.Remove(c.uid);
			}
		}
	}

	// The game dispatcher, shared by the TCP frames and the HTTP POST.
	void Dispatch(Conn c, CMsg m)
	{
		lock (gate)
		{
			lock (Got) Got.Add(m);
			switch (m.evt)
			{
				case 1000:
				{
					Msg_10_0 q = Des<Msg_10_0>(m.msgbody);
					string[] v = Rows("version")[0];
					Msg_10_0_ r = new Msg_10_0_ { state = 1 };
					if (q.verstion < int.Parse(v[0])) { r.state = 0; r.url = v[1]; r.tis = v[2]; r.bMust = int.Parse(v[3]); }
					Reply(c, m.evt, r, null);
					break;
				}
				case 1001:
				{
					Msg_10_1 q = Des<Msg_10_1>(m.msgbody);
					EditUser(c.uid, u => u[3] = q.recomuid.ToString());
					Reply(c, m.evt, new Msg_10_1_ { data = new MRoleDataObj { recomUid = q.recomuid } }, null);
					break;
				}
				case 1002:
				{
					Msg_10_2 q = Des<Msg_10_2>(m.msgbody);
					string[] u = Rows("users").FirstOrDefault(x => x[0] == q.uid.ToString());
					if (u == null || !flags.TryGetValue(q.uid, out string f) || f != q.randFlag)
					{
						Reply(c, m.evt, null, "登录失败，请重新登录");
						break;
					}
					if (sessions.TryGetValue(q.uid, out Conn old) && old != c)
					{
						old.uid = 0;
						Reply(old, 1004, new Msg_10_4_ { tis = "您的账号已在别处登录" }, null);
					}
					sessions[q.uid] = c;
					c.uid = q.uid;
					Msg_10_2_ r = new Msg_10_2_ { isReconn = usedFlags.Add(f) ? 0 : 1, data = new MRoleDataObj { recomUid = int.Parse(u[3]) } };
					r.kaIdList.AddRange(Ids(u[4]));
					Reply(c, m.evt, r, null);
					break;
				}
				case 1004:
					if (c.uid != 0 && sessions.TryGetValue(c.uid, out Conn me) && me == c) sessions.Remove(c.uid);
					c.uid = 0;
					break;
				case 2001:
				{
					Msg_20_1 q = Des<Msg_20_1>(m.msgbody);
					Msg_20_1_ r = new Msg_20_1_ { optId = q.optId };
					string dir = Local(q.path);
					if (dir != null && Directory.Exists(dir))
					{
						foreach (string d in Directory.GetDirectories(dir).OrderBy(x => x, StringComparer.Ordinal))
							r.fileList.Add(new MFileObj { name = Path.GetFileName(d), size = Directory.GetFiles(d, "*", SearchOption.AllDirectories).Sum(x => new FileInfo(x).Length) });
						foreach (string p in Directory.GetFiles(dir).OrderBy(x => x, StringComparer.Ordinal))
							r.fileList.Add(new MFileObj { name = Path.GetFileName(p), size = new FileInfo(p).Length });
					}
					r.freelist.AddRange(Ids(Rows("free")[0][0]));
					Reply(c, m.evt, r, null);
					break;
				}
				case 2003:
				{
					Msg_20_3 q = Des<Msg_20_3>(m.msgbody);
					List<string[]> rows = Rows("phones");
					string[] p = rows.FirstOrDefault(x => x[0] == q.phoneid);
					if (p == null) rows.Add(p = new[] { q.phoneid, "" });
					if (q.activeList.Count > 0)
					{
						p[1] = string.Join(",", Ids(p[1]).Union(q.activeList));
						Save("phones", rows);
					}
					Msg_20_3_ r = new Msg_20_3_();
					r.activeList.AddRange(Ids(p[1]));
					Reply(c, m.evt, r, null);
					break;
				}
				case 2004:
				{
					Msg_20_4 q = Des<Msg_20_4>(m.msgbody);
					List<string[]> rows = Rows("codes");
					string[] k = rows.FirstOrDefault(x => x[0] == q.qrCode);
					if (k == null || k[2] != "0")
					{
						Reply(c, m.evt, null, k == null ? "激活码不存在" : "激活码已被使用");
						break;
					}
					k[2] = c.uid != 0 ? c.uid.ToString() : "-1";
					Save("codes", rows);
					EditUser(c.uid, u => u[4] = string.Join(",", Ids(u[4]).Union(Ids(k[1]))));
					Msg_20_4_ r = new Msg_20_4_();
					r.cardId.AddRange(Ids(k[1]));
					Reply(c, m.evt, r, null);
					break;
				}
			}
		}
	}

	static void Reply(Conn c, int evt, ProtoBuf.IExtensible body, string tis)
	{
		c.Send(new CMsg { evt = evt, msgbody = body == null ? null : Ser(body), tis = tis ?? string.Empty });
	}

	// state/<name>.txt: one record a line, fields split by '|'.
	List<string[]> Rows(string name)
	{
		string p = Path.Combine(root, "state", name + ".txt");
		return File.Exists(p) ? File.ReadAllLines(p).Where(l => l.Length > 0).Select(l => l.Split('|')).ToList() : new List<string[]>();
	}

	void Save(string name, List<string[]> rows)
	{
		Directory.CreateDirectory(Path.Combine(root, "state"));
		File.WriteAllLines(Path.Combine(root, "state", name + ".txt"), rows.Select(r => string.Join("|", r)));
	}

	// users.txt: uid|username|password|referrer uid|active card ids
	void EditUser(int uid, Action<string[]> edit)
	{
		List<string[]> rows = Rows("users");
		string[] u = rows.FirstOrDefault(x => x[0] == uid.ToString());
		if (u == null) return;
		edit(u);
		Save("users", rows);
	}

	static List<int> Ids(string s)
	{
		return s.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
	}

	// A path of the data root, or null when it points outside.
	string Local(string rel)
	{
		string p = Path.GetFullPath(Path.Combine(root, rel.TrimStart('/')));
		return p == root || p.StartsWith(root + Path.DirectorySeparatorChar) ? p : null;
	}

	void ServeHttp(TcpClient tc)
	{
		Stream s = tc.GetStream();
		string[] req = Line(s).Split(' ');
		lock (Targets) Targets.Add(req[1]);
		Dictionary<string, string> h = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		for (string l; (l = Line(s)).Length > 0;) { int i = l.IndexOf(':'); if (i > 0) h[l.Substring(0, i).Trim()] = l.Substring(i + 1).Trim(); }
		if (h.ContainsKey("Expect")) s.Write(Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
		byte[] body = new byte[h.TryGetValue("Content-Length", out string cl) ? int.Parse(cl) : 0];
		ReadFull(s, body);
		string[] pq = req[1].Split('?', 2);
		string path = Uri.UnescapeDataString(pq[0]);
		// The user system takes its parameters from the query or, posted as a form, from the body.
		string form = (pq.Length > 1 ? pq[1] : "") + (path.StartsWith("/UserSystem/") ? "&" + Encoding.UTF8.GetString(body) : "");
		Dictionary<string, string> q = form.Split('&', StringSplitOptions.RemoveEmptyEntries)
			.Select(x => x.Split('=', 2)).GroupBy(x => x[0]).ToDictionary(g => g.Key, g => WebUtility.UrlDecode(g.First().Length > 1 ? g.First()[1] : ""));
		string user = q.TryGetValue("username", out string un) ? un : "", pwd = q.TryGetValue("password", out string pw) ? pw : "";
		if (path.StartsWith("/UserSystem/")) { Text(s, UserSystem(path, user, pwd)); return; }
		if (req[0] == "POST")
		{
			Conn c = new Conn();
			Dispatch(c, Des<CMsg>(body));
			byte[] r = c.outbox.Count > 0 ? Ser(c.outbox[0]) : new byte[0];
			Send(s, "200 OK", "application/octet-stream", r, 0, r.Length, null);
			return;
		}
		string file = Local(path);
		if (file == null || !File.Exists(file)) { Text(s, "not found", "404 Not Found"); return; }
		byte[] all = File.ReadAllBytes(file);
		Match m = Regex.Match(h.TryGetValue("Range", out string rg) ? rg : "", @"bytes=(\d+)-(\d*)");
		if (!m.Success) { Send(s, "200 OK", "application/octet-stream", req[0] == "HEAD" ? null : all, 0, all.Length, null); return; }
		long a = long.Parse(m.Groups[1].Value), b = m.Groups[2].Value.Length > 0 ? Math.Min(long.Parse(m.Groups[2].Value), all.Length - 1) : all.Length - 1;
		if (a >= all.Length) { Send(s, "416 Range Not Satisfiable", "text/plain", new byte[0], 0, 0, "Content-Range: bytes */" + all.Length); return; }
		Send(s, "206 Partial Content", "application/octet-stream", req[0] == "HEAD" ? null : all, (int)a, (int)(b - a + 1), "Content-Range: bytes " + a + "-" + b + "/" + all.Length);
	}

	string UserSystem(string path, string user, string pwd)
	{
		bool mail = Regex.IsMatch(user, @"^\s*([A-Za-z0-9_-]+(\.\w+)*@(\w+\.)+\w{2,5})\s*$"), pwdOk = Regex.IsMatch(pwd, "^[A-Za-z0-9]+$");
		lock (gate)
		{
			try
			{
				List<string[]> rows = Rows("users");
				string[] u = rows.FirstOrDefault(x => x[1] == user);
				switch (path)
				{
					case "/UserSystem/client/user_login.action":
						if (!pwdOk) return "4";
						if (u == null) return "5";
						if (u[2] != pwd) return "6";
						int id = int.Parse(u[0]);
						string f = new string(Enumerable.Range(0, 6).Select(i => "abcdefghijkmnpqrstuvwxyz23456789"[rnd.Next(32)]).ToArray());
						flags[id] = f;
						return "{\"userId\":" + id + ",\"randFlag\":\"" + f + "\"}";
					case "/UserSystem/client/user_register.action":
						if (u != null) return "5";
						if (!mail || !pwdOk) return "6";
						rows.Add(new[] { (rows.Select(x => int.Parse(x[0])).DefaultIfEmpty(10000).Max() + 1).ToString(), user, pwd, "0", "" });
						Save("users", rows);
						return "{\"code\":\"1\",\"bindingEmailTip\":\"验证邮件已经发送到您的注册邮箱,请登录邮箱激活账号。\"}";
					case "/UserSystem/userSafe_retrievePwd.action":
						if (!mail) return "2";
						if (u == null) return "3";
						return "{\"status\":\"1\",\"mail\":\"" + user + "\"}";
				}
			}
			catch (Exception) { return path.Contains("retrievePwd") ? "4" : path.Contains("register") ? "6" : "7"; }
		}
		return "";
	}

	static string Line(Stream s)
	{
		List<byte> b = new List<byte>();
		for (int c; (c = s.ReadByte()) >= 0 && c != '\n';) if (c != '\r') b.Add((byte)c);
		return Encoding.UTF8.GetString(b.ToArray());
	}

	static void Text(Stream s, string text, string status = "200 OK")
	{
		byte[] b = Encoding.UTF8.GetBytes(text);
		Send(s, status, "text/plain; charset=utf-8", b, 0, b.Length, null);
	}

	static void Send(Stream s, string status, string type, byte[] b, int off, int len, string extra)
	{
		string head = "HTTP/1.1 " + status + "\r\nContent-Type: " + type + "\r\nContent-Length: " + len + "\r\nAccept-Ranges: bytes\r\n"
			+ (extra != null ? extra + "\r\n" : "") + "Connection: close\r\n\r\n";
		byte[] hb = Encoding.ASCII.GetBytes(head);
		s.Write(hb, 0, hb.Length);
		if (b != null) s.Write(b, off, len);
		s.Flush();
	}
}
