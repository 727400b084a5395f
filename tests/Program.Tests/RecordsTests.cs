using System;
using System.Text.Json.Nodes;
using GameServer;
using MaldivesUnity.Util;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Program.Tests
{
    // The league's records: the leader board, last week's league, the defence record and the fights started from
    // them.
    public class RecordsTests
    {
        // The lobby's ranking button opens the leader board: my rank in my division, the division's ranking by
        // score (the seed's rankers and me), the reward of my rank and the week's rewards, and the whole league's
        // ranking on the total tab; the back key returns to the lobby.
        [Fact]
        public void The_ranking_button_shows_my_division_ranked_by_score_and_the_total_ranking()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("RankingButton");
                string board = game.WaitFor("\"My rank 3\"");
                Assert.Contains("\"Iron Jaw\" \"420\"", board);
                Assert.Contains("\"Quick Feet\" \"180\"", board);
                Assert.Contains("\"#4\" \"Low Guard\" \"40\"", board);
                Assert.Contains("\"500 gold\"", board);
                game.Tap("WeeklyReward");
                Assert.Contains("\"1st ~ 50th\"", game.WaitFor("[WeeklyRewardPopup]"));
                game.Tap("OK");

                game.Tap("TotalTab");
                string total = game.WaitFor("[TotalList]");
                Assert.Contains("\"Quick Feet\" \"180\" \"+1\"", total);
                Assert.Contains("\"Ironfist\" \"100\"", total);

                // The back key leaves the board for the lobby, the boxer back at its idle.
                Player.Command("back");
                Assert.True(game.RunUntil(() => Game.Active("MainPanel") && !Game.Active("LeaderBoard")), Game.Screen());
                Assert.Empty(Player.Errors);
            }
        }

        // A member who fought in a league week that has ended gets, on entering the lobby, last week's league
        // popup (the division's ranking with my row among its members, the reward) and the reward.
        [Fact]
        public void After_a_league_week_the_lobby_shows_last_weeks_ranking_and_pays_its_reward()
        {
            using (Game game = RecordsTests.Lobby((Game g) =>
                g.State.FindMember(1001).Record["LEAGUE_WEEK"] = LobbyService.Week(g.State) - 1))
            {
                Member me = game.State.FindMember(1001);
                string popup = game.WaitFor("[LeagueClosedPopup]");
                Assert.Contains("\"Ironfist\"", popup);
                Assert.Contains("\"Iron Jaw\"", popup);
                Assert.Contains("\"500 gold\"", popup);
                game.Tap("OK");
                Assert.DoesNotContain("[LeagueClosedPopup]", Game.Screen());
                Assert.Contains("\"5500\"", Game.Screen());
                Assert.Equal(5500, me.Gold);
            }
        }

        // A league fight lost that takes the score under its tier's (Tier2 from 200) tells, back in the lobby,
        // of the tier change (the boxes' grade with it); the score stays lowered over a restart.
        [Fact]
        public void A_fight_that_drops_the_tier_tells_of_it_in_the_lobby()
        {
            using (Game game = RecordsTests.Lobby((Game g) => g.State.FindMember(1001).LeagueScore = 205))
            {
                game.Tap("League");
                game.Tap("Search");
                game.Tap("Fight");
                Assert.Contains("\"LOSE\"", game.GiveUpTheFight());
                game.Tap("Next");
                game.Tap("Back");
                game.WaitFor("[BoxGradePopup]");
                game.Tap("OK");
                game.Restart();
                Assert.Equal(195, game.State.FindMember(1001).LeagueScore);
            }
        }

        // A member attacked while away is told of it in the lobby (wins, losses, trophies and gold), and the
        // sub-match menu's defence record lists the fight: the attacker, the result, the round, revenge.
        [Fact]
        public void An_attack_while_away_is_told_in_the_lobby_and_listed_in_the_defence_record()
        {
            using (Game game = RecordsTests.Lobby(RecordsTests.AttackedByIronJaw))
            {
                string told = game.WaitFor("[NewDefensePopup]");
                Assert.Contains("\"0 defended, 1 lost\"", told);
                Assert.Contains("\"Gold 300\"", told);
                game.Tap("OK");

                game.Tap("SubMatchButton");
                game.Tap("Record");
                string record = game.WaitFor("\"Iron Jaw\"");
                Assert.Contains("\"Lost\"", record);
                Assert.Contains("\"Trophies -10\"", record);
                Assert.Contains("\"Round 2, 20s\"", record);
                Assert.Contains("Revenge [button] \"Revenge\"", record);
            }
        }

        // The defence record's revenge button asks for the attacker's boxer and opens the revenge match; Fight
        // starts it on the server with the AP paid; the fight given up is a loss the result screen shows, and the
        // defence stays revenged over a restart.
        [Fact]
        public void Revenge_on_an_attacker_from_the_defence_record_is_fought_to_its_result()
        {
            using (Game game = RecordsTests.Lobby(RecordsTests.AttackedByIronJaw))
            {
                RecordsTests.DefenceRecord(game);
                game.Tap("Revenge");

                Assert.True(game.RunUntil(() => MonoSingleton<GameManager>.instance.CheckGameMode(GameType.RevengeWaitMode)));
                Assert.Equal("Iron Jaw", MonoSingleton<GameManager>.instance.searchedData.name);
                game.Tap("Fight");

                JsonObject match = Json.Object(game.State.FindMember(1001).Record, "MATCH");
                Assert.Equal("revenge fighting", Json.String(match, "STATE"));
                Assert.Equal(900001, Json.Long(match, "ENEMY_MEMBER_IDX"));
                Assert.Equal(9, Json.Long(game.State.FindMember(1001).User, "AP"));
                Assert.Contains("\"LOSE\"", game.GiveUpTheFight());

                game.Restart();
                JsonObject log = Json.Find(Json.List(game.State.FindMember(1001).Record, "MATCH_LOG"), "MATCH_SN", 77);
                Assert.True(Json.Bool(log, "IS_REVENGED"));
            }
        }

        // The attacker of a defence is a member whose gold the player took since in a league fight, so the server
        // has shielded it: the revenge's Fight does not start it (no AP paid), and the shielded opponent's notice says why.
        [Fact]
        public void A_revenge_on_an_attacker_the_server_has_shielded_since_tells_the_player_why_it_did_not_start()
        {
            using (Game game = RecordsTests.Lobby(RecordsTests.AttackedBySouthpaw))
            {
                game.WaitFor("[NewDefensePopup]");
                game.Tap("OK");
                FightTests.StartLeagueFight(game);
                Assert.Equal("Southpaw", MonoSingleton<GameManager>.instance.searchedData.name);
                ArcadeTests.WinByKnockOut(game);
                game.Tap("Next");
                game.Tap("Back");
                Assert.True(game.RunUntil(() => Game.Active("MainPanel")), Game.Screen());
                long ap = Json.Long(game.State.FindMember(1001).User, "AP");

                game.Tap("SubMatchButton");
                game.Tap("Record");
                game.WaitFor("\"Southpaw\"");
                game.Tap("Revenge");
                Assert.True(game.RunUntil(() => MonoSingleton<GameManager>.instance.CheckGameMode(GameType.RevengeWaitMode)), Game.Screen());
                game.Tap("Fight");
                string notice = game.WaitFor("[CommonImagePopup]");
                Assert.Contains("\"This boxer is shielded and cannot be challenged for now.\"", notice);
                Assert.Equal(ap, Json.Long(game.State.FindMember(1001).User, "AP"));
                Assert.Equal("revenge picked", Json.String(Json.Object(game.State.FindMember(1001).Record, "MATCH"), "STATE"));
            }
        }

        // The sub-match menu's group match shows the day's rivals (nearest my score, best first) with what a win
        // over the selected one brings and the fights left; choosing a rival and Fight starts the fight on the server;
        // given up, it is a loss that counts one of the day's fights, kept over a restart.
        [Fact]
        public void The_group_match_offers_the_days_rivals_and_fights_the_one_chosen_to_its_result()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("SubMatchButton");
                game.Tap("GroupMatch");
                string rivals = game.WaitFor("\"A win brings 22\"");
                Assert.Contains("[toggle on] \"Hook Master\" \"0\" \"#-\" \"- pts\"", rivals);
                Assert.Contains("\"Steady Hands\" \"0\" \"#-\" \"- pts\"", rivals);
                Assert.Contains("\"Low Guard\" \"0\" \"#4\" \"40 pts\"", rivals);
                Assert.Contains("\"Fights left 5/5\"", rivals);
                // Each card shows its rival's boxer, as the rival's camera renders it.
                Assert.All(UnityEngine.Object.FindObjectsOfType<Champion.UI.UIGroupMatchTarget>(),
                    card => Assert.IsType<RenderTexture>(card.transform.Find("Boxer").GetComponent<UITexture>().mainTexture));

                game.Tap("GroupMatchTarget(Clone)");
                Assert.Contains("[toggle on] \"Low Guard\"", game.WaitFor("\"A win brings 14\""));
                game.Tap("Fight");

                Member me = game.State.FindMember(1001);
                JsonObject match = Json.Object(me.Record, "MATCH");
                Assert.Equal("group fighting", Json.String(match, "STATE"));
                Assert.Equal(900003, Json.Long(match, "ENEMY_MEMBER_IDX"));
                Assert.Equal(9, Json.Long(me.User, "AP"));
                Assert.Contains("\"LOSE\"", game.GiveUpTheFight());
                game.Restart();
                Assert.Equal(1, Json.Int(Json.Object(game.State.FindMember(1001).Data, "GROUPMATCHINFO"), "MATCH_COUNT"));
            }
        }

        // The day's group fights used up, the panel offers the recharge (its cash price) and, for an ad, gives the
        // fights back: the ad view and the recharge stay on the server over a restart.
        [Fact]
        public void Used_up_group_fights_are_given_back_for_an_ad()
        {
            using (Game game = RecordsTests.Lobby(RecordsTests.GroupFightsUsedUp))
            {
                game.Tap("SubMatchButton");
                game.Tap("GroupMatch");
                Assert.Contains("\"5\"", game.WaitFor("\"Fights left 0/5\""));
                game.Tap("Recharge/Ad");
                game.WaitFor("\"Fights left 5/5\"");
                game.Restart();
                Member me = game.State.FindMember(1001);
                Assert.Equal(0, Json.Int(Json.Object(me.Data, "GROUPMATCHINFO"), "MATCH_COUNT"));
                Assert.Equal(0, Json.Int(Json.Find(Json.List(me.Data, "AD_INFO_LIST"), "AD_ID", 2), "REMAIN_COUNT"));
                Assert.Equal(120, me.Cash);
            }
        }

        // A promoter match the promoter has set shows its poster in the lobby; the poster opens the bout (both
        // boxers, the reward) and Play starts it on the server; given up, the offer is spent (the next one made, not set yet), kept
        // over a restart.
        [Fact]
        public void A_set_promoter_match_is_postered_in_the_lobby_and_played_from_its_poster_to_its_result()
        {
            using (Game game = RecordsTests.Lobby(RecordsTests.PromoterMatchSet))
            {
                Assert.Contains("Poster [button] \"Promoter match\" \"Reward\" \"1000\"", Game.Screen());
                game.Tap("Poster");
                string poster = game.WaitFor("[PromoterMatchPopup]");
                Assert.Contains("\"Friday night fight\"", poster);
                Assert.Contains("\"Ironfist\"\n", poster);
                Assert.Contains("\"Quick Feet\"", poster);
                Assert.Contains("\"Reward 1000\"", poster);

                game.Tap("Play");
                Member me = game.State.FindMember(1001);
                Assert.Equal("fighting", Json.String(Json.Object(me.Record, "PROMOTER"), "STATE"));
                Assert.Equal(9, Json.Long(me.User, "AP"));
                Assert.Contains("\"LOSE\"", game.GiveUpTheFight());
                game.Restart();
                Assert.Null(Json.String(Json.Object(game.State.FindMember(1001).Record, "PROMOTER"), "STATE"));
                Assert.False(Json.Bool(Json.Object(game.State.FindMember(1001).Data, "PROMOTERMATCH_INFO"), "MATCH_SCHEDULED"));
            }
        }

        // The league card's rank info opens the champion popup: my rank's reward, the division's ranking, a
        // Challenge on each ranker within reach; the challenge picks the ranker (the first), its wait screen's Fight starts it
        // (a ranker point and the AP paid), and the fight given up is a loss kept over a restart.
        [Fact]
        public void A_ranker_challenged_from_the_champion_popup_is_fought_to_its_result()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("RankInfo");
                Assert.Contains("\"500 gold\"", game.WaitFor("[ChampionLeaguePopup]"));
                game.Tap("Challenge");
                Assert.True(game.RunUntil(() => MonoSingleton<GameManager>.instance.CheckGameMode(GameType.RankerMatchWaitMode)), Game.Screen());
                Assert.DoesNotContain("[ChampionLeaguePopup]", Game.Screen());
                game.Tap("Fight");
                Member me = game.State.FindMember(1001);
                Assert.Equal(9, Json.Long(me.User, "AP"));
                Assert.Contains("\"LOSE\"", game.GiveUpTheFight());
                game.Restart();
                Assert.True(game.State.FindMember(1001).LeagueScore < 100);
            }
        }

        // A league fight's tape goes to the server with its result and is kept under the fight's match log.
        // A defence's tape is loaded by the defence record's Replay; Watch plays it back (ReplayFightMode, the
        // attacker as the opponent) at x1, the speed button takes it to x1.5, and the replay's report button reports the
        // attacker: the server marks the fight reported and counts one report off today's.
        [Fact]
        public void A_fights_tape_is_kept_and_a_defence_replay_is_watched_at_two_speeds_and_reported()
        {
            JsonObject tape;
            using (Game game = Game.Lobby())
            {
                game.Tap("League");
                game.Tap("Search");
                game.Tap("Fight");
                game.GiveUpTheFight();
                string url = Json.String((JsonObject)Json.List(game.State.FindMember(1001).Record, "MATCH_LOG")[0], "REPLAY_URL");
                tape = Json.Object(Json.Section(game.State.Doc, "replays"), url.Substring(url.IndexOf("id=") + 3));
                Assert.Equal("Ironfist", Json.String(Json.Object(tape, "Player1"), "UserName"));
                Assert.NotEmpty(Json.List(tape, "ActionList"));
            }
            using (Game game = RecordsTests.Lobby(RecordsTests.AttackedByIronJawOnTape))
            {
                RecordsTests.DefenceRecord(game);
                game.Tap("Replay");
                Assert.True(game.RunUntil(() => MonoSingleton<GameManager>.instance.CheckGameMode(GameType.ReplayWaitMode)), Game.Screen());
                game.Tap("Watch");
                Assert.True(game.RunUntil(() => MonoSingleton<GameManager>.instance.CheckGameMode(GameType.ReplayFightMode) && GameManager.rounding), Game.Screen());
                Assert.Equal("Iron Jaw", ReplayService.matchTargetProfile.UserName);
                Assert.Contains("\"x1\"", game.WaitFor("Speed [button]"));
                game.Tap("Speed");
                game.WaitFor("\"x1.5\"");

                game.Tap("ReportCheater");
                game.WaitFor("[CrackUserReportPopup]");
                game.Tap("Report");
                Assert.Contains("\"Report received\"", game.WaitFor("[CommonPopup]"));
                Member me = game.State.FindMember(1001);
                Assert.True(Json.Bool(Json.Find(Json.List(me.Record, "MATCH_LOG"), "MATCH_SN", 77), "IS_REPORTED"));
                Assert.Equal(2, Json.Int(me.User, "CRACKER_REPORT_COUNT"));
                // The replay goes on after the resume's count (two seconds of real time).
                game.Tap("OK");
                System.Threading.Thread.Sleep(2100);
                Assert.True(game.RunUntil(() => !GameManager.paused), Game.Screen());
                Assert.Empty(Player.Errors);
            }
        }

        // A league fight boxed to its end (its rounds and breaks) leaves its tape; its log made a defence (as
        // the opponent's record lists it), the defence record's replay plays the rounds, their hits and breaks to the
        // end (the fight's last round, each boxer's health as the fight left it), which
        // offers Replay again (the replay from its first round) and Exit (the replay's screen).
        [Fact]
        public void A_fights_replay_plays_its_rounds_to_the_end_and_offers_replay_again_and_exit()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("League");
                game.Tap("Search");
                game.Tap("Fight");
                Player.RunFor(600);
                game.WaitFor("Next [button]");
                float[] health = { GameManager.player.curHP, GameManager.enemy.curHP };
                int rounds = MonoSingleton<GameManager>.instance.currentRoundCount;
                WatchAsADefence(game);
                Player.RunFor(600);
                Assert.True(game.RunUntil(() => Game.Active("ReplayEnd/Again") && Game.Active("ReplayEnd/Exit")), Game.Screen());
                Assert.Equal(rounds, MonoSingleton<GameManager>.instance.currentRoundCount);
                // The hits took the health they took in the fight (the attacker is the replay's opponent).
                Assert.Equal(health[0], GameManager.enemy.curHP, 0.5f);
                Assert.Equal(health[1], GameManager.player.curHP, 0.5f);

                game.Tap("ReplayEnd/Again");
                Assert.True(game.RunUntil(() => GameManager.rounding && !Game.Active("ReplayEnd")), Game.Screen());
                Assert.Contains("\"Round 1\"", Game.Screen());
                Player.RunFor(600);
                Assert.True(game.RunUntil(() => Game.Active("ReplayEnd/Exit")), Game.Screen());
                game.Tap("ReplayEnd/Exit");
                Assert.True(game.RunUntil(() => MonoSingleton<GameManager>.instance.CheckGameMode(GameType.ReplayWaitMode)), Game.Screen());
                Assert.Empty(Player.Errors);
            }
        }

        // A fight won by knock-out (the opponent's downs, its get-ups, the KO) made a defence: its replay shows each
        // down where the fight had it and ends in the KO, the winner as in the fight.
        [Fact]
        public void A_knock_out_fights_replay_shows_its_downs_and_the_knock_out()
        {
            using (Game game = Game.Lobby())
            {
                FightTests.StartLeagueFight(game);
                int downs = 0;
                bool down = false;
                for (int i = 0; i < 8000 && !Game.Active("Next"); i++)
                {
                    if (i % 20 == 0)
                    {
                        Player.Touch(new Vector2(900, 360), new Vector2(900, 360));
                    }
                    Player.Frame();
                    downs += !down && GameManager.enemy.isDown ? 1 : 0;
                    down = GameManager.enemy.isDown;
                }
                game.WaitFor("Next [button]");
                Assert.True(downs > 0, "downs " + downs);
                WatchAsADefence(game);
                int replayed = 0;
                down = false;
                for (int i = 0; i < 20000 && !Game.Active("ReplayEnd/Exit"); i++)
                {
                    Player.Frame();
                    replayed += !down && GameManager.player.isDown ? 1 : 0;
                    down = GameManager.player.isDown;
                }
                Assert.True(Game.Active("ReplayEnd/Exit"), Game.Screen());
                Assert.Equal(downs, replayed);
                Assert.Equal(0f, GameManager.player.curHP);
                Assert.True(GameManager.enemy.curHP > 0);
                Assert.Empty(Player.Errors);
            }
        }

        // A fight's mega punch is replayed by the sync system (the replay's clock waits on it, its end lets the
        // clock go on): one that lands takes the health it took in the fight, one that the opponent's jab stopped takes
        // none, and the replay goes on to its end.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void A_mega_punchs_replay_takes_the_health_the_fights_took_and_goes_on_to_the_end(bool stopped)
        {
            using (Game game = Game.Lobby())
            {
                FightTests.EquipTheMegaPunch(game);
                FightTests.StartLeagueFight(game);
                GameManager.player.RageGauseRise();
                Assert.True(game.RunUntil(() => GameManager.player.canUseMegaPunch), "rage " + GameManager.player.rageGauge);
                if (stopped)
                {
                    GameManager.enemy.Command(CommandID.Jab_L);
                }
                Assert.True(Player.Tap("MegaPunch"));
                Assert.True(game.RunUntil(() => !GameManager.player.isPlayingMegaPunch), Game.Screen());
                float health = GameManager.enemy.curHP;
                Assert.Equal(stopped, health == GameManager.enemy.maxHP);
                Assert.True(game.RunUntil(() => Player.Tap("Pause") && Game.Active("GiveUp")), Game.Screen());
                game.Tap("GiveUp");
                game.WaitFor("Next [button]");
                // The defence's replay: the fight's opponent is the player's side.
                WatchAsADefence(game);
                Assert.True(game.RunUntil(() => Game.Active("ReplayEnd/Exit")), Game.Screen());
                Assert.Equal(health, GameManager.player.curHP);
                Assert.Empty(Player.Errors);
            }
        }

        // The fight just fought made a defence (its log as the opponent's record lists it): after a restart, the defence
        // record's replay is watched.
        private static void WatchAsADefence(Game game)
        {
            ((JsonObject)Json.List(game.State.FindMember(1001).Record, "MATCH_LOG")[0])["IS_ATTACKER"] = false;
            game.Restart();
            game.TouchToStart();
            game.WaitFor("[NewDefensePopup]");
            game.Tap("OK");
            game.Tap("SubMatchButton");
            game.Tap("Record");
            game.Tap("Replay");
            game.Tap("Watch");
        }

        // The seed member's game at the lobby, the server's state set before it signs in.
        internal static Game Lobby(Action<Game> before)
        {
            Game game = new Game();
            before(game);
            CommonUtil.SetGuestUserId("seed-guest-1001");
            game.Start();
            Assert.True(game.RunUntil(() => Game.Active("Guest")), Game.Screen());
            game.Tap("Guest");
            game.TouchToStart();
            return game;
        }

        // From the lobby, past the popup that tells of the defence, to the sub-match menu's defence record.
        private static string DefenceRecord(Game game)
        {
            game.WaitFor("[NewDefensePopup]");
            game.Tap("OK");
            game.Tap("SubMatchButton");
            game.Tap("Record");
            return game.WaitFor("\"Iron Jaw\"");
        }

        // The seed's ranker Iron Jaw beat the member's boxer half an hour ago (its match log, as the server keeps
        // a league fight's defence): 10 trophies and 300 gold lost, in the second round.
        private static void AttackedByIronJaw(Game game)
        {
            GameState state = game.State;
            JsonObject log = new JsonObject();
            log["MATCH_SN"] = 77;
            log["TARGET_MEMBER_IDX"] = 900001;
            log["MATCH_DATE"] = DateTime.UtcNow.AddMinutes(-30).Ticks;
            log["IS_ATTACKER"] = false;
            log["WIN"] = false;
            log["LEADER_SCORE"] = -10;
            log["LOOTED_GOLD"] = 300;
            log["PLAYED_ROUND_TIME"] = 200;
            log["IS_REPORTED"] = false;
            log["IS_REVENGED"] = false;
            log["MEMBER_NAME"] = "Iron Jaw";
            log["COUNTRY"] = "US";
            log["PROFILE_IMG_URL"] = "";
            log["REPLAY_URL"] = "";
            state.FindMember(1001).Record["MATCH_LOG"] = new JsonArray(log);
        }

        // Another member, Southpaw (a boxer like the member's, as many trophies), beat the member's boxer half an hour
        // ago: the member's match log keeps the defence.
        private static void AttackedBySouthpaw(Game game)
        {
            Member southpaw = game.State.CreateMember();
            southpaw.Record["DATA"] = Json.CopyObject(game.State.FindMember(1001).Data);
            southpaw.User["MEMBER_IDX"] = southpaw.Idx;
            southpaw.User["USER_NAME"] = "Southpaw";
            RecordsTests.AttackedByIronJaw(game);
            JsonObject log = Json.Find(Json.List(game.State.FindMember(1001).Record, "MATCH_LOG"), "MATCH_SN", 77);
            log["TARGET_MEMBER_IDX"] = southpaw.Idx;
            log["MEMBER_NAME"] = "Southpaw";
        }

        // The promoter has set the seed's first promoter match for the member (after its league fights), to be
        // fought within 20 hours.
        private static void PromoterMatchSet(Game game)
        {
            JsonObject offer = new JsonObject();
            offer["MATCH_ID"] = 1;
            offer["MATCH_SCHEDULED"] = true;
            offer["LEFT_MATCH_COUNT"] = 0;
            offer["MATCH_LIMIT_TIME"] = DateTime.UtcNow.AddHours(20).Ticks;
            game.State.FindMember(1001).Data["PROMOTERMATCH_INFO"] = offer;
        }

        // The same fight with its tape kept on the server (Iron Jaw's recording: Player1 the attacker, Player2 the
        // member) under the log's REPLAY_URL.
        private static void AttackedByIronJawOnTape(Game game)
        {
            RecordsTests.AttackedByIronJaw(game);
            JsonObject tape = new JsonObject();
            tape["GUID"] = "replay-77";
            tape["Player1"] = Json.CopyObject(Json.Find(Json.Array(game.State.Doc, "opponents"), "MemberIdx", 900001));
            tape["Player2"] = GameServer.MatchService.ProfileOf(game.State.FindMember(1001));
            tape["ActionList"] = new JsonArray();
            // A tape the client recorded holds its profiles' clan skill slot as one object (none here).
            ((JsonObject)tape["Player1"]).Remove("ClanSkillSlot");
            ((JsonObject)tape["Player2"]).Remove("ClanSkillSlot");
            Json.Section(game.State.Doc, "replays")["replay-77"] = tape;
            JsonObject log = Json.Find(Json.List(game.State.FindMember(1001).Record, "MATCH_LOG"), "MATCH_SN", 77);
            log["REPLAY_URL"] = "http://127.0.0.1:" + game.Port + "/Replay/Video?id=replay-77";
        }

        // The set promoter match's poster offers its ad: the video watched (the member's PromoterBonus unit, twice)
        // raises the reward shown, once (the poster shows it raised again); the bout won pays the raised reward, kept over a
        // restart.
        [Fact]
        public void A_promoter_match_with_its_ad_bonus_won_pays_the_raised_reward_once()
        {
            using (Game game = RecordsTests.Lobby(RecordsTests.PromoterMatchSet))
            {
                Member me = game.State.FindMember(1001);
                game.Tap("Poster");
                game.WaitFor("\"Reward 1000\"");
                game.Tap("Buttons/Ad");
                game.WaitFor("\"Reward 2000\"");
                Assert.Equal(0, Json.Int(Json.Find(Json.List(me.Data, "AD_INFO_LIST"), "AD_ID", 3), "REMAIN_COUNT"));
                game.Tap("Buttons/Ad");
                Assert.Equal(2, Json.Int(Json.Object(me.Record, "PROMOTER"), "BONUS_TIMES"));
                game.Tap("Buttons/Close");
                game.Tap("Poster");
                Assert.DoesNotContain("Ad [button]", game.WaitFor("\"Reward 2000\""));

                game.Tap("Play");
                ArcadeTests.WinByKnockOut(game);
                Assert.Equal(5000 + 2000, me.Gold);
                game.Restart();
                Assert.Equal(7000, game.State.FindMember(1001).Gold);
                Assert.Empty(Player.Errors);
                Assert.False(Json.Bool(Json.Object(game.State.FindMember(1001).Data, "PROMOTERMATCH_INFO"), "MATCH_SCHEDULED"));
            }
        }

        // The used-up group fights recharged for cash: the label's price (ShopTable 5001, 5 cash) is paid and the
        // day's fights come back, kept over a restart.
        [Fact]
        public void Used_up_group_fights_are_recharged_for_the_cash_price_shown()
        {
            using (Game game = RecordsTests.Lobby(RecordsTests.GroupFightsUsedUp))
            {
                game.Tap("SubMatchButton");
                game.Tap("GroupMatch");
                Assert.Contains("Cash [button] \"Recharge\" \"5\"", game.WaitFor("\"Fights left 0/5\""));
                game.Tap("Recharge/Cash");
                game.WaitFor("\"Fights left 5/5\"");
                game.Restart();
                Assert.Equal(115, game.State.FindMember(1001).Cash);
                Assert.Equal(0, Json.Int(Json.Object(game.State.FindMember(1001).Data, "GROUPMATCHINFO"), "MATCH_COUNT"));
            }
        }

        // The day's five group fights fought, none recharged.
        private static void GroupFightsUsedUp(Game game)
        {
            JsonObject day = new JsonObject();
            day["TARGET_MEMBER_IDX_LIST"] = new JsonArray(900001, 900002, 900003);
            day["MATCH_COUNT"] = 5;
            day["RECHARGE_COUNT"] = 0;
            day["RESET_TIME"] = DateTime.UtcNow.AddHours(20).Ticks;
            game.State.FindMember(1001).Data["GROUPMATCHINFO"] = day;
        }
    }
}
