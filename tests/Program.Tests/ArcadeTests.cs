using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using MaldivesUnity;
using Marlboro.MatchRound;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Program.Tests
{
    // The story (arcade) world map and its fights, the training bouts, the skill practice ring, the event
    // league and the photo match, as a player goes through them from the lobby.
    public class ArcadeTests
    {
        // The lobby's story button opens the world map: the group the player is at, its NPCs as the member's
        // progress has them (the first cleared, the next open, the boss locked); a locked NPC can't be fought.
        [Fact]
        public void The_story_map_shows_the_group_with_cleared_open_and_locked_npcs()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("Arcade");
                string map = game.WaitFor("Downtown Gym");
                Assert.Contains("Npc_1 [button] \"Sparring Partner\" \"Cleared\"", map);
                Assert.Contains("Npc_2 [button] \"Gym Veteran\"\n", map);
                Assert.Contains("Npc_3 [button] \"Club Champion\" \"Locked\" \"Boss\"", map);
                Assert.Contains("\"Fight Gym Veteran\"", map);
                Assert.Contains("Start [button] \"Fight\"", map);

                game.Tap("Npc_3");
                map = game.WaitFor("\"Fight Club Champion\"");
                Assert.Contains("Start [button, disabled]", map);
                Assert.Empty(Player.Errors);
            }
        }

        // The group's boss beaten, the map tells the story of the next NPC, in the hard difficulty's group; the
        // difficulties show either group (the cleared one marked), and the map opens at the hard one after a restart.
        [Fact]
        public void Beating_the_groups_boss_tells_the_story_and_opens_the_hard_difficultys_group()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("Arcade");
                long gold = game.State.FindMember(1001).Gold;
                WinStoryFight(game, "Npc_2");
                // The win over NPC 2 claims its arcade achievement (5001: 50 gold) by itself.
                Assert.True(game.RunUntil(() => Json.Bool(Json.Find(Json.Array(game.State.FindMember(1001).Data, "ACHIEVEMENTS"), "ACHIEVEMENT_ID", 5001) ?? new JsonObject(), "IS_REWARDED")), Game.Screen());
                Assert.True(game.State.FindMember(1001).Gold >= gold + 50);
                WinStoryFight(game, "Npc_3");
                game.WaitFor("StoryNext [button]");
                game.Tap("StoryNext");
                string map = game.WaitFor("Npc_3 [button] \"Club Champion\" \"Cleared\" \"Boss\"");
                Assert.DoesNotContain("StoryNext", map);
                Assert.Contains("\"Spot 1\"", map);

                game.Tap("Difficulty2");
                game.WaitFor("\"Spot 2\"");
                Assert.True(Game.Active("Npc_4"));
                game.Tap("Difficulty1");
                game.WaitFor("\"Downtown Gym\"");
                Assert.True(Game.Active("Difficulty1/Clear"));

                game.Restart();
                game.TouchToStart();
                game.Tap("Arcade");
                game.WaitFor("\"Spot 2\"");
                Assert.True(Game.Active("Npc_4"));
                Assert.Empty(Player.Errors);
            }
        }

        // The lobby's practice button opens the skill practice ring: the evade and guard buttons move the
        // player's boxer, no match runs; the exit button asks to quit, and yes goes back to the lobby.
        [Fact]
        public void The_practice_ring_takes_guard_and_evade_and_its_exit_asks_then_returns_to_the_lobby()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("SkillPractice");
                string ring = game.WaitFor("Guard [button]");
                Assert.Contains("EvadeLeft [button]", ring);
                Assert.True(GameManager.instance.curGameMode.practicing);
                game.Tap("EvadeLeft");
                game.Tap("Guard");

                game.Tap("Exit");
                game.WaitFor("\"Quit?\"");
                game.Tap("Yes");
                Assert.True(game.RunUntil(() => Game.Active("MainPanel")), Game.Screen());
                Assert.DoesNotContain("Quit?", Game.Screen());
                Assert.False(GameManager.paused);
                Assert.Empty(Player.Errors);
            }
        }

        // The lobby's training button lists the training group's opponents with their missions; the one picked
        // is fought in a training bout: the server starts the bout against it and the game practises until the
        // bout's countdown; the practice given up is sent as the bout's end and the list shows again.
        [Fact]
        public void A_training_opponent_is_picked_and_its_training_bout_starts()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("Training");
                string list = game.WaitFor("\"Training gym\"");
                Assert.Contains("\"Guard Coach\"", list);
                Assert.Contains("\"Block 3 punches\"", list);

                game.Tap("Npc2");
                game.WaitFor("\"Dodge 3 punches\"");
                Assert.Contains("\"Footwork Coach\"", Game.Screen());
                game.Tap("Start");
                Assert.True(game.RunUntil(() => GameManager.instance.curGameMode.ModeId == GameType.InGameTutorialMode));
                Assert.True(GameManager.instance.curGameMode.practicing);
                Member member = game.State.FindMember(1001);
                Assert.Equal(1002, Json.Long(Json.Object(member.Record, "MATCH"), "NPC_ID"));

                Assert.True(game.RunUntil(() => Player.Tap("Pause") && Game.Active("GiveUp")), Game.Screen());
                game.Tap("GiveUp");
                Assert.True(game.RunUntil(() => GameManager.instance.curGameMode.ModeId == GameType.InGameTutorialSelectMode), Game.Screen());
                game.WaitFor("\"Training gym\"");
                Assert.False(member.Record.ContainsKey("MATCH"));
                Assert.Empty(Player.Errors);
            }
        }

        // A second training bout in one session practises as the first did, not stuck on a break (the first's
        // game ended on leaving it), and it too is given up back to the list; the list's back goes to the lobby.
        [Fact]
        public void A_second_training_bout_practises_as_the_first_and_ends()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("Training");
                for (int bout = 0; bout < 2; bout++)
                {
                    game.Tap("Npc2");
                    game.Tap("Start");
                    Assert.True(game.RunUntil(() => Player.Tap("Pause") && Game.Active("GiveUp")), Game.Screen());
                    Assert.DoesNotContain("Break time", Game.Screen());
                    game.Tap("GiveUp");
                    game.WaitFor("\"Training gym\"");
                }
                game.Tap("Back");
                Assert.True(game.RunUntil(() => Game.Active("MainPanel")), Game.Screen());
                Assert.Empty(Player.Errors);
            }
        }

        // The map's fight button opens the story fight's screen (the player, the spot, the AP it takes);
        // its fight button has the server start the fight against that NPC for its AP, and the fight begins.
        [Fact]
        public void A_story_npc_is_challenged_from_the_map_and_its_fight_starts_for_its_ap()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("Arcade");
                game.WaitFor("Downtown Gym");
                long ap = Json.Long(game.State.FindMember(1001).User, "AP");
                game.Tap("Start");
                string ready = game.WaitFor("\"Spot 1-2 Downtown Gym\"");
                Assert.Contains("\"Gym Veteran\"", ready);
                Assert.Contains("\"Ironfist\"", ready);
                Assert.Contains("\"AP 1\"", ready);

                game.Tap("Fight");
                Assert.True(game.RunUntil(() => GameManager.instance.curGameMode.ModeId == GameType.ArcadeFightMode));
                Member member = game.State.FindMember(1001);
                Assert.Equal(ap - 1, Json.Long(member.User, "AP"));
                Assert.Equal(2, Json.Long(Json.Object(member.Record, "MATCH"), "NPC_ID"));
                Assert.Empty(Player.Errors);
            }
        }

        // The open NPC beaten opens the boss; the boss beaten by a knock-out in the second round (grade S)
        // takes the fight's picture and the result offers to share it: the share (the Facebook stand-in, never signed
        // in, lets it pass) claims the reward once, kept over a restart; the popup's Next goes back to the world map.
        [Fact]
        public void Sharing_a_story_boss_win_gives_its_reward_once()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("Arcade");
                WinStoryFight(game, "Npc_2");
                game.WaitFor("Npc_3 [button] \"Club Champion\" \"Boss\"");
                game.Tap("Npc_3");
                game.Tap("Start");
                game.WaitFor("\"Club Champion\"");
                game.Tap("Fight");
                FightTests.HoldTheOpponent(game);
                game.WaitFor("\"Break time\"");
                game.Tap("Recovery");
                game.WaitFor("\"Round 2\"");
                WinByKnockOut(game);
                string popup = game.WaitFor("\"Share reward: 10 cash\"");
                Member member = game.State.FindMember(1001);
                Assert.Equal(120, member.Cash);
                Assert.NotNull(Player.FindTarget("FacebookSharePopup/Screenshot").GetComponent<UITexture>().mainTexture);

                game.Tap("Share");
                Assert.True(game.RunUntil(() => !Game.Active("FacebookSharePopup/Share")), Game.Screen());
                Assert.Equal(130, member.Cash);
                game.Tap("FacebookSharePopup/Next");
                game.WaitFor("Npc_3 [button] \"Club Champion\" \"Cleared\"");
                game.Restart();
                game.TouchToStart();
                Assert.Equal(130, game.State.FindMember(1001).Cash);
                Assert.Equal(new long[] { 3 }, Json.Array(game.State.FindMember(1001).Data, "ARCADE_SHARE_REWARDED").Select(id => (long)id).ToArray());
                Assert.Empty(Player.Errors);
            }
        }

        // The lobby's photo match button: the player takes its own boxer's corner, the server picks the other
        // (a boxer it keeps as the member's match), and the AI-vs-AI bout begins against that boxer; its hits land
        // (the photo match's damage buff). Given up, the fight's end takes the picture: the result's Next opens the
        // share popup with it and the first share's reward; the share pays it once (kept); the server has ended the match.
        [Fact]
        public void A_photo_match_pits_the_players_boxer_against_one_the_server_picks_and_ends_with_its_picture()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("PhotoMatch");
                game.WaitFor("MyBoxer [button] \"My boxer\"");
                game.Tap("MyBoxer");
                Assert.True(game.RunUntil(() => GameManager.instance.curGameMode.ModeId == GameType.PhotoMatchFightMode));

                Member member = game.State.FindMember(1001);
                JsonObject match = Json.Object(member.Record, "MATCH");
                Assert.Equal("photo", Json.String(match, "STATE"));
                Assert.Equal(Json.String(match, "ENEMY_NAME"), PhotoMatchManager.instance.GetEnemyName());
                Assert.Equal(MatchType.PHOTO, GameManager.instance.matchType);
                Assert.True(PhotoMatchManager.instance.isPlayerUseMyCharacter);

                FightTests.HoldTheOpponent(game);
                // The player takes its boxer from its AI as a touch does (the auto mode off; a jab touched while the AI's own
                // right jab ends would be lost: a punch doesn't follow itself), and jabs once it stands idle or in the guard
                // the AI left up.
                GameManager.OnPlayerInput();
                Assert.True(game.RunUntil(() => GameManager.player.stateName == "Idle" || GameManager.player.stateName == "Block"), GameManager.player.stateName);
                float health = GameManager.enemy.curHP;
                Player.Touch(new Vector2(900, 360), new Vector2(900, 360));
                Assert.True(game.RunUntil(() => GameManager.enemy.curHP < health), "the opponent's health stayed at " + health);

                Assert.True(game.RunUntil(() => Player.Tap("Pause") && Game.Active("GiveUp")), Game.Screen());
                game.Tap("GiveUp");
                game.WaitFor("Next [button]");
                game.Tap("Next");
                string share = game.WaitFor("\"Share reward: 10 cash\"");
                Assert.Contains("Share [button]", share);
                Assert.NotNull(Player.FindTarget("PhotoMatchSharePopup/Screenshot").GetComponent<UITexture>().mainTexture);
                Assert.False(member.Record.ContainsKey("MATCH"));
                game.Tap("PhotoMatchSharePopup/Share");
                Assert.True(game.RunUntil(() => !Game.Active("PhotoMatchSharePopup/Share")), Game.Screen());
                Assert.Equal(130, member.Cash);
                game.Tap("PhotoMatchSharePopup/Next");
                Assert.True(game.RunUntil(() => GameManager.instance.curGameMode.ModeId != GameType.GameResult), Game.Screen());

                // The first share's reward (achievement 5101) is the member's, kept over a restart: none is offered again.
                game.Restart();
                game.TouchToStart();
                Assert.True(Json.Bool(Json.Find(Json.Array(game.State.FindMember(1001).Data, "ACHIEVEMENTS"), "ACHIEVEMENT_ID", 5101), "IS_REWARDED"));
                Assert.True(MonoSingleton<AchievementManager>.instance.IsRewarded(5101));
                Assert.Empty(Player.Errors);
            }
        }

        // The event league button shows the running league's difficulties; a difficulty shows its opponents in
        // order (the first open, the next locked until it is beaten); the one chosen shows on the fight's screen
        // (no league search there) and is fought for its tickets: the server takes them and keeps the fight; a win by
        // KO ends in the result with the level and the EXP it brings, and the next opponent opens, kept over a restart.
        [Fact]
        public void An_event_league_opponent_is_chosen_by_difficulty_and_fought_for_tickets()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("EventLeague");
                string difficulties = game.WaitFor("\"Summer Slam\"");
                Assert.Contains("Difficulty1 [button] \"Normal\"", difficulties);
                Assert.Contains("Difficulty2 [button] \"Hard\"", difficulties);

                game.Tap("Difficulty1");
                string npcs = game.WaitFor("EventNpc1 [button] \"Beach Brawler\"");
                Assert.Contains("EventNpc2 [button] \"Sun King\" \"Locked\"", npcs);
                game.Tap("EventNpc1");
                string ready = game.WaitFor("\"Tickets 2\"");
                Assert.Contains("\"Beach Brawler\"", ready);
                Assert.DoesNotContain("Search [button]", ready);
                game.Tap("Fight");
                Assert.True(game.RunUntil(() => GameManager.instance.curGameMode.ModeId == GameType.EventFightMode));

                Member member = game.State.FindMember(1001);
                Assert.Equal(3, Json.Long(Json.Find(Json.Array(member.Data, "GACHA_TICKET_LIST"), "TicketID", 1000), "TicketHoldingAmount"));
                Assert.Equal(2001, Json.Long(Json.Object(member.Record, "MATCH"), "EVENT_NPC_ID"));

                string result = WinByKnockOut(game);
                Assert.Contains("\"Lv.3\"", result);
                Assert.Contains("\"+40 EXP\"", result);
                game.Restart();
                game.TouchToStart();
                game.Tap("EventLeague");
                game.WaitFor("\"Summer Slam\"");
                game.Tap("Difficulty1");
                game.WaitFor("EventNpc2 [button] \"Sun King\"\n");
                Assert.Empty(Player.Errors);
            }
        }

        // A story NPC fought from the map and beaten at once; Next goes back to the map.
        private static void WinStoryFight(Game game, string npc)
        {
            game.Tap(npc);
            game.Tap("Start");
            game.Tap("Fight");
            WinByKnockOut(game);
            game.Tap("Next");
        }

        // The round, won at once: the opponent (its AI held) has its last point taken by a jab, down and out; the result.
        internal static string WinByKnockOut(Game game)
        {
            FightTests.HoldTheOpponent(game);
            GameManager.enemy.curDP = 1;
            GameManager.enemy.curHP = 1;
            Player.Touch(new Vector2(900, 360), new Vector2(900, 360));
            return game.WaitFor("Next [button]");
        }
    }
}
