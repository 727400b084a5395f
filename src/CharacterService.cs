/*
 * Character requests: creating a character with a face item, asking for a suggested nickname,
 * changing one profile field tied to a product, and checking a nickname. Creation and profile
 * change refresh PCDataManager from the reply before the callback runs; the other two only report.
 */
using System.Collections.Generic;
using MaldivesUnity;
using MaldivesUnity.LitJson;
using Marlboro.DivisionLeague;
using Marlboro.GameItem;
using Evdebex.Skill;
using Marlboro.Stat;

public class CharacterService
{
	public delegate void OnCheckDuplicateName(MaldivesResult result);

	public delegate void OnCreateCharacter(MaldivesResult result, int itemID);

	public delegate void OnChangeUserProfile(MaldivesResult result);

	public delegate void OnLoadSkillData(MaldivesResult result, List<SkillItem> skills);

	public delegate void OnLoadStatData(MaldivesResult result, StatData stat);

	public delegate void OnLoadLeagueData(MaldivesResult result, DivisionRankingItem leagueData);

	public delegate void OnLoadAllData(MaldivesResult result, StatData stat, List<SkillItem> skills, DivisionRankingItem leagueData);

	public delegate void OnRecommendNickname(MaldivesResult result, string nickname);

	public static void RequestCreateCharacter(string name, string reply, string country, int faceItemId, OnCreateCharacter result)
	{
		JsonData jsonData = new JsonData();
		// The face is sent as an inventory item with ItemValue 0, converted to JSON. The callback
		// gets faceItemId back whether or not creation succeeded.
		InventoryItem faceItem = new InventoryItem
		{
			id = faceItemId,
			ItemValue = 0
		};
		jsonData["NAME"] = name;
		jsonData["COUNTRY"] = country;
		jsonData["REPLY"] = reply;
		jsonData["FACE"] = JsonMapper.ToObject(JsonMapper.ToJson(faceItem));
		MaldivesUnityController.Instance.SendPacket("Character/RequestCreateCharacter", jsonData, delegate(MaldivesResult create_result, JsonData req, JsonData ack)
		{
			if (create_result.isSuccess)
			{
				PCDataManager.instance.RefreshProfile(ack);
			}
			result?.Invoke(create_result, faceItemId);
		});
	}

	public static void RequestRecommentNickname(OnRecommendNickname result)
	{
		JsonData jsonData = new JsonData();
		MaldivesUnityController.Instance.SendPacket("Character/RequestRecommendNickname", jsonData, delegate(MaldivesResult create_result, JsonData req, JsonData ack)
		{
			// The nickname is empty, never null, when the request fails or NICKNAME is missing.
			string nickname = string.Empty;
			if (create_result.isSuccess && ack.ContainsKey("NICKNAME"))
			{
				nickname = (string)ack["NICKNAME"];
			}
			result?.Invoke(create_result, nickname);
		});
	}

	public static void RequestChangeUserProfile(int productId, string changeDataKey, string changeData, OnChangeUserProfile result)
	{
		JsonData jsonData = new JsonData();
		jsonData["PRODUCT_ID"] = productId;
		// The caller supplies the field name as well as its value, so each request carries one
		// changed field next to PRODUCT_ID.
		jsonData[changeDataKey] = changeData;
		MaldivesUnityController.Instance.SendPacket("Character/requestChangeUserProfile", jsonData, delegate(MaldivesResult change_result, JsonData req, JsonData ack)
		{
			if (change_result.isSuccess)
			{
				// The profile is refreshed before DivisionLeagueManager is notified, and both
				// happen before the callback.
				PCDataManager.instance.RefreshProfile(ack);
				DivisionLeagueManager.instance.OnProfileChange();
			}
			result?.Invoke(change_result);
		});
	}

	public static void RequestCheckDuplicatedName(string name, OnCheckDuplicateName result)
	{
		JsonData jsonData = new JsonData();
		jsonData["USER_NAME"] = name;
		MaldivesUnityController.Instance.SendPacket("Character/requestCheckValidateNickname", jsonData, delegate(MaldivesResult check_result, JsonData req, JsonData ack)
		{
			// The reply body is ignored; whether the name is accepted is carried only by
			// check_result.
			result?.Invoke(check_result);
		});
	}
}
