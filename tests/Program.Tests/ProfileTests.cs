using UnityEngine.StandIn;
using Xunit;

namespace Program.Tests
{
    // The player's profile and the top menu's common menu that leads to it.
    public class ProfileTests
    {
        // J69: the common menu opens and closes with its tweens: Close hides it once its tween ends, and Menu opens
        // it again.
        [Fact]
        public void The_common_menu_closes_and_opens_again()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("Menu");
                Assert.True(game.RunUntil(() => Game.Active("CommonMenu/Opened")), Game.Screen());
                game.Tap("CommonMenu/Opened/Close");
                Assert.True(game.RunUntil(() => !Game.Active("CommonMenu/Opened") && Game.Active("CommonMenu/Menu")), Game.Screen());
                game.Tap("Menu");
                Assert.True(game.RunUntil(() => Game.Active("CommonMenu/Opened")), Game.Screen());
                Assert.Empty(Player.Errors);
            }
        }
    }
}
