using System.Text.Json.Nodes;
using Champion.Util;
using Facebook.Unity;
using GameServer;
using Marlboro.Notification;
using Marlboro.StringTable;
using MaldivesUnity.Util;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Program.Tests
{
    // The player's account and the game's options: the options popup (the common menu's Option button) with its
    // game, notification and support tabs.
    public class AccountTests
    {
        // Settings: the effects' volume, vibration and a push notification, kept on the device.
        [Fact]
        public void The_player_turns_the_effects_down_vibration_off_and_a_push_notification_off()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("Menu");
                game.Tap("Option");
                Assert.Contains("Vibration [toggle on]", game.WaitFor("\"Effects\""));

                game.Tap("SoundMinus");
                game.Tap("Vibration");
                Assert.Contains("Vibration [toggle off]", Game.Screen());
                Assert.Equal(0.9f, Options.soundVolume, 3);
                Assert.False(Options.vibration);

                game.Tap("NotificationTab");
                Assert.Contains("SkillTraining [toggle on]", game.WaitFor("\"Skill training done\""));
                game.Tap("SkillTraining");
                Assert.Contains("SkillTraining [toggle off]", Game.Screen());
                Assert.False(NotificationHelper.GetAllow(NotificationTypes.TRAINING_DONE));
                Assert.True(NotificationHelper.GetAllow(NotificationTypes.BALANCE_RESULT));
                Assert.Empty(Player.Errors);
            }
        }

        // Language: the language line opens the list of the languages the game ships; the player picks one (the
        // one in use: the list closes and the game goes on in it).
        [Fact]
        public void The_player_opens_the_language_list_and_picks_a_language()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("Menu");
                game.Tap("Option");
                game.Tap("Language/Selected");
                Assert.Equal(1f, GameObject.Find("Language/List").GetComponent<UIWidget>().alpha);
                string list = Game.Screen();
                Assert.True(list.Contains("[Languages]\n  Row(Clone) [button] \"" + StringTable.Instance.GetItem("Scene_OptionPopup_Language_English") + "\""), list);

                game.Tap("Row(Clone)");
                Assert.Equal(0f, GameObject.Find("Language/List").GetComponent<UIWidget>().alpha);
                Assert.Equal(LangId.English, StringTable.Language);
                Assert.False(Game.Active("CommonPopup"));
                Assert.Empty(Player.Errors);
            }
        }

        // Withdraw: the player deletes the account from the options; the server marks it, the game signs out
        // and restarts at the sign-in panel; the next sign-in offers to keep the account, and the player does.
        [Fact]
        public void The_player_deletes_the_account_returns_to_the_sign_in_panel_and_keeps_it_on_signing_in_again()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("Menu");
                game.Tap("Option");
                game.Tap("Withdraw");
                game.WaitFor("\"Your account will be deleted.");
                game.Tap("CommonPopup/OK");

                Assert.True(game.RunUntil(() => Game.Active("Guest")), Game.Screen());
                Assert.True(game.State.FindByName("Ironfist").Record.ContainsKey("WITHDRAW_TIME"));
                Assert.False(GameService.isLogin);

                // Signing in again, the player is told the account is being deleted and keeps it.
                game.Tap("Guest");
                Assert.True(game.RunUntil(() => Game.Active("SystemCommonPopup/OK")), Game.Screen());
                game.Tap("SystemCommonPopup/OK");
                Assert.True(game.RunUntil(() => !game.State.FindByName("Ironfist").Record.ContainsKey("WITHDRAW_TIME")));
                Assert.True(game.RunUntil(() => Game.Active("SystemCommonPopup/OK")), Game.Screen());
                game.Tap("SystemCommonPopup/OK");
                Assert.True(game.RunUntil(() => Game.Active("Guest")), Game.Screen());
                game.Tap("Guest");
                game.TouchToStart();
            }
        }

        // Withdraw cancelled: Cancel on the withdrawal's question keeps the account, signed in.
        [Fact]
        public void The_player_cancels_the_withdrawal_and_keeps_the_account()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("Menu");
                game.Tap("Option");
                game.Tap("Withdraw");
                Assert.True(game.RunUntil(() => Game.Active("CommonPopup/Cancel")), Game.Screen());
                game.Tap("CommonPopup/Cancel");
                Assert.True(game.RunUntil(() => !Game.Active("CommonPopup")), Game.Screen());
                Assert.True(GameService.isLogin);
                game.Restart();
                game.TouchToStart();
                Assert.False(game.State.FindByName("Ironfist").Record.ContainsKey("WITHDRAW_TIME"));
                Assert.Empty(Player.Errors);
            }
        }

        // Link and log out: the player links a Facebook account (signing in to it in Facebook's dialog), which the
        // server keeps with the account; Log out (the popup's other answer links Google Play first) returns to the
        // sign-in panel, and the guest signs in to the same account again.
        [Fact]
        public void The_player_links_facebook_logs_out_and_signs_in_again_as_the_guest()
        {
            using (Game game = Game.Lobby())
            {
                try
                {
                    game.Tap("Menu");
                    game.Tap("Option");
                    Assert.False(GameObject.Find("Account/Logout").GetComponent<UIButton>().isEnabled);
                    game.Tap("Facebook/Link");
                    SignInToFacebook("fb-ironfist");
                    game.WaitFor("\"Link Google Play too, to keep your account safe.\"");
                    game.Tap("CommonPopup/Cancel");
                    Assert.Contains(Json.Objects(game.State.FindMember(1001).Platforms), link => (int)link["PLATFORM_TYPE"] == (int)Marlboro.GameAuth.PlatformType.Facebook && (string)link["PLATFORM_ID"] == "fb-ironfist");
                    Assert.True(Game.Active("Facebook/Linked"));

                    game.Tap("Account/Logout");
                    game.WaitFor("\"Google Play is not linked to this account. Link it before you log out?\"");
                    game.WaitFor("No [button] \"Log out\"");
                    game.Tap("CommonPopup/No");
                    Assert.True(game.RunUntil(() => Game.Active("Guest")), Game.Screen());
                    Assert.False(GameService.isLogin);
                    game.Tap("Guest");
                    game.TouchToStart();
                    Assert.Equal(1001, GameService.memberIdx);
                    Assert.Empty(Player.Errors);
                }
                finally
                {
                    SignOutOfFacebook();
                }
            }
        }

        // Switch: the Facebook account the player links already holds another boxer (played on another device);
        // the game offers it, and Switch restarts signed in to that account through Facebook.
        [Fact]
        public void The_player_links_a_facebook_account_holding_another_boxer_and_switches_to_it()
        {
            using (Game game = Game.Lobby())
            {
                Member other = game.State.CreateMember();
                other.Record["DATA"] = Json.CopyObject(game.State.FindMember(1001).Data);
                other.User["MEMBER_IDX"] = other.Idx;
                other.User["USER_NAME"] = "Southpaw";
                other.User["LEVEL"] = 7;
                other.Link((int)Marlboro.GameAuth.PlatformType.Facebook, "fb-southpaw");
                try
                {
                    game.Tap("Menu");
                    game.Tap("Option");
                    game.Tap("Facebook/Link");
                    SignInToFacebook("fb-southpaw");
                    game.WaitFor("\"This account already holds a boxer: Lv.7 Southpaw. Switch to it?\"");
                    game.Tap("GameHistoryFoundPopup/OK");

                    game.TouchToStart();
                    Assert.Equal(other.Idx, GameService.memberIdx);
                    game.Tap("Menu");
                    game.WaitFor("\"Southpaw\"");
                    Assert.Single(game.State.FindMember(1001).Platforms);
                    Assert.Empty(Player.Errors);
                }
                finally
                {
                    SignOutOfFacebook();
                }
            }
        }

        // Sign in by Facebook on a new device: the Facebook account holds the player's boxer (linked on another
        // device). The sign-in panel's Facebook shows Facebook's sign-in dialog; back cancels it (still at the panel),
        // and the player signs in there as that Facebook user and reaches the boxer.
        [Fact]
        public void The_player_signs_in_by_facebook_on_a_new_device_and_reaches_the_linked_boxer()
        {
            using (Game game = new Game())
            {
                game.State.FindMember(1001).Link((int)Marlboro.GameAuth.PlatformType.Facebook, "fb-ironfist");
                try
                {
                    game.Start();
                    Assert.True(game.RunUntil(() => Game.Active("Guest")), Game.Screen());
                    game.Tap("LoginPanel/Platforms/Facebook");
                    Assert.True(Game.Active("FacebookLogin/SignIn"));
                    Player.Command("back");
                    Assert.False(Game.Active("FacebookLogin"));
                    Assert.True(Game.Active("Guest"), Game.Screen());
                    Assert.False(GameService.isLogin);

                    game.Tap("LoginPanel/Platforms/Facebook");
                    SignInToFacebook("fb-ironfist");
                    game.TouchToStart();
                    Assert.Equal(1001, GameService.memberIdx);
                    Assert.Equal(Marlboro.GameAuth.PlatformType.Facebook, GameService.loginPlatform);
                    Assert.Empty(Player.Errors);
                }
                finally
                {
                    SignOutOfFacebook();
                }
            }
        }

        // Facebook's sign-in dialog is on the screen: the player types the Facebook user's id and taps Sign in.
        private static void SignInToFacebook(string userId)
        {
            Player.Command("type FacebookLogin/UserId " + userId);
            Player.Command("tap FacebookLogin/SignIn");
            Assert.False(Game.Active("FacebookLogin"));
        }

        // The Facebook SDK keeps its sign-in for the process: a test's sign-in is not left to the next test.
        private static void SignOutOfFacebook()
        {
            typeof(AccessToken).GetProperty("CurrentAccessToken").SetValue(null, null);
        }

        // Support and notices: the common menu's notice button opens the web notices for the player; the support
        // tab shows the player's account id, and its customer support button opens the support page for that account.
        [Fact]
        public void The_player_reads_the_web_notices_and_opens_the_customer_support_page_from_the_support_tab()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("Menu");
                game.Tap("Notice");
                Assert.True(game.RunUntil(() => Game.Active("WebviewPopup")), Game.Screen());
                Assert.Contains("pelvedex_gusn=1001", Object.FindObjectOfType<UIWebviewWidget>().url);
                game.Tap("WebviewPopup/Close");
                Assert.True(game.RunUntil(() => !Game.Active("WebviewPopup")), Game.Screen());

                game.Tap("Option");
                game.Tap("SupportTab");
                game.WaitFor("\"Account ID: seed-guest-1001\"");
                game.Tap("CustomerSupport");

                Assert.True(game.RunUntil(() => Game.Active("WebviewPopup")), Game.Screen());
                string page = Object.FindObjectOfType<UIWebviewWidget>().url;
                Assert.StartsWith("https://", page);
                Assert.Contains("user_app_id=seed-guest-1001", page);
                Assert.Contains("user_nickname=Ironfist", page);
                Assert.Contains("game_name=" + Settings<Configuration>.Instance.norveVanConfig.Ssn + "&", page);
            }
        }

        // Community and coupon: the support tab's Community opens the community page that the settings name; Coupon
        // opens its box, where the player types a code, and closes it.
        [Fact]
        public void The_player_opens_the_community_page_and_types_a_coupon_code()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("Menu");
                game.Tap("Option");
                game.Tap("SupportTab");
                System.IO.TextWriter output = Player.Output;
                System.IO.StringWriter opened = new System.IO.StringWriter();
                Player.Output = opened;
                game.Tap("Community");
                Player.Output = output;
                Assert.Contains("[open url] " + Settings<Configuration>.Instance.norveVanConfig.communityURL + "\n", opened.ToString());

                game.Tap("Coupon");
                Player.Command("type CouponCode SPRING2026");
                Assert.Equal("SPRING2026", GameObject.Find("CouponPopup/CouponCode").GetComponent<UIInput>().value);
                game.Tap("CloseCoupon");
                Assert.False(Game.Active("CouponPopup"));
                Assert.Empty(Player.Errors);
            }
        }

        // Terms: the support tab's terms button opens the terms of service and the privacy policy; OK is on once
        // both pages have loaded; Close leaves them.
        [Fact]
        public void The_player_rereads_the_terms_from_the_support_tab()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("Menu");
                game.Tap("Option");
                game.Tap("SupportTab");
                game.Tap("Terms");
                Assert.True(game.RunUntil(() => Game.Active("UITermsPopup") && GameObject.Find("UITermsPopup/Accept").GetComponent<UIButton>().isEnabled), Game.Screen());
                Assert.EndsWith("/Page/Terms", GameObject.Find("UITermsPopup/Terms").GetComponent<UIWebviewWidget>().url);
                Assert.EndsWith("/Page/Privacy", GameObject.Find("UITermsPopup/Privacy").GetComponent<UIWebviewWidget>().url);

                game.Tap("UITermsPopup/Close");
                Assert.True(game.RunUntil(() => !Game.Active("UITermsPopup") && Game.Active("OptionPopup")), Game.Screen());
                Assert.Empty(Player.Errors);
            }
        }

        // Review: with every time-box slot full, the lobby asks for a review as the player comes back to it (here
        // from the ranking); the player sends feedback (its page for the player's member), and the lobby never asks
        // again, over a restart.
        [Fact]
        public void The_lobby_asks_for_a_review_once_the_player_sends_feedback()
        {
            using (Game game = new Game())
            {
                foreach (JsonNode slot in Json.List(Json.Section(game.State.FindMember(1001).Data, "TIMEBOX_INFO"), "slot_list"))
                {
                    slot["box_id"] = 11;
                    slot["box_time"] = System.DateTime.UtcNow.AddMinutes(60).Ticks;
                }
                CommonUtil.SetGuestUserId("seed-guest-1001");
                game.Start();
                Assert.True(game.RunUntil(() => Game.Active("Guest")), Game.Screen());
                game.Tap("Guest");
                game.TouchToStart();
                game.Tap("RankingButton");
                Assert.True(game.RunUntil(() => GameManager.instance.sceneManager.SceneName != "Menu"), Game.Screen());
                Player.Command("back");
                Assert.True(game.RunUntil(() => Game.Active("ReviewPopup")), Game.Screen());

                System.IO.TextWriter output = Player.Output;
                System.IO.StringWriter opened = new System.IO.StringWriter();
                Player.Output = opened;
                game.Tap("ReviewPopup/Bad");
                Player.Output = output;
                Assert.Contains("[open url] http", opened.ToString());
                Assert.Contains("gusn=1001", opened.ToString());
                Assert.True(game.RunUntil(() => !Game.Active("ReviewPopup")), Game.Screen());

                game.Restart();
                game.TouchToStart();
                game.Tap("RankingButton");
                Assert.True(game.RunUntil(() => GameManager.instance.sceneManager.SceneName != "Menu"), Game.Screen());
                Player.Command("back");
                Assert.True(game.RunUntil(() => Game.Active("MainPanel")), Game.Screen());
                Player.RunFor(3);
                Assert.False(Game.Active("ReviewPopup"), Game.Screen());
                Assert.Empty(Player.Errors);
            }
        }

        // Credits: the support tab's credits button closes the options and rolls the credits; the back key
        // returns to the lobby.
        [Fact]
        public void The_player_watches_the_credits_roll_and_goes_back_to_the_lobby()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("Menu");
                game.Tap("Option");
                game.Tap("SupportTab");
                game.Tap("Credit");
                string credits = game.WaitFor("\"Thank you for playing\"");
                Assert.DoesNotContain("[OptionPopup]", credits);

                float start = GameObject.Find("CreditPanel/Scroll").transform.localPosition.y;
                Player.RunFor(5);
                Assert.True(GameObject.Find("CreditPanel/Scroll").transform.localPosition.y > start + 200f);

                Player.Command("back");
                Assert.True(game.RunUntil(() => Game.Active("MainPanel") && !Game.Active("CreditPanel")), Game.Screen());
            }
        }

        // Lobby guidance: the guide indicator set the player is on begins as the player enters the lobby: the
        // server shows it, and the ranking button's indicator lights (not the champion league's, the next set's).
        [Fact]
        public void The_lobby_lights_the_guide_indicator_on_the_ranking_button()
        {
            using (Game game = Game.Lobby())
            {
                Assert.True(game.RunUntil(() => Game.Active("RankingButton/Tapani")), Game.Screen());
                Assert.False(Game.Active("League/Tapani"));
                JsonObject state = (JsonObject)game.State.FindByName("Ironfist").Data["CURRENT_INDICATOR_STATE"];
                Assert.Equal(1, (int)state["INDICATOR_ID"]);
                Assert.Equal(2, (int)state["STATE"]);
                Assert.Empty(Player.Errors);
            }
        }

        // Create boxer: a new device signs in as a new guest (the server's new member, without a boxer); the
        // loading screen's requests are answered with the new member's empty state (no error popup); the
        // intro tutorial's cut-scene plays and the player skips it; the player boxes the tutorial fight's steps, skips
        // the outro and reaches the boxer's creation; the player takes a name of its own over the suggested one
        // (another boxer's is refused), picks a face and starts: the server keeps the boxer, the lobby shows it, and
        // its league search, missions and shop work, also after a restart.
        [Fact]
        public void A_new_guest_skips_the_intro_names_the_boxer_picks_a_face_and_reaches_the_lobby()
        {
            using (Game game = new Game())
            {
                game.Start();
                Assert.True(game.RunUntil(() => Game.Active("Guest")), Game.Screen());
                game.Tap("Guest");
                Assert.True(game.RunUntil(() => Game.Active("TouchToStart")), Game.Screen());
                Assert.DoesNotContain("[SystemCommonPopup]", Game.Screen());
                // No attendance stamp before the boxer: its first comes with the boxer.
                Assert.Equal(0, Json.Long(game.State.FindMember(1002).User, "FRIEND_POINT"));
                game.Tap("TouchToStart");
                Assert.True(game.RunUntil(() => Game.Active("TutorialPanel")), Game.Screen());
                Assert.Equal(GameType.IntroTutorialMode, GameManager.instance.curGameMode.ModeId);
                game.Tap("Skip");
                // The tutorial fight: a jab on the ring, then an evade and a punch out of it, each step waiting for its
                // move; then the outro, skipped.
                Assert.True(game.RunUntil(() => GameManager.instance.curSceneName == "TutorialFightMode" && GameManager.rounding), Game.Screen());
                Player.Touch(new Vector2(900, 360), new Vector2(900, 360));
                Assert.True(game.RunUntil(() => IntroTutorialManager.instance.currentinGameTutorial.name == "Evade"), Game.Screen());
                game.EvadeAndCounter();
                Assert.True(game.RunUntil(() => GameManager.instance.curSceneName == "TutorialOutro"), Game.Screen());
                game.Tap("Skip");

                game.WaitFor("\"Your boxer\"");
                string suggested = Object.FindObjectOfType<UIInput>().value;
                Assert.Contains(game.State.Doc["nicknames"].AsArray(), name => (string)name == suggested);
                // A name another boxer has is refused.
                game.Tap("NextFace");
                Player.Command("type Nickname Ironfist");
                game.Tap("Submit");
                game.WaitFor("\"That name can't be used. Try another.\"");
                game.Tap("CommonPopup/OK");
                Player.Command("type Nickname Rocky");
                game.Tap("Submit");
                Assert.True(game.RunUntil(() => Game.Active("MainPanel")), Game.Screen());

                Member member = game.State.FindByName("Rocky");
                Assert.NotNull(member);
                Assert.Equal(10001, (int)Json.Long(member.Data["EQUIPPED_COSTUMES"][0]["id"]));
                Assert.True(game.RunUntil(() => Json.Long(member.User, "FRIEND_POINT") == 10), Game.Screen());
                // The lobby's requests answered (a player's touch waits for them), the new boxer searches the league.
                Assert.True(game.RunUntil(() => MaldivesUnityController.Instance.TaskCount == 0), Game.Screen());
                game.Tap("League");
                game.Tap("Search");
                Assert.True(game.RunUntil(() => Json.String(Json.Object(member.Record, "MATCH"), "STATE") == "picked"), Game.Screen());
                Player.Command("back");
                Assert.True(game.RunUntil(() => Game.Active("MainPanel")), Game.Screen());
                game.Tap("Missions");
                Assert.Contains("\"x10\"", game.WaitFor("\"In progress\""));
                game.Tap("MissionPopup/Close");
                game.Tap("2_Asset_Money");
                game.Tap("2_Asset_Money/Message");
                game.WaitFor("Today's offers");
                Assert.Empty(Player.Errors);

                game.Restart();
                game.TouchToStart();
                game.Tap("Menu");
                Assert.Contains("\"Rocky\"", game.WaitFor("\"Lv.1\""));
                Assert.DoesNotContain("[SystemCommonPopup]", Game.Screen());
                Assert.Empty(Player.Errors);
            }
        }
    }
}
