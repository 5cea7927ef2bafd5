// Stand-in for the game's web API server (gameserver/sj/*.do): an HTTP server on 127.0.0.1 keeping its state in one file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

/// <summary>
/// Answers the endpoints that src/WebService.cs calls, with the JSON its readers parse. Every answer is a JSON
/// object whose "code" is "200" on success and "300" on failure; an unknown path gets 404. Users, sign-in days
/// and best scores live in memory and, when Start is given a file, in that file after every request that changes
/// them, so they outlast the process. "Today" is the server's local date.
/// </summary>
public static class GameServer
{
	/// <summary>st_mission ids that taskList.do picks from: 1..MissionIdCount (8 a day, or all if fewer).</summary>
	public static int MissionIdCount = 8;
	/// <summary>How many rows getRankList.do lists at most, besides the asking user's own row.</summary>
	public static int RankListSize = 100;

	class User { public long id; public string name = "", head = "1", mac = ""; }
	class Score { public long id; public string userId; public long value; public string heroIds, heroLvs, date; }

	class State
	{
		public Dictionary<string, User> users = new Dictionary<string, User>();
		public Dictionary<string, HashSet<DateTime>> signIns = new Dictionary<string, HashSet<DateTime>>();
		public Dictionary<string, Score>[] scores = { null, new Dictionary<string, Score>(), new Dictionary<string, Score>() };
		public long nextUserId = 1, nextScoreId = 1;
	}

	static readonly object s_Lock = new object();
	static readonly JsonSerializerOptions s_FileFormat = new JsonSerializerOptions { IncludeFields = true };
	static HttpListener s_Listener;
	static string s_Address, s_File, s_Kept;
	static State s_State = new State();

