using System;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using GameServer;
using UnityEngine.StandIn;
using Xunit;

namespace Program.Tests
{
    // The champion league as a player goes through it from the lobby's League button: the opponent search, the
    // shield the attack ends, the fight and its result.
    public class LeagueTests
    {
        // The League button opens the opponent search; Search pays the search (30 gold at its leader score, MatchCostTable) and shows the
        // opponent the server picked, with the trophies and the gold a win over it brings.
        [Fact]
        public void Search_in_the_champion_league_finds_an_opponent_and_shows_what_a_win_brings()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("League");
                game.Tap("Search");
                JsonObject match = Picked(game);
                string screen = game.WaitFor("\"" + Json.Long(match, "ACQUIRABLE_SCORE") + "\"");
                Assert.Contains("\"" + Json.Long(match, "LOOTABLE_GOLDS") + "\"", screen);
                Assert.Contains("\"4970\"", screen.Replace(",", ""));
            }
        }

        // The search panel's blind match: a blind search pays the search and starts the fight with the opponent
        // it finds, unseen; the free search (the popup's ad) finds an opponent without gold, for a view of the
        // member's ad unit. Both stay on the server over a restart.
        [Fact]
        public void A_blind_search_fights_the_opponent_found_and_a_free_search_costs_an_ad_view_instead_of_gold()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("League");
                game.Tap("Blind");
                Member me = game.State.FindMember(1001);
                game.WaitFor("[BlindMatchPopup]");
                game.Tap("FreeSearch");
                Picked(game);
                Assert.Equal(5000, me.Gold);
                Assert.Equal(2, Json.Int(Json.Find(Json.List(me.Data, "AD_INFO_LIST"), "AD_ID", 1), "REMAIN_COUNT"));

                game.Tap("Blind");
                game.Tap("BlindSearch");
                Assert.True(game.RunUntil(() => Json.String(Json.Object(me.Record, "MATCH"), "STATE") == "fighting"), Game.Screen());
                game.WaitFor("\"Round 1\"");
                Assert.Equal(5000 - 10 * 3, me.Gold);
                game.Restart();
                Assert.Equal(9, Json.Long(game.State.FindMember(1001).User, "AP"));
                Assert.Equal(2, Json.Int(Json.Find(Json.List(game.State.FindMember(1001).Data, "AD_INFO_LIST"), "AD_ID", 1), "REMAIN_COUNT"));
            }
        }

        // The AP a fight spent comes back a term (the client's AP_CHARGE_TERM) after it was spent, as the lobby counts it
        // down: the server charges it by the charge time it keeps.
        [Fact]
        public void The_ap_a_fight_spent_comes_back_after_its_term()
        {
            using (Game game = Game.Lobby())
            {
                Member me = FightTests.StartLeagueFight(game);
                Assert.Equal(9, Json.Long(me.User, "AP"));
                Assert.InRange(PCDataManager.instance.ChargeRemain.TotalSeconds, 590, 600);
                // The term goes by on the server's clock (the real one): the charge time it kept is a term older.
                me.User["LAST_AP_CHARGE_TIME"] = Json.Long(me.User, "LAST_AP_CHARGE_TIME") - System.TimeSpan.FromSeconds(600).Ticks;
                game.Restart();
                game.TouchToStart();
                Assert.Equal(10, Json.Long(me.User, "AP"));
            }
        }

        // With no AP left for the fight, the search is refused and costs nothing.
        [Fact]
        public void Without_the_fights_AP_the_search_is_refused_and_costs_no_gold()
        {
            using (Game game = Game.Lobby())
            {
                Member me = game.State.FindMember(1001);
                me.User["AP"] = 0;
                game.Tap("League");
                game.Tap("Search");
                game.WaitFor("[CommonPopup]");
                Assert.Equal(5000, me.Gold);
                Assert.False(me.Record.ContainsKey("MATCH"));
            }
        }

        // The opponent the server picked for the search, once the server has it.
        private static JsonObject Picked(Game game)
        {
            Member me = game.State.FindMember(1001);
            Assert.True(game.RunUntil(() => Json.String(Json.Object(me.Record, "MATCH"), "STATE") == "picked"), Game.Screen());
            return Json.Object(me.Record, "MATCH");
        }

        // A player under a gold shield who attacks is warned that the attack ends the shield; OK breaks it on
        // the server and the fight starts.
        [Fact]
        public void Attacking_under_a_gold_shield_asks_first_and_breaks_the_shield()
        {
            using (Game game = Game.Lobby())
            {
                Member me = game.State.FindMember(1001);
                me.User["GOLD_PROTECT_EXPIRE_TIME"] = DateTime.UtcNow.AddHours(2).Ticks;
                game.Tap("League");
                game.Tap("Search");
                Picked(game);
                game.Tap("Fight");
                game.WaitFor("Attacking ends your gold shield");
                game.Tap("OK");
                Assert.True(game.RunUntil(() => Json.String(Json.Object(me.Record, "MATCH"), "STATE") == "fighting"), Game.Screen());
                Assert.Equal(0, Json.Long(me.User, "GOLD_PROTECT_EXPIRE_TIME"));
            }
        }

        // Cancel on the shield's warning keeps the shield: no fight starts.
        [Fact]
        public void Cancel_on_the_shield_warning_keeps_the_shield()
        {
            using (Game game = Game.Lobby())
            {
                Member me = game.State.FindMember(1001);
                long shield = DateTime.UtcNow.AddHours(2).Ticks;
                me.User["GOLD_PROTECT_EXPIRE_TIME"] = shield;
                game.Tap("League");
                game.Tap("Search");
                Picked(game);
                game.Tap("Fight");
                game.WaitFor("Attacking ends your gold shield");
                game.Tap("Cancel");
                Assert.DoesNotContain("[CommonPopup]", Game.Screen());
                Assert.Equal(shield, Json.Long(me.User, "GOLD_PROTECT_EXPIRE_TIME"));
                Assert.Equal("picked", Json.String(Json.Object(me.Record, "MATCH"), "STATE"));
                game.Restart();
                Assert.Equal(shield, Json.Long(game.State.FindMember(1001).User, "GOLD_PROTECT_EXPIRE_TIME"));
            }
        }

        // The fight against the opponent found runs (the round screen: round, both boxers' points); giving
        // it up from the pause popup ends it as a loss: the server keeps the result (the score lost, the fight in the
        // match log) and the result screen shows the loss and the experience; Next goes back to the search.
        [Fact]
        public void A_league_fight_given_up_is_a_loss_the_server_keeps_and_the_result_screen_shows()
        {
            using (Game game = Game.Lobby())
            {
                Member me = game.State.FindMember(1001);
                game.Tap("League");
                game.Tap("Search");
                JsonObject match = Picked(game);
                game.Tap("Fight");
                game.PauseTheRound();
                game.Tap("GiveUp");
                string result = game.WaitFor("Next [button]");
                Assert.Contains("\"LOSE\"", result);
                Assert.Contains("\"Gave up\"", result);
                long exp = Json.Long(Json.Section(game.State.Doc, "match"), "loseExp") * Json.Long(match, "ENEMY_LEVEL");
                Assert.Contains("\"+" + exp + " EXP\"", result);
                Assert.Equal(90, me.LeagueScore);
                Assert.False(me.Record.ContainsKey("MATCH"));
                Assert.False(Json.Bool(Json.Objects(Json.List(me.Record, "MATCH_LOG")).First(), "WIN"));
                game.Tap("Next");
                game.WaitFor("Search [button]");
            }
        }

        // The pause button stops the fight: the round's clock stands while the pause popup is up; Resume lets
        // it run again.
        [Fact]
        public void Pause_stops_the_round_clock_and_resume_lets_it_run_again()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("League");
                game.Tap("Search");
                Picked(game);
                game.Tap("Fight");
                game.PauseTheRound();
                Player.Settle();
                string paused = RoundTime();
                Player.RunFor(3f);
                Assert.Equal(paused, RoundTime());
                game.Tap("Resume");
                Assert.False(Game.Active("GiveUp"));
                // The fight resumes after a count of two seconds of real time.
                Assert.True(game.RunUntil(() => { Thread.Sleep(100); return RoundTime() != paused; }), Game.Screen());
            }
        }

        // A league fight may come with a lucky mission (the server's chance, here always): a popup tells of it
        // before the fight, and the round screen shows what it asks for the bonus gold.
        [Fact]
        public void A_lucky_mission_of_the_league_fight_shows_on_the_round_screen()
        {
            using (Game game = Game.Lobby())
            {
                Json.Section(game.State.Doc, "match")["luckyMissionRate"] = 1.0;
                game.Tap("League");
                game.Tap("Search");
                JsonObject match = Picked(game);
                game.Tap("Fight");
                game.WaitFor("[UnexpectedMissionPopup]");
                game.Tap("Start");
                game.WaitFor("\"Lucky mission: guard 3 times and win\"");
                Assert.Equal(2001, Json.Long(Json.Object(match, "LUCKY_MISSION"), "NPC_MISSION_IDX"));
            }
        }

        // A member whose super rich staff is placed may be offered the staff's missions at the fight's start
        // (the server's chance, here always); the player takes one (go down at most 2 times, its bet paid) and the
        // fight starts with it; won, it pays the mission's reward, and the result screen's Ad, watched, pays it once
        // more (the ad unit MissionBonus), once, kept over a restart.
        [Fact]
        public void A_staff_mission_taken_before_the_league_fight_and_won_pays_its_reward_and_the_ad_bonus_once()
        {
            using (Game game = Game.Lobby())
            {
                Member me = game.State.FindMember(1001);
                Json.Object(Json.Section(game.State.Doc, "match"), "staffMission")["rate"] = 1.0;
                Json.Section(me.Data, "SUPERRICH_SLOT")["equipped_staff_item_id"] = 3;
                me.User["WINNING_BONUS_COUNT"] = 0;
                game.Tap("League");
                game.Tap("Search");
                JsonObject match = Picked(game);
                long gold = me.Gold + Json.Long(match, "LOOTABLE_GOLDS") - 200 + 800;
                game.Tap("Fight");
                string offer = game.WaitFor("\"Last 2 rounds\"");
                Assert.Contains("\"Go down at most 2 times\"", offer);
                game.Tap("Mission2");
                game.WaitFor("\"Round 1\"");
                Assert.Equal(12, Json.Long(Json.Object(match, "STAFF_MISSION"), "ID"));
                Assert.Contains("\"800\"", ArcadeTests.WinByKnockOut(game));
                Assert.Equal(gold, me.Gold);
                game.Tap("Ad");
                Assert.True(game.RunUntil(() => me.Gold == gold + 800), Game.Screen());
                game.WaitFor("\"1600\"");
                Assert.False(me.Record.ContainsKey("STAFF_MISSION_DONE"));

                game.Restart();
                Assert.Equal(gold + 800, game.State.FindMember(1001).Gold);
            }
        }

        // When the first round's time runs out the break comes with its choices; the player takes recovery: the
        // health the opponent's punches took comes back (a share of the full health), and the second round starts.
        [Fact]
        public void At_the_break_the_player_takes_recovery_and_the_second_round_starts()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("League");
                game.Tap("Search");
                Picked(game);
                game.Tap("Fight");
                game.WaitFor("\"Round 1\"");
                game.WaitFor("\"Break time\"");
                Assert.Contains("Rage [button]", Game.Screen());
                float health = GameManager.player.curHP;
                game.Tap("Recovery");
                game.WaitFor("\"Round 2\"");
                Assert.Equal(1, GameManager.player.gameResultAttribute.BreakTimeHpRecoverCount);
                float recovered = System.Math.Min(GameManager.player.maxHP, health + GameManager.player.maxHP * 0.2f);
                Assert.True(GameManager.player.curHP >= recovered, GameManager.player.curHP + " of " + health + " recovered");
            }
        }

        // With the four reward box slots full, League first tells that a fight's box finds no slot; its OK goes on
        // to the search.
        [Fact]
        public void With_the_box_slots_full_league_tells_of_it_and_goes_on_to_the_search()
        {
            using (Game game = RecordsTests.Lobby((Game g) =>
            {
                foreach (JsonNode slot in Json.List(Json.Section(g.State.FindMember(1001).Data, "TIMEBOX_INFO"), "slot_list"))
                {
                    slot["box_id"] = 11;
                }
            }))
            {
                game.Tap("League");
                string popup = game.WaitFor("[RewardMessegePopup]");
                Assert.Contains("\"Box slots full\"", popup);
                Assert.Contains("OK [button] \"Open boxes\"", popup);
                game.Tap("OK");
                game.WaitFor("Search [button]");
                Assert.DoesNotContain("[RewardMessegePopup]", Game.Screen());
                Assert.Empty(Player.Errors);
            }
        }

        private static string RoundTime()
        {
            return Player.FindTarget("RoundPanel/Time").GetComponent<UILabel>().text;
        }
    }
}
