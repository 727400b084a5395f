/*
 * One request to the game server, run by MaldivesUnityController (one at a time, polled from its Update).
 *
 * Wire format (the game server stand-in follows it):
 *   POST <Configuration.GameServerUrl>/<Controller/action>     e.g. http://127.0.0.1:5080/Game/requestGameData
 *   Content-Type: application/json; charset=utf-8
 *   body: the packet as a JSON object (UTF-8), SESSION_KEY and MEMBER_IDX included.
 * Answer: HTTP 200 with one JSON object, the answer's fields at its top level, and
 *   RESULT_CODE    0 (or absent) for success, else the server's error code (ExceptionCodes)
 *   ERROR_LEVEL    "ERROR" (the default) or "FATAL" (the game restarts), read only on an error
 *   ERROR_MESSAGE  the detail message, read only on an error (MaldivesResult.detailMessage)
 * An error answer becomes MaldivesResult (ErrorTag.SERVER, that code); no answer (no connection, an HTTP
 * status other than 2xx with no JSON body) becomes ClientErrorResultCode.NetworkError, a body that is
 * not a JSON object ClientErrorResultCode.InvalidResponse (ErrorTag.CLIENT). The listener gets
 * (result, packet, answer); the answer is an empty object when there was none.
 * A request still unanswered after Configuration.wwwTimeoutSeconds is timed out (isTimeout); the
 * controller then retries it (SyncRequest again) or drops it.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

using Champion;
using Champion.Util;
using MaldivesUnity.LitJson;

namespace MaldivesUnity
{
	public class MaldivesWWW : IResponse, IDisposable
	{
		public delegate void ResultListener(MaldivesResult result, JsonData req, JsonData ack);

		/// <summary>
		/// After this many seconds without an answer, onDelayed is raised once per try.
		/// </summary>
		private const float DelayedSeconds = 1f;

		private ResultListener listener;
		private JsonData packet;
		private WWW www;
		private float startTime;
		private bool delayed;
		private bool timedOut;
		private bool disposed;

		public event Action<IResponse> onDelayed;
		public event Action<IResponse> onDone;
		public event Action<IResponse> onTimeout;
		public event Action<IResponse> onRetry;

		public MaldivesWWW(MonoBehaviour owner, string url, ResultListener listener, JsonData packet)
		{
			this.RequestUrl = url;
			this.RequestActionHash = url.GetHashCode();
			this.listener = listener;
			this.packet = packet ?? new JsonData();
		}

		public string RequestUrl { get; private set; }

		public int RequestActionHash { get; private set; }

		/// <summary>
		/// How many times the request has been sent (SyncRequest calls).
		/// </summary>
		public int ConnectTryCount { get; private set; }

		public bool isDone { get; private set; }

		public bool isTimeout
		{
			get
			{
				if (this.isDone)
				{
					return false;
				}
				if (this.timedOut)
				{
					return true;
				}
				return this.www != null && !this.www.isDone && Time.realtimeSinceStartup - this.startTime > MaldivesWWW.TimeoutSeconds;
			}
		}

		private static float TimeoutSeconds
		{
			get
			{
				return Settings<Configuration>.Instance.wwwTimeoutSeconds;
			}
		}

		/// <summary>
		/// The address the packet is posted to: the game server's base URL and the request's path.
		/// </summary>
		public string FullUrl
		{
			get
			{
				string baseUrl = Settings<Configuration>.Instance.GameServerUrl ?? string.Empty;
				return baseUrl.TrimEnd('/') + "/" + this.RequestUrl.TrimStart('/');
			}
		}

		/// <summary>
		/// Sends the packet (again, for a retry: an unanswered earlier try is dropped).
		/// </summary>
		public void SyncRequest()
		{
			if (this.disposed || this.isDone)
			{
				return;
			}
			this.CloseConnection();
			this.ConnectTryCount++;
			this.timedOut = false;
			this.delayed = false;
			this.startTime = Time.realtimeSinceStartup;

			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers["Content-Type"] = "application/json; charset=utf-8";
			this.www = new WWW(this.FullUrl, Encoding.UTF8.GetBytes(this.packet.ToJson()), headers);

			if (this.ConnectTryCount > 1)
			{
				this.Raise(this.onRetry);
			}
		}

		/// <summary>
		/// Called each frame while the request is the controller's head and neither done nor timed out:
		/// raises onDelayed once when the answer is slow, and hands the answer on when it has come.
		/// </summary>
		public void Update()
		{
			if (this.disposed || this.isDone || this.www == null)
			{
				return;
			}
			if (!this.www.isDone)
			{
				if (!this.delayed && Time.realtimeSinceStartup - this.startTime > MaldivesWWW.DelayedSeconds)
				{
					this.delayed = true;
					this.Raise(this.onDelayed);
				}
				return;
			}

			JsonData ack;
			MaldivesResult result = MaldivesWWW.ReadAnswer(this.www, out ack);
			this.CloseConnection();

			// Done before the listener runs, so that a listener that throws doesn't hold the queue.
			this.isDone = true;
			this.Raise(this.onDone);
			if (this.listener != null)
			{
				this.listener(result, this.packet, ack);
			}
		}

		private static MaldivesResult ReadAnswer(WWW www, out JsonData ack)
		{
			ack = new JsonData();
			ack.SetJsonType(JsonType.Object);
			string text = www.text;
			if (string.IsNullOrEmpty(text) || text.Trim().Length == 0)
			{
				return MaldivesResult.CreateError(Consts.ClientErrorResultCode.NetworkError, www.error ?? "empty answer");
			}

			JsonData answer;
			try
			{
				answer = JsonMapper.ToObject(text);
			}
			catch (Exception e)
			{
				string message = (www.error != null) ? www.error : e.Message;
				return MaldivesResult.CreateError(string.IsNullOrEmpty(www.error) ? Consts.ClientErrorResultCode.InvalidResponse : Consts.ClientErrorResultCode.NetworkError, message);
			}
			if (answer == null || !answer.IsObject)
			{
				return MaldivesResult.CreateError(Consts.ClientErrorResultCode.InvalidResponse, "answer is not a JSON object");
			}
			ack = answer;

			int code = ack.ContainsKey("RESULT_CODE") && ack["RESULT_CODE"] != null ? (int)ack["RESULT_CODE"] : 0;
			if (code == 0)
			{
				return MaldivesResult.CreateSuccess();
			}
			MaldivesResult.ErrorLevel level = MaldivesResult.ErrorLevel.ERROR;
			if (ack.ContainsKey("ERROR_LEVEL") && ack["ERROR_LEVEL"] != null && string.Equals((string)ack["ERROR_LEVEL"], "FATAL", StringComparison.OrdinalIgnoreCase))
			{
				level = MaldivesResult.ErrorLevel.FATAL;
			}
			string detail = ack.ContainsKey("ERROR_MESSAGE") && ack["ERROR_MESSAGE"] != null ? (string)ack["ERROR_MESSAGE"] : string.Empty;
			return MaldivesResult.CreateError(level, MaldivesResult.ErrorTag.SERVER, code, detail);
		}

		/// <summary>
		/// Gives up the current try: the connection is dropped and onTimeout raised. isTimeout stays
		/// true until SyncRequest sends again.
		/// </summary>
		public void OnTimeout()
		{
			this.timedOut = true;
			this.CloseConnection();
			this.Raise(this.onTimeout);
		}

		public void Dispose()
		{
			if (this.disposed)
			{
				return;
			}
			this.disposed = true;
			this.CloseConnection();
		}

		private void CloseConnection()
		{
			if (this.www != null)
			{
				this.www.Dispose();
				this.www = null;
			}
		}

		private void Raise(Action<IResponse> handler)
		{
			if (handler != null)
			{
				handler(this);
			}
		}
	}
}
