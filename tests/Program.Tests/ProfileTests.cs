using UnityEngine.StandIn;
using Xunit;

namespace Program.Tests
{
    // The player's profile and the top menu's common menu that leads to it.
    public class ProfileTests
    {
        // J69: Save without typing keeps no introduction; the profile is left by the common menu's Close (it closes once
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
                game.Tap("CommonMenu/Opened/Close");
                Assert.True(game.RunUntil(() => !Game.Active("CommonMenu/Opened") && Game.Active("CommonMenu/Home")), Game.Screen());
                game.Tap("CommonMenu/Home");
                Assert.True(game.RunUntil(() => Game.Active("MainPanel") && !Game.Active("UserProfilePanel")), Game.Screen());
                Assert.Empty(Player.Errors);
            }
        }
    }
}
