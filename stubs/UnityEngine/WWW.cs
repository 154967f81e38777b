// Part of the engine stand-in: WWW, real HTTP through System.Net.Http.
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW
	{
		static readonly HttpClient client = new HttpClient();

		readonly string m_Url;
		readonly Task<Result> request;

		class Result
		{
			public byte[] bytes = new byte[0];
			public string error;
		}

		/// <summary>A GET of the URL.</summary>
		public WWW(string url) : this(url, null, false)
		{
		}

		/// <summary>A POST of the bytes.</summary>
		public WWW(string url, byte[] postData) : this(url, postData, true)
		{
		}

		WWW(string url, byte[] postData, bool post)
		{
			m_Url = url;
			HttpRequestMessage message;
			try
			{
				message = new HttpRequestMessage(post ? HttpMethod.Post : HttpMethod.Get, url);
			}
			catch (Exception e)
			{
				request = Task.FromResult(new Result { error = e.Message });
				return;
			}
			if (post)
			{
				ByteArrayContent content = new ByteArrayContent(postData ?? new byte[0]);
				content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				message.Content = content;
			}
			request = Send(message);
		}

		static async Task<Result> Send(HttpRequestMessage message)
		{
			Result result = new Result();
			try
			{
				using (HttpResponseMessage response = await client.SendAsync(message).ConfigureAwait(false))
				{
					result.bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if ((int)response.StatusCode >= 400) result.error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				result.error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			finally
			{
				message.Dispose();
			}
			return result;
		}

		Result Done { get { return request.IsCompleted ? request.Result : null; } }

		public bool isDone { get { return request.IsCompleted; } }
		/// <summary>
		/// This is only 0 or 1, whereas Unity reports the fraction downloaded so far.
		/// </summary>
		public float progress { get { return request.IsCompleted ? 1f : 0f; } }
		/// <summary>
		/// This value is stored and never used here, whereas Unity applies it to its decompression
		/// thread.
		/// </summary>
		public ThreadPriority threadPriority { get; set; }
		public string error { get { return Done == null ? null : Done.error; } }

		public string text
		{
			get
			{
				string s = Done == null ? "" : Encoding.UTF8.GetString(Done.bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		public static string UnEscapeURL(string s)
		{
			return WebUtility.UrlDecode(s);
		}
	}
}
