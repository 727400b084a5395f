using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Program.Tests
{
    // The texts the player reads: the string table gives each key the code shows its text.
    public class StringsTests
    {
        // A request the server refuses (gold bought in the shop after the game was left idle past the session time)
        // ends in the common error popup: its title and message are text, not string keys.
        [Fact]
        public void The_error_popup_of_a_refused_request_shows_text_and_not_keys()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("2_Asset_Money");
                game.Tap("2_Asset_Money/Message");
                game.WaitFor("\"x1000\"");
                game.State.Service["sessionSeconds"] = 1;
                Thread.Sleep(1500);
                game.Tap("1001/Buy");
                Assert.True(game.RunUntil(() => Game.Active("CommonPopup/OK")), Game.Screen());
                Assert.Equal(120, game.State.FindMember(1001).Cash);

                string screen = Game.Screen();
                string popup = screen.Substring(screen.IndexOf("[CommonPopup]"));
                popup = popup.Substring(0, popup.IndexOf("\n[") > 0 ? popup.IndexOf("\n[") : popup.Length);
                MatchCollection labels = Regex.Matches(popup, "\"([^\"]*)\"");
                Assert.True(labels.Count >= 2, popup);
                foreach (Match label in labels)
                {
                    Assert.DoesNotMatch("^[A-Za-z]+(_[A-Za-z0-9]+)+$", label.Groups[1].Value);
                }
            }
        }
    }
}
