// Stands in for the game's server: the table of what it serves, path to Route (paths without regard to case; a
// leading slash is dropped, so "/GameItem/requestPurchaseCostume" and "GameItem/requestPurchaseCostume" are one).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class Routes
	{
		private readonly Dictionary<string, Route> routes = new Dictionary<string, Route>(StringComparer.OrdinalIgnoreCase);

		public Routes()
		{
			NoticeService.Register(this);
			AuthService.Register(this);
			GameDataService.Register(this);
			CharacterService.Register(this);
			LobbyService.Register(this);
			MatchService.Register(this);
			ArcadeService.Register(this);
			PhotoMatchService.Register(this);
			EventLeagueService.Register(this);
			ShopService.Register(this);
			RecordsService.Register(this);
			BoxerService.Register(this);
			ConsumeService.Register(this);
			IncomeService.Register(this);
			SocialService.Register(this);
			FriendService.Register(this);
			ClanService.Register(this);
			BillService.Register(this);
			SuperRichService.Register(this);
			AccountService.Register(this);
			GearService.Register(this);
			StaffService.Register(this);
			TimeBoxService.Register(this);
			MissionService.Register(this);
			VipService.Register(this);
			FightService.Register(this);
			TrainingService.Register(this);
			GachaService.Register(this);
		}

		public IEnumerable<string> Paths
		{
			get { return this.routes.Keys; }
		}

		/// <summary>
		/// The route of a path; a path under a route's folder ("Page/Terms" under "Page/") goes to that route.
		/// </summary>
		public Route Find(string path)
		{
			Route route;
			string key = Routes.Normalize(path);
			if (this.routes.TryGetValue(key, out route))
			{
				return route;
			}
			int slash = key.IndexOf('/');
			if (slash > 0 && this.routes.TryGetValue(key.Substring(0, slash + 1), out route))
			{
				return route;
			}
			return null;
		}

		/// <summary>
		/// A game request (POST, JSON packet), answered for the member of the packet's session.
		/// </summary>
		public void Post(string path, Func<Call, JsonObject> answer, bool changes = false, bool needsSession = true)
		{
			this.routes[Routes.Normalize(path)] = new Route { Answer = answer, Changes = changes, NeedsSession = needsSession };
		}

		public void Get(string path, Func<Call, JsonObject> answer)
		{
			this.routes[Routes.Normalize(path)] = new Route { Answer = answer, IsGet = true };
		}

		/// <summary>
		/// A web page; a folder ("Page/") serves every page under it.
		/// </summary>
		public void GetPage(string path, Func<Call, string> page)
		{
			string key = path.EndsWith("/") ? path.TrimStart('/') : Routes.Normalize(path);
			this.routes[key] = new Route { Page = page, IsGet = true };
		}

		/// <summary>
		/// A picture; a folder ("Event/") serves every picture under it.
		/// </summary>
		public void GetPicture(string path, Func<Call, byte[]> picture)
		{
			string key = path.EndsWith("/") ? path.TrimStart('/') : Routes.Normalize(path);
			this.routes[key] = new Route { Picture = picture, IsGet = true };
		}

		private static string Normalize(string path)
		{
			return path.Trim('/');
		}
	}
}
