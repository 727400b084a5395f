using System.Text.Json.Nodes;
using GameServer;
using UnityEngine.StandIn;
using Xunit;

namespace Program.Tests
{
    // The clan's donation, ranking and season reward, skills and war, from the clan screen.
    public class ClanTests
    {
        // J74: the clan screen's Donate opens the donation screen; two spare gloves picked and donated leave the player
        // and raise the clan's donation points to its first box, kept over a restart.
        [Fact]
        public void Two_gloves_donated_raise_the_clan_to_its_donation_box()
        {
            using (Game game = Game.LobbyInClan(4001, ClanService.Normal))
            {
                Member member = game.State.FindMember(1001);
                game.Tap("Menu");
                game.Tap("Clan");
                game.WaitFor("Train hard, fight fair");
                game.Tap("Donate");
                game.WaitFor("No donation reward");
                // The first row and the last one.
                game.Tap("Gloves/List/Item(Clone)");
                game.Tap("Item(Clone)");
                Assert.Contains("\"+100\"", game.WaitFor("Picked"));
                game.Tap("ClanDonationPanel/Donate");

                JsonObject clan = ClanService.Find(game.State, 4001);
                Assert.True(game.RunUntil(() => Json.Long(clan, "DonationPoint") == 100), Game.Screen());
                Assert.Equal(3, Json.List(member.Data, "GEAR_LIST").Count);
                Assert.Equal(100, Json.Int(Json.Find(Json.List(clan, "MEMBERS"), "MemberIdx", 1001), "DONATION_POINT"));
                game.WaitFor("Donation reward: Clan donation box");
                game.Tap("Rewards");
                game.WaitFor("[ClanRewardScrollPopup]");
                Assert.True(Game.Active("Level1/On") && !Game.Active("Level2/On"), Game.Screen());

                game.Restart();
                game.TouchToStart();
                game.Tap("Menu");
                game.Tap("Clan");
                game.Tap("Donate");
                Assert.Contains("\"100\"", game.WaitFor("Donation reward: Clan donation box"));
                Assert.Single(System.Text.RegularExpressions.Regex.Matches(Game.Screen(), "Item\\(Clone\\)"));
                Assert.Empty(Player.Errors);
            }
        }
    }
}
