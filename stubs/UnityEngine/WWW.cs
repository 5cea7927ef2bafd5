// Stand-in for Unity's WWW: a real HTTP GET, with host names that the code names mapped to this machine's stand-in server.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// The request starts when constructed and finishes on its own; a coroutine that yields it resumes once
	/// isDone. error is null on success, else the failure or the HTTP status ("404 Not Found").
	/// </summary>
	public class WWW : CustomYieldInstruction
	{
		/// <summary>Host name -> "host:port" to use instead, e.g. "gameapi.example" -> "127.0.0.1:5005". The player and tests set it.</summary>
		public static readonly Dictionary<string, string> hostAliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		private volatile bool m_IsDone;
		private byte[] m_Bytes = new byte[0];
		private string m_Error;

		public WWW(string url)
		{
			Uri uri;
			try
			{
				uri = MapHost(new Uri(url));
			}
			catch (Exception e)
			{
				m_Error = e.Message;
				m_IsDone = true;
				return;
			}
			lock (s_Pending)
				s_Pending.Add(Task.Run(() => Get(uri)));
		}

		static readonly List<Task> s_Pending = new List<Task>();

		/// <summary>The host's frames run faster than real time: a frame lets requests in flight finish first, as a
		/// network answering within a frame would.</summary>
		internal static void WaitPending()
		{
			Task[] pending;
			lock (s_Pending)
			{
				pending = s_Pending.ToArray();
				s_Pending.Clear();
			}
			Task.WaitAll(pending, TimeSpan.FromSeconds(30));
		}

		async Task Get(Uri uri)
		{
			try
			{
				using (HttpResponseMessage response = await s_Client.GetAsync(uri).ConfigureAwait(false))
				{
					m_Bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode)
					{
						m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				m_Error = e.Message;
			}
			finally
			{
				m_IsDone = true;
			}
		}

		static Uri MapHost(Uri uri)
		{
			string alias;
			if (!hostAliases.TryGetValue(uri.Host, out alias))
			{
				return uri;
			}
			UriBuilder builder = new UriBuilder(uri);
			int colon = alias.LastIndexOf(':');
			if (colon > 0)
			{
				builder.Host = alias.Substring(0, colon);
				builder.Port = int.Parse(alias.Substring(colon + 1));
			}
			else
			{
				builder.Host = alias;
			}
			return builder.Uri;
		}

		public bool isDone
		{
			get { return m_IsDone; }
		}

		public override bool keepWaiting
		{
			get { return !m_IsDone; }
		}

		public string error
		{
			get { return m_IsDone ? m_Error : null; }
		}

		public byte[] bytes
		{
			get { return m_IsDone ? m_Bytes : new byte[0]; }
		}

		/// <summary>The body as UTF-8 text ("" until done).</summary>
		public string text
		{
			get { return m_IsDone ? Encoding.UTF8.GetString(m_Bytes) : ""; }
		}
	}
}
