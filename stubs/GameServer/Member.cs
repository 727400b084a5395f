// Stands in for the game's server: one member (account) of its state. The record holds the member's number, game
// token and linked platforms, and under DATA its game data in the form the client reads it, one section per
// answer key (USER_DATA, WEALTH_DATA, USER_INVENTORY, ...). Handlers change the sections; answers copy them.
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class Member
	{
		public const string PriceGold = "G";
		public const string PriceCash = "C";

		public Member(JsonObject record)
		{
			this.Record = record;
		}

		public JsonObject Record { get; private set; }

		public long Idx
		{
			get { return Json.Long(this.Record, "MEMBER_IDX"); }
		}

		public string GameToken
		{
			get { return Json.String(this.Record, "GAME_TOKEN", string.Empty); }
		}

		/// <summary>
		/// The platforms that sign in to this member: [{PLATFORM_TYPE, PLATFORM_ID}] (the login's PLATFORM_LIST).
		/// </summary>
		public JsonArray Platforms
		{
			get { return Json.List(this.Record, "PLATFORM_LIST"); }
		}

		public JsonObject Data
		{
			get { return Json.Section(this.Record, "DATA"); }
		}

		public JsonObject User
		{
			get { return Json.Section(this.Data, "USER_DATA"); }
		}

		public JsonObject League
		{
			get { return Json.Section(this.Data, "PLAYER_LEAGUE_DATA"); }
		}

		public string UserName
		{
			get { return Json.String(this.User, "USER_NAME", string.Empty); }
		}

		public bool HasCharacter
		{
			get { return this.UserName.Length > 0; }
		}

		public int Level
		{
			get { return Json.Int(this.User, "LEVEL", 1); }
		}

		public long Gold
		{
			get { return Json.Long(this.User, "GOLD"); }
			set { this.User["GOLD"] = Math.Max(0, value); }
		}

		public int Cash
		{
			get { return Json.Int(this.User, "CASH"); }
			set { this.User["CASH"] = Math.Max(0, value); }
		}

		public long LeagueScore
		{
			get { return Json.Long(this.League, "SCORE"); }
			set { this.League["SCORE"] = Math.Max(0, value); }
		}

		public bool HasPlatform(int platformType, string platformId)
		{
			foreach (JsonObject link in Json.Objects(this.Platforms))
			{
				if (Json.Int(link, "PLATFORM_TYPE") == platformType && Json.String(link, "PLATFORM_ID", string.Empty) == platformId)
				{
					return true;
				}
			}
			return false;
		}

		public void Link(int platformType, string platformId)
		{
			if (this.HasPlatform(platformType, platformId))
			{
				return;
			}
			JsonObject link = Json.NewObject();
			link["PLATFORM_TYPE"] = platformType;
			link["PLATFORM_ID"] = platformId;
			this.Platforms.Add(link);
		}

		/// <summary>
		/// A new serial number for an item the member gets (inventory items and gear share them).
		/// </summary>
		public long NextSerial()
		{
			long sn = Json.Long(this.Record, "NEXT_SN", 1);
			this.Record["NEXT_SN"] = sn + 1;
			return sn;
		}

		/// <summary>
		/// One view of the member's ad unit (AD_INFO_LIST) used for the ad just watched: the unit, with a view fewer.
		/// </summary>
		public JsonObject UseAdView(long adId)
		{
			JsonObject unit = Json.Find(Json.List(this.Data, "AD_INFO_LIST"), "AD_ID", adId);
			if (unit == null || Json.Int(unit, "REMAIN_COUNT") <= 0)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no view left of ad " + adId);
			}
			unit["REMAIN_COUNT"] = Json.Int(unit, "REMAIN_COUNT") - 1;
			unit["USE_COUNT"] = Json.Int(unit, "USE_COUNT") + 1;
			return unit;
		}

		/// <summary>
		/// Takes a price in gold ("G") or cash ("C"); a member who hasn't enough is refused.
		/// </summary>
		public void Pay(string priceType, long amount)
		{
			if (amount <= 0)
			{
				return;
			}
			if (priceType == Member.PriceCash)
			{
				if (this.Cash < amount)
				{
					throw new ServerError(ErrorCode.NotEnoughCash, "not enough cash: " + this.Cash + " < " + amount);
				}
				this.Cash = (int)(this.Cash - amount);
			}
			else if (priceType == Member.PriceGold)
			{
				if (this.Gold < amount)
				{
					throw new ServerError(ErrorCode.NotEnoughGold, "not enough gold: " + this.Gold + " < " + amount);
				}
				this.Gold -= amount;
			}
			else
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "unknown price type " + priceType);
			}
		}

		/// <summary>
		/// Charges AP as the client counts it (PCDataManager.ChargeRemain): one each term (the seed's
		/// match.apChargeSeconds, the client's GameCustomTable AP_CHARGE_TERM) since LAST_AP_CHARGE_TIME, up to the
		/// level's maxAp. While AP is at the maximum or above it, or no charge time is kept yet, the term starts now.
		/// </summary>
		public void ChargeAp(GameState state)
		{
			long term = TimeSpan.FromSeconds(Json.Double(Json.Section(state.Doc, "match"), "apChargeSeconds")).Ticks;
			long now = GameState.Now;
			long last = Json.Long(this.User, "LAST_AP_CHARGE_TIME");
			long ap = Json.Long(this.User, "AP");
			long max = state.MaxAp(this.Level);
			if (ap >= max || last <= 0)
			{
				this.User["LAST_AP_CHARGE_TIME"] = now;
				return;
			}
			long charges = Math.Min((now - last) / term, max - ap);
			if (charges > 0)
			{
				this.User["AP"] = ap + charges;
				this.User["LAST_AP_CHARGE_TIME"] = ap + charges >= max ? now : last + charges * term;
			}
		}

		/// <summary>
		/// Adds experience within the level (LEVEL_EXP) and goes up a level each time it reaches the next level's
		/// requireExp of the level table. Gives the LEVELUP_RESULT the client shows.
		/// </summary>
		public JsonObject AddExp(long exp, GameState state)
		{
			int prevLevel = this.Level;
			long prevExp = Json.Long(this.User, "LEVEL_EXP");
			int level = prevLevel;
			long current = prevExp + Math.Max(0, exp);
			long need = state.RequireExp(level + 1);
			while (need > 0 && current >= need)
			{
				current -= need;
				level++;
				need = state.RequireExp(level + 1);
			}
			if (need <= 0)
			{
				// The top level: experience stops there.
				current = 0;
			}
			this.User["LEVEL"] = level;
			this.User["LEVEL_EXP"] = current;

			JsonObject result = Json.NewObject();
			result["PREV_LEVEL"] = prevLevel;
			result["PREV_CEXP"] = prevExp;
			result["CURRENT_LEVEL"] = level;
			result["CURRENT_CEXP"] = current;
			return result;
		}
	}
}
