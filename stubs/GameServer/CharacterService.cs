// Stands in for the game's server: the member's character (its boxer) and its name.
//   Character/RequestCreateCharacter NAME, COUNTRY, REPLY, FACE{id} -> USER_DATA: the member's character is made:
//     its name and country, the chosen face in its inventory and worn (a member has one character; a name in use
//     by another is refused); FACE id -1 (none picked) is the seed's "defaultFace", ConstantTable's Defaut_Costume_Face
//   Character/RequestRecommendNickname -> NICKNAME: one of the seed's nicknames not in use, numbered if need be
//   Character/requestCheckValidateNickname USER_NAME -> success, or the name is in use
//   UserData/ChangeUserName USER_NAME -> USER_DATA
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class CharacterService
	{
		private const int MaxNameLength = 16;

		public static void Register(Routes routes)
		{
			routes.Post("Character/RequestCreateCharacter", CharacterService.CreateCharacter, changes: true);
			routes.Post("Character/RequestRecommendNickname", CharacterService.RecommendNickname);
			routes.Post("Character/requestCheckValidateNickname", CharacterService.CheckNickname);
			routes.Post("UserData/ChangeUserName", CharacterService.ChangeUserName, changes: true);
		}

		private static JsonObject CreateCharacter(Call call)
		{
			Member member = call.Member;
			if (member.HasCharacter)
			{
				throw new ServerError(ErrorCode.CharacterExists, "the member already has a character");
			}
			string name = CharacterService.CheckName(call, Json.String(call.Body, "NAME", string.Empty));
			JsonObject face = Json.Object(call.Body, "FACE");
			long faceId = Json.Long(face, "id");
			if (faceId < 0)
			{
				faceId = Json.Long(call.State.Doc, "defaultFace");
			}
			if (faceId == 0)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no FACE id");
			}

			JsonObject user = member.User;
			user["USER_NAME"] = name;
			user["COUNTRY"] = Json.String(call.Body, "COUNTRY", Json.String(member.Record, "COUNTRY_CODE", string.Empty));
			member.Record["CREATE_REPLY"] = Json.String(call.Body, "REPLY", string.Empty);

			JsonObject item = Json.NewObject();
			item["sn"] = member.NextSerial();
			item["id"] = faceId;
			item["ItemValue"] = 0;
			item["PurchasedDateTime"] = GameState.Now;
			Json.List(member.Data, "USER_INVENTORY").Add(item);
			Json.List(member.Data, "EQUIPPED_COSTUMES").Add(Json.Copy(item));

			Json.Section(member.Data, "PLAYER_LEAGUE_DATA");
			return CharacterService.UserAnswer(member);
		}

		/// <summary>
		/// A name the member may take: not empty, not too long, not another's.
		/// </summary>
		private static string CheckName(Call call, string name)
		{
			name = (name ?? string.Empty).Trim();
			if (name.Length == 0 || name.Length > CharacterService.MaxNameLength)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "a name has 1 to " + CharacterService.MaxNameLength + " letters");
			}
			Member holder = call.State.FindByName(name);
			if (holder != null && holder != call.Member)
			{
				throw new ServerError(ErrorCode.NameInUse, "the name " + name + " is in use");
			}
			return name;
		}

		private static JsonObject RecommendNickname(Call call)
		{
			JsonArray names = Json.Array(call.State.Doc, "nicknames");
			if (names == null || names.Count == 0)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "the seed has no nicknames");
			}
			// Starts at a place that moves with the member and the clock, so a second ask gives another name.
			int start = (int)((call.Member.Idx + DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond) % names.Count);
			for (int round = 0; ; round++)
			{
				for (int i = 0; i < names.Count; i++)
				{
					string name = names[(start + i) % names.Count].ToString();
					if (round > 0)
					{
						name += round;
					}
					if (call.State.FindByName(name) == null)
					{
						JsonObject answer = Json.NewObject();
						answer["NICKNAME"] = name;
						return answer;
					}
				}
			}
		}

		private static JsonObject CheckNickname(Call call)
		{
			CharacterService.CheckName(call, Json.String(call.Body, "USER_NAME", string.Empty));
			return Json.NewObject();
		}

		private static JsonObject ChangeUserName(Call call)
		{
			Member member = call.Boxer;
			member.User["USER_NAME"] = CharacterService.CheckName(call, Json.String(call.Body, "USER_NAME", string.Empty));
			return CharacterService.UserAnswer(member);
		}

		public static JsonObject UserAnswer(Member member)
		{
			JsonObject user = Json.CopyObject(member.User);
			user["MEMBER_IDX"] = member.Idx;
			JsonObject answer = Json.NewObject();
			answer["USER_DATA"] = user;
			return answer;
		}
	}
}
