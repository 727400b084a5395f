using GameServer;
using UnityEngine.StandIn;
using Xunit;

namespace Program.Tests
{
    // The social side of the lobby: mail, missions, achievements, the stamp card, profiles, friends and clans.
    public class SocialTests
    {
        // J68: the mailbox lists the member's mail; Receive claims its reward and the mail leaves the box.
        [Fact]
        public void Receiving_a_mail_gives_its_gold_and_empties_the_mailbox()
        {
            using (Game game = Game.Lobby())
            {
                UIPopupUtil.ShowPopup("MailPopup");
                string box = game.WaitFor("Welcome to the gym");
                Assert.Contains("Promoter", box);

                game.Tap("MailPopup/Mails/List/Mail(Clone)/Receive");
                Member member = game.State.FindMember(1001);
                Assert.True(game.RunUntil(() => member.Gold == 5300), Game.Screen());
                Assert.Empty(Json.List(member.Record, "MAIL"));
                Assert.DoesNotContain("Welcome to the gym", game.WaitFor("MailPopup"));
                Assert.Empty(Player.Errors);
            }
        }
    }
}
