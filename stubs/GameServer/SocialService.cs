// Stands in for the game's server: the social side of the lobby (the mailbox's claims, the member's introduction and
// profile picture's visibility, the stamp card, the event badges), each answered from the member's state.
//   Mail/ReadMail MAIL_IDX, AD_ID? -> DATA {mail, rewards, profile} (the mail's MailReward given, the mail gone)
//   Mail/ReadAllMail MAIL_IDX_LIST -> DATA {mails, rewards, profile} (each as Mail/ReadMail)
//   Mail/ReadGloveSelectMail MAIL_IDX, GEAR_ID -> MAIL_IDX, REWARD_INFO: a glove-select mail (RewardItemType W) claimed
//     for a new glove of the member's pick
//   UserData/ChangeUserIntro USER_INTRO_MSG -> USER_DATA (the member's introduction, at most 60 characters)
//   UserData/ChangeUserProfileVisible VISIBLE_YN -> USER_DATA (whether others see the member's profile picture)
//   Stamp/Event STAMP_IDX -> USER_STAMP_COUNT, IS_NEW_STAMP, REWARD_LIST, USER_DATA (a stamp a day on the seed's card
//     running now, the day's reward given); the game data carries STAMP_LIST (the seed's stamps, each {StampIdx,
//     StampTitle, StartTime, EndTime, RewardInfo [{StampDay, Reward}]}) and USER_STAMP_COUNT (the member's stamps on
//     the card running now, kept in its record's STAMPS {"<StampIdx>": {COUNT, DAY}}) and IN_GAME_EVENT_LIST (the
//     seed's inGameEvents, the lobby's timed events, each ending EndDays after the state is seeded; {base} in a
//     badge's picture URL is this server)
//   GET Event/<name>.png -> the event badge's picture of that name (pictures/Event/ beside the seed)
using System;
using System.IO;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class SocialService
	{
		public static void Register(Routes routes)
		{
			routes.Post("Mail/ReadMail", SocialService.ReadMail, changes: true);
			routes.Post("Mail/ReadAllMail", SocialService.ReadAllMail, changes: true);
			routes.Post("Mail/ReadGloveSelectMail", SocialService.ReadGloveSelectMail, changes: true);
			routes.Post("Stamp/Event", SocialService.StampEvent, changes: true);
			routes.GetPicture("Event/", SocialService.EventPicture);
			routes.Post("UserData/ChangeUserIntro", SocialService.ChangeIntro, changes: true);
			routes.Post("UserData/ChangeUserProfileVisible", (Call call) =>
			{
				call.Boxer.User["VISIBLE_YN"] = Json.Bool(call.Body, "VISIBLE_YN");
				return CharacterService.UserAnswer(call.Boxer);
			}, changes: true);
		}

		private static byte[] EventPicture(Call call)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "pictures", "Event", Path.GetFileName(call.Path));
			if (!File.Exists(file))
			{
				throw new ServerError(ErrorCode.NotServed, "no picture " + call.Path);
			}
			return File.ReadAllBytes(file);
		}

		/// <summary>
		/// Claims a mail: its reward goes to the member, the mail leaves the mailbox, and the answer carries the
		/// mail, what was given and the profile after it.
		/// </summary>
		private static JsonObject ReadMail(Call call)
		{
			Member member = call.Boxer;
			JsonArray given = new JsonArray();
			JsonObject mail = SocialService.Claim(call, member, Json.Long(call.Body, "MAIL_IDX"), given);

			JsonObject data = Json.NewObject();
			data["mail"] = Json.CopyObject(mail);
			data["rewards"] = given;
			data["profile"] = CharacterService.UserAnswer(member)["USER_DATA"].DeepClone();
			JsonObject answer = Json.NewObject();
			answer["DATA"] = data;
			return answer;
		}

		/// <summary>
		/// Claims the mails of MAIL_IDX_LIST at once: DATA {mails, rewards, profile}.
		/// </summary>
		private static JsonObject ReadAllMail(Call call)
		{
			Member member = call.Boxer;
			JsonArray read = new JsonArray();
			JsonArray given = new JsonArray();
			foreach (JsonNode mailIdx in Json.List(call.Body, "MAIL_IDX_LIST"))
			{
				read.Add(Json.CopyObject(SocialService.Claim(call, member, Json.Long(mailIdx), given)));
			}

			JsonObject data = Json.NewObject();
			data["mails"] = read;
			data["rewards"] = given;
			data["profile"] = CharacterService.UserAnswer(member)["USER_DATA"].DeepClone();
			JsonObject answer = Json.NewObject();
			answer["DATA"] = data;
			return answer;
		}

		private static JsonObject ReadGloveSelectMail(Call call)
		{
			Member member = call.Boxer;
			long mailIdx = Json.Long(call.Body, "MAIL_IDX");
			JsonObject mail = Json.Find(Json.List(member.Record, "MAIL"), "MailIdx", mailIdx);
			if (mail == null || Json.String(mail, "RewardItemType") != "W")
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no glove-select mail " + mailIdx);
			}
			long gearId = Json.Long(call.Body, "GEAR_ID");
			if (Json.String(GearService.Item(call, gearId), "type") != "Glove")
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "gear " + gearId + " is no glove");
			}
			JsonObject answer = Json.NewObject();
			answer["REWARD_INFO"] = GearService.Give(call, member, "I", gearId, 1);
			Json.List(member.Record, "MAIL").Remove(mail);
			answer["MAIL_IDX"] = mailIdx;
			return answer;
		}

		/// <summary>
		/// One mail claimed: its MailReward given (added to given), the mail taken out of the mailbox.
		/// </summary>
		private static JsonObject Claim(Call call, Member member, long mailIdx, JsonArray given)
		{
			JsonArray mails = Json.List(member.Record, "MAIL");
			JsonObject mail = Json.Find(mails, "MailIdx", mailIdx);
			if (mail == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no mail " + mailIdx);
			}
			if (Json.Long(mail, "ExpireDate", long.MaxValue) < GameState.Now)
			{
				mails.Remove(mail);
				throw new ServerError(ErrorCode.ParameterMismatch, "mail " + mailIdx + " expired");
			}
			JsonObject reward = Json.Object(mail, "MailReward");
			if (reward != null && Json.Long(reward, "VALUE") > 0)
			{
				JsonArray rewards = new JsonArray();
				rewards.Add(Json.CopyObject(reward));
				foreach (JsonNode item in Rewards.Give(call.State, member, rewards))
				{
					given.Add(Json.Copy(item));
				}
			}
			mails.Remove(mail);
			return mail;
		}

		/// <summary>
		/// The game data's stamp card: the seed's cards and the member's stamps on the one running now.
		/// </summary>
		public static void GameData(Call call, JsonObject answer)
		{
			JsonArray stamps = Json.List(call.State.Doc, "stamps");
			answer["STAMP_LIST"] = Json.Copy(stamps);
			answer["IN_GAME_EVENT_LIST"] = JsonNode.Parse(GameState.WithBase(Json.List(call.State.Doc, "inGameEvents").ToJsonString(), call.BaseUrl));
			JsonObject running = SocialService.RunningStamp(call.State);
			answer["USER_STAMP_COUNT"] = running != null ? Json.Long(SocialService.StampRecord(call.Member, running), "COUNT") : 0;
		}

		private static JsonObject RunningStamp(GameState state)
		{
			long now = GameState.Now;
			foreach (JsonObject stamp in Json.Objects(Json.List(state.Doc, "stamps")))
			{
				if (Json.Long(stamp, "StartTime") <= now && now < Json.Long(stamp, "EndTime", long.MaxValue))
				{
					return stamp;
				}
			}
			return null;
		}

		private static JsonObject StampRecord(Member member, JsonObject stamp)
		{
			return Json.Section(Json.Section(member.Record, "STAMPS"), Json.Long(stamp, "StampIdx").ToString());
		}

		/// <summary>
		/// Stamps today on the card running now (once a day, up to its last day, once the member has its boxer) and gives
		/// that day's reward.
		/// </summary>
		private static JsonObject StampEvent(Call call)
		{
			Member member = call.Member;
			JsonObject stamp = SocialService.RunningStamp(call.State);
			if (stamp == null || Json.Long(stamp, "StampIdx") != Json.Long(call.Body, "STAMP_IDX"))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no stamp card " + Json.Long(call.Body, "STAMP_IDX") + " runs now");
			}
			JsonObject record = SocialService.StampRecord(member, stamp);
			long count = Json.Long(record, "COUNT");
			string today = DateTime.UtcNow.ToString("yyyy-MM-dd");
			JsonArray given = new JsonArray();
			bool stamped = false;
			JsonObject day = Json.Find(Json.List(stamp, "RewardInfo"), "StampDay", count + 1);
			if (member.HasCharacter && Json.String(record, "DAY", string.Empty) != today && day != null)
			{
				count++;
				record["COUNT"] = count;
				record["DAY"] = today;
				stamped = true;
				JsonArray rewards = new JsonArray();
				rewards.Add(Json.CopyObject(Json.Object(day, "Reward")));
				given = Rewards.Give(call.State, member, rewards);
			}
			JsonObject answer = CharacterService.UserAnswer(member);
			answer["USER_STAMP_COUNT"] = count;
			answer["IS_NEW_STAMP"] = stamped;
			answer["REWARD_LIST"] = given;
			return answer;
		}

		private static JsonObject ChangeIntro(Call call)
		{
			Member member = call.Boxer;
			string intro = Json.String(call.Body, "USER_INTRO_MSG", string.Empty).Trim();
			if (intro.Length > 60)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "an introduction of " + intro.Length + " characters");
			}
			member.User["USER_INTRO_MSG"] = intro;
			return CharacterService.UserAnswer(member);
		}
	}
}
