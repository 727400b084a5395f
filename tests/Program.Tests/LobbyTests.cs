using System;
using System.Text.Json.Nodes;
using Champion.Game;
using GameServer;
using MaldivesUnity;
using MaldivesUnity.Util;
using UnityEngine.StandIn;
using Xunit;

namespace Program.Tests
{
    // The lobby's jobs: the reward boxes, missions and achievements, the stamp card, consumables, VIP, staff, luxuries.
    public class LobbyTests
    {
        private static string Seen()
        {
            return Game.Screen() + string.Join("\n", Player.Errors);
        }

        // The seed's member signed in with the state the test gave it before the start.
        private static void SignIn(Game game)
        {
            CommonUtil.SetGuestUserId("seed-guest-1001");
            game.Start();
            Assert.True(game.RunUntil(() => Game.Active("Guest")), Seen());
            game.Tap("Guest");
            game.TouchToStart();
        }

        // The story map's next NPC (the gym veteran) challenged: its fight's screen and Fight.
        private static void StartStoryFight(Game game)
        {
            game.Tap("Arcade");
            game.WaitFor("Downtown Gym");
            game.Tap("Start");
            game.Tap("Fight");
        }

        // The story fight won by a jab on the held opponent left with a point of health.
        private static void WinStoryFight(Game game)
        {
            StartStoryFight(game);
            FightTests.HoldTheOpponent(game);
            GameManager.enemy.curDP = 1;
            GameManager.enemy.curHP = 1;
            Player.Touch(new UnityEngine.Vector2(900, 360), new UnityEngine.Vector2(900, 360));
        }

        // The box-open popup: the box touched, every reward shown at once, then closed.
        private static string OpenBox(Game game)
        {
            game.Tap("RewardBoxOpenPopup/BoxOpen");
            game.Tap("RewardBoxOpenPopup/Skip");
            string shown = game.WaitFor("RewardBoxOpenPopup");
            game.Tap("RewardBoxOpenPopup/All/OK");
            return shown;
        }

        // Three fight boxes in the lobby's slots: the one whose time ran out opens, one still opening opens now
        // for cash, one opens for an ad; each shows what it held, and the slots stay empty over a restart.
        [Fact]
        public void Slot_boxes_open_by_time_for_cash_and_for_an_ad()
        {
            using (Game game = new Game())
            {
                JsonArray slots = Json.List(Json.Section(game.State.FindMember(1001).Data, "TIMEBOX_INFO"), "slot_list");
                long[] readyIn = { -1, 30, 60 };
                for (int i = 0; i < readyIn.Length; i++)
                {
                    JsonObject slot = (JsonObject)slots[i];
                    slot["box_id"] = 11;
                    slot["box_time"] = DateTime.UtcNow.AddMinutes(readyIn[i]).Ticks;
                }
                SignIn(game);
                Member member = game.State.FindMember(1001);

                game.Tap("TimeBox/Slot1");
                game.Tap("RewardPopup/Open");
                string shown = OpenBox(game);
                Assert.Contains("\"200 gold\"", shown);
                Assert.Equal(5200, member.Gold);
                Assert.Equal(125, member.Cash);

                // 30 minutes left: 15 cash at half a cash a minute.
                game.Tap("TimeBox/Slot2");
                Assert.Contains("\"15\"", game.WaitFor("OpenNowSet"));
                game.Tap("RewardPopup/OpenNowSet");
                OpenBox(game);
                Assert.Equal(115, member.Cash);

                game.Tap("TimeBox/Slot3");
                game.Tap("RewardPopup/Ad");
                OpenBox(game);
                Assert.Equal(120, member.Cash);
                Assert.Equal(5600, member.Gold);

                game.Restart();
                game.TouchToStart();
                Assert.All(TimeBoxService.TimeBoxData.GetTimeBoxList(), box => Assert.True(box.isEmpty));
                Assert.Contains("\"120\"", Seen());
            }
        }
    
