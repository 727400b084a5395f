// Stands in for the game's server: the social panel's game friends (src/Marlboro/Social/SocialService.cs): the other
// players are the members and the seed's opponents (the players of the game no one signs in as: their side of a
// friendship is not kept). Each member's record keeps SOCIAL {FRIENDS [idx], INVITES [idx of the players who invited
// it], INVITED [idx of the players it invited], GIFT_COUNT, RELEASE_COUNT,
// DAY (the ticks of the day the counts are of), GIFT_TIMES {"<idx>": ticks of the last gift}}. The limits are the seed's
// "social" {friendsLimit, giftLimit, breakUpLimit, giftHours, inviteReward (a GameItemReward)}, as ConstantTable's
// Social_Friends_Limit, Social_Gift_Send_Limit and Social_Friends_Breakup_Limit; its inviteRewards [FriendInviteData
// {InviteReachingPoint, Rewards [RewardItem]}], five, are the game data's INVITE_REWARD_LIST: the invite tab's milestones
// for the member's USER_DATA FRIEND_INVITE_COUNT.
//   Social/EnterFriend -> IS_SOCIAL_SYNC (false), SOCIAL_STATUS, GAME_FRIEND_LIST, SOCIAL_FRIEND_LIST ([]), TIME_LIST
//   Social/SendGift TARGET_MEMBER_IDX -> TIME_INFO, SOCIAL_STATUS, WEALTH_DATA, USER_DATA: the friend's league score in
//     S_COIN for the member, once in giftHours a friend, giftLimit a day (3100), nothing from a friend of score 0 (3104)
//   Social/DeleteFriend TARGET_MEMBER_IDX -> SOCIAL_STATUS: breakUpLimit a day
//   Social/GetInviteFriendList -> INVITE_LIST; Social/AcceptInvite TARGET_MEMBER_IDX -> GAME_FRIEND_INFO, FRIEND_INFO (the
//     friends' popup's FriendProfileData): the two are friends, the member who accepts gets inviteReward by mail (3020
//     the invite is gone or the list full, 3026 the inviter's list is full)
//   Social/GetRecommendFriendList -> RECOMMEND_LIST: players who are not friends nor invited yet
//   Social/SearchByNickname NICKNAME -> SEARCH_RESULT (3025 none, 3024 a friend already, 3027 the member itself)
//   Social/InviteFriend TARGET_MEMBER_IDX: the target in the member's INVITED, the member in a member target's INVITES
// The friend-point roulette: the seed's "friendGacha" {id, price, perDay, items [GachaItemSaleInfo {GameItemType,
// GameItemID, GameItemAmount, weight}]} (GameCustomTable FRIEND_POINT_GACHA_ID / _AVAILABLE_COUNT, ConstantTable
// FRIEND_POINT_GACHA_PRICE); the game data's GACHA_ITEM_LIST carries its items under its id.
//   Friend/RequestSendPoint TARGET_MEMBER_IDX, IS_REST_USER, WITH_MAIL -> LAST_GAME_FRIEND_GIFT_AP_TIME, NEXT_GIFT_TIME,
//     REST_FRIEND_REWARD, USER_DATA: the seed's sendPoint (sendPointWithMail with a mail when the two are linked to
//     Facebook, the friend profile's FacebookId; a friend-point mail goes to a friend who is a member) friend points, once in
//     giftHours a friend (SOCIAL POINT_TIMES), restReward for a friend away restDays; the game data's FRIEND_LIST holds
//     the friends (FriendProfileData).
//   Friend/RequestFriendGacha -> REWARD_LIST [GameItemReward], USER_DATA: one item drawn by weight for price friend
//     points, perDay a day (USER_DATA FRIEND_POINT_GACHA_COUNT, started again on the member's social DAY)
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class FriendService
	{
		// The client's PlatformType.Facebook.
		private const int PlatformFacebook = 2;

		public static void Register(Routes routes)
		{
			routes.Post("Social/EnterFriend", FriendService.Enter, changes: true);
			routes.Post("Social/SendGift", FriendService.SendGift, changes: true);
			routes.Post("Social/DeleteFriend", FriendService.Delete, changes: true);
			routes.Post("Social/GetInviteFriendList", FriendService.InviteList);
			routes.Post("Social/AcceptInvite", FriendService.Accept, changes: true);
			routes.Post("Social/GetRecommendFriendList", FriendService.Recommend);
			routes.Post("Social/SearchByNickname", FriendService.Search);
			routes.Post("Social/InviteFriend", FriendService.Invite, changes: true);
			routes.Post("Friend/RequestFriendGacha", FriendService.FriendGacha, changes: true);
			routes.Post("Friend/RequestSendPoint", FriendService.SendPoint, changes: true);
		}

		private static JsonObject Settings(Call call)
		{
			return Json.Section(call.State.Doc, "social");
		}

		/// <summary>
		/// The member's social record, its daily counts started again on a new day.
		/// </summary>
		private static JsonObject Record(Member member)
		{
			JsonObject social = Json.Section(member.Record, "SOCIAL");
			long today = new DateTime(GameState.Now, DateTimeKind.Utc).Date.Ticks;
			if (Json.Long(social, "DAY") != today)
			{
				social["DAY"] = today;
				social["GIFT_COUNT"] = 0;
				social["RELEASE_COUNT"] = 0;
				member.User["FRIEND_POINT_GACHA_COUNT"] = 0;
			}
			return social;
		}

		private static JsonArray Friends(Member member)
		{
			return Json.List(FriendService.Record(member), "FRIENDS");
		}

		private static bool Holds(JsonArray list, long idx)
		{
			foreach (JsonNode node in list)
			{
				if (Json.Long(node) == idx)
				{
					return true;
				}
			}
			return false;
		}

		private static void Drop(JsonArray list, long idx)
		{
			for (int i = list.Count - 1; i >= 0; i--)
			{
				if (Json.Long(list[i]) == idx)
				{
					list.RemoveAt(i);
				}
			}
		}

		private static JsonObject Status(Member member)
		{
			JsonObject social = FriendService.Record(member);
			JsonObject status = Json.NewObject();
			status["cur_gift_count"] = Json.Long(social, "GIFT_COUNT");
			status["release_friend_count"] = Json.Long(social, "RELEASE_COUNT");
			status["next_init_time"] = new DateTime(Json.Long(social, "DAY"), DateTimeKind.Utc).AddDays(1).ToString("o");
			return status;
		}

		/// <summary>
		/// The other players: the members with a boxer and the seed's opponents, each as {idx, name, nation, img, score}.
		/// </summary>
		private static IEnumerable<JsonObject> Players(Call call)
		{
			foreach (Member member in call.State.Members)
			{
				if (member.HasCharacter)
				{
					JsonObject player = Json.NewObject();
					player["idx"] = member.Idx;
					player["name"] = member.UserName;
					player["nation"] = Json.String(member.User, "NATION_ID", string.Empty);
					player["img"] = Json.String(member.User, "PROFILE_IMG_URL", string.Empty);
					player["score"] = member.LeagueScore;
					yield return player;
				}
			}
			foreach (JsonObject opponent in Json.Objects(Json.Array(call.State.Doc, "opponents")))
			{
				JsonObject player = Json.NewObject();
				player["idx"] = Json.Long(opponent, "MemberIdx");
				player["name"] = Json.String(opponent, "UserName", string.Empty);
				player["nation"] = Json.String(opponent, "Country", string.Empty);
				player["img"] = Json.String(opponent, "ProfileImgUrl", string.Empty);
				player["score"] = Json.Long(opponent, "SCORE");
				yield return player;
			}
		}

		private static JsonObject Player(Call call, long idx)
		{
			foreach (JsonObject player in FriendService.Players(call))
			{
				if (Json.Long(player, "idx") == idx)
				{
					return player;
				}
			}
			return null;
		}

		private static JsonObject Other(Call call, long idx)
		{
			JsonObject other = FriendService.Player(call, idx);
			if (other == null || idx == call.Member.Idx)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no player " + idx);
			}
			return other;
		}

		private static JsonObject FriendInfo(JsonObject friend)
		{
			JsonObject info = Json.NewObject();
			info["friend_member_idx"] = Json.Long(friend, "idx");
			info["friend_membername"] = Json.String(friend, "name");
			info["friend_nationid"] = Json.String(friend, "nation");
			info["friend_profile_img"] = Json.String(friend, "img");
			info["friend_scroe"] = Json.Long(friend, "score");
			info["score_updating"] = false;
			return info;
		}

		/// <summary>
		/// Another player as a row of the recommended list, the search or the invites.
		/// </summary>
		private static JsonObject Row(JsonObject other, string urlKey)
		{
			JsonObject row = Json.NewObject();
			row["member_idx"] = Json.Long(other, "idx");
			row["membername"] = Json.String(other, "name");
			row["nation_id"] = Json.String(other, "nation");
			row[urlKey] = Json.String(other, "img");
			row["score"] = Json.Long(other, "score");
			return row;
		}

		private static long GiftRemainSeconds(Call call, Member member, long friendIdx)
		{
			JsonObject times = Json.Section(FriendService.Record(member), "GIFT_TIMES");
			long last = Json.Long(times, friendIdx.ToString());
			if (last == 0)
			{
				return 0;
			}
			long next = last + TimeSpan.FromHours(Json.Double(FriendService.Settings(call), "giftHours", 24)).Ticks;
			return Math.Max(0, (next - GameState.Now) / TimeSpan.TicksPerSecond);
		}

		private static JsonObject TimeInfo(Call call, Member member, long friendIdx)
		{
			JsonObject time = Json.NewObject();
			time["target_memberidx"] = friendIdx;
			time["gift_reamin_sec"] = FriendService.GiftRemainSeconds(call, member, friendIdx);
			time["friendly_match_remain_sec"] = 0;
			return time;
		}

		private static JsonObject Enter(Call call)
		{
			Member member = call.Boxer;
			JsonArray friends = new JsonArray();
			JsonArray times = new JsonArray();
			foreach (JsonNode node in FriendService.Friends(member))
			{
				JsonObject friend = FriendService.Player(call, Json.Long(node));
				if (friend != null)
				{
					friends.Add(FriendService.FriendInfo(friend));
					times.Add(FriendService.TimeInfo(call, member, Json.Long(node)));
				}
			}
			JsonObject answer = Json.NewObject();
			answer["IS_SOCIAL_SYNC"] = false;
			answer["SOCIAL_STATUS"] = FriendService.Status(member);
			answer["GAME_FRIEND_LIST"] = friends;
			answer["SOCIAL_FRIEND_LIST"] = new JsonArray();
			answer["TIME_LIST"] = times;
			return answer;
		}

		/// <summary>
		/// The member's friend TARGET_MEMBER_IDX.
		/// </summary>
		private static JsonObject FriendOf(Call call, Member member)
		{
			long target = Json.Long(call.Body, "TARGET_MEMBER_IDX");
			if (!FriendService.Holds(FriendService.Friends(member), target))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "member " + target + " is no friend");
			}
			return FriendService.Other(call, target);
		}

		private static JsonObject SendGift(Call call)
		{
			Member member = call.Boxer;
			JsonObject other = FriendService.FriendOf(call, member);
			long target = Json.Long(other, "idx");
			long score = Json.Long(other, "score");
			JsonObject social = FriendService.Record(member);
			if (Json.Long(social, "GIFT_COUNT") >= Json.Long(FriendService.Settings(call), "giftLimit", 10) || FriendService.GiftRemainSeconds(call, member, target) > 0)
			{
				throw new ServerError(3100, "no more gifts now");
			}
			if (score <= 0)
			{
				throw new ServerError(3104, "the friend has no points");
			}
			social["GIFT_COUNT"] = Json.Long(social, "GIFT_COUNT") + 1;
			Json.Section(social, "GIFT_TIMES")[target.ToString()] = GameState.Now;
			JsonObject wealth = Json.Section(member.Data, "WEALTH_DATA");
			wealth["S_COIN"] = Json.Long(wealth, "S_COIN") + score;

			JsonObject answer = Json.NewObject();
			answer["TIME_INFO"] = FriendService.TimeInfo(call, member, target);
			answer["SOCIAL_STATUS"] = FriendService.Status(member);
			answer["WEALTH_DATA"] = Json.CopyObject(wealth);
			answer["USER_DATA"] = Json.CopyObject(member.User);
			return answer;
		}

		private static JsonObject Delete(Call call)
		{
			Member member = call.Boxer;
			long target = Json.Long(call.Body, "TARGET_MEMBER_IDX");
			JsonObject social = FriendService.Record(member);
			if (Json.Long(social, "RELEASE_COUNT") >= Json.Long(FriendService.Settings(call), "breakUpLimit", 3))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no more break-ups today");
			}
			if (!FriendService.Holds(FriendService.Friends(member), target))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "member " + target + " is no friend");
			}
			FriendService.Drop(FriendService.Friends(member), target);
			Member friend = call.State.FindMember(target);
			if (friend != null)
			{
				FriendService.Drop(FriendService.Friends(friend), member.Idx);
			}
			social["RELEASE_COUNT"] = Json.Long(social, "RELEASE_COUNT") + 1;
			JsonObject answer = Json.NewObject();
			answer["SOCIAL_STATUS"] = FriendService.Status(member);
			return answer;
		}

		private static JsonObject InviteList(Call call)
		{
			JsonArray invites = new JsonArray();
			foreach (JsonNode node in Json.List(FriendService.Record(call.Boxer), "INVITES"))
			{
				JsonObject inviter = FriendService.Player(call, Json.Long(node));
				if (inviter != null)
				{
					invites.Add(FriendService.Row(inviter, "profile_img_url"));
				}
			}
			JsonObject answer = Json.NewObject();
			answer["INVITE_LIST"] = invites;
			return answer;
		}

		private static JsonObject Accept(Call call)
		{
			Member member = call.Boxer;
			long target = Json.Long(call.Body, "TARGET_MEMBER_IDX");
			JsonArray invites = Json.List(FriendService.Record(member), "INVITES");
			if (!FriendService.Holds(invites, target))
			{
				throw new ServerError(3020, "no invite from " + target);
			}
			JsonObject inviter = FriendService.Other(call, target);
			Member inviterMember = call.State.FindMember(target);
			long limit = Json.Long(FriendService.Settings(call), "friendsLimit", 30);
			if (inviterMember != null && FriendService.Friends(inviterMember).Count >= limit)
			{
				throw new ServerError(3026, "the inviter has friends enough");
			}
			if (FriendService.Friends(member).Count >= limit)
			{
				throw new ServerError(3020, "friends enough");
			}
			FriendService.Drop(invites, target);
			FriendService.Friends(member).Add(target);
			if (inviterMember != null)
			{
				FriendService.Drop(Json.List(FriendService.Record(inviterMember), "INVITED"), member.Idx);
				FriendService.Friends(inviterMember).Add(member.Idx);
			}
			JsonObject reward = Json.Object(FriendService.Settings(call), "inviteReward");
			if (reward != null)
			{
				FriendService.MailInviteReward(member, inviter, reward);
			}
			JsonObject answer = Json.NewObject();
			answer["GAME_FRIEND_INFO"] = FriendService.FriendInfo(inviter);
			answer["FRIEND_INFO"] = FriendService.Profile(call, member, inviter);
			return answer;
		}

		/// <summary>
		/// The reward for an invitation accepted: a mail from the inviter in the member's mailbox, claimed as any mail.
		/// </summary>
		private static void MailInviteReward(Member member, JsonObject inviter, JsonObject reward)
		{
			FriendService.Mail(member, Json.Long(inviter, "idx"), Json.String(inviter, "name"), Json.String(inviter, "img"), "Friends with " + Json.String(inviter, "name"), reward);
		}

		/// <summary>
		/// A mail with a reward in the member's mailbox, claimed as any mail; the mail made.
		/// </summary>
		public static JsonObject Mail(Member member, long from, string sender, string img, string content, JsonObject reward)
		{
			JsonObject mail = Json.NewObject();
			JsonArray mails = Json.List(member.Record, "MAIL");
			long mailIdx = 1;
			foreach (JsonObject other in Json.Objects(mails))
			{
				mailIdx = Math.Max(mailIdx, Json.Long(other, "MailIdx") + 1);
			}
			mail["MailIdx"] = mailIdx;
			mail["MailSubType"] = 0;
			mail["FromMemberIdx"] = from;
			mail["SenderName"] = sender;
			mail["SenderProfileImgUrl"] = img;
			mail["MailContent"] = content;
			mail["MailReward"] = Json.CopyObject(reward);
			mail["RewardItemType"] = Json.String(reward, "TYPE", string.Empty);
			mail["RewardItemID"] = Json.Long(reward, "ID");
			mail["IsAdvertisement"] = false;
			mail["ExpireDate"] = GameState.Now + TimeSpan.FromDays(30).Ticks;
			mails.Add(mail);
			return mail;
		}

		private static JsonObject Recommend(Call call)
		{
			Member member = call.Boxer;
			JsonArray list = new JsonArray();
			JsonObject social = FriendService.Record(member);
			foreach (JsonObject other in FriendService.Players(call))
			{
				long idx = Json.Long(other, "idx");
				if (idx != member.Idx && !FriendService.Holds(FriendService.Friends(member), idx) && !FriendService.Holds(Json.List(social, "INVITED"), idx))
				{
					list.Add(FriendService.Row(other, "profile_url"));
				}
			}
			JsonObject answer = Json.NewObject();
			answer["RECOMMEND_LIST"] = list;
			return answer;
		}

		private static JsonObject Search(Call call)
		{
			Member member = call.Boxer;
			string name = Json.String(call.Body, "NICKNAME", string.Empty);
			if (name == member.UserName)
			{
				throw new ServerError(3027, "the member itself");
			}
			foreach (JsonObject other in FriendService.Players(call))
			{
				if (string.Equals(Json.String(other, "name"), name, StringComparison.OrdinalIgnoreCase))
				{
					if (FriendService.Holds(FriendService.Friends(member), Json.Long(other, "idx")))
					{
						throw new ServerError(3024, name + " is a friend already");
					}
					JsonObject answer = Json.NewObject();
					answer["SEARCH_RESULT"] = FriendService.Row(other, "profile_url");
					return answer;
				}
			}
			throw new ServerError(3025, "no member named " + name);
		}

		private static JsonObject Invite(Call call)
		{
			Member member = call.Boxer;
			long target = Json.Long(call.Body, "TARGET_MEMBER_IDX");
			FriendService.Other(call, target);
			if (FriendService.Holds(FriendService.Friends(member), target))
			{
				throw new ServerError(3024, target + " is a friend already");
			}
			JsonArray invited = Json.List(FriendService.Record(member), "INVITED");
			if (!FriendService.Holds(invited, target))
			{
				invited.Add(target);
			}
			Member targetMember = call.State.FindMember(target);
			if (targetMember != null && !FriendService.Holds(Json.List(FriendService.Record(targetMember), "INVITES"), member.Idx))
			{
				Json.List(FriendService.Record(targetMember), "INVITES").Add(member.Idx);
			}
			return Json.NewObject();
		}

		/// <summary>
		/// The game data's roulette items (GACHA_ITEM_LIST {"<id>": [items]}), beside any other gacha's.
		/// </summary>
		public static void GameData(Call call, JsonObject answer)
		{
			JsonArray list = new JsonArray();
			foreach (JsonNode node in FriendService.Friends(call.Member))
			{
				JsonObject friend = FriendService.Player(call, Json.Long(node));
				if (friend != null)
				{
					list.Add(FriendService.Profile(call, call.Member, friend));
				}
			}
			answer["FRIEND_LIST"] = list;
			answer["INVITE_REWARD_LIST"] = Json.Copy(Json.List(FriendService.Settings(call), "inviteRewards"));
			JsonObject gacha = Json.Object(call.State.Doc, "friendGacha");
			if (gacha != null)
			{
				Json.Section(answer, "GACHA_ITEM_LIST")[Json.Long(gacha, "id").ToString()] = Json.Copy(Json.List(gacha, "items"));
			}
		}

		/// <summary>
		/// A friend as the friends' popup shows it (FriendProfileData): its last login (a member's own, an opponent's in
		/// the seed's opponentLogins), resting when that is restDays old; when the next friend point may go; the last spar;
		/// the glove it wears (the first of its boxer's gear, as a fight has it).
		/// </summary>
		private static JsonObject Profile(Call call, Member member, JsonObject friend)
		{
			string idx = Json.Long(friend, "idx").ToString();
			Member other = call.State.FindMember(Json.Long(friend, "idx"));
			long login = other != null ? Json.Long(other.Record, "LAST_LOGIN") : Json.Long(Json.Object(FriendService.Settings(call), "opponentLogins"), idx, GameState.Now);
			JsonObject row = Json.NewObject();
			row["MemberIdx"] = Json.Long(friend, "idx");
			row["UserName"] = Json.String(friend, "name");
			row["ProfileImageUrl"] = Json.String(friend, "img");
			row["Country"] = Json.String(friend, "nation");
			row["IntroMessage"] = string.Empty;
			row["LastLoginTime"] = login;
			row["IsRestUser"] = GameState.Now - login > TimeSpan.FromDays(Json.Double(FriendService.Settings(call), "restDays", 7)).Ticks;
			row["NextGiftTime"] = Json.Long(Json.Section(FriendService.Record(member), "POINT_TIMES"), idx, DateTime.MinValue.Ticks);
			row["LastSocialMatchDate"] = Json.Long(Json.Section(member.Record, "SOCIAL_MATCH_DATES"), idx, DateTime.MinValue.Ticks);
			row["FacebookId"] = FriendService.FacebookId(other);
			JsonObject boxer = RecordsService.Opponent(call, Json.Long(friend, "idx"));
			JsonArray gear = boxer == null ? null : Json.Array(boxer, "GearItems");
			row["EquippedGlove"] = gear == null || gear.Count == 0 ? null : gear[0].DeepClone();
			return row;
		}

		/// <summary>
		/// The Facebook account a member linked (the client's PlatformType.Facebook), empty for none or a seed opponent.
		/// </summary>
		private static string FacebookId(Member member)
		{
			if (member != null)
			{
				foreach (JsonObject link in Json.Objects(member.Platforms))
				{
					if (Json.Int(link, "PLATFORM_TYPE") == FriendService.PlatformFacebook)
					{
						return Json.String(link, "PLATFORM_ID", string.Empty);
					}
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// A friend point to a friend, once in giftHours: the member's friend points (sendPointWithMail with a mail
		/// between two players linked to Facebook, else sendPoint; a mail goes to a friend who is a member), a resting
		/// friend's restReward besides.
		/// </summary>
		private static JsonObject SendPoint(Call call)
		{
			Member member = call.Boxer;
			JsonObject settings = FriendService.Settings(call);
			JsonObject friend = FriendService.Profile(call, member, FriendService.FriendOf(call, member));
			long target = Json.Long(friend, "MemberIdx");
			JsonObject times = Json.Section(FriendService.Record(member), "POINT_TIMES");
			if (Json.Long(friend, "NextGiftTime") > GameState.Now)
			{
				throw new ServerError(3100, "a friend point went to " + target + " already");
			}
			bool withMail = Json.Bool(call.Body, "WITH_MAIL");
			// The point with a mail is worth more between two players linked to Facebook (as the client's send popup shows it).
			bool linked = FriendService.FacebookId(member).Length > 0 && Json.String(friend, "FacebookId").Length > 0;
			long points = Json.Long(settings, withMail && linked ? "sendPointWithMail" : "sendPoint");
			member.User["FRIEND_POINT"] = Json.Long(member.User, "FRIEND_POINT") + points;
			Member other = call.State.FindMember(target);
			if (withMail && other != null)
			{
				JsonObject point = Json.NewObject();
				point["TYPE"] = "Z";
				point["ID"] = 0;
				point["VALUE"] = points;
				// A friend-point mail (the client's MailSubType GIFT_AP_FROM_FRIEND): in the friend-point list, not the mailbox.
				JsonObject mail = FriendService.Mail(other, member.Idx, member.UserName, Json.String(FriendService.Player(call, member.Idx), "img"), "A friend point from " + member.UserName, point);
				mail["MailSubType"] = 1;
				mail["FRIEND_POINT"] = true;
			}
			long next = GameState.Now + TimeSpan.FromHours(Json.Double(settings, "giftHours", 24)).Ticks;
			times[target.ToString()] = next;
			JsonObject answer = CharacterService.UserAnswer(member);
			answer["LAST_GAME_FRIEND_GIFT_AP_TIME"] = GameState.Now;
			answer["NEXT_GIFT_TIME"] = next;
			if (Json.Bool(friend, "IsRestUser"))
			{
				JsonObject reward = Json.Object(settings, "restReward");
				answer["REST_FRIEND_REWARD"] = Rewards.Give(member, Json.String(reward, "TYPE"), Json.Long(reward, "ID"), Json.Long(reward, "VALUE"));
				answer["USER_DATA"] = CharacterService.UserAnswer(member)["USER_DATA"].DeepClone();
			}
			return answer;
		}

		private static JsonObject FriendGacha(Call call)
		{
			Member member = call.Boxer;
			FriendService.Record(member);
			JsonObject gacha = Json.Section(call.State.Doc, "friendGacha");
			long price = Json.Long(gacha, "price");
			if (Json.Long(member.User, "FRIEND_POINT_GACHA_COUNT") >= Json.Long(gacha, "perDay"))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no more spins today");
			}
			if (Json.Long(member.User, "FRIEND_POINT") < price)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "not friend points enough");
			}
			JsonArray items = Json.List(gacha, "items");
			JsonObject drawn = Rewards.Draw(items);
			member.User["FRIEND_POINT"] = Json.Long(member.User, "FRIEND_POINT") - price;
			member.User["FRIEND_POINT_GACHA_COUNT"] = Json.Long(member.User, "FRIEND_POINT_GACHA_COUNT") + 1;
			JsonObject reward = Json.NewObject();
			reward["TYPE"] = Json.String(drawn, "GameItemType", string.Empty);
			reward["ID"] = Json.Long(drawn, "GameItemID");
			reward["VALUE"] = Json.Long(drawn, "GameItemAmount");
			JsonArray rewards = new JsonArray();
			rewards.Add(reward);
			JsonObject answer = Json.NewObject();
			answer["REWARD_LIST"] = Rewards.Give(call.State, member, rewards);
			answer["USER_DATA"] = Json.CopyObject(member.User);
			return answer;
		}
	}
}
