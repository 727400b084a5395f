using System;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using MaldivesUnity.Util;
using GameServer;
using MaldivesUnity;
using Marlboro.GameItem;
using Marlboro.MatchBot;
using Marlboro.Shop;
using Marlboro.StringTable;
using Marlboro.Vip;
using Prime31;
using UnityEngine.StandIn;
using Xunit;

namespace Program.Tests
{
    // The shop's jobs: products, payments, boxes, luxuries and the other things the player buys or collects.
    public class ShopTests
    {
        // The screen and the errors the game logged: a failure's message.
        private static string Seen()
        {
            return Game.Screen() + string.Join("\n", Player.Errors);
        }

        // A skill slot refused for too little cash opens the shortage popup; on from it to the gold bar shop, where
        // gold bars are bought with cash (the game shop's product) until one is refused for too little cash, kept over a restart.
        [Fact]
        public void Too_little_cash_leads_through_the_shortage_popup_to_a_gold_bar_bought_with_cash()
        {
            using (Game game = new Game())
            {
                // The seed's member with 25 cash left.
                Member member = game.State.FindMember(1001);
                member.Cash = 25;
                CommonUtil.SetGuestUserId("seed-guest-1001");
                game.Start();
                Assert.True(game.RunUntil(() => Game.Active("Guest")), Seen());
                game.Tap("Guest");
                game.TouchToStart();

                game.Tap("SkillButton");
                game.Tap("SkillTreeSlot(Clone)");
                game.Tap("Open");
                game.WaitFor("[CommonRequireResourcePopup]");
                Assert.Equal(25, member.Cash);

                game.Tap("CommonRequireResourcePopup/Button");
                game.WaitFor("[GoldBarShopPopup]");
                game.Tap("BuyGoldBar");
                // The guest's notice that a linked account keeps purchases: closed, the purchase goes on.
                game.Tap("CommonlllustPopup/No");
                Assert.Contains("\"10\"", game.WaitFor("[PurchaseInAppPopup]"));
                game.Tap("PurchaseInAppPopup/Buy");
                Assert.Contains("\"6000\"", game.WaitFor("\"6000\""));
                Assert.Equal(15, member.Cash);

                // A second bar with 15 cash, then a third with 5: refused for too little cash, the shortage popup again.
                for (int bar = 0; bar < 2; bar++)
                {
                    game.Tap("BuyGoldBar");
                    game.Tap("CommonlllustPopup/No");
                    game.Tap("PurchaseInAppPopup/Buy");
                }
                game.WaitFor("[CommonRequireResourcePopup]");
                Assert.Equal(5, member.Cash);
                Assert.Equal(7000, member.Gold);

                game.Restart();
                game.TouchToStart();
                Assert.Contains("\"7000\"", game.WaitFor("\"5\""));
            }
        }

