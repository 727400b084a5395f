using System.Collections.Generic;
using System.Text.Json.Nodes;
using GameServer;
using UnityEngine.StandIn;
using Xunit;

namespace Program.Tests
{
    // The clan's donation, ranking and season reward, skills and war, from the clan screen.
    public class ClanTests
    {
        // The clan screen's Donate opens the donation screen; two spare gloves picked, one of them exclusive, asked
        // about and donated leave the player and raise the clan's donation points to its first box, kept over a restart.
        [Fact]
        public void Two_gloves_donated_raise_the_clan_to_its_donation_box()
        {
            using (Game game = Game.LobbyInClan(4001, ClanService.Normal))
            {
                Member member = game.State.FindMember(1001);
                game.Tap("Menu");
                game.Tap("Clan");
                game.WaitFor("Train hard, fight fair");
                game.Tap("Donate");
                game.WaitFor("No donation reward");
                // The first row and the last one.
                game.Tap("Gloves/List/Item(Clone)");
                game.Tap("Item(Clone)");
                Assert.Contains("\"+100\"", game.WaitFor("Picked"));
                game.Tap("ClanDonationPanel/Donate");
                Assert.Contains("\"Exclusive gloves: 1\"", game.WaitFor("[PremiumGearCheckPopup]"));
                game.Tap("PremiumGearCheckPopup/OK");

                JsonObject clan = ClanService.Find(game.State, 4001);
                Assert.True(game.RunUntil(() => Json.Long(clan, "DonationPoint") == 100), Game.Screen());
                Assert.Equal(3, Json.List(member.Data, "GEAR_LIST").Count);
                Assert.Equal(100, Json.Int(Json.Find(Json.List(clan, "MEMBERS"), "MemberIdx", 1001), "DONATION_POINT"));
                game.WaitFor("Donation reward: Clan donation box");
                game.Tap("Rewards");
                game.WaitFor("[ClanRewardScrollPopup]");
                Assert.True(Game.Active("Level1/On") && !Game.Active("Level2/On"), Game.Screen());

                game.Restart();
                game.TouchToStart();
                game.Tap("Menu");
                game.Tap("Clan");
                game.Tap("Donate");
                Assert.Contains("\"100\"", game.WaitFor("Donation reward: Clan donation box"));
                Assert.Single(System.Text.RegularExpressions.Regex.Matches(Game.Screen(), "Item\\(Clone\\)"));
                Assert.Empty(Player.Errors);
            }
        }

        // A member's clan screen has the ranking tabs, the clans by all-time points and by the season's; the clan
        // ranked first in the season before: the season tab offers its reward, and Get mails it, once (kept).
        [Fact]
        public void A_member_sees_the_season_ranking_and_claims_the_season_reward()
        {
            using (Game game = Game.LobbyInClan(4001, ClanService.Normal))
            {
                Member member = game.State.FindMember(1001);
                JsonObject clan = ClanService.Find(game.State, 4001);
                clan["LastSeasonNo"] = ClanService.Season(game.State) - 1;
                clan["LastSeasonPoint"] = 900;
                game.Tap("Menu");
                game.Tap("Clan");
                game.WaitFor("Train hard, fight fair");
                game.Tap("RankTab");
                string ranking = game.WaitFor("Night Owls");
                Assert.True(ranking.IndexOf("Iron Gloves") < ranking.IndexOf("Night Owls"), ranking);

                game.Tap("SeasonRankTab");
                string season = game.WaitFor("[ClanSeasonRewardPopup]");
                season = season.Substring(season.IndexOf("[List]"));
                Assert.True(season.IndexOf("\"1300\"") < season.IndexOf("\"1200\""), season);
                Assert.Contains("\"Rank 1\"", season);
                game.Tap("ClanSeasonRewardPopup/Get");
                JsonArray mails = Json.List(member.Record, "MAIL");
                Assert.True(game.RunUntil(() => mails.Count == 2), Game.Screen());
                Assert.Equal(1000, Json.Long(Json.Object(mails[1].AsObject(), "MailReward"), "VALUE"));

                game.Restart();
                game.TouchToStart();
                game.Tap("Menu");
                game.Tap("Clan");
                game.WaitFor("Train hard, fight fair");
                game.Tap("SeasonRankTab");
                game.WaitFor("Night Owls");
                game.Tap("RewardInfo");
                Assert.Contains("\"Rank 2 to 10\"", game.WaitFor("[ClanInfoSeasonRewardPopup]"));
                Assert.False(Game.Active("ClanSeasonRewardPopup"));
                Assert.Equal(2, mails.Count);
                Assert.Empty(Player.Errors);
            }
        }

