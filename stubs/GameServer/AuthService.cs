// Stands in for the game's server: sign-in and the session (the client's GameService and MaldivesResources).
//   Resources/RequestResourcesInfo            -> RESOURCES_URL, RESOURCES_KEY (the seed's service)
//   GameAuth/RequestXignCodeSeed              -> success with no XIGNCODE_SEED (the device has no anti-cheat library)
//   GameAuth/Login  PLATFORM_TYPE, PLATFORM_ID, GAME_TOKEN?, COUNTRY_CODE
//       -> SESSION_KEY, MEMBER_IDX, GAME_TOKEN, NEW_GUEST_ID?, USER_NAME, SERVER_TIME, REVIEW_SERVER, PLATFORM_LIST
//       A game token names its member (an unknown one: INVALID_TOKEN). Else the platform's id names it; a new
//       guest (no id) or an id no member holds gets a new member, a new guest also a new guest id (NEW_GUEST_ID).
//       A member with a boxer is offered the shop's CRM offers it has not had yet (ShopService.GrantOffers).
//   GameAuth/UpdateSession                    -> SERVER_TIME (the session stays alive)
//   GameAuth/Link   PLATFORM_TYPE, PLATFORM_ID -> LINK_RESULT {PLATFORM_LINK_TYPE, LEVEL, USER_NAME}, PLATFORM_LIST
//   GameAuth/Withdraw                         -> the account is marked withdrawn; its sessions end
//   GameAuth/CancelWithdraw  (the login's fields) -> the mark is taken off
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class AuthService
	{
		private const int PlatformNone = 0;
		private const int PlatformGuest = 1;

		public static void Register(Routes routes)
		{
			routes.Post("Resources/RequestResourcesInfo", AuthService.ResourcesInfo, needsSession: false);
			routes.Post("GameAuth/RequestXignCodeSeed", (Call call) => Json.NewObject(), needsSession: false);
			routes.Post("GameAuth/Login", AuthService.Login, changes: true, needsSession: false);
			routes.Post("GameAuth/UpdateSession", AuthService.UpdateSession);
			routes.Post("GameAuth/Link", AuthService.Link, changes: true);
			routes.Post("GameAuth/Withdraw", AuthService.Withdraw, changes: true);
			routes.Post("GameAuth/CancelWithdraw", AuthService.CancelWithdraw, changes: true, needsSession: false);
		}

		private static JsonObject ResourcesInfo(Call call)
		{
			JsonObject service = call.State.Service;
			JsonObject answer = Json.NewObject();
			answer["RESOURCES_URL"] = GameState.WithBase(Json.String(service, "resourcesUrl", string.Empty), call.BaseUrl);
			answer["RESOURCES_KEY"] = Json.String(service, "resourcesKey", string.Empty);
			return answer;
		}

		private static JsonObject Login(Call call)
		{
			string newGuestId;
			Member member = AuthService.FindOrCreate(call, true, out newGuestId);
			if (Json.Has(member.Record, "WITHDRAW_TIME"))
			{
				throw AuthService.Withdrawn(call, member);
			}

			long now = GameState.Now;
			long lastLogin = Json.Long(member.Record, "LAST_LOGIN", now);
			member.Record["LAST_LOGIN_TERM"] = (int)TimeSpan.FromTicks(Math.Max(0, now - lastLogin)).TotalDays;
			member.Record["LAST_LOGIN"] = now;
			ShopService.GrantOffers(call, member);
			string country = Json.String(call.Body, "COUNTRY_CODE");
			if (!string.IsNullOrEmpty(country))
			{
				member.Record["COUNTRY_CODE"] = country;
			}

			Session session = call.State.OpenSession(member);
			JsonObject answer = Json.NewObject();
			answer["SESSION_KEY"] = session.Key;
			answer["MEMBER_IDX"] = member.Idx;
			answer["GAME_TOKEN"] = member.GameToken;
			if (newGuestId != null)
			{
				answer["NEW_GUEST_ID"] = newGuestId;
			}
			answer["USER_NAME"] = member.UserName;
			answer["SERVER_TIME"] = now;
			answer["REVIEW_SERVER"] = Json.Bool(call.State.Service, "reviewServer");
			answer["PLATFORM_LIST"] = Json.Copy(member.Platforms);
			return answer;
		}

		/// <summary>
		/// The member a login's fields name: by game token, else by platform and id. With create, a platform id
		/// no member holds (or a guest with none) makes a new member.
		/// </summary>
		private static Member FindOrCreate(Call call, bool create, out string newGuestId)
		{
			newGuestId = null;
			string token = Json.String(call.Body, "GAME_TOKEN", string.Empty);
			if (token.Length > 0)
			{
				Member byToken = call.State.FindByToken(token);
				if (byToken == null)
				{
					throw new ServerError(ErrorCode.InvalidToken, "unknown game token");
				}
				return byToken;
			}

			int platform = Json.Int(call.Body, "PLATFORM_TYPE", AuthService.PlatformNone);
			string platformId = Json.String(call.Body, "PLATFORM_ID", string.Empty);
			if (platform == AuthService.PlatformNone)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no PLATFORM_TYPE");
			}
			if (platform != AuthService.PlatformGuest && platformId.Length == 0)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no PLATFORM_ID");
			}
			Member member = call.State.FindByPlatform(platform, platformId);
			if (member != null)
			{
				return member;
			}
			if (!create)
			{
				throw new ServerError(ErrorCode.GuidNotExist, "no member for platform " + platform + " id " + platformId);
			}
			if (platformId.Length == 0)
			{
				platformId = GameState.NewKey("guest");
				newGuestId = platformId;
			}
			member = call.State.CreateMember();
			member.Link(platform, platformId);
			return member;
		}

		private static ServerError Withdrawn(Call call, Member member)
		{
			int days = Json.Int(call.State.Service, "withdrawDays", 7);
			DateTime deletion = new DateTime(Json.Long(member.Record, "WITHDRAW_TIME"), DateTimeKind.Utc).AddDays(days);
			JsonObject detail = Json.NewObject();
			detail["EXCEPT_MSG"] = deletion.ToBinary().ToString();
			return new ServerError(ErrorCode.UserStateWithdraw, Json.Write(detail));
		}

		private static JsonObject UpdateSession(Call call)
		{
			JsonObject answer = Json.NewObject();
			answer["SERVER_TIME"] = GameState.Now;
			return answer;
		}

		private static JsonObject Link(Call call)
		{
			int platform = Json.Int(call.Body, "PLATFORM_TYPE", AuthService.PlatformNone);
			string platformId = Json.String(call.Body, "PLATFORM_ID", string.Empty);
			if (platform == AuthService.PlatformNone || platformId.Length == 0)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no platform to link");
			}
			Member member = call.Member;
			Member holder = call.State.FindByPlatform(platform, platformId);
			JsonObject result = Json.NewObject();
			if (holder != null && holder != member)
			{
				// The platform already signs in to another account: the client offers to switch to it.
				result["PLATFORM_LINK_TYPE"] = 1;
				result["LEVEL"] = holder.Level;
				result["USER_NAME"] = holder.UserName;
			}
			else
			{
				member.Link(platform, platformId);
				result["PLATFORM_LINK_TYPE"] = 0;
				result["LEVEL"] = member.Level;
				result["USER_NAME"] = member.UserName;
			}
			JsonObject answer = Json.NewObject();
			answer["LINK_RESULT"] = result;
			answer["PLATFORM_LIST"] = Json.Copy(member.Platforms);
			return answer;
		}

		private static JsonObject Withdraw(Call call)
		{
			call.Member.Record["WITHDRAW_TIME"] = GameState.Now;
			call.State.CloseSessions(call.Member);
			return Json.NewObject();
		}

		private static JsonObject CancelWithdraw(Call call)
		{
			string newGuestId;
			Member member = AuthService.FindOrCreate(call, false, out newGuestId);
			member.Record.Remove("WITHDRAW_TIME");
			return Json.NewObject();
		}
	}
}
