using System.Text.Json.Nodes;
using GameServer;
using UnityEngine.StandIn;
using Xunit;

namespace Program.Tests
{
    // The player's profile and the top menu's common menu that leads to it.
    public class ProfileTests
    {
        // Another player's profile: a row of the leaderboard opens that boxer's profile (its title, name, level and
        // score) on its stats; the gloves tab counts the gloves worn, the main one with them, opens on the main glove's
        // slot and a sub glove's slot names it; the costumes tab names the face worn; the play record counts the boxer's
        // fights.
        [Fact]
        public void The_player_opens_another_boxers_profile_from_the_leaderboard()
        {
            using (Game game = Game.Lobby())
            {
                // Low Guard wears a second glove.
                JsonObject lowGuard = Json.Find(Json.Array(game.State.Doc, "opponents"), "MemberIdx", 900003);
                Json.Array(lowGuard, "GearItems").Add(JsonNode.Parse("{\"sn\": 1, \"id\": 20002, \"level\": 4, \"Exp\": 0}"));
                game.Tap("RankingButton");
                game.WaitFor("\"Low Guard\" \"40\"");
                game.Tap("Row(Clone)");
                string profile = game.WaitFor("\"Jab power\"");
                Assert.Contains("[UserProfilePanel]\n  \"Low Guard\"\n  \"Lv.2\"\n  \"Score 40\"", profile);
                Assert.Contains("\"Jab resistance\"\n  \"1\"", profile);
                Assert.Contains("[TopMenu(Clone)]\n  \"Profile\"", profile);
                Assert.False(Game.Active("Visible"));

                game.Tap("Tabs/Gloves");
                Assert.Contains("\"Training gloves\"\n  \"Lv.1/", game.WaitFor("\"Gloves worn 2/3\""));
                game.Tap("Gloves/Slots/Sub1");
                Assert.Contains("\"Iron knuckles\"\n  \"Lv.4/", Game.Screen());

                game.Tap("Tabs/Costumes");
                game.Tap("Costumes/Rows/Face");
                string costumes = Game.Screen();
                Assert.True(costumes.Contains("\"Face Face A\"\n  \"A calm look.\""), costumes);

                game.Tap("Tabs/Record");
                Assert.Contains("\"League wins\"\n  \"0\"", Game.Screen());
                Assert.Empty(Player.Errors);
            }
        }

        // Save without typing keeps no introduction; the visibility toggle hides the picture; the profile is left by the common menu's Close (it closes once
        // its tween ends) and Home (the lobby).
        [Fact]
        public void The_player_leaves_the_profile_by_closing_the_menu_and_going_home()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("Menu");
                game.Tap("Profile");
                game.WaitFor("[UserProfilePanel]");
                // Save without typing keeps the introduction empty.
                game.Tap("Save");
                Player.Settle();
                Assert.Equal("", GameServer.Json.String(game.State.FindMember(1001).User, "USER_INTRO_MSG", ""));
                // The picture hidden from others, kept by the server.
                game.Tap("Visible");
                Assert.False(GameServer.Json.Bool(game.State.FindMember(1001).User, "VISIBLE_YN", true));
                game.Tap("CommonMenu/Opened/Close");
                Assert.True(game.RunUntil(() => !Game.Active("CommonMenu/Opened") && Game.Active("CommonMenu/Home")), Game.Screen());
                game.Tap("CommonMenu/Home");
                Assert.True(game.RunUntil(() => Game.Active("MainPanel") && !Game.Active("UserProfilePanel")), Game.Screen());
                Assert.Empty(Player.Errors);
            }
        }
    }
}