        // The clan screen's ClanSkill shows the clan's skills; the master buys one and raises its ability (the price
        // shown first), the top menu's gold following each price; kept over a restart.
        [Fact]
        public void The_master_buys_a_clan_skill_and_raises_it()
        {
            using (Game game = Game.LobbyInClan(4002, ClanService.Master))
            {
                Member member = game.State.FindMember(1001);
                JsonArray skills = Json.List(ClanService.Find(game.State, 4002), "CLAN_SKILLS");
                game.Tap("Menu");
                game.Tap("Clan");
                game.WaitFor("Late sparring every day");
                game.Tap("ClanSkill");
                Assert.Contains("\"Not bought\"", game.WaitFor("Clan fury"));
                game.Tap("Buy");
                Assert.True(game.RunUntil(() => skills.Count == 1 && member.Gold == 4200), Game.Screen());
                Assert.Contains("\"4200\"", game.WaitFor("\"Lv.0\""));
                game.Tap("Upgrade");
                Assert.Contains("\"200\"", game.WaitFor("[SkillUpgradeInfoPopup]"));
                game.Tap("SkillUpgradeInfoPopup/OK");
                Assert.True(game.RunUntil(() => Json.Int(skills[0].AsObject(), "ABILITY_LEVEL_1") == 1), Game.Screen());
                Assert.Contains("\"4000\"", game.WaitFor("\"Lv.1\""));
                Assert.Equal(4000, member.Gold);

                game.Restart();
                game.TouchToStart();
                game.Tap("Menu");
                game.Tap("Clan");
                game.Tap("ClanSkill");
                Assert.Contains("\"Lv.1\"", game.WaitFor("Clan fury"));
                Assert.Empty(Player.Errors);
            }
        }

        // By play: the player founds a clan, which the server matches in the clan war running now; the master buys
        // the clan skill, the slot's refusal without spirit gold is told, two attacks (given up) pay the spirit gold
        // that opens a clan skill slot, and the skill is equipped in it, kept over a restart.
        [Fact]
        public void A_founded_clan_fights_its_war_for_spirit_gold_and_equips_a_clan_skill()
        {
            using (Game game = Game.Lobby())
            {
                Member member = game.State.FindMember(1001);
                game.Tap("Menu");
                game.Tap("Clan");
                game.WaitFor("Iron Gloves");
                game.Tap("CreateClan");
                Assert.True(Player.TypeText("ClanName", "Southpaws"));
                game.Tap("ClanCreatePopup/Create");
                game.WaitFor("Southpaws");
                game.Tap("ClanSkill");
                game.WaitFor("Clan fury");
                game.Tap("Buy");
                game.Tap("OpenSlot");
                game.Tap("SkillSlotPurchasePopup/Open");
                Assert.Contains("\"Not enough spirit gold.\"", game.WaitFor("[CommonPopup]"));
                game.Tap("CommonPopup/OK");
                game.Tap("SkillSlotPurchasePopup/CancelSlot");
                game.Tap("ClanSkillPopup/Close");
                for (int attack = 0; attack < 2; attack++)
                {
                    game.Tap("ClanWar");
                    game.WaitFor("Attacks " + attack + "/3");
                    game.WaitFor("\"Stage 1\"");
                    game.Tap("Stages/Row(Clone)");
                    game.WaitFor("Quick Feet");
                    game.Tap("ClanWarPopup/Fight");
                    game.GiveUpTheFight();
                    game.Tap("Next");
                    game.WaitFor("[ClanMainPanel]");
                }
                Assert.Equal(100, Json.Long(member.User, "SPIRIT_GOLD"));
                game.Tap("ClanSkill");
                game.Tap("OpenSlot");
                game.Tap("SkillSlotPurchasePopup/Open");
                JsonObject slot = Json.Object(member.Data, "CLAN_SKILL_SLOT");
                Assert.True(game.RunUntil(() => Json.Int(slot, "OpenSlotCount") == 1 && Game.Active("Equip")), Game.Screen());
                game.Tap("Equip");
                Assert.True(game.RunUntil(() => Json.Int(slot, "ClanSkillSlot_1") == 301), Game.Screen());
                Assert.Equal(0, Json.Long(member.User, "SPIRIT_GOLD"));

                game.Restart();
                game.TouchToStart();
                game.Tap("Menu");
                game.Tap("Clan");
                game.Tap("ClanSkill");
                game.WaitFor("\"Equipped\"");
                Assert.Empty(Player.Errors);
            }
        }