        // Two costumes bought in the costume shop (an outfit for cash, a face for gold) and worn, kept over a restart
        // with the parts the face is worn with; the face (its price shown) is first refused with 800 gold: the shortage
        // popup, nothing taken, on to the shop, where gold is bought for cash.
        [Fact]
        public void Two_costumes_bought_in_the_costume_shop_are_worn_and_kept()
        {
            using (Game game = Lobby(member => member.Gold = 800))
            {
                Member member = game.State.FindMember(1001);
                game.Tap("CostumeButton");
                // The costume sale offered on entering the shop, closed.
                game.Tap("SaleCustomEventPopup/Close");
                game.Tap("Tab_FaceBase");
                game.Tap("Costume_10002");
                game.WaitFor("Buy [button] \"Buy\" \"1000\"");
                game.Tap("Detail/PurchaseButtons/Buy");
                game.WaitFor("\"You do not have enough gold. Go to the shop to get more?\"");
                Assert.False(MonoSingleton<GameItemManager>.instance.IsOwnCostume(10002));
                game.Tap("CommonPopup/OK");
                game.Tap("1001/Buy");
                Assert.True(game.RunUntil(() => member.Gold == 1800), Seen());
                Player.Command("back");
                Assert.True(game.RunUntil(() => Game.Active("Tab_Clothes")), Seen());

                foreach (string costume in new[] { "Tab_Clothes/Costume_11003", "Tab_FaceBase/Costume_10002" })
                {
                    game.Tap(costume.Split('/')[0]);
                    game.Tap(costume.Split('/')[1]);
                    game.Tap("Detail/PurchaseButtons/Buy");
                    game.WaitFor("Wear [button] \"Wear\"");
                    game.Tap("Wear");
                    game.WaitFor("Wear [button, disabled] \"Worn\"");
                }
                Assert.Equal(90, member.Cash);
                Assert.Equal(800, member.Gold);

                game.Restart();
                game.TouchToStart();
                JsonArray worn = Json.Array(member.Data, "EQUIPPED_COSTUMES");
                Assert.NotNull(Json.Find(worn, "id", 11003));
                Assert.NotNull(Json.Find(worn, "id", 10002));
                Assert.True(MonoSingleton<GameItemManager>.instance.IsEquipCostume(11003));
                Assert.True(MonoSingleton<GameItemManager>.instance.IsEquipCostume(10002));
                // The face's parts, kept by the server when it was worn.
                Assert.NotNull(MonoSingleton<GameItemManager>.instance.GetFaceDependencyInfo(10002));
            }
        }

        // The glove sale is offered on entering the glove shop, once: not again after a restart.
        [Fact]
        public void The_glove_shop_offers_its_sale_on_entering_it_once()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("Gear");
                game.Tap("GearEnterPanel/GloveShop");
                Assert.Contains("\"Glove sale\"", game.WaitFor("[DiscountPackageGuidPopup]"));
                game.Tap("DiscountPackageGuidPopup/Close");

