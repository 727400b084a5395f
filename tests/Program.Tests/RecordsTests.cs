using GameServer;
using MaldivesUnity.Util;
using Xunit;

namespace Program.Tests
{
    // The league's records: the leader board, last week's league, the defence record and the fights started from
    // them.
    public class RecordsTests
    {
        // J34: the lobby's ranking button opens the leader board: my rank in my division, the division's ranking by
        // score (the seed's rankers and me), and the whole league's ranking on the total tab.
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

                game.Tap("TotalTab");
                string total = game.WaitFor("[TotalList]");
                Assert.Contains("\"Quick Feet\" \"180\" \"+1\"", total);
                Assert.Contains("\"Ironfist\" \"100\"", total);
            }
        }

        // J35: a member who fought in a league week that has ended gets, on entering the lobby, last week's league
        // popup (the division's ranking with my row, the reward) and the reward.
        [Fact]
        public void After_a_league_week_the_lobby_shows_last_weeks_ranking_and_pays_its_reward()
        {
            using (Game game = new Game())
            {
                Member me = game.State.FindMember(1001);
                me.Record["LEAGUE_WEEK"] = LobbyService.Week(game.State) - 1;
                CommonUtil.SetGuestUserId("seed-guest-1001");
                game.Start();
                Assert.True(game.RunUntil(() => Game.Active("Guest")), Game.Screen());
                game.Tap("Guest");
                game.TouchToStart();

                string popup = game.WaitFor("[LeagueClosedPopup]");
                Assert.Contains("\"Ironfist\"", popup);
                Assert.Contains("\"500 gold\"", popup);
                game.Tap("OK");
                Assert.DoesNotContain("[LeagueClosedPopup]", Game.Screen());
                Assert.Contains("\"5500\"", Game.Screen());
                Assert.Equal(5500, me.Gold);
            }
        }
    }
}
