// Stands in for the game's server: the social side of the lobby (the mailbox's claims; friends, clans, missions,
// achievements and the stamp card are added below as they are served), each answered from the member's state.
//   Mail/ReadMail MAIL_IDX, AD_ID? -> DATA {mail, rewards, profile} (the mail's MailReward given, the mail gone)
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class SocialService
	{
		public static void Register(Routes routes)
		{
			routes.Post("Mail/ReadMail", SocialService.ReadMail, changes: true);
		}

		/// <summary>
		/// Claims a mail: its reward goes to the member, the mail leaves the mailbox, and the answer carries the
		/// mail, what was given and the profile after it.
		/// </summary>
		private static JsonObject ReadMail(Call call)
		{
			Member member = call.Boxer;
			long mailIdx = Json.Long(call.Body, "MAIL_IDX");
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
			JsonArray given = new JsonArray();
			JsonObject reward = Json.Object(mail, "MailReward");
			if (reward != null && Json.Long(reward, "VALUE") > 0)
			{
				JsonArray rewards = new JsonArray();
				rewards.Add(Json.CopyObject(reward));
				given = Rewards.Give(call.State, member, rewards);
			}
			mails.Remove(mail);

			JsonObject data = Json.NewObject();
			data["mail"] = Json.CopyObject(mail);
			data["rewards"] = given;
			data["profile"] = CharacterService.UserAnswer(member)["USER_DATA"].DeepClone();
			JsonObject answer = Json.NewObject();
			answer["DATA"] = data;
			return answer;
		}
	}
}
