// Stands in for the game's server: the status, notice and terms services the client asks before login (plain GETs
// with a query, on the hosts that the device's host table maps to this server):
//   API/GetServiceInfo.aspx?ssn&bundleid&market&version -> {Code, Msg, Url, ext, globalMsg, data{versionStatus}}
//     Code "1" while a maintenance of the seed's service runs, "2" when the version is below minVersion (Url:
//     the store), else "0" with Url = this server (the game server's address) and ext = "resourcesKey,resourcesUrl".
//   api/baseinfo?ssn&market&zone&lang&country -> {data{lobby, latest_stamp}} (the seed's notices)
//   API/GetTermsInfo.aspx?ssn&market&zone -> {Terms, Privacy, Cancel}: addresses of pages this server serves.
//   Page/<name> -> the seed's page of that name (pages: {name: text}) as a small web page (the terms, and the
//     info pages that the resources point to).
using System;
using System.Globalization;
using System.Net;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class NoticeService
	{
		private static readonly string[] TermsPages = { "Terms", "Privacy", "Cancel" };

		public static void Register(Routes routes)
		{
			routes.Get("API/GetServiceInfo.aspx", NoticeService.ServiceInfo);
			routes.Get("api/baseinfo", NoticeService.BaseInfo);
			routes.Get("API/GetTermsInfo.aspx", NoticeService.TermsInfo);
			routes.GetPage("Page/", NoticeService.Page);
		}

		private static JsonObject ServiceInfo(Call call)
		{
			JsonObject service = call.State.Service;
			JsonObject maintenance = Json.Object(service, "maintenance");
			JsonObject marketUpdate = Json.Object(service, "marketUpdate");

			JsonObject answer = Json.NewObject();
			answer["Msg"] = string.Empty;
			answer["Url"] = string.Empty;
			answer["ext"] = string.Empty;
			if (maintenance != null && NoticeService.IsRunning(maintenance))
			{
				answer["Code"] = "1";
				answer["Msg"] = Json.String(maintenance, "message", "maintenance");
			}
			else if (NoticeService.CompareVersions(call.Arg("version"), Json.String(service, "minVersion", "0")) < 0)
			{
				answer["Code"] = "2";
				answer["Msg"] = Json.String(marketUpdate, "message", "update");
				answer["Url"] = Json.String(service, "updateUrl", string.Empty);
			}
			else
			{
				answer["Code"] = "0";
				answer["Url"] = call.BaseUrl;
				answer["ext"] = Json.String(service, "resourcesKey", string.Empty) + "," + GameState.WithBase(Json.String(service, "resourcesUrl", string.Empty), call.BaseUrl);
			}

			// The client reads both parts of globalMsg whenever globalMsg is there.
			JsonObject globalMsg = Json.NewObject();
			JsonObject maintenanceMsg = Json.NewObject();
			maintenanceMsg["utcStartTime"] = Json.String(maintenance, "utcStartTime", string.Empty);
			maintenanceMsg["utcEndTime"] = Json.String(maintenance, "utcEndTime", string.Empty);
			maintenanceMsg["messages"] = Json.Copy(Json.Object(maintenance, "messages")) ?? Json.NewObject();
			globalMsg["maintenance"] = maintenanceMsg;
			JsonObject marketUpdateMsg = Json.NewObject();
			marketUpdateMsg["messages"] = Json.Copy(Json.Object(marketUpdate, "messages")) ?? Json.NewObject();
			globalMsg["marketUpdate"] = marketUpdateMsg;
			answer["globalMsg"] = globalMsg;

			JsonObject data = Json.NewObject();
			data["versionStatus"] = Json.String(service, "versionStatus", "0");
			answer["data"] = data;
			return answer;
		}

		/// <summary>
		/// A maintenance runs from utcStartTime to utcEndTime (UTC, "yyyy-MM-dd HH:mm:ss").
		/// </summary>
		private static bool IsRunning(JsonObject maintenance)
		{
			DateTime start;
			DateTime end;
			DateTimeStyles styles = DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal;
			if (!DateTime.TryParse(Json.String(maintenance, "utcStartTime", string.Empty), CultureInfo.InvariantCulture, styles, out start)
				|| !DateTime.TryParse(Json.String(maintenance, "utcEndTime", string.Empty), CultureInfo.InvariantCulture, styles, out end))
			{
				return false;
			}
			DateTime now = DateTime.UtcNow;
			return start <= now && now < end;
		}

		/// <summary>
		/// Compares dotted versions number by number ("1.10" is after "1.9"); a missing part counts as 0.
		/// </summary>
		public static int CompareVersions(string a, string b)
		{
			string[] pa = (a ?? string.Empty).Split('.');
			string[] pb = (b ?? string.Empty).Split('.');
			for (int i = 0; i < Math.Max(pa.Length, pb.Length); i++)
			{
				long na = 0;
				long nb = 0;
				if (i < pa.Length)
				{
					long.TryParse(pa[i], out na);
				}
				if (i < pb.Length)
				{
					long.TryParse(pb[i], out nb);
				}
				if (na != nb)
				{
					return na < nb ? -1 : 1;
				}
			}
			return 0;
		}

		private static JsonObject BaseInfo(Call call)
		{
			JsonObject notices = Json.Section(call.State.Doc, "notices");
			JsonArray list = Json.Array(notices, "list");
			long latest = 0;
			foreach (JsonObject notice in Json.Objects(list))
			{
				latest = Math.Max(latest, Json.Long(notice, "stamp"));
			}
			JsonObject data = Json.NewObject();
			data["lobby"] = list != null && list.Count > 0;
			data["latest_stamp"] = latest;
			JsonObject answer = Json.NewObject();
			answer["data"] = data;
			return answer;
		}

		private static JsonObject TermsInfo(Call call)
		{
			JsonObject answer = Json.NewObject();
			foreach (string page in NoticeService.TermsPages)
			{
				answer[page] = call.BaseUrl + "/Page/" + page;
			}
			return answer;
		}

		private static string Page(Call call)
		{
			string page = call.Path.Substring(call.Path.IndexOf('/') + 1);
			string text = Json.String(Json.Object(call.State.Doc, "pages"), page);
			if (text == null)
			{
				throw new ServerError(ErrorCode.NotServed, "no page " + page);
			}
			return "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode(page) + "</title></head><body><p>"
				+ WebUtility.HtmlEncode(text) + "</p></body></html>";
		}
	}
}