                game.Restart();
                game.TouchToStart();
                game.Tap("Gear");
                game.Tap("GearEnterPanel/GloveShop");
                Assert.True(game.RunUntil(() => Game.Active("GloveShopTabPanel")), Seen());
                Player.Settle();
                Assert.False(Game.Active("DiscountPackageGuidPopup"), Seen());
            }
        }

        // A reward box bought in the shop for gold: the box opened, its gold and drink given; a costume box for cash:
        // its costume owned; kept over a restart.
        [Fact]
        public void A_box_bought_in_the_shop_gives_what_it_holds()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("2_Asset_Money");
                game.Tap("2_Asset_Money/Message");
                Assert.True(game.RunUntil(() => Game.Active("BOX/Products/7101/Buy")), Seen());
                game.Tap("BOX/Products/7101/Buy");
                Member member = game.State.FindMember(1001);
                Assert.True(game.RunUntil(() => member.Gold == 4300), Seen());
                Assert.Equal(3, MaldivesInventory.GetItemCount(30001));
                game.Tap("COSTUMEBOX/Products/7201/Buy");
                Assert.True(game.RunUntil(() => member.Cash == 90), Seen());

                game.Restart();
                game.TouchToStart();
                Assert.Contains("\"4300\"", game.WaitFor("\"4300\""));
                Assert.Equal(3, MaldivesInventory.GetItemCount(30001));
                Assert.True(MonoSingleton<GameItemManager>.instance.IsOwnCostume(10003));
            }
        }

        // The monthly subscription is a real-money product: the unpaid store refuses it and nothing is given, kept so.
        [Fact]
        public void A_subscription_is_refused_by_the_unpaid_store()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("1_Asset_Cash");
                game.Tap("1_Asset_Cash/Message");
                Assert.True(game.RunUntil(() => Game.Active("SUBSCRIPTION_ITEM/Products/3101/Buy")), Seen());
                game.Tap("SUBSCRIPTION_ITEM/Products/3101/Buy");
                game.Tap("CommonPopup/Cancel");
                Assert.True(game.RunUntil(() => Game.Active("CommonPopup/OK")), Game.Screen());
                Member member = game.State.FindMember(1001);
                Assert.Equal(120, member.Cash);
                Assert.Equal(3101, Json.Long(Json.Objects(Json.List(member.Record, "ORDERS")).First(), "productId"));

                game.Restart();
                game.TouchToStart();
                Assert.Contains("\"120\"", Game.Screen());
            }
        }

        // An energy drink used from the inventory gives a point of stamina and leaves one drink fewer.
        [Fact]
        public void An_energy_drink_used_gives_stamina_and_one_drink_fewer()
        {
            using (Game game = Game.Lobby())
            {
                long stamina = MonoSingleton<PCDataManager>.instance.CurrentStamina;
                InventoryItem drink = (InventoryItem)MaldivesInventory.Find(30001);
                bool used = false;
                GameItemService.RequestConsumeGameItem(drink.sn, 1, (result, item) => used = result.isSuccess);
                Assert.True(game.RunUntil(() => used), Seen());
                Assert.Equal(stamina + 1, MonoSingleton<PCDataManager>.instance.CurrentStamina);
                Assert.Equal(1, MaldivesInventory.GetItemCount(30001));
                Assert.Equal(11, Json.Long(game.State.FindMember(1001).User, "AP"));
            }
        }

        // The part-time job's pay, collected from the common menu: the pay popup, then the gold counted.
        [Fact]
        public void The_part_time_pay_is_collected_from_the_menu_once_a_period()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("Menu");
                game.Tap("GoldBonus");
                Assert.Contains("\"Gold +250\"", game.WaitFor("Part-time job pay"));
                game.Tap("ExtraIncomeRewardPopup/OK");
                Assert.Contains("\"5250\"", game.WaitFor("5250"));

                // The next pay comes a period later: a second touch asks the server nothing and pays nothing.
                game.Tap("Menu");
                game.Tap("GoldBonus");
                Assert.DoesNotContain("Part-time job pay", game.WaitFor("Next pay in"));
                Assert.Equal(5250, game.State.FindMember(1001).Gold);
            }
        }

        // From the top menu's gold to the shop, gold bought with cash and an energy drink with gold.
        [Fact]
        public void The_shop_opens_from_the_gold_in_the_top_menu_and_sells_gold_for_cash_and_a_drink_for_gold()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("2_Asset_Money");
                game.Tap("2_Asset_Money/Message");
                string shop = game.WaitFor("Energy drink");
                Assert.Contains("\"x1000\"", shop);

                game.Tap("1001/Buy");
                Assert.Contains("\"6000\"", game.WaitFor("\"110\""));
                game.Tap("2001/Buy");
                Assert.Contains("\"5700\"", game.WaitFor("5700"));
                Assert.Equal(3, MaldivesInventory.GetItemCount(30001));
                Assert.Equal(5700, game.State.FindMember(1001).Gold);
            }
        }

        // Cash for money: the store takes no payment, so the purchase ends at its refusal and nothing is given;
        // a store that took it (the test's own receipt for the open order) gets the cash from the receipt check.
        [Fact]
        public void Cash_for_money_is_refused_by_the_store_and_given_only_for_the_stores_receipt()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("1_Asset_Cash");
                game.Tap("1_Asset_Cash/Message");
                game.WaitFor("\"x100\"");
                game.Tap("3001/Buy");
                game.Tap("CommonPopup/Cancel");
                Assert.True(game.RunUntil(() => Game.Active("CommonPopup/OK")), Game.Screen());
                Member member = game.State.FindMember(1001);
                Assert.Equal(120, member.Cash);
                Assert.Contains("\"120\"", Game.Screen());

                // The store's receipt of that order, as a store that took the payment sends it.
                long order = Json.Long(Json.Objects(Json.List(member.Record, "ORDERS")).First(), "seq");
                GooglePurchase paid = new GooglePurchase { productId = "program.cash.100", developerPayload = order.ToString(), signature = "" };
                paid.originalJson = "{\"orderId\":\"GPA.1\",\"productId\":\"program.cash.100\",\"developerPayload\":\"" + order + "\"}";
                FieldInfo succeeded = typeof(GoogleIABManager).GetField("purchaseSucceededEvent", BindingFlags.NonPublic | BindingFlags.Static);
                ((Action<GooglePurchase>)succeeded.GetValue(null))(paid);
                Assert.Contains("\"220\"", game.WaitFor("\"220\""));
                Assert.Equal(220, member.Cash);
            }
        }

        // A luxury bought with S-coins from the common menu and set up as the house; then its share reward.
        [Fact]
        public void A_villa_bought_with_s_coins_becomes_the_house_and_its_share_pays_cash()
        {
            using (Game game = new Game())
            {
                // The seed's member with S-coins saved up.
                Member member = game.State.FindMember(1001);
                Json.Section(member.Data, "WEALTH_DATA")["S_COIN"] = 150;
                CommonUtil.SetGuestUserId("seed-guest-1001");
                game.Start();
                Assert.True(game.RunUntil(() => Game.Active("Guest")), Seen());
                game.Tap("Guest");
                game.TouchToStart();

                game.Tap("Menu");
                game.Tap("SuperRich");
                game.WaitFor("Beach villa");
                game.Tap("SuperRich_101");
                Assert.Contains("\"S-coin 100\"", game.WaitFor("A villa by the sea"));
                game.Tap("Info/Buy");
                game.WaitFor("Share reward 10");
                Assert.Equal(50, Json.Long(Json.Object(member.Data, "WEALTH_DATA"), "S_COIN"));
                // The villa is set up as the house by the request that follows the purchase.
                Assert.True(game.RunUntil(() => Json.Long(Json.Object(member.Data, "SUPERRICH_SLOT"), "equipped_house_item_id") == 101));

                game.Tap("Share");
                Assert.Contains("\"130\"", game.WaitFor("\"130\""));
                Assert.Equal(130, member.Cash);
            }
        }

        // The rotation shop: today's offers each named by its item (a glove or the drink); a glove offer bought from
        // its popup, the glove kept, then sold out until the next rotation.
        [Fact]
        public void A_glove_rotation_offer_is_bought_from_its_popup_and_then_shows_sold_out()
        {
            // A new process holds no shop list of a game before (a test before may have left today's offers reset).
            ShopService.ResetShopProductData();
            using (Game game = Game.Lobby())
            {
                game.Tap("2_Asset_Money");
                game.Tap("2_Asset_Money/Message");
                game.WaitFor("Today's offers");
                ShopService.ShopProductInfo offers = null;
                ShopService.RequestShopProductData((result, info) => offers = info);
                foreach (RotationProductData shown in offers.GetRotationProductList())
                {
                    string name = StringTable.Instance.GetItem("Item_" + shown.itemID + "_Name");
                    Assert.Equal(name, Player.FindTarget("ROT/Products/" + shown.productID + "/Name").GetComponent<UILabel>().text);
                }
                // Two of the three offers are shown a day, one of them at least a glove.
                RotationProductData offer = offers.GetRotationProductList().First(shown => shown.itemID != 30001);
                Member member = game.State.FindMember(1001);
                int gloves = Json.Array(member.Data, "GEAR_LIST").Count;

                game.Tap("ROT/Products/" + offer.productID + "/Buy");
                game.WaitFor("Bought 0/1");
                game.Tap("RotationPopup/Buy");
                Assert.Contains("Sold out", game.WaitFor("\"1/1\""));
                Assert.Equal(offer.priceType == "C" ? 120 - offer.priceAmount : 120, member.Cash);
                Assert.Equal(offer.priceType == "G" ? 5000 - offer.priceAmount : 5000, member.Gold);
                JsonObject glove = (JsonObject)Json.Array(member.Data, "GEAR_LIST").Last();
                Assert.Equal(gloves + 1, Json.Array(member.Data, "GEAR_LIST").Count);
                Assert.Equal(offer.itemID, Json.Long(glove, "id"));
                Assert.NotNull(MonoSingleton<GameItemManager>.instance.GetGearItemFromSn(Json.Long(glove, "sn")));
            }
        }

        // The rotation shop reset by its ad: today's offers move on, the ad's one view used; kept over a restart.
        [Fact]
        public void The_rotation_shop_is_reset_by_its_ad()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("2_Asset_Money");
                game.Tap("2_Asset_Money/Message");
                Assert.True(game.RunUntil(() => Game.Active("ResetRotation")), Seen());
                string first = Offers();

                game.Tap("ResetRotation");
                Assert.True(game.RunUntil(() => Offers() != first && Offers() != ""), Seen());
                string reset = Offers();
                Assert.False(Game.Active("ResetRotation"));
                Member member = game.State.FindMember(1001);
                Assert.Equal(0, Json.Long(Json.Find(Json.Array(member.Data, "AD_INFO_LIST"), "AD_ID", 7), "REMAIN_COUNT"));

                game.Restart();
                game.TouchToStart();
                game.Tap("2_Asset_Money");
                game.Tap("2_Asset_Money/Message");
                Assert.True(game.RunUntil(() => Offers() == reset), Seen());
            }
        }

        // The lobby of the seed's member, its state prepared before the start.
        private static Game Lobby(Action<Member> prepare)
        {
            Game game = new Game();
            prepare(game.State.FindMember(1001));
            CommonUtil.SetGuestUserId("seed-guest-1001");
            game.Start();
            Assert.True(game.RunUntil(() => Game.Active("Guest")), Seen());
            game.Tap("Guest");
            game.TouchToStart();
            return game;
        }

        // The rotation's offers shown, by product id.
        private static string Offers()
        {
            UnityEngine.GameObject products = Player.FindTarget("ROT/Products");
            if (products == null)
            {
                return "";
            }
            return string.Join(",", Enumerable.Range(0, products.transform.childCount).Select(i => products.transform.GetChild(i).name));
        }

        // A sponsor hired for cash (the staff manager's purchase): working for the contract's 72 hours.
        [Fact]
        public void A_sponsor_hired_for_cash_works_for_the_contracts_time()
        {
            using (Game game = Game.Lobby())
            {
                StaffManager staff = MonoSingleton<StaffManager>.instance;
                bool hired = false;
                staff.onStaffInfoRefresh += unlock => hired = true;
                staff.RequestPurchase(1, false, true);
                Assert.True(game.RunUntil(() => hired), Seen());

                StaffInfo sponsor = staff.GetPlayerStaffOfType(StaffOptionType.ONAIR_SPONSER);
                Assert.InRange((sponsor.expired_datetime - DateTime.UtcNow).TotalHours, 71.9, 72.1);
                Assert.Contains("\"90\"", game.WaitFor("\"90\""));
                Assert.Equal(90, game.State.FindMember(1001).Cash);
            }
        }

        // The lobby's winning box, full after ten winning points, opened: its gold given and the gauge back to 0.
        [Fact]
        public void The_full_winning_box_opens_from_the_lobby_and_gives_its_rewards()
        {
            using (Game game = new Game())
            {
                // The seed's member with ten winning points.
                Member member = game.State.FindMember(1001);
                JsonObject boxes = Json.Section(member.Data, "TIMEBOX_INFO");
                boxes["slot_list"] = new JsonArray();
                boxes["winningbox_point"] = 10;
                CommonUtil.SetGuestUserId("seed-guest-1001");
                game.Start();
                Assert.True(game.RunUntil(() => Game.Active("Guest")), Seen());
                game.Tap("Guest");
                game.TouchToStart();

                Assert.Contains("\"10/10\"", game.WaitFor("Open the winning box"));
                game.Tap("TimeBox/WinningReward");
                Assert.Contains("\"5300\"", game.WaitFor("\"0/10\""));
                Assert.Equal(0, Json.Long(boxes, "winningbox_point"));
                Assert.Equal(3, MaldivesInventory.GetItemCount(30001));
            }
        }

        // The gear menu's Sponsor button opens the VIP screen; Achieve takes the sponsor's Bronze (its unlocking
        // achievement, level 2, is reached), Equip equips it; after a restart it is still equipped, with its bonus.
        [Fact]
        public void A_vip_is_achieved_and_equipped_on_the_vip_screen()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("Gear");
                Assert.True(game.RunUntil(() => Game.Active("GearEnterPanel")), Seen());
                game.Tap("Sponsor");
                Assert.True(game.RunUntil(() => Game.Active("VipUpgradePanel")), Seen());
                VipManager vips = MonoSingleton<VipManager>.instance;
                game.Tap("VipUpgradePanel/Achieve");
                Assert.True(game.RunUntil(() => vips.GetVipLevel(1) == 1), Seen());
                game.Tap("VipUpgradePanel/Equip");
                Assert.True(game.RunUntil(() => vips.GetCurrentEquip() != null), Seen());

                game.Restart();
                game.TouchToStart();
                Assert.Equal(VipGradeType.Bronze, vips.GetCurrentEquip().type);
                Assert.Equal(5f, vips.GetTotalChance(vips.GetCurrentEquip()));
            }
        }

        // The sponsor's second grade: its achievement (level 5) reached by a league win, Achieve takes Bronze, then
        // VIP_25 (the grade after Bronze); Equip equips it, kept over a restart with both grades' bonus.
        [Fact]
        public void A_vip_reaches_its_second_grade_once_its_achievement_is_done()
        {
            using (Game game = Game.Lobby())
            {
                Member me = FightTests.StartLeagueFight(game);
                me.User["LEVEL"] = 4;
                me.User["LEVEL_EXP"] = 490;
                GameManager.enemy.curDP = 1;
                GameManager.enemy.curHP = 1;
                Player.Touch(new UnityEngine.Vector2(900, 360), new UnityEngine.Vector2(900, 360));
                game.WaitFor("LevelUpOK [button]");
                game.Tap("LevelUpOK");
                game.WaitFor("Next [button]");
                game.Tap("Next");
                game.Tap("Back");
                game.Tap("Gear");
                game.Tap("Sponsor");
                VipManager vips = MonoSingleton<VipManager>.instance;
                game.Tap("VipUpgradePanel/Achieve");
                Assert.True(game.RunUntil(() => vips.GetVipLevel(1) == 1), Seen());
                game.Tap("VipUpgradePanel/Achieve");
                Assert.True(game.RunUntil(() => vips.GetVipLevel(1) == 2), Seen());
                game.Tap("VipUpgradePanel/Equip");

                game.Restart();
                game.TouchToStart();
                Assert.Equal(VipGradeType.VIP_25, vips.GetCurrentEquip().type);
                Assert.Equal(15f, vips.GetTotalChance(vips.GetCurrentEquip()));
            }
        }

        // The gear menu's glove shop, opening on its Boxes tab (the one tab it has): a bronze box bought for gold and a silver box for a gacha ticket,
        // each opened in its result popup (the box touched: the glove drawn shown); both gloves kept over a restart.
        [Fact]
        public void Two_glove_boxes_are_bought_and_revealed_and_the_gloves_kept()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("Gear");
                game.Tap("GearEnterPanel/GloveShop");
                Assert.True(game.RunUntil(() => Game.Active("GloveShopTabPanel")), Seen());
                game.WaitFor("Silver glove box");
                Member member = game.State.FindMember(1001);
                int gloves = Json.Array(member.Data, "GEAR_LIST").Count;
                foreach (string box in new[] { "Gacha_1", "Gacha_2" })
                {
                    game.Tap(box + "/Buy");
                    Assert.True(game.RunUntil(() => Game.Active("GloveResultPopup")), Seen());
                    Assert.False(Game.Active("GloveResultPopup/Result/Buttons"));
                    game.Tap("GloveResultPopup/Result/Item/Box");
                    long drawn = Json.Long((JsonObject)Json.Array(member.Data, "GEAR_LIST").Last(), "id");
                    string name = StringTable.Instance.GetItem("Item_" + drawn + "_Name");
                    Assert.Equal(name, Player.FindTarget("GloveResultPopup/Result/Item/Glove/Name").GetComponent<UILabel>().text);
                    game.Tap("GloveResultPopup/Result/Buttons/OK");
                    Assert.True(game.RunUntil(() => !Game.Active("GloveResultPopup")), Seen());
                }
                Assert.Equal(4000, member.Gold);
                Assert.Equal(4, Json.Long(Json.Find(Json.Array(member.Data, "GACHA_TICKET_LIST"), "TicketID", 1000), "TicketHoldingAmount"));
                Assert.Equal(gloves + 2, Json.Array(member.Data, "GEAR_LIST").Count);

                game.Restart();
                game.TouchToStart();
                foreach (JsonObject glove in Json.Objects(Json.Array(member.Data, "GEAR_LIST")).Skip(gloves))
                {
                    Assert.NotNull(MonoSingleton<GameItemManager>.instance.GetGearItemFromSn(Json.Long(glove, "sn")));
                }
            }
        }

        // A member never offered signs in and is offered the CRM products (the server's rule at sign-in): the sale
        // popup on entering the lobby shows the alarm offers with name and price, then the ending-soon popup the one in
        // its last hour; the cash pack bought in the shop's Special offers; kept over a restart (no offer granted again,
        // no sale popup, the slot sold out).
        [Fact]
        public void Crm_offers_are_granted_at_sign_in_shown_with_name_and_price_and_one_bought_in_the_shop()
        {
            using (Game game = Lobby(member => member.Record.Remove("CRM_OFFERED")))
            {
                Member member = game.State.FindMember(1001);
                Assert.Equal(3, Json.Array(member.Data, "CRM_LIST").Count);

                Assert.True(game.RunUntil(() => Game.Active("ShopAlarmPopup")), Seen());
                string popup = game.WaitFor("\"Last-call pack\"");
                Assert.Contains("\"Comeback pack\"\n  \"3000 gold for 20 cash\"", popup);
                Assert.Contains("Buy [button] \"20\"", popup);
                game.Tap("ShopAlarmPopup/Close");
                Assert.True(game.RunUntil(() => Game.Active("CountDownShopAlarmPopup")), Seen());
                game.Tap("CountDownShopAlarmPopup/Close");

                game.Tap("1_Asset_Cash");
                game.Tap("1_Asset_Cash/Message");
                Assert.Contains("Comeback pack", game.WaitFor("Special offers"));
                game.Tap("SCHEDULE_SALE_PACKAGE/Products/9101/Buy");
                Assert.True(game.RunUntil(() => member.Cash == 100), Seen());
                Assert.Equal(8000, member.Gold);
                Assert.True(game.RunUntil(() => Game.Active("SCHEDULE_SALE_PACKAGE/Products/9101/SoldOut")), Seen());

                game.Restart();
                game.TouchToStart();
                Player.Settle();
                Assert.False(Game.Active("ShopAlarmPopup"));
                Assert.Equal(3, Json.Array(member.Data, "CRM_LIST").Count);
                Assert.True(Json.Bool(Json.Find(Json.Array(member.Data, "CRM_LIST"), "crm_id", 9101), "buy"));
                game.Tap("1_Asset_Cash");
                game.Tap("1_Asset_Cash/Message");
                Assert.True(game.RunUntil(() => Game.Active("SCHEDULE_SALE_PACKAGE/Products/9101/SoldOut")), Seen());
            }
        }

        // The offer granted for an hour (9102, CountDown 60 minutes) is in its last hour: after the sale popup, the
        // lobby brings the ending-soon popup with the time left, and the offer is bought from it for gold.
        [Fact]
        public void An_offer_in_its_last_hour_comes_in_the_ending_soon_popup_and_is_bought_there()
        {
            using (Game game = Lobby(member => member.Record.Remove("CRM_OFFERED")))
            {
                Member member = game.State.FindMember(1001);

                Assert.True(game.RunUntil(() => Game.Active("ShopAlarmPopup")), Seen());
                game.Tap("ShopAlarmPopup/Close");
                Assert.True(game.RunUntil(() => Game.Active("CountDownShopAlarmPopup")), Seen());
                Assert.Contains("A package offer ends soon!", game.WaitFor("m "));
                UIShopProductCRM slot = Player.FindTarget("CountDownShopAlarmPopup").GetComponentInChildren<UIShopProductCRM>();
                game.Tap(slot.name + "/Buy");
                Assert.True(game.RunUntil(() => member.Gold == 4000), Seen());
                Assert.Equal(4, MaldivesInventory.GetItemCount(30001));
                Assert.True(Json.Bool(Json.Find(Json.Array(member.Data, "CRM_LIST"), "crm_id", 9102), "buy"));
                Assert.True(game.RunUntil(() => Game.Active(slot.name + "/SoldOut")), Seen());
            }
        }

        // A glove box sold for a gacha ticket is refused while the player holds none: the ticket popup, nothing drawn.
        [Fact]
        public void A_glove_box_for_a_ticket_is_refused_without_tickets()
        {
            using (Game game = Lobby(member => Json.Find(Json.Array(member.Data, "GACHA_TICKET_LIST"), "TicketID", 1000)["TicketHoldingAmount"] = 0))
            {
                Member member = game.State.FindMember(1001);
                int gloves = Json.Array(member.Data, "GEAR_LIST").Count;

                game.Tap("Gear");
                game.Tap("GearEnterPanel/GloveShop");
                Assert.True(game.RunUntil(() => Game.Active("GloveShopTabPanel")), Seen());
                game.Tap("Gacha_2/Buy");
                game.WaitFor("Not enough glove tickets");
                Player.Settle();
                Assert.False(Game.Active("GloveResultPopup"));
                Assert.Equal(gloves, Json.Array(member.Data, "GEAR_LIST").Count);
            }
        }

        // A pack of a choice (CRM 9103) in the shop's CRM section: Buy opens the pack popup with its two packages; the
        // drink package bought for cash gives its drinks, the offer sold out.
        [Fact]
        public void A_crm_pack_of_a_choice_is_bought_with_the_package_chosen()
        {
            using (Game game = Lobby(member => member.Record.Remove("CRM_OFFERED")))
            {
                Assert.True(game.RunUntil(() => Game.Active("ShopAlarmPopup")), Seen());
                game.Tap("ShopAlarmPopup/Close");
                Assert.True(game.RunUntil(() => Game.Active("CountDownShopAlarmPopup")), Seen());
                game.Tap("CountDownShopAlarmPopup/Close");
                game.Tap("1_Asset_Cash");
                game.Tap("1_Asset_Cash/Message");
                Assert.Contains("Pick-a-pack", game.WaitFor("Your packs"));
                game.Tap("CRM_SALE/Products/9103/Buy");
                Assert.Contains("Gold pack", game.WaitFor("Drink pack"));
                game.Tap("UICRMPackPopup/Slots/Slot2/Buy");
                Member member = game.State.FindMember(1001);
                Assert.True(game.RunUntil(() => member.Cash == 90), Seen());
                Assert.Equal(7, MaldivesInventory.GetItemCount(30001));
                Assert.Equal(5000, member.Gold);
                Assert.True(game.RunUntil(() => Game.Active("CRM_SALE/Products/9103/SoldOut")), Seen());
            }
        }
    }
}
