// Stands in for the game's server: the HTTP side. Listens on 127.0.0.1 and answers one request at a time in the
// wire format of the client's MaldivesWWW: POST <base>/<Controller/action> with the packet as a JSON body; the
// answer is one JSON object with the answer's fields and RESULT_CODE 0, or RESULT_CODE (non-zero), ERROR_LEVEL
// ("ERROR" or "FATAL") and ERROR_MESSAGE. A path it doesn't serve answers the error "not served". The status,
// notice and terms services are GETs with a query, answered with their own JSON (no RESULT_CODE).
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class Server
	{
		private readonly GameState state;
		private readonly Routes routes = new Routes();
		private readonly HttpListener listener = new HttpListener();
		private volatile bool stopping;

		public Server(GameState state, int port)
		{
			this.state = state;
			this.listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		}

		public void Start()
		{
			this.listener.Start();
		}

		public void Stop()
		{
			this.stopping = true;
			this.listener.Stop();
		}

		public void Run()
		{
			while (!this.stopping)
			{
				HttpListenerContext context;
				try
				{
					context = this.listener.GetContext();
				}
				catch (HttpListenerException)
				{
					break;
				}
				catch (ObjectDisposedException)
				{
					break;
				}
				try
				{
					this.Handle(context);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("game server: " + e);
				}
			}
		}

		private void Handle(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			string path = request.Url.AbsolutePath.TrimStart('/');
			Route route = this.routes.Find(path);
			bool isPost = request.HttpMethod == "POST";

			string body = string.Empty;
			if (request.HasEntityBody)
			{
				using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
				{
					body = reader.ReadToEnd();
				}
			}

			Call call = new Call
			{
				State = this.state,
				Path = path,
				Query = request.QueryString,
				BaseUrl = request.Url.GetLeftPart(UriPartial.Authority),
				Body = Json.NewObject(),
			};

			if (route != null && (route.Page != null || route.Picture != null))
			{
				try
				{
					if (route.Page != null)
					{
						this.Send(context, 200, "text/html; charset=utf-8", route.Page(call));
					}
					else
					{
						this.Send(context, 200, "image/png", route.Picture(call));
					}
					Console.WriteLine("GET  " + path + " -> " + (route.Page != null ? "page" : "picture"));
				}
				catch (ServerError e)
				{
					this.Send(context, 404, "text/plain; charset=utf-8", e.Message);
					Console.WriteLine("GET  " + path + " -> 404 " + e.Message);
				}
				return;
			}
			if (route != null && route.IsGet)
			{
				try
				{
					JsonObject info = route.Answer(call);
					this.Send(context, 200, "application/json; charset=utf-8", Json.Write(info));
					Console.WriteLine("GET  " + path + request.Url.Query + " -> " + Json.String(info, "Code", "ok"));
				}
				catch (Exception e)
				{
					this.Send(context, 500, "text/plain; charset=utf-8", e.Message);
					Console.WriteLine("GET  " + path + " -> 500 " + e.Message);
				}
				return;
			}

			JsonObject answer;
			string outcome;
			try
			{
				if (!isPost)
				{
					throw new ServerError(ErrorCode.NotServed, "not served");
				}
				try
				{
					call.Body = Json.ParseObject(body);
				}
				catch (Exception e)
				{
					throw new ServerError(ErrorCode.ParameterMismatch, "the packet is not a JSON object: " + e.Message);
				}
				if (route == null)
				{
					throw new ServerError(ErrorCode.NotServed, "not served");
				}
				if (route.NeedsSession)
				{
					call.Member = this.state.CheckSession(Json.String(call.Body, "SESSION_KEY"), Json.Long(call.Body, "MEMBER_IDX"));
					call.Member.ChargeAp(this.state);
				}
				answer = route.Answer(call) ?? Json.NewObject();
				JsonObject framed = Json.NewObject();
				framed["RESULT_CODE"] = 0;
				foreach (var pair in answer)
				{
					framed[pair.Key] = Json.Copy(pair.Value);
				}
				answer = framed;
				if (route.Changes)
				{
					this.state.Save();
				}
				outcome = "0";
			}
			catch (ServerError e)
			{
				answer = Server.Error(e.Code, e.Message, e.Fatal);
				outcome = e.Code + " " + e.Message;
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("game server: " + path + ": " + e);
				answer = Server.Error(ErrorCode.ParameterMismatch, e.GetType().Name + ": " + e.Message, false);
				outcome = ErrorCode.ParameterMismatch + " " + e.Message;
			}
			this.Send(context, 200, "application/json; charset=utf-8", Json.Write(answer));
			string who = call.Member != null ? " [member " + call.Member.Idx + "]" : string.Empty;
			Console.WriteLine("POST " + path + who + " -> " + outcome);
		}

		private static JsonObject Error(int code, string message, bool fatal)
		{
			JsonObject answer = Json.NewObject();
			answer["RESULT_CODE"] = code;
			answer["ERROR_LEVEL"] = fatal ? "FATAL" : "ERROR";
			answer["ERROR_MESSAGE"] = message;
			return answer;
		}

		private void Send(HttpListenerContext context, int status, string contentType, string text)
		{
			this.Send(context, status, contentType, Encoding.UTF8.GetBytes(text));
		}

		private void Send(HttpListenerContext context, int status, string contentType, byte[] bytes)
		{
			HttpListenerResponse response = context.Response;
			response.StatusCode = status;
			response.ContentType = contentType;
			response.ContentLength64 = bytes.Length;
			response.OutputStream.Write(bytes, 0, bytes.Length);
			response.OutputStream.Close();
		}
	}
}