        // The winning box bought in the shop holds two items besides its gold: opened, each shows in turn in the
        // table's order (the drink before the face), and both are the player's over a restart.
        [Fact]
        public void A_box_with_two_item_rewards_shows_each_and_gives_both()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("2_Asset_Money");
                game.Tap("2_Asset_Money/Message");
                Assert.True(game.RunUntil(() => Game.Active("BOX/Products/7101/Buy")), Seen());
                game.Tap("BOX/Products/7101/Buy");
                game.Tap("RewardBoxOpenPopup/BoxOpen");
                game.WaitFor("\"300 gold\"");
                // A touch ends a reward's show, the next shows the next reward.
                game.Tap("RewardBoxOpenPopup/Result");
                Assert.Contains("\"300 gold\"", Game.Screen());
                game.Tap("RewardBoxOpenPopup/Result");
                game.WaitFor("\"Energy drink\"");
                game.Tap("RewardBoxOpenPopup/Result");
                game.Tap("RewardBoxOpenPopup/Result");
                game.WaitFor("\"Face C\"");

                game.Restart();
                game.TouchToStart();
                Assert.Equal(3, MaldivesInventory.GetItemCount(30001));
                Assert.True(MonoSingleton<GameItemManager>.instance.IsOwnCostume(10003));
            }
        }

        // The back key in the lobby asks whether to quit: Cancel stays in the lobby, Quit ends the game.
        [Fact]
        public void The_back_key_in_the_lobby_asks_to_quit()
        {
            using (Game game = Game.Lobby())
            {
                Player.Command("back");
                game.WaitFor("Quit the game?");
                game.Tap("ExitPopup/Cancel");
                Assert.False(Game.Active("ExitPopup"), Seen());
                Assert.False(Player.QuitRequested);

                Player.Command("back");
                game.Tap("ExitPopup/OK");
                Assert.True(Player.QuitRequested, Seen());
            }
        }

        // The daily mission (a part-time job's pay) claimed from the mission popup's daily tab, and the
        // continuous mission of reaching level 3 from its other tab; both stay rewarded over a restart.
        [Fact]
        public void A_daily_mission_and_a_continuous_mission_are_claimed_from_the_mission_popup()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("Menu");
                game.Tap("GoldBonus");
                game.Tap("ExtraIncomeRewardPopup/OK");
                Member member = game.State.FindMember(1001);

                game.Tap("Missions");
                Assert.True(game.RunUntil(() => Game.Active("Daily/Grid/Row(Clone)/Claim/Ready")), Seen());
                game.Tap("Daily/Grid/Row(Clone)/Claim");
                Assert.True(game.RunUntil(() => member.Cash == 130), Seen());
                Assert.True(game.RunUntil(() => Game.Active("Daily/Grid/Row(Clone)/Done")), Seen());

                game.Tap("Tabs/OtherTab");
                Assert.True(game.RunUntil(() => Game.Active("Other/Grid/Row(Clone)/Claim/Ready")), Seen());
                game.Tap("Other/Grid/Row(Clone)/Claim");
                Assert.True(game.RunUntil(() => member.Gold == 5550), Seen());

                game.Restart();
                game.TouchToStart();
                game.Tap("Missions");
                Assert.True(game.RunUntil(() => Game.Active("Daily/Grid/Row(Clone)/Done")), Seen());
                Assert.True(MonoSingleton<AchievementManager>.instance.IsRewarded(1001));
            }
        }
    
        // The lobby's achievement alarm leads to the trophy case; the trophy's achievement of level 2 claimed
        // from its popup shows done there, also after a restart.
        [Fact]
        public void An_achievement_is_claimed_in_the_trophy_case_the_lobby_alarm_leads_to()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("AchievementAlarm");
                game.Tap("AchievementAlarm/Message");
                Assert.True(game.RunUntil(() => Game.Active("TrophyCase")), Seen());
                game.Tap("Trophies/Trophy1");
                Assert.True(game.RunUntil(() => Game.Active("Grid/Row(Clone)/Claim")), Seen());
                game.Tap("Grid/Row(Clone)/Claim");
                Assert.True(game.RunUntil(() => game.State.FindMember(1001).Gold == 5100), Seen());
                Assert.True(game.RunUntil(() => Game.Active("Grid/Row(Clone)/Done")), Seen());

                game.Restart();
                game.TouchToStart();
                game.Tap("Trophies");
                game.Tap("Trophies/Trophy1");
                Assert.True(game.RunUntil(() => Game.Active("Grid/Row(Clone)/Done")), Seen());
            }
        }
    
        // A story win over the gym veteran claims its win achievement by itself: its gold given once.
        [Fact]
        public void A_story_win_claims_its_arcade_achievement()
        {
            using (Game game = Game.Lobby())
            {
                WinStoryFight(game);
                game.WaitFor("Next [button]");

                JsonArray done = Json.List(game.State.FindMember(1001).Data, "ACHIEVEMENTS");
                Assert.True(game.RunUntil(() => Json.Find(done, "ACHIEVEMENT_ID", 5001) != null), Seen());
                Assert.True(Json.Bool(Json.Find(done, "ACHIEVEMENT_ID", 5001), "IS_REWARDED"));
                game.Restart();
                game.TouchToStart();
                Assert.True(MonoSingleton<AchievementManager>.instance.IsRewarded(5001));
            }
        }
    
        // A level-1 boxer's story win that levels it up to 2 opens the group match: its notice shows on the
        // world map the result's Next goes back to; the content stays open, marked new, after a restart.
        [Fact]
        public void A_level_up_from_a_fight_shows_the_notice_of_the_content_it_opens()
        {
            using (Game game = new Game())
            {
                Member member = game.State.FindMember(1001);
                member.User["LEVEL"] = 1;
                member.User["LEVEL_EXP"] = 99;
                SignIn(game);
                Assert.False(ContentsUnlock.IsUnlock("GroupMatch"));

                WinStoryFight(game);
                game.WaitFor("LevelUpOK [button]");
                game.Tap("LevelUpOK");
                // The level's achievement (2001, level 2) is claimed with the level-up.
                Assert.True(game.RunUntil(() => MonoSingleton<AchievementManager>.instance.IsRewarded(2001)), Seen());
                game.WaitFor("Next [button]");
                Assert.True(Player.Tap("Next"));
                string notice = null;
                for (int i = 0; i < 3000 && notice == null; i++)
                {
                    Player.Frame();
                    System.Threading.Thread.Sleep(Player.PendingRequests > 0 ? 1 : 0);
                    notice = Game.Active("UINotification") ? Game.Screen() : null;
                }
                Assert.Contains("The group match is open", notice ?? Seen());

                // Its "new" badges: on the lobby's way to it and on its button, until that button is tapped.
                game.Restart();
                game.TouchToStart();
                Assert.True(ContentsUnlock.IsUnlock("GroupMatch"));
                Assert.True(Game.Active("SubMatchButton/New/Badge"), Seen());
                Assert.False(Game.Active("Gear/New/Badge"), Seen());
                game.Tap("SubMatchButton");
                Assert.True(game.RunUntil(() => Game.Active("GroupMatch/New/Badge")), Seen());
                game.Tap("GroupMatch");
                game.Tap("Home");
                Assert.True(game.RunUntil(() => Game.Active("MainPanel") && !Game.Active("SubMatchButton/New/Badge")), Seen());
            }
        }

        // The top menu's notice alarm, on and marked new while the notice service has a newer lobby list, opens
        // the web notices.
        [Fact]
        public void The_notice_alarm_opens_the_web_notices()
        {
            using (Game game = new Game())
            {
                JsonObject notice = new JsonObject();
                notice["stamp"] = 1;
                Json.Array(Json.Section(game.State.Doc, "notices"), "list").Add(notice);
                SignIn(game);
                game.Tap("Menu");
                game.Tap("Close");
                Assert.True(game.RunUntil(() => Game.Active("Alarm/New")), Seen());
                game.Tap("Alarm");
                Assert.True(game.RunUntil(() => Game.Active("WebviewPopup")), Seen());
                Assert.Contains("pelvedex_gusn=1001", UnityEngine.Object.FindObjectOfType<UIWebviewWidget>().url);
            }
        }

        // Out of stamina at a story fight's start, the energy drink held is offered and used: a point of stamina,
        // one drink fewer; with none left the game shop's drink is offered, bought and used at once for its cash.
        [Fact]
        public void Out_of_stamina_a_held_energy_drink_is_used_and_then_one_is_bought_and_used()
        {
            using (Game game = new Game())
            {
                Member member = game.State.FindMember(1001);
                member.User["AP"] = 0;
                JsonObject drinks = Json.Find(Json.List(member.Data, "USER_INVENTORY"), "id", 30001);
                drinks["ItemValue"] = 1;
                SignIn(game);

                StartStoryFight(game);
                game.Tap("CommonPopup/OK");
                Assert.True(game.RunUntil(() => Json.Long(member.User, "AP") == 1), Seen());
                Assert.Equal(0, Json.Long(drinks, "ItemValue"));

                // Another day out of stamina again, with no drink left.
                member.User["AP"] = 0;
                game.Restart();
                game.TouchToStart();
                StartStoryFight(game);
                game.Tap("CommonPopup/OK");
                Assert.True(game.RunUntil(() => Json.Long(member.User, "AP") == 1), Seen());
                Assert.Equal(115, member.Cash);
                Assert.Equal(0, Json.Long(drinks, "ItemValue"));
            }
        }
    
        // The event league ends while the player is in the lobby: its button tells so and goes to the match hub
        // (SelectMatchMode), which shows the day's stamp card, stamped once today.
        [Fact]
        public void The_match_hub_shows_the_days_stamp_card()
        {
            using (Game game = new Game())
            {
                JsonObject info = Json.Object(Json.Object(game.State.Doc, "eventLeague"), "EVENT_LEAGUE_INFO");
                DateTime end = DateTime.UtcNow.AddSeconds(5);
                info["EVENT_END_DATE"] = end.ToString("yyyy-MM-ddTHH:mm:ssZ");
                SignIn(game);
                Assert.True(game.RunUntil(() => Json.Long(game.State.FindMember(1001).User, "FRIEND_POINT") == 10), Seen());
                System.Threading.Thread.Sleep(end.AddSeconds(1) - DateTime.UtcNow);

                game.Tap("EventLeague");
                game.Tap("CommonPopup/OK");
                Assert.True(game.RunUntil(() => Game.Active("UIStampPopup")), Seen());
                Assert.Equal(GameType.SelectMatchMode, GameManager.instance.curGameMode.ModeId);
            }
        }
    
        // The lobby's Events popup shows the day's event and the stamp card, stamped once at today's start; a second
        // start the same day stamps no more (the server keeps the day).
        [Fact]
        public void The_events_popup_shows_the_stamp_card_stamped_once_a_day()
        {
            using (Game game = Game.Lobby())
            {
                Member member = game.State.FindMember(1001);
                Assert.True(game.RunUntil(() => Json.Long(member.User, "FRIEND_POINT") == 10), Seen());
                game.Tap("Events");
                game.WaitFor("Welcome back, Ironfist!");
                // The event's badge with its time left (the seed's event ends 14 days after the state is seeded).
                Assert.True(game.RunUntil(() => System.Text.RegularExpressions.Regex.IsMatch(Game.Screen(), "GameEventSlot\\(Clone\\) \\[button\\] \"1[34]d( \\d+h)? left\"")), Seen());
                game.Tap("Attend");
                Assert.True(game.RunUntil(() => Game.Active("Days/UIStampNormalListItem(Clone)/Stamp")), Seen());

                game.Restart();
                game.TouchToStart();
                game.Tap("Events");
                game.Tap("Attend");
                Assert.True(game.RunUntil(() => Game.Active("Days/UIStampNormalListItem(Clone)/Stamp")), Seen());
                Assert.Equal(1, MaldivesUnity.MaldivesStamp.Instance.userStampCount);
                Assert.Equal(10, Json.Long(member.User, "FRIEND_POINT"));
            }
        }

        // The luxuries' vehicle tab shows the default car set up; a car bought for S-coins, then Back from the
        // purchase screen to the luxuries; the default car set up again for free; the villa is too dear; after a restart
        // both cars are owned, the default one set up.
        [Fact]
        public void A_vehicle_is_bought_from_the_luxuries_vehicle_tab()
        {
            using (Game game = new Game())
            {
                Member member = game.State.FindMember(1001);
                Json.Section(member.Data, "WEALTH_DATA")["S_COIN"] = 100;
                SignIn(game);

                game.Tap("Menu");
                game.Tap("SuperRich");
                // The back key closes the common menu, still open over the luxuries.
                Player.Command("back");
                game.Tap("Tabs/Vehicle");
                Assert.DoesNotContain("S-coin 0", game.WaitFor("\"Equipped\""));
                game.Tap("SuperRich_201");
                game.Tap("Info/Buy");
                Assert.True(game.RunUntil(() => Json.Find(Json.List(member.Data, "SUPERRICH_INFO"), "id", 201) != null), Seen());
                Assert.Equal(20, Json.Long(Json.Object(member.Data, "WEALTH_DATA"), "S_COIN"));
                Assert.True(game.RunUntil(() => Game.Active("SuperRichPurchasePanel/Back")), Seen());
                game.Tap("SuperRichPurchasePanel/Back");
                Assert.True(game.RunUntil(() => Game.Active("SuperRichPanel")), Seen());
                // The default car, free, is set up again.
                game.Tap("Tabs/Vehicle");
                game.Tap("SuperRich_2");
                game.Tap("Info/Buy");
                Assert.True(game.RunUntil(() => Json.Long(Json.Object(member.Data, "SUPERRICH_SLOT"), "equipped_vehicle_item_id") == 2), Seen());
                game.Tap("SuperRichPurchasePanel/Back");
                game.Tap("Tabs/House");
                game.Tap("SuperRich_101");
                game.Tap("Info/Buy");
                game.WaitFor("Not enough luxury coins");

                game.Restart();
                game.TouchToStart();
                Assert.Equal(2, MonoSingleton<PCDataManager>.instance.GetRetainCount(Marlboro.SuperRich.eSuperRichType.Vehicle));
                Assert.True(MonoSingleton<PCDataManager>.instance.IsEquipSuperRich(2));
            }
        }
    
        // The lobby's staff screen hires the sponsor for cash (a 72-hour contract), then an ad watched adds an
        // hour; the contract is still running after a restart.
        [Fact]
        public void A_sponsor_is_hired_for_cash_and_by_an_ad_on_the_staff_screen()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("StaffButton");
                Assert.True(game.RunUntil(() => Game.Active("StaffPanel")), Seen());
                game.Tap("Staff1/Hire");
                Member member = game.State.FindMember(1001);
                Assert.True(game.RunUntil(() => member.Cash == 90), Seen());
                game.Tap("Staff1/Ad");
                JsonObject sponsor = Json.Find(Json.List(member.Data, "STAFF_INFO_LIST"), "id", 1);
                Assert.True(game.RunUntil(() => new DateTime(Json.Long(sponsor, "expired_datetime")) > DateTime.UtcNow.AddHours(72.5)), Seen());

                game.Restart();
                game.TouchToStart();
                Assert.True(MonoSingleton<StaffManager>.instance.IsPlayerStaffOfTypeActive(Marlboro.Shop.StaffOptionType.ONAIR_SPONSER));
            }
        }
    }
}
