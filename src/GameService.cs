/*
 * Sign-in and the player's session with the game server.
 *
 * Login (TCServiceAddress.Auth.requestLogin = "GameAuth/Login"):
 *   request  PLATFORM_TYPE (int), PLATFORM_ID (the channel's id of the player; empty for a new guest),
 *            GAME_TOKEN (when signing in again with the token of the last login), COUNTRY_CODE, and
 *            the channel's LoginParcel fields (PROFILE_IMAGE_URL, FACEBOOK_USER_NAME)
 *   answer   SESSION_KEY, MEMBER_IDX, GAME_TOKEN, and optionally NEW_GUEST_ID/GUEST_TOKEN (a new
 *            guest's id, kept by the channel), USER_NAME, SERVER_TIME (ticks), REVIEW_SERVER (bool),
 *            PLATFORM_LIST [{PLATFORM_TYPE, PLATFORM_ID}] (the platforms linked to the account)
 * Other requests: "GameAuth/Link" (PLATFORM_TYPE, PLATFORM_ID -> LINK_RESULT {PLATFORM_LINK_TYPE,
 *   LEVEL, USER_NAME}, PLATFORM_LIST), "GameAuth/Withdraw", "GameAuth/CancelWithdraw" (the login's
 *   fields), "Game/requestGameData" (-> the game data, see LoadGameData).
 * The game token and the platform of the last login are kept in PlayerPrefs, so the next start signs
 * in again by itself (Authenticate.Login).
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;
using UnityEngine.SceneManagement;

using Marlboro.Common;
using Marlboro.GameAuth;
using Marlboro.GameItem;
using Marlboro.Shop;
using Marlboro.Stat;
using MaldivesUnity;
using MaldivesUnity.Channel;
using MaldivesUnity.LitJson;
using MaldivesUnity.Util;

public static class GameService
{
	public class PlatformInfo
	{
		public PlatformType Platform;
		public string PlatformId;
	}

	private const string GameTokenKey = "GameService/GameToken";
	private const string LoginPlatformKey = "GameService/LoginPlatform";
	private const string AutoSignInKey = "GameService/AutoSignIn";
	private const string LastLoginPlatformKey = "GameService/LastLoginPlatform";
	private const string LastLoginUserIdKey = "GameService/LastLoginUserId";
	private const string LastLoginUserNameKey = "GameService/LastLoginUserName";

	/// <summary>
	/// The game data answer's keys whose readers (the managers' Init) take typed objects and whose types
	/// are not yet in main, with the type each reads, by its name ("List&lt;X&gt;" a list of X): each
	/// moves to ReadTyped when its type lands. The other keys go into the Intent as JsonData, for the
	/// readers that map them themselves.
	/// </summary>
	private static readonly Dictionary<string, string> GameDataTypes = new Dictionary<string, string>
	{
		{ "USER_DATA", "ProfileData" },
		{ "WEALTH_DATA", "PlayerWealth" },
		{ "PLAYER_LEAGUE_DATA", "DivisionRankingItem" },
		{ "RESOURCE_LIST", "List<ResourceItem>" },
		{ "LEVEL_TABLE", "List<LevelData>" },
		{ "EQUIPPED_GEAR_SLOT", "List<GearSlotItem>" },
		{ "PURCHASEINFO_LIST", "List<PurchaseCountInfo>" },
		{ "ACHIEVEMENTS", "List<AchievementStatus>" },
		{ "TUTORIAL_LIST", "List<TutorialProgress>" },
		{ "INDICATOR_LIST", "List<IndicatorList>" },
		{ "CURRENT_INDICATOR_STATE", "IndicatorProgress" },
		{ "ARCADE_PROGRESS", "List<ArcadeClearProgress>" },
		{ "UNEXPECTEDPOPUP_DATA_LIST", "List<UnexpectedPopupData>" },
		{ "SHOW_UNEXPECTEDPOPUP_STATUS", "List<ShowUnexpectedPopupStatus>" },
		{ "USER_UNEXPECTEDPOPUP_STATUS", "List<UnexpectedPopupStatus>" },
	};

	private static readonly Dictionary<string, Type> resolvedTypes = new Dictionary<string, Type>();

	private static List<PlatformInfo> linkedPlatforms = new List<PlatformInfo>();

	//--------------------------------------------------------------
	// Session
	//--------------------------------------------------------------
	public static bool isLogin { get; private set; }

	public static string sessionKey { get; private set; }

	public static long memberIdx { get; private set; }

	public static bool IsReviewServer { get; private set; }

	/// <summary>
	/// Signed in, so requests can be sent for the player.
	/// </summary>
	public static bool ServiceAvailable
	{
		get { return GameService.isLogin; }
	}

	public static string gameToken
	{
		get { return PlayerPrefs.GetString(GameService.GameTokenKey, string.Empty); }
		private set
		{
			if (string.IsNullOrEmpty(value))
			{
				PlayerPrefs.DeleteKey(GameService.GameTokenKey);
			}
			else
			{
				PlayerPrefs.SetString(GameService.GameTokenKey, value);
			}
			PlayerPrefs.Save();
		}
	}

	public static bool hasGameToken
	{
		get { return !string.IsNullOrEmpty(GameService.gameToken); }
	}

	/// <summary>
	/// The platform of the current (or, before login, the last) sign-in; None after a logout.
	/// </summary>
	public static PlatformType loginPlatform
	{
		get { return (PlatformType)PlayerPrefs.GetInt(GameService.LoginPlatformKey, (int)PlatformType.None); }
		private set
		{
			PlayerPrefs.SetInt(GameService.LoginPlatformKey, (int)value);
			PlayerPrefs.Save();
		}
	}

	public static bool isGuest
	{
		get { return GameService.loginPlatform == PlatformType.Guest; }
	}

	/// <summary>
	/// Set once a sign-in with the device's default platform succeeded; a logout clears it.
	/// </summary>
	public static bool activeAutoSignIn
	{
		get { return PlayerPrefs.GetInt(GameService.AutoSignInKey, 0) != 0; }
	}

	/// <summary>
	/// A guest account that no platform holds would be lost by a logout.
	/// </summary>
	public static bool canLogout
	{
		get
		{
			if (!GameService.isLogin)
			{
				return false;
			}
			foreach (PlatformInfo info in GameService.linkedPlatforms)
			{
				if (info.Platform != PlatformType.Guest)
				{
					return true;
				}
			}
			return false;
		}
	}

	public static PlatformType LastLoginPlatform
	{
		get { return (PlatformType)PlayerPrefs.GetInt(GameService.LastLoginPlatformKey, (int)PlatformType.None); }
	}

	public static string LastLoginUserId
	{
		get { return PlayerPrefs.GetString(GameService.LastLoginUserIdKey, string.Empty); }
	}

	public static string LastLoginUserName
	{
		get { return PlayerPrefs.GetString(GameService.LastLoginUserNameKey, string.Empty); }
	}

	/// <summary>
	/// Forgets the name kept from the last login (the player has just named a new character); the next
	/// login keeps the new one.
	/// </summary>
	public static void InvalidateLastLoginUserName()
	{
		PlayerPrefs.DeleteKey(GameService.LastLoginUserNameKey);
		PlayerPrefs.Save();
	}

	public static PlatformInfo GetPlatformInfo(PlatformType platform)
	{
		foreach (PlatformInfo info in GameService.linkedPlatforms)
		{
			if (info.Platform == platform)
			{
				return info;
			}
		}
		return null;
	}

	public static bool IsLinked(PlatformType platform)
	{
		return GameService.GetPlatformInfo(platform) != null;
	}

	//--------------------------------------------------------------
	// Login
	//--------------------------------------------------------------
	/// <summary>
	/// Signs in again with the game token of the last login. A token the server refuses
	/// (INVALID_TOKEN) is forgotten, so the next try signs in through the platform.
	/// </summary>
	public static void Login(Action<MaldivesResult> callback)
	{
		PlatformType platform = GameService.loginPlatform;
		MaldivesChannelManager.Connect(platform == PlatformType.None ? PlatformType.Guest : platform, (MaldivesResult channelResult) =>
		{
			if (!channelResult.isSuccess)
			{
				GameService.Invoke(callback, channelResult);
				return;
			}
			JsonData packet = GameService.MakeLoginPacket(platform);
			packet["GAME_TOKEN"] = GameService.gameToken;
			GameService.SendLogin(platform, packet, callback);
		});
	}

	/// <summary>
	/// Signs in through a platform's channel: the guest channel always can; another platform needs its
	/// sign-in service on the device (CustomSocial).
	/// </summary>
	public static void Login(PlatformType platform, Action<MaldivesResult> callback)
	{
		if (platform != PlatformType.Guest && !Champion.CustomSocial.IsAvailable(platform))
		{
			GameService.Invoke(callback, MaldivesResult.CreateError(Consts.ClientErrorResultCode.SocialPlatformAuthFail, platform.ToString()));
			return;
		}
		if (GameService.SignInFirst(platform, (MaldivesResult signIn) =>
		{
			if (signIn.isSuccess)
			{
				GameService.Login(platform, callback);
			}
			else
			{
				GameService.Invoke(callback, signIn);
			}
		}))
		{
			return;
		}
		MaldivesChannelManager.Connect(platform, (MaldivesResult channelResult) =>
		{
			if (!channelResult.isSuccess)
			{
				GameService.Invoke(callback, channelResult);
				return;
			}
			GameService.SendLogin(platform, GameService.MakeLoginPacket(platform), callback);
		});
	}

	/// <summary>
	/// Signs in the way the start does: with the last game token, else the last platform, else as a
	/// guest (the shortcut when the game starts straight in its main scene).
	/// </summary>
	public static void LoginBatchProcessor(Action<MaldivesResult> callback)
	{
		if (GameService.hasGameToken)
		{
			GameService.Login((MaldivesResult result) =>
			{
				if (!result.isSuccess && GameService.loginPlatform != PlatformType.None && !GameService.hasGameToken)
				{
					GameService.Login(GameService.loginPlatform, callback);
					return;
				}
				GameService.Invoke(callback, result);
			});
		}
		else if (GameService.loginPlatform != PlatformType.None)
		{
			GameService.Login(GameService.loginPlatform, callback);
		}
		else
		{
			GameService.Login(PlatformType.Guest, callback);
		}
	}

	private static JsonData MakeLoginPacket(PlatformType platform)
	{
		JsonData packet = new JsonData();
		MaldivesChannelComponent channel = MaldivesChannelManager.curChannel;
		JsonData parcel = channel.LoginParcel;
		if (parcel != null)
		{
			foreach (string key in parcel.Keys)
			{
				packet[key] = parcel[key];
			}
		}
		packet["PLATFORM_TYPE"] = (int)platform;
		packet["PLATFORM_ID"] = GameService.PlatformUserId(platform) ?? string.Empty;
		packet["COUNTRY_CODE"] = MaldivesNative.GetCountryCode();
		return packet;
	}

	private static void SendLogin(PlatformType platform, JsonData packet, Action<MaldivesResult> callback)
	{
		MaldivesUnityController.Instance.SendPacket(TCServiceAddress.Auth.requestLogin, packet, (MaldivesResult result, JsonData req, JsonData ack) =>
		{
			if (!result.isSuccess)
			{
				if (result.Equals(Marlboro.ExceptionCode.ExceptionCodes.INVALID_TOKEN))
				{
					GameService.gameToken = null;
				}
				GameService.Invoke(callback, result);
				return;
			}

			GameService.sessionKey = (string)ack["SESSION_KEY"];
			GameService.memberIdx = (long)ack["MEMBER_IDX"];
			if (ack.ContainsKey("GAME_TOKEN"))
			{
				GameService.gameToken = (string)ack["GAME_TOKEN"];
			}
			GameService.IsReviewServer = ack.ContainsKey("REVIEW_SERVER") && (bool)ack["REVIEW_SERVER"];
			if (ack.ContainsKey("SERVER_TIME"))
			{
				CommonUtil.RefreshServerTime(ack);
			}
			if (ack.ContainsKey("NEW_GUEST_ID") || ack.ContainsKey("GUEST_TOKEN"))
			{
				MaldivesChannelManager.curChannel.RefreshGuestData(ack);
			}
			GameService.RefreshLinkedPlatforms(ack, platform);

			GameService.loginPlatform = platform;
			if (platform == Champion.CustomSocial.DefaultPlatform)
			{
				PlayerPrefs.SetInt(GameService.AutoSignInKey, 1);
			}
			PlayerPrefs.SetInt(GameService.LastLoginPlatformKey, (int)platform);
			PlayerPrefs.SetString(GameService.LastLoginUserIdKey, GameService.memberIdx.ToString());
			if (ack.ContainsKey("USER_NAME") && ack["USER_NAME"] != null)
			{
				PlayerPrefs.SetString(GameService.LastLoginUserNameKey, (string)ack["USER_NAME"]);
			}
			PlayerPrefs.Save();

			GameService.isLogin = true;
			MaldivesUnityController.Instance.StartUpdateSession();
			GameService.Invoke(callback, result);
		});
	}

	private static void RefreshLinkedPlatforms(JsonData ack, PlatformType platform)
	{
		if (ack.ContainsKey("PLATFORM_LIST") && ack["PLATFORM_LIST"] != null)
		{
			List<PlatformInfo> list = new List<PlatformInfo>();
			foreach (JsonData item in ack["PLATFORM_LIST"])
			{
				list.Add(new PlatformInfo
				{
					Platform = (PlatformType)(int)item["PLATFORM_TYPE"],
					PlatformId = (string)item["PLATFORM_ID"],
				});
			}
			GameService.linkedPlatforms = list;
		}
		else if (!GameService.IsLinked(platform) && MaldivesChannelManager.curChannel != null)
		{
			GameService.linkedPlatforms.Add(new PlatformInfo { Platform = platform, PlatformId = MaldivesChannelManager.curChannel.channelData.meUid });
		}
	}

	//--------------------------------------------------------------
	// Account (options tab)
	//--------------------------------------------------------------
	/// <summary>
	/// Links a platform account to the player's game account. The answer says whether it was linked or
	/// already holds another game account (then Change switches to that one).
	/// </summary>
	public static void Link(PlatformType platform, Action<MaldivesResult, GetLinkResult> callback)
	{
		if (platform != PlatformType.Guest && !Champion.CustomSocial.IsAvailable(platform))
		{
			if (callback != null)
			{
				callback(MaldivesResult.CreateError(Consts.ClientErrorResultCode.SocialPlatformAuthFail, platform.ToString()), null);
			}
			return;
		}
		if (GameService.SignInFirst(platform, (MaldivesResult signIn) =>
		{
			if (signIn.isSuccess)
			{
				GameService.Link(platform, callback);
			}
			else if (callback != null)
			{
				callback(signIn, null);
			}
		}))
		{
			return;
		}
		JsonData packet = new JsonData();
		packet["PLATFORM_TYPE"] = (int)platform;
		packet["PLATFORM_ID"] = GameService.PlatformUserId(platform) ?? string.Empty;
		MaldivesUnityController.Instance.SendPacket("GameAuth/Link", packet, (MaldivesResult result, JsonData req, JsonData ack) =>
		{
			GetLinkResult linkResult = null;
			if (result.isSuccess)
			{
				linkResult = JsonMapper.ToObject<GetLinkResult>(ack["LINK_RESULT"].ToJson());
				if (ack.ContainsKey("PLATFORM_LIST"))
				{
					GameService.RefreshLinkedPlatforms(ack, platform);
				}
				else if (linkResult.platformLinkType == PlatformLinkType.Linked && !GameService.IsLinked(platform))
				{
					GameService.linkedPlatforms.Add(new PlatformInfo { Platform = platform, PlatformId = (string)packet["PLATFORM_ID"] });
				}
			}
			if (callback != null)
			{
				callback(result, linkResult);
			}
		});
	}

	/// <summary>
	/// A platform with a sign-in of its own (Facebook) that isn't signed in signs in first (the player answers in
	/// its app); then runs with the sign-in's result. False when there is nothing to sign in to.
	/// </summary>
	private static bool SignInFirst(PlatformType platform, Action<MaldivesResult> then)
	{
		Champion.SocialPlatforms.ISocialPlatform social = Champion.CustomSocial.Get(platform);
		if (social == null || social.authenticated)
		{
			return false;
		}
		social.Authenticate((bool success, string error) =>
		{
			then(success ? MaldivesResult.CreateSuccess() : MaldivesResult.CreateError(Consts.ClientErrorResultCode.SocialPlatformAuthFail, platform.ToString()));
		});
		return true;
	}

	/// <summary>
	/// The player's id on the platform: the signed-in user's of a platform with a sign-in of its own (Facebook),
	/// else the channel's.
	/// </summary>
	private static string PlatformUserId(PlatformType platform)
	{
		if (Champion.CustomSocial.Get(platform) != null)
		{
			return FBManager.GetPlayerId();
		}
		return (MaldivesChannelManager.curChannel != null) ? MaldivesChannelManager.curChannel.channelData.meUid : null;
	}

	/// <summary>
	/// Switches to the game account that the platform holds: forgets this login and restarts, and the
	/// start signs in with that platform.
	/// </summary>
	public static void Change(PlatformType platform)
	{
		GameService.ClearLogin();
		GameService.loginPlatform = platform;
		MaldivesUnityController.Instance.Restart();
	}

	/// <summary>
	/// Signs out: the channel logs out, the token and platform are forgotten, and a game in progress
	/// restarts to the sign-in screen.
	/// </summary>
	public static void Logout()
	{
		bool inGame = GameService.isLogin && SceneManager.GetActiveScene().name != "Authenticate";
		MaldivesChannelManager.Logout(null);
		GameService.ClearLogin();
		PlayerPrefs.DeleteKey(GameService.AutoSignInKey);
		PlayerPrefs.Save();
		if (inGame)
		{
			MaldivesUnityController.Instance.Restart();
		}
	}

	/// <summary>
	/// Asks the server to withdraw the account; on success signs out (and restarts), else shows the
	/// server's error.
	/// </summary>
	public static void Withdraw()
	{
		MaldivesUnityController.Instance.SendPacket("GameAuth/Withdraw", new JsonData(), (MaldivesResult result, JsonData req, JsonData ack) =>
		{
			if (result.isSuccess)
			{
				MaldivesChannelManager.Withdraw(null);
				GameService.Logout();
			}
			else
			{
				UIPopupShortcut.CreateServerRequestFailed(result);
			}
		});
	}

	/// <summary>
	/// Cancels a pending withdrawal of the account the player tried to sign in with (the login was
	/// refused with USER_STATE_WIDTHDRAW); the player then signs in again.
	/// </summary>
	public static void CancelWithdraw(Action<MaldivesResult> callback)
	{
		// The refused login's platform is its channel's (a refused login keeps no login platform).
		PlatformType platform = GameService.loginPlatform;
		if (MaldivesChannelManager.curChannel != null)
		{
			platform = MaldivesChannelManager.curPlatform;
		}
		else
		{
			platform = (platform == PlatformType.None) ? PlatformType.Guest : platform;
			MaldivesChannelManager.Select(platform);
		}
		JsonData packet = GameService.MakeLoginPacket(platform);
		packet["GAME_TOKEN"] = GameService.gameToken;
		MaldivesUnityController.Instance.SendPacket("GameAuth/CancelWithdraw", packet, (MaldivesResult result, JsonData req, JsonData ack) =>
		{
			GameService.Invoke(callback, result);
		});
	}

	/// <summary>
	/// Forgets the session held in memory (the game restarts and signs in again with the kept token).
	/// </summary>
	public static void OnReset()
	{
		GameService.isLogin = false;
		GameService.sessionKey = null;
		GameService.memberIdx = 0;
		GameService.linkedPlatforms = new List<PlatformInfo>();
	}

	private static void ClearLogin()
	{
		GameService.OnReset();
		GameService.gameToken = null;
		GameService.loginPlatform = PlatformType.None;
	}

	//--------------------------------------------------------------
	// Game data
	//--------------------------------------------------------------
	/// <summary>
	/// Requests the player's game data ("Game/requestGameData") and hands it on as an Intent: each key
	/// of the answer with the object its reader takes (GameDataTypes), the others as JsonData.
	/// </summary>
	public static void LoadGameData(Action<MaldivesResult, Intent> callback)
	{
		MaldivesUnityController.Instance.SendPacket("Game/requestGameData", new JsonData(), (MaldivesResult result, JsonData req, JsonData ack) =>
		{
			Intent it = null;
			if (result.isSuccess)
			{
				if (ack.ContainsKey("SERVER_TIME"))
				{
					CommonUtil.RefreshServerTime(ack);
				}
				it = GameService.ToIntent(ack);
			}
			if (callback != null)
			{
				callback(result, it);
			}
		});
	}

	private static Intent ToIntent(JsonData ack)
	{
		Intent it = new Intent();
		foreach (string key in ack.Keys)
		{
			if (key == "RESULT_CODE")
			{
				continue;
			}
			object typed;
			string typeName;
			if (GameService.ReadTyped(key, ack[key], out typed))
			{
				it[key] = typed;
			}
			else if (GameService.GameDataTypes.TryGetValue(key, out typeName))
			{
				it[key] = JsonMapper.ToObject(ack[key] == null ? "null" : ack[key].ToJson(), GameService.ResolveType(typeName));
			}
			else
			{
				it[key] = ack[key];
			}
		}
		return it;
	}

	/// <summary>
	/// The game data values read straight into the types their readers cast to.
	/// </summary>
	private static bool ReadTyped(string key, JsonData value, out object typed)
	{
		switch (key)
		{
		case "DIVISION_RANKING":
			typed = (value != null) ? DivisionRanking.Parse(value) : null;
			return true;
		case "CLAN_LEVEL_TABLE":
			typed = GameService.Map<List<Marlboro.Clan.ClanLevelExpInfo>>(value);
			return true;
		case "PLAYER_STAT":
			typed = GameService.Map<StatData>(value);
			return true;
		case "FACE_INFO_LIST":
			typed = GameService.Map<List<FaceInfoStatus>>(value);
			return true;
		case "CRM_LIST":
			typed = GameService.Map<List<CRMConditionInfo>>(value);
			return true;
		case "PURCHASED_SKILLS":
			typed = GameService.Map<List<Evdebex.Skill.SkillItem>>(value);
			return true;
		case "SKILL_SLOTS":
			typed = GameService.Map<List<Evdebex.Skill.SkillSlotItem>>(value);
			return true;
		case "PURCHASED_GEARS":
			typed = GameService.Map<List<Marlboro.Experience.ExperienceData>>(value);
			return true;
		case "USER_INVENTORY":
		case "EQUIPPED_COSTUMES":
			typed = GameService.Map<List<InventoryItem>>(value);
			return true;
		case "GEAR_LIST":
			typed = GameService.Map<List<GearItem>>(value);
			return true;
		case "SUBSCRIPTION_INFO":
			typed = GameService.Map<List<SubscriptionInfo>>(value);
			return true;
		case "SUBSCRIPTION_STATUS":
		case "LOSING_STREAK":
		case "LAST_LOGIN_TERM":
			typed = (value != null) ? (int)value : 0;
			return true;
		case "IS_LOGIN_RESTORE":
		case "BLINDMATCH_ON":
		case "DISABLE_GEAR_MODIFY":
			typed = value != null && (bool)value;
			return true;
		default:
			typed = null;
			return false;
		}
	}

	private static T Map<T>(JsonData value) where T : class
	{
		return (value != null) ? JsonMapper.ToObject<T>(value.ToJson()) : null;
	}

	/// <summary>
	/// The type of a name of GameDataTypes: a System type, a game type found by its name (a Marlboro
	/// one first, where the name is used twice), or a list of one.
	/// </summary>
	private static Type ResolveType(string typeName)
	{
		Type type;
		if (GameService.resolvedTypes.TryGetValue(typeName, out type))
		{
			return type;
		}
		if (typeName.StartsWith("List<") && typeName.EndsWith(">"))
		{
			type = typeof(List<>).MakeGenericType(GameService.ResolveType(typeName.Substring(5, typeName.Length - 6)));
		}
		else
		{
			type = Type.GetType("System." + typeName);
			if (type == null)
			{
				foreach (Type candidate in typeof(GameService).Assembly.GetTypes())
				{
					if (candidate.Name != typeName || candidate.IsNested)
					{
						continue;
					}
					if (type == null || (candidate.Namespace != null && candidate.Namespace.StartsWith("Marlboro")))
					{
						type = candidate;
					}
				}
			}
			if (type == null)
			{
				throw new InvalidOperationException("No game data type named " + typeName);
			}
		}
		GameService.resolvedTypes[typeName] = type;
		return type;
	}

	private static void Invoke(Action<MaldivesResult> callback, MaldivesResult result)
	{
		if (callback != null)
		{
			callback(result);
		}
	}
}
