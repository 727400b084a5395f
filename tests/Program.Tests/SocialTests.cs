using System.Collections.Generic;
using System.Text.Json.Nodes;
using GameServer;
using MaldivesStamp = MaldivesUnity.MaldivesStamp;
using MaldivesUnity.Util;
using UnityEngine.StandIn;
using Xunit;

namespace Program.Tests
{
    // The social side of the lobby: mail, missions, achievements, the stamp card, profiles, friends and clans.
    public class SocialTests
    {
        // The mailbox lists the member's mail; Receive claims its reward and the mail leaves the box.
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

        // The clan screen of a player without a clan lists the recommended clans; a search by name opens the
        // clan's info, and Join (a clan that takes anyone) makes the player a member at once.
        [Fact]
        public void Searching_a_clan_by_name_and_joining_it_shows_its_member_view()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("Menu");
                game.Tap("Clan");
                string list = game.WaitFor("Night Owls");
                Assert.Contains("Iron Gloves", list);

                Assert.True(Player.TypeText("SearchName", "Iron Gloves"));
                game.Tap("Search");
                Assert.Contains("Iron Jaw", game.WaitFor("[ClanInfoPopup]"));
                game.Tap("ClanInfoPopup/Join");

                Assert.Contains("Train hard, fight fair", game.WaitFor("Ironfist"));
                Assert.Equal(4001, Json.Long(game.State.FindMember(1001).User, "CLAN_IDX"));
                Assert.Empty(Player.Errors);
            }
        }

        // Create on the clan screen opens the founding popup; a name, a picked emblem and Create found the clan for
        // its gold price with one of the notices, and the screen turns to the new clan with the player its master.
        [Fact]
        public void Founding_a_clan_pays_its_price_and_makes_the_player_its_master()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("Menu");
                game.Tap("Clan");
                game.WaitFor("Iron Gloves");
                game.Tap("CreateClan");
                Assert.Contains("1000", game.WaitFor("[ClanCreatePopup]"));

                Assert.True(Player.TypeText("ClanName", "Southpaws"));
                game.Tap("ClanCreatePopup/Marks/2");
                game.Tap("ClanCreatePopup/Create");

                Assert.Contains("Ironfist", game.WaitFor("Southpaws"));
                JsonObject clan = ClanService.Find(game.State, 5001);
                Assert.Equal("clanmark3", Json.String(clan, "SymbolMarkId"));
                Assert.DoesNotContain("AutoNotice", Json.String(clan, "Notice"));
                Assert.Contains(Json.String(clan, "Notice"), Game.Screen());
                Assert.True(Game.Active("MasterOption"));
                Member member = game.State.FindMember(1001);
                Assert.Equal(4000, member.Gold);
                Assert.Equal(5001, Json.Long(member.User, "CLAN_IDX"));
                Assert.Empty(Player.Errors);
            }
        }

        // A member's clan screen shows the clan and its members; the daily box gives its reward once (its popup after
        // the clan character's motion), and a chat message goes to the clan's chat.
        [Fact]
        public void A_member_claims_the_clan_daily_box_and_chats_with_the_clan()
        {
            // The seed member belongs to the clan "Iron Gloves".
            using (Game game = Game.LobbyInClan(4001, ClanService.Normal))
            {
                Member member = game.State.FindMember(1001);

                game.Tap("Menu");
                game.Tap("Clan");
                string home = game.WaitFor("Train hard, fight fair");
                Assert.Contains("Iron Jaw", home);
                Assert.Contains("Ironfist", home);

                game.Tap("DailyBox");
                Assert.True(game.RunUntil(() => member.Gold == 5200), Game.Screen());
                OpenRewardBox(game);

                game.Tap("ChatOpen");
                game.WaitFor("Welcome to the gloves");
                Assert.True(Player.TypeText("Join/Chat/Input", "Good fight"));
                game.Tap("Join/Chat/Send");
                game.WaitFor("Good fight");
                Assert.Equal(2, Json.List(ClanService.Find(game.State, 4001), "CHAT").Count);
                Assert.Empty(Player.Errors);
            }
        }

        // The clan's donations of the last period reached a box: the clan screen shows it, and a tap opens it (once),
        // kept over a restart.
        [Fact]
        public void A_member_takes_the_box_of_the_clan_donations()
        {
            using (Game game = Game.LobbyInClan(4001, ClanService.Normal))
            {
                Member member = game.State.FindMember(1001);
                JsonObject clan = ClanService.Find(game.State, 4001);
                clan["DONATION_PERIOD"] = ClanService.DonationPeriod(game.State, clan) - 1;
                clan["DonationPoint"] = 150;

                game.Tap("Menu");
                game.Tap("Clan");
                Assert.True(game.RunUntil(() => Game.Active("Join/ClanBox")), Game.Screen());
                game.Tap("Join/ClanBox");
                Assert.True(game.RunUntil(() => member.Gold == 5300), Game.Screen());
                OpenRewardBox(game);
                Assert.False(Game.Active("Join/ClanBox"));
                Assert.Equal(0, Json.Long(clan, "DonationPoint"));

                game.Restart();
                game.TouchToStart();
                game.Tap("Menu");
                game.Tap("Clan");
                game.WaitFor("Train hard, fight fair");
                Assert.False(Game.Active("Join/ClanBox"));
                Assert.Empty(Player.Errors);
            }
        }

        // The reward's box popup, after the clan character's motion: opened, all shown, closed.
        private static void OpenRewardBox(Game game)
        {
            Assert.True(game.RunUntil(() => Game.Active("RewardBoxOpenPopup/BoxOpen")), Game.Screen());
            game.Tap("RewardBoxOpenPopup/BoxOpen");
            game.Tap("RewardBoxOpenPopup/Skip");
            game.Tap("RewardBoxOpenPopup/All/OK");
            Assert.True(game.RunUntil(() => !Game.Active("RewardBoxOpenPopup")), Game.Screen());
        }

        // The clan screen's ranking tab lists the clans by their points, and the season tab the season's ranking
        // under the season's number.
        [Fact]
        public void The_clan_ranking_tabs_list_the_clans_by_points()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("Menu");
                game.Tap("Clan");
                game.WaitFor("Iron Gloves");
                game.Tap("RankTab");
                string ranking = game.WaitFor("1200");
                Assert.True(ranking.IndexOf("Iron Gloves") < ranking.IndexOf("Night Owls"), ranking);
                Assert.Contains("800", ranking);

                game.Tap("SeasonRankTab");
                Assert.Contains("1200", game.WaitFor("Season "));
                Assert.Empty(Player.Errors);
            }
        }

        // The master opens the clan's management from the clan screen; the wait tab lists the requests to join,
        // and Accept makes the player a member.
        [Fact]
        public void The_master_accepts_a_request_to_join_the_clan()
        {
            // The seed member is the master of "Night Owls", which a player asked to join.
            using (Game game = Game.LobbyInClan(4002, ClanService.Master))
            {
                JsonObject clan = ClanService.Find(game.State, 4002);

                game.Tap("Menu");
                game.Tap("Clan");
                game.WaitFor("Late sparring every day");
                game.Tap("MasterOption");
                game.WaitFor("[ClanManagementPanel]");
                game.Tap("WaitTab");
                game.WaitFor("Low Guard");
                game.Tap("Tabs/Wait/List/Request(Clone)/Accept");

                Assert.True(game.RunUntil(() => Json.Find(Json.List(clan, "MEMBERS"), "MemberIdx", 900003) != null), Game.Screen());
                Assert.Empty(Json.List(clan, "JOIN_REQUESTS"));
                Assert.DoesNotContain("Low Guard", Game.Screen());
                Assert.Empty(Player.Errors);
            }
        }

        // On the management's info tab the master types the notice and the join condition, switches auto join on,
        // renames the clan and picks another emblem (for cash); the server keeps each over a restart.
        [Fact]
        public void The_master_saves_the_notice_condition_auto_join_name_and_emblem()
        {
            using (Game game = Game.LobbyInClan(4002, ClanService.Master))
            {
                JsonObject clan = ClanService.Find(game.State, 4002);
                Member member = game.State.FindMember(1001);
                OpenClanManagement(game);

                Assert.True(Player.TypeText("Tabs/Info/NoticeInput", "Spar at dawn"));
                Assert.True(game.RunUntil(() => Json.String(clan, "Notice") == "Spar at dawn"), Game.Screen());
                Assert.True(Player.TypeText("Tabs/Info/Condition", "120"));
                Assert.True(game.RunUntil(() => Json.Int(clan, "JoinCondition") == 120), Game.Screen());
                game.Tap("Tabs/Info/AutoJoin");
                Assert.True(game.RunUntil(() => Json.Bool(clan, "AutoJoin")), Game.Screen());

                game.Tap("Tabs/Info/Rename");
                Assert.True(Player.TypeText("ClanNameChangePopup/NewName", "Dawn Owls"));
                game.Tap("ClanNameChangePopup/Change");
                Assert.True(game.RunUntil(() => Json.String(clan, "Name") == "Dawn Owls"), Game.Screen());
                game.Tap("Tabs/Info/Emblem");
                game.Tap("ClanMarkChangePopup/Marks/4");
                game.Tap("ClanMarkChangePopup/Change");
                Assert.True(game.RunUntil(() => Json.String(clan, "SymbolMarkId") == "clanmark5"), Game.Screen());
                Assert.Equal(120 - 50 - 20, member.Cash);
                Assert.Contains("Dawn Owls", game.WaitFor("Spar at dawn"));
                Assert.Empty(Player.Errors);

                game.Restart();
                game.TouchToStart();
                game.Tap("Menu");
                game.Tap("Clan");
                Assert.Contains("Dawn Owls", game.WaitFor("Spar at dawn"));
            }
        }

        // The master tab lists the members; the master expels one, then hands the clan to another; the clan screen
        // shows the player as a plain member, who leaves the clan.
        [Fact]
        public void The_master_expels_a_member_passes_the_clan_on_and_leaves()
        {
            using (Game game = Game.LobbyInClan(4002, ClanService.Master))
            {
                JsonArray members = Json.List(ClanService.Find(game.State, 4002), "MEMBERS");
                OpenClanManagement(game);
                game.Tap("MasterTab");
                game.WaitFor("Hook Master");

                game.Tap("Tabs/Master/List/Member(Clone)/Buttons/Expel");
                game.Tap("CommonPopup/Yes");
                Assert.True(game.RunUntil(() => members.Count == 3), Game.Screen());
                game.Tap("Tabs/Master/List/Member(Clone)/Buttons/Master");
                game.Tap("CommonPopup/Yes");
                Assert.True(game.RunUntil(() => Json.Long(ClanService.Find(game.State, 4002), "MasterMemberIdx") != 1001), Game.Screen());
                Assert.True(game.RunUntil(() => Game.Active("Join/Leave")), Game.Screen());
                Assert.Equal(ClanService.Normal, Json.Int(Json.Find(members, "MemberIdx", 1001), "Position"));

                // A plain member now, the player leaves the clan: the screen turns to the clans to join.
                game.Tap("Join/Leave");
                game.Tap("CommonPopup/OK");
                Assert.True(game.RunUntil(() => Game.Active("CreateClan")), Game.Screen());
                game.RunUntil(() => false);
                Assert.Equal(0, Json.Long(game.State.FindMember(1001).User, "CLAN_IDX"));
                Assert.Empty(Player.Errors);
            }
        }

        // Entering the game stamps today on the attendance card (the day's friend points), and the stamp card shows the
        // card with today's stamp.
        [Fact]
        public void The_first_entry_of_the_day_stamps_the_attendance_card()
        {
            using (Game game = Game.Lobby())
            {
                Member member = game.State.FindMember(1001);
                Assert.True(game.RunUntil(() => Json.Long(member.User, "FRIEND_POINT") == 10), Game.Screen());

                // The match hub (SelectMatchMode) shows the card once a day stamped.
                Assert.True(MaldivesStamp.Instance.IsStampPopup());
                UIPopupUtil.ShowPopup("UIStampPopup", null, true);
                string card = game.WaitFor("Daily attendance");
                Assert.Contains("\"7\"", card);
                Assert.True(game.RunUntil(() => Game.Active("Stamp") && Game.Active("UIStampPopup/Button")), card);
                Assert.Empty(Player.Errors);
            }
        }

        // The common menu's profile button shows the player's profile; a typed introduction, saved, is the
        // member's on the server and shows on the profile.
        [Fact]
        public void The_player_views_the_own_profile_and_edits_the_introduction()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("Menu");
                game.Tap("Profile");
                string profile = game.WaitFor("[UserProfilePanel]");
                Assert.Contains("\"Ironfist\"", profile);
                Assert.Contains("\"Score 100\"", profile);

                Assert.True(Player.TypeText("IntroInput", "Jab first, ask later"));
                game.Tap("Save");
                Assert.True(game.RunUntil(() => Json.String(game.State.FindMember(1001).User, "USER_INTRO_MSG") == "Jab first, ask later"), Game.Screen());
                Assert.Contains("\"Jab first, ask later\"", game.WaitFor("UserProfilePanel"));
                Assert.Empty(Player.Errors);
            }
        }
        // The common menu's Social button opens the friends screen: an invitation accepted (the invite reward
        // mailed), a player found by nickname and invited, a gift taken from the new friend (the friend's score in
        // coins); after a restart the friend is still there, and Delete ends the friendship.
        [Fact]
        public void A_friend_is_accepted_found_invited_given_a_gift_and_deleted()
        {
            using (Game game = Game.Lobby())
            {
                Member member = game.State.FindMember(1001);
                game.Tap("Menu");
                game.Tap("Social");
                game.WaitFor("SocialPanel");

                game.Tap("InboxTab");
                Assert.True(game.RunUntil(() => Game.Active("Tabs/Inbox/List/Invite(Clone)")), Game.Screen());
                game.Tap("Tabs/Inbox/List/Invite(Clone)");
                Assert.True(game.RunUntil(() => Json.List(Json.Object(member.Record, "SOCIAL"), "FRIENDS").Count == 1), Game.Screen());
                Assert.Equal(200, Json.Long(Json.Object(Json.List(member.Record, "MAIL")[1].AsObject(), "MailReward"), "VALUE"));

                game.Tap("FindFriendsTab");
                Assert.True(Player.TypeText("Tabs/FindFriends/SearchName", "Low Guard"));
                game.Tap("Tabs/FindFriends/Search");
                Assert.True(game.RunUntil(() => Game.Active("Tabs/FindFriends/Found")), Game.Screen());
                game.Tap("Tabs/FindFriends/Found");
                Assert.True(game.RunUntil(() => Json.List(Json.Object(member.Record, "SOCIAL"), "INVITED").Count == 1), Game.Screen());

                game.Tap("GameFriendsTab");
                game.Tap("Tabs/GameFriends/List/Friend(Clone)/Dollar");
                Assert.True(game.RunUntil(() => Json.Long(Json.Object(member.Data, "WEALTH_DATA"), "S_COIN") == 180), Game.Screen());

                game.Restart();
                game.TouchToStart();
                game.Tap("Menu");
                game.Tap("Social");
                Assert.True(game.RunUntil(() => Game.Active("Tabs/GameFriends/List/Friend(Clone)")), Game.Screen());
                game.Tap("Tabs/GameFriends/List/Friend(Clone)/Delete");
                game.Tap("CommonPopup/Yes");
                Assert.True(game.RunUntil(() => Json.List(Json.Object(member.Record, "SOCIAL"), "FRIENDS").Count == 0), Game.Screen());
                Assert.Empty(Player.Errors);
            }
        }

        // The friends' popup lists the friends; Send gives a friend a friend point (the points come to the
        // player, with a mail), and a friend away a week gets a gift besides, from its own popup; each once a day.
        [Fact]
        public void Friend_points_go_to_a_friend_and_a_gift_to_a_resting_one()
        {
            using (Game game = LobbyOf((GameState state) => Json.Section(state.FindMember(1001).Record, "SOCIAL")["FRIENDS"] = new JsonArray(900002, 900003)))
            {
                Member member = game.State.FindMember(1001);
                game.Tap("Menu");
                game.Tap("Friends");
                game.WaitFor("Low Guard");
                long points = Json.Long(member.User, "FRIEND_POINT");
                game.Tap("List/Friends/Friend(Clone)/Send");
                Assert.Contains("\"10\"", game.WaitFor("[CommonSendPopup]"));
                game.Tap("CommonSendPopup/OK");
                Assert.True(game.RunUntil(() => Json.Long(member.User, "FRIEND_POINT") == points + 10), Game.Screen());

                game.Tap("List/RestOnly");
                game.Tap("List/Friends/Friend(Clone)/Send");
                Assert.Contains("Low Guard", game.WaitFor("[UIRestFriendSendPopup]"));
                game.Tap("UIRestFriendSendPopup/OK");
                Assert.True(game.RunUntil(() => Json.Long(member.User, "FRIEND_POINT") == points + 50), Game.Screen());
                Assert.Equal(2, Json.Object(Json.Object(member.Record, "SOCIAL"), "POINT_TIMES").Count);
                Assert.Empty(Player.Errors);
            }
        }

        // The friends' popup's invite tab shows the server's invite milestones past the first (the count each needs,
        // its reward) for the player's invite count and, with no platform friend to invite, its no-friends text.
        [Fact]
        public void The_invite_tab_shows_the_milestone_rewards_and_no_friends_to_invite()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("Menu");
                game.Tap("Friends");
                game.WaitFor("[FriendListPopup]");
                game.Tap("EventTab");
                string tab = game.WaitFor("No friends to invite.");
                Assert.Contains("\"Invite 5 friends for a reward.\"\n  \"x500\"", tab);
                Assert.Contains("\"Invite 30 friends for a reward.\"\n  \"x50\"", tab);
                Assert.Empty(Player.Errors);
            }
        }

        // A friend row's Match picks the friend, its wait screen's Fight starts the friend match for the AP the screen
        // shows, given up it is a loss that brings the lose friend points; Next goes back to the lobby, where the friend's Match stays off until
        // the term is over.
        [Fact]
        public void A_friend_match_is_fought_to_its_result_then_waits_its_term()
        {
            using (Game game = LobbyOf((GameState state) => Json.Section(state.FindMember(1001).Record, "SOCIAL")["FRIENDS"] = new JsonArray(900002)))
            {
                Member member = game.State.FindMember(1001);
                game.Tap("Menu");
                game.Tap("Friends");
                game.WaitFor("Quick Feet");
                game.Tap("List/Friends/Friend(Clone)/Match");
                Assert.True(game.RunUntil(() => MonoSingleton<GameManager>.instance.CheckGameMode(GameType.SocialMatchWaitMode)), Game.Screen());
                long points = Json.Long(member.User, "FRIEND_POINT");
                long ap = Json.Long(member.User, "AP");
                game.Tap("Fight");
                Assert.Contains("\"LOSE\"", game.GiveUpTheFight());
                Assert.Equal(points + 5, Json.Long(member.User, "FRIEND_POINT"));
                Assert.Equal(ap - 1, Json.Long(member.User, "AP"));

                game.Tap("Next");
                Assert.True(game.RunUntil(() => Game.Active("MainPanel")), Game.Screen());
                game.Tap("Menu");
                game.Tap("Friends");
                Assert.Contains("Match [button, disabled]", game.WaitFor("Quick Feet"));
                game.Tap("List/Friends/Friend(Clone)/Match");
                Assert.False(MonoSingleton<GameManager>.instance.CheckGameMode(GameType.SocialMatchWaitMode));
                Assert.Empty(Player.Errors);
            }
        }

        // A glove-select mail's Receive opens the glove choice (GloveSelectPopup); OK with a glove picked gives that
        // glove, and the mail leaves the mailbox.
        [Fact]
        public void A_glove_select_mail_gives_the_glove_picked()
        {
            JsonObject select = new JsonObject { ["MailIdx"] = 2, ["MailSubType"] = 0, ["SenderName"] = "Promoter", ["MailContent"] = "Pick a glove", ["MailReward"] = new JsonObject { ["TYPE"] = "W", ["ID"] = 0, ["VALUE"] = 1 }, ["RewardItemType"] = "W", ["RewardItemID"] = 0 };
            using (Game game = LobbyOf((GameState state) => Json.List(state.FindMember(1001).Record, "MAIL").Add(select)))
            {
                Member member = game.State.FindMember(1001);
                int gloves = Json.List(member.Data, "GEAR_LIST").Count;
                game.Tap("Menu");
                game.Tap("Mail");
                game.WaitFor("Pick a glove");
                game.Tap("Receive#1");
                Assert.Contains("OK [button, disabled]", game.WaitFor("[GloveSelectPopup]"));
                UIGloveShopListItem mitts = System.Array.Find(UnityEngine.Object.FindObjectsOfType<UIGloveShopListItem>(), row => row.ItemData.itemID == 20003);
                mitts.gameObject.SendMessage("OnClick");
                game.Tap("GloveSelectPopup/OK");
                Assert.True(game.RunUntil(() => Json.List(member.Data, "GEAR_LIST").Count == gloves + 1), Game.Screen());
                Assert.Equal(20003, Json.Long((JsonObject)Json.List(member.Data, "GEAR_LIST")[gloves], "id"));
                Assert.True(game.RunUntil(() => !Game.Screen().Contains("Pick a glove")), Game.Screen());
                Assert.Single(Json.List(member.Record, "MAIL"));
                Assert.Empty(Player.Errors);
            }
        }

        // The mailbox's clan tab shows the requests to join the master's clan.
        [Fact]
        public void The_mailbox_clan_tab_shows_the_requests_to_join_the_clan()
        {
            using (Game game = Game.LobbyInClan(4002, ClanService.Master))
            {
                game.Tap("Menu");
                game.Tap("Mail");
                game.WaitFor("Welcome to the gym");
                game.Tap("MailPopup/ClanTab");
                Assert.True(game.RunUntil(() => Game.Active("ClanMails/List/Note(Clone)")), Game.Screen());
                Assert.Contains("Low Guard", Game.Screen());
                Assert.False(Game.Active("ClanMails/Nothing"));
                Assert.Empty(Player.Errors);
            }
        }

        // The common menu's Friends button opens the friends' popup; its roulette button opens the friend-point
        // roulette, which spins for friend points as many times as the day allows (2), then refuses; kept over a restart.
        [Fact]
        public void The_friend_point_roulette_spins_twice_a_day()
        {
            using (Game game = Game.Lobby())
            {
                Member member = game.State.FindMember(1001);
                game.Tap("Menu");
                game.Tap("Friends");
                game.Tap("FriendListPopup/List/Roulette");
                long points = Json.Long(member.User, "FRIEND_POINT");
                for (int spin = 1; spin <= 2; spin++)
                {
                    game.Tap("UIRoulettePopup/Spin");
                    Assert.True(game.RunUntil(() => Json.Long(member.User, "FRIEND_POINT_GACHA_COUNT") == spin), Game.Screen());
                    Assert.True(game.RunUntil(() => Game.Active("CommonRewardPopup")), Game.Screen());
                    game.Tap("CommonRewardPopup/OK");
                }
                Assert.Equal(points - 10, Json.Long(member.User, "FRIEND_POINT"));

                game.Restart();
                game.TouchToStart();
                game.Tap("Menu");
                game.Tap("Friends");
                game.Tap("FriendListPopup/List/Roulette");
                Assert.True(game.RunUntil(() => Game.Active("CommonPopup")), Game.Screen());
                Assert.False(Game.Active("UIRoulettePopup"));
                Assert.Equal(2, Json.Long(member.User, "FRIEND_POINT_GACHA_COUNT"));
                Assert.Empty(Player.Errors);
            }
        }

        // The common menu's Mail button opens the mailbox; Read all claims every mail at once, kept over a restart.
        [Fact]
        public void Read_all_claims_the_whole_mailbox()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("Menu");
                game.Tap("Mail");
                game.WaitFor("Welcome to the gym");
                game.Tap("MailPopup/ReadAll");
                Member member = game.State.FindMember(1001);
                Assert.True(game.RunUntil(() => member.Gold == 5300), Game.Screen());
                Assert.Empty(Json.List(member.Record, "MAIL"));

                game.Restart();
                game.TouchToStart();
                game.Tap("Menu");
                game.Tap("Mail");
                Assert.True(game.RunUntil(() => Game.Active("MailPopup/Mails/Nothing")), Game.Screen());
                Assert.Equal(5300, member.Gold);
                Assert.Empty(Player.Errors);
            }
        }

        // Delete takes a mail out of the mailbox at once, and the next one deleted after it too; kept over a restart.
        [Fact]
        public void Two_mails_deleted_one_after_the_other_leave_the_mailbox()
        {
            using (Game game = LobbyOf((GameState state) => FriendService.Mail(state.FindMember(1001), 900002, "Quick Feet", string.Empty, "Friends with Quick Feet", new JsonObject { ["TYPE"] = "G", ["ID"] = 0, ["VALUE"] = 200 })))
            {
                game.Tap("Menu");
                game.Tap("Mail");
                game.WaitFor("Friends with Quick Feet");
                game.Tap("MailPopup/Mails/List/Mail(Clone)/Delete");
                Assert.True(game.RunUntil(() => !Game.Screen().Contains("Friends with Quick Feet")), Game.Screen());
                game.Tap("MailPopup/Mails/List/Mail(Clone)/Delete");
                Assert.True(game.RunUntil(() => Game.Active("MailPopup/Mails/Nothing")), Game.Screen());
                Assert.DoesNotContain("Welcome to the gym", Game.Screen());

                game.Restart();
                game.TouchToStart();
                game.Tap("Menu");
                game.Tap("Mail");
                Assert.True(game.RunUntil(() => Game.Active("MailPopup/Mails/Nothing")), Game.Screen());
                Assert.Empty(Json.List(game.State.FindMember(1001).Record, "MAIL"));
                Assert.Empty(Player.Errors);
            }
        }

        // The rules the server keeps: a clan can't take another clan's name (nothing paid); a friend gets one friend point
        // in giftHours; a clan box of the last period is taken once, and none is there without donations.
        [Fact]
        public void A_taken_clan_name_a_second_friend_point_and_a_second_clan_box_are_refused()
        {
            using (Game game = LobbyOf((GameState state) =>
            {
                state.FindMember(1001).User["CLAN_IDX"] = 4002;
                JsonObject clan = ClanService.Find(state, 4002);
                clan["MasterMemberIdx"] = 1001;
                Json.List(clan, "MEMBERS").Add(new JsonObject { ["MemberIdx"] = 1001, ["Position"] = ClanService.Master });
                Json.Section(state.FindMember(1001).Record, "SOCIAL")["FRIENDS"] = new JsonArray(900002);
            }))
            {
                Member member = game.State.FindMember(1001);
                JsonObject clan = ClanService.Find(game.State, 4002);
                game.Tap("Menu");
                game.Tap("Clan");
                game.WaitFor("Late sparring every day");

                List<bool> answers = new List<bool>();
                ClanManager.instance.UpdateClanName("iron gloves", () => answers.Add(true));
                MaldivesUnity.ClanService.RequestClanBoxReward((result, rewards) => answers.Add(result.isSuccess));
                Assert.True(game.RunUntil(() => answers.Count == 1), Game.Screen());
                Assert.Equal("Night Owls", Json.String(clan, "Name"));
                Assert.Equal(120, member.Cash);

                clan["DONATION_PERIOD"] = ClanService.DonationPeriod(game.State, clan) - 1;
                clan["DonationPoint"] = 300;
                for (int i = 0; i < 2; i++)
                {
                    MaldivesUnity.ClanService.RequestClanBoxReward((result, rewards) => answers.Add(result.isSuccess));
                    MaldivesUnity.MaldivesFriend.OnRequestSendPoint(900002, false, false, (result, time, reward) => answers.Add(result.isSuccess));
                    Assert.True(game.RunUntil(() => answers.Count == 3 + 2 * i), Game.Screen());
                }
                Assert.Equal(new[] { false, true, true, false, false }, answers);
                Assert.Equal(5600, member.Gold);
            }
        }

        // The clan screen's master option: the clan's management.
        private static void OpenClanManagement(Game game)
        {
            game.Tap("Menu");
            game.Tap("Clan");
            game.WaitFor("Late sparring every day");
            game.Tap("MasterOption");
            game.WaitFor("[ClanManagementPanel]");
        }

        // The lobby of the seed member, its state set before the start.
        private static Game LobbyOf(System.Action<GameState> before)
        {
            Game game = new Game();
            before(game.State);
            CommonUtil.SetGuestUserId("seed-guest-1001");
            game.Start();
            Assert.True(game.RunUntil(() => Game.Active("Guest")), Game.Screen());
            game.Tap("Guest");
            game.TouchToStart();
            return game;
        }
    }
}
