using System;
using System.Text.Json.Nodes;
using GameServer;
using UnityEngine.StandIn;
using Xunit;
using Xunit.Abstractions;

namespace Program.Tests
{
    // The champion league as a player goes through it from the lobby's League button: the opponent search, the
    // shield the attack ends, the fight and its result.
    public class LeagueTests
    {
        private readonly ITestOutputHelper output;

        public LeagueTests(ITestOutputHelper output)
        {
            this.output = output;
        }

        // J16: the League button opens the opponent search; Search pays the search (10 gold a level) and shows the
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
                Assert.Contains("\"" + Json.String(match, "ENEMY_NAME") + "\"", screen);
                Assert.Contains("\"" + Json.Long(match, "LOOTABLE_GOLDS") + "\"", screen);
                Assert.Contains("\"4970\"", screen.Replace(",", ""));
            }
        }

        // The opponent the server picked for the search, once the screen shows it.
        private static JsonObject Picked(Game game)
        {
            Member me = game.State.FindMember(1001);
            Assert.True(game.RunUntil(() => Json.String(Json.Object(me.Record, "MATCH"), "STATE") == "picked"), Game.Screen());
            JsonObject match = Json.Object(me.Record, "MATCH");
            game.WaitFor("\"" + Json.String(match, "ENEMY_NAME") + "\"");
            return match;
        }

        // J18: a player under a gold shield who attacks is warned that the attack ends the shield; OK breaks it on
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

        private void Scratch(Game game)
        {
            for (int i = 0; i < 10; i++) Player.Settle();
            output.WriteLine(Game.Screen());
            foreach (string e in Player.Errors) output.WriteLine("ERR: " + e);
        }
    }
}