	/// <summary>
	/// Starts the server once on a free port of 127.0.0.1 and returns "127.0.0.1:PORT" (the same on later calls).
	/// Given another file than the last, it serves the state kept in that file (empty if there is none) and keeps it there.
	/// </summary>
	public static string Start(string file = null)
	{
		lock (s_Lock)
		{
			if (file != s_File)
			{
				s_File = file;
				s_Kept = file != null && File.Exists(file) ? File.ReadAllText(file) : null;
				s_State = s_Kept != null ? JsonSerializer.Deserialize<State>(s_Kept, s_FileFormat) : new State();
			}
			if (s_Address != null)
			{
				return s_Address;
			}
			for (int attempt = 0; ; attempt++)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				int port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				HttpListener listener = new HttpListener { IgnoreWriteExceptions = true };
				listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
				try
				{
					listener.Start();
				}
				catch (HttpListenerException)
				{
					if (attempt >= 10)
					{
						throw;
					}
					continue;
				}
				s_Listener = listener;
				s_Address = "127.0.0.1:" + port;
				new Thread(Serve) { IsBackground = true, Name = "GameServer" }.Start();
				return s_Address;
			}
		}
	}

	/// <summary>Forgets every user, sign-in and score in memory, and the file, which stays as it is (for tests); the server keeps running.</summary>
	public static void Reset()
	{
		lock (s_Lock)
		{
			s_State = new State();
			s_File = null;
		}
	}

	static void Serve()
	{
		while (true)
		{
			HttpListenerContext context = s_Listener.GetContext();
			ThreadPool.QueueUserWorkItem(_ => Answer(context));
		}
	}

	static void Answer(HttpListenerContext context)
	{
		HttpListenerResponse response = context.Response;
		try
		{
			string path = context.Request.Url.AbsolutePath;
			object answer = null;
			const string prefix = "/gameserver/sj/";
			if (path.StartsWith(prefix, StringComparison.Ordinal))
			{
				Dictionary<string, string> query = ParseQuery(context.Request.Url.Query);
				lock (s_Lock)
				{
					answer = Handle(path.Substring(prefix.Length), query);
					string kept = answer != null && s_File != null ? JsonSerializer.Serialize(s_State, s_FileFormat) : s_Kept;
					if (kept != s_Kept)
					{
						File.WriteAllText(s_File, s_Kept = kept);
					}
				}
			}
			response.StatusCode = answer == null ? 404 : 200;
			response.ContentType = answer == null ? "text/plain; charset=utf-8" : "application/json; charset=utf-8";
			response.Close(Encoding.UTF8.GetBytes(answer == null ? "Not Found" : JsonSerializer.Serialize(answer)), false);
		}
		catch (Exception e)
		{
			Console.Error.WriteLine("GameServer: " + e.Message);
			response.Abort();
		}
	}

	static Dictionary<string, string> ParseQuery(string query)
	{
		Dictionary<string, string> result = new Dictionary<string, string>();
		foreach (string pair in query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			int eq = pair.IndexOf('=');
			string key = eq < 0 ? pair : pair.Substring(0, eq), value = eq < 0 ? "" : pair.Substring(eq + 1);
			result[Uri.UnescapeDataString(key.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
		}
		return result;
	}

	static readonly Dictionary<string, object> Ok = new Dictionary<string, object> { { "code", "200" } };
	static readonly Dictionary<string, object> Fail = new Dictionary<string, object> { { "code", "300" } };

	static object Handle(string name, Dictionary<string, string> q)
	{
		string userId = q.GetValueOrDefault("userId", "");
		User user;
		s_State.users.TryGetValue(userId, out user);
		DateTime today = DateTime.Now.Date;
		switch (name)
		{
			case "setName.do":
			{
				string userName = q.GetValueOrDefault("userName", ""), mac = q.GetValueOrDefault("macAddress", "");
				if (userName.Length == 0)
				{
					return Fail;
				}
				user = mac.Length == 0 ? null : s_State.users.Values.FirstOrDefault(u => u.mac == mac);
				if (user == null)
				{
					user = new User { id = s_State.nextUserId++, mac = mac };
					s_State.users[user.id.ToString()] = user;
				}
				user.name = userName;
				return new Dictionary<string, object> { { "code", "200" }, { "dataList", new object[] { new Dictionary<string, object>
					{ { "id", user.id }, { "userName", user.name }, { "userHead", user.head }, { "macAddress", user.mac } } } } };
			}
			case "updateHead.do":
			{
				string head = q.GetValueOrDefault("userHead", "");
				if (user == null || head.Length == 0)
				{
					return Fail;
				}
				user.head = head;
				return Ok;
			}
			case "signInList.do":
			{
				HashSet<DateTime> days = s_State.signIns.GetValueOrDefault(userId);
				int count = days == null ? 0 : days.Count;
				return new Dictionary<string, object> { { "code", "200" }, { "pk_id", count + "|" + (days != null && days.Contains(today) ? "1" : "0") } };
			}
			case "signIn.do":
			{
				if (!s_State.signIns.TryGetValue(userId, out HashSet<DateTime> days))
				{
					s_State.signIns[userId] = days = new HashSet<DateTime>();
				}
				return days.Add(today) ? Ok : Fail;
			}
			case "taskList.do":
			{
				int[] ids = Enumerable.Range(1, Math.Max(0, MissionIdCount)).ToArray();
				new Random(today.Year * 10000 + today.Month * 100 + today.Day).Shuffle(ids);
				return new Dictionary<string, object> { { "code", "200" }, { "dataList", ids.Take(8).OrderBy(i => i).ToArray() } };
			}
			case "updateScore.do":
			{
				int type = ParseType(q);
				if (type == 0 || userId.Length == 0 || !long.TryParse(q.GetValueOrDefault("maxWave", ""), out long value))
				{
					return Fail;
				}
				Score best = s_State.scores[type].GetValueOrDefault(userId);
				if (best == null || value > best.value)
				{
					string[] heroIds = Split(q.GetValueOrDefault("heroIds", "")), heroLvs = Split(q.GetValueOrDefault("heroLvs", ""));
					Array.Resize(ref heroLvs, Math.Max(heroIds.Length, heroLvs.Length));
					s_State.scores[type][userId] = new Score { id = best == null ? s_State.nextScoreId++ : best.id, userId = userId, value = value,
						heroIds = string.Join(",", heroIds), heroLvs = string.Join(",", heroLvs.Select(s => s ?? "0")), date = Now() };
				}
				return Ok;
			}
			case "getRankList.do":
			{
				int type = ParseType(q);
				if (type == 0)
				{
					return Fail;
				}
				List<Score> ranked = s_State.scores[type].Values.ToList();
				if (!s_State.scores[type].ContainsKey(userId))
				{
					ranked.Add(new Score { id = 0, userId = userId, value = 0, heroIds = "0,0,0,0", heroLvs = "0,0,0,0", date = Now() });
				}
				ranked = ranked.OrderByDescending(s => s.value).ThenBy(s => s.date, StringComparer.Ordinal).ThenBy(s => s.id).ToList();
				List<object> rows = new List<object>();
				for (int i = 0; i < ranked.Count; i++)
				{
					Score s = ranked[i];
					if (i >= RankListSize && s.userId != userId)
					{
						continue;
					}
					User owner = s_State.users.GetValueOrDefault(s.userId);
					rows.Add(new Dictionary<string, object> { { "id", s.id }, { "userId", s.userId }, { "userName", owner == null ? "" : owner.name },
						{ "userHead", owner == null ? "1" : owner.head }, { "type", type }, { "maxWave", s.value }, { "createDate", s.date },
						{ "heroIds", s.heroIds }, { "heroLvs", s.heroLvs }, { "rankNum", i + 1 } });
				}
				return new Dictionary<string, object> { { "code", "200" }, { "dataList", rows } };
			}
		}
		return null;
	}

	static int ParseType(Dictionary<string, string> q)
	{
		string type = q.GetValueOrDefault("type", "");
		return type == "1" ? 1 : type == "2" ? 2 : 0;
	}

	/// <summary>A comma list of whole numbers as RankItemCtrl parses it; an empty or bad entry becomes "0".</summary>
	static string[] Split(string list)
	{
		string[] parts = list.Split(',');
		return parts.Select(p => int.TryParse(p.Trim(), out int n) ? n.ToString() : "0").ToArray();
	}

	static string Now()
	{
		return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
	}
}
