using Xunit;

namespace Program.Tests
{
    // The start as a player goes through it (host/): the Authenticate scene, a guest's sign-in, the main
    // scene's loading screen, and a touch to the lobby.
    public class StartTests
    {
        [Fact]
        public void A_guest_signs_in_reaches_the_lobby_and_the_next_start_signs_in_as_the_same_member()
        {
            using (Game game = Game.Lobby())
            {
                // The top menu's common menu shows the player (the Menu button opens it).
                game.Tap("Menu");
                string lobby = game.WaitFor("\"Lv.");
                Assert.Contains("\"Ironfist\"", lobby);
                Assert.Contains("\"Lv.3\"", lobby);
                Assert.Contains("5000", lobby.Replace(",", ""));

                // A second start signs in with the game token of the first: the loading screen, then the same lobby.
                game.Restart();
                game.TouchToStart();
                game.Tap("Menu");
                Assert.Contains("\"Ironfist\"", game.WaitFor("\"Lv."));
            }
        }
    }
}