        // The clan screen's ClanWar shows the war of the member's clan: the member's attacks and the rival clan's
        // stages; a stage's defender picked is fought in the clan fight (given up here), the result sent, and Next goes
        // back to the clan screen; the attack and its battle log are kept over a restart.
        [Fact]
        public void A_member_attacks_a_rival_stage_in_the_clan_war()
        {
            using (Game game = Game.LobbyInClan(4001, ClanService.Normal))
            {
                Member member = game.State.FindMember(1001);
                JsonObject war = ClanWarService.Current(game.State, 4001);
                game.Tap("Menu");
                game.Tap("Clan");
                game.WaitFor("Train hard, fight fair");
                game.Tap("ClanWar");
                // The attacks come with the war, the rival's stages with a request after it.
                Assert.Contains("Attacks 0/3", game.WaitFor("\"Stage 1\""));
                game.Tap("Stages/Row(Clone)");
                game.WaitFor("Quick Feet");
                game.Tap("ClanWarPopup/Fight");
                game.GiveUpTheFight();
                JsonArray logs = Json.List(war, "LOGS");
                Assert.True(game.RunUntil(() => logs.Count == 1), Game.Screen());
                Assert.Equal("Quick Feet", Json.String(logs[0].AsObject(), "TargetMemberName"));
                Assert.False(Json.Bool(logs[0].AsObject(), "IsWin"));
                Assert.Equal(50, Json.Long(member.User, "SPIRIT_GOLD"));
                game.Tap("Next");
                game.WaitFor("[ClanMainPanel]");

                game.Restart();
                game.TouchToStart();
                game.Tap("Menu");
                game.Tap("Clan");
                game.Tap("ClanWar");
                game.WaitFor("Attacks 1/3");
                Assert.Empty(Player.Errors);
            }
        }

        // The clan server's refusals: the equipped glove isn't donated, a season reward the clan didn't win isn't paid,
        // a plain member buys no clan skill, an attack past the war's attacks and a result of no attack started count
        // for nothing.
        [Fact]
        public void The_clan_server_refuses_what_its_rules_forbid()
        {
            using (Game game = Game.LobbyInClan(4001, ClanService.Normal))
            {
                Member member = game.State.FindMember(1001);
                JsonObject clan = ClanService.Find(game.State, 4001);
                JsonObject war = ClanWarService.Current(game.State, 4001);
                Json.Section(war, "ATTACKS")["1001"] = 3;
                List<bool> refused = new List<bool>();
                MaldivesUnity.ClanService.DonateItem(new List<long> { 5 }, (result, points, info) => refused.Add(!result.isSuccess));
                MaldivesUnity.ClanService.RequestGetSeasonReward(result => refused.Add(!result.isSuccess));
                MaldivesUnity.ClanService.RequestPurchaseClanSkill(4001, 301, (result, type, money, skill) => refused.Add(!result.isSuccess));
                MaldivesUnity.ClanService.RequestGameStart(1, 4001, 4002, 900002, (result, matchIdx, reward, exp, logs) => refused.Add(!result.isSuccess));
                MaldivesUnity.ClanService.RequestGameResult(1, 4002, 900002, 1, new Marlboro.Clan.ClanMatchAnalytics(), (result, matchResult, stage, point, log, logs) => refused.Add(!result.isSuccess));
                Assert.True(game.RunUntil(() => refused.Count == 5), Game.Screen());
                Assert.DoesNotContain(false, refused);
                Assert.Equal(0, Json.Long(clan, "DonationPoint"));
                Assert.Equal(5, Json.List(member.Data, "GEAR_LIST").Count);
                Assert.Empty(Json.List(clan, "CLAN_SKILLS"));
                Assert.Empty(Json.List(war, "LOGS"));
                Assert.Equal(0, Json.Long(member.User, "SPIRIT_GOLD"));
            }
        }

        // In the clan war: knocked down, the round panel's Recovery asks for one of the clan's drinks
        // (CommonReaffirmedPopup); OK uses it on the server and the boxer gets up, the clan one drink fewer, kept.
        [Fact]
        public void A_member_down_in_the_clan_war_gets_up_on_a_clan_drink()
        {
            using (Game game = Game.LobbyInClan(4001, ClanService.Normal))
            {
                JsonObject drinks = Json.Section(Json.Object(Json.Section(game.State.Doc, "clan"), "war"), "drinks");
                game.Tap("Menu");
                game.Tap("Clan");
                game.WaitFor("Train hard, fight fair");
                game.Tap("ClanWar");
                game.WaitFor("\"Stage 1\"");
                game.Tap("Stages/Row(Clone)");
                game.Tap("ClanWarPopup/Fight");
                FightTests.HoldTheOpponent(game);
                GameManager.player.curDP = 1;
                GameManager.enemy.Command(CommandID.Jab_L);
                Assert.True(game.RunUntil(() => Game.Active("Recovery")), Game.Screen());
                game.Tap("Recovery");
                game.WaitFor("[CommonReaffirmedPopup]");
                game.Tap("CommonReaffirmedPopup/OK");
                Assert.True(game.RunUntil(() => GameManager.rounding), Game.Screen());
                Assert.False(GameManager.player.isDown);
                Assert.Equal(2, Json.Int(drinks, "4001"));
                game.Restart();
                game.TouchToStart();
                game.Tap("Menu");
                game.Tap("Clan");
                game.Tap("ClanWar");
                game.WaitFor("\"Stage 1\"");
                game.Tap("Stages/Row(Clone)");
                game.WaitFor("Quick Feet");
                Assert.Equal(2, MonoSingleton<ClanManager>.instance.myClanInventory.OffenceRecoveryDrink);
                Assert.Empty(Player.Errors);
            }
        }
    }
}
