using System.Text.Json.Nodes;
using Champion.UI;
using GameServer;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    // The gear jobs from the lobby's Gear button: the gear menu, the list of the player's gear, the gear's
    // detail view and the screens it leads to.
    public class GearTests
    {
        // The lobby, with the gear options of the build's table (a test of the table's rules loads its own rows into
        // it, and tables outlive a game in the process); prepare sets the seed member up before the sign-in.
        private static Game Lobby(System.Action<Member> prepare = null)
        {
            Marlboro.Xml.TableFiles.Load(Marlboro.GameItem.GearOptionTable.Instance, Marlboro.Xml.TableFiles.IsLocalBuild);
            global::GearOptionTable.Load();
            Game game = new Game();
            if (prepare != null)
            {
                prepare(game.State.FindMember(1001));
            }
            return game.SignIn();
        }

        // Taps the row of the gear list that shows the gear of that serial.
        private static void TapGear(long sn)
        {
            foreach (UIGearListItem row in Object.FindObjectsOfType<UIGearListItem>())
            {
                if (row.gameObject.activeInHierarchy && row.Item != null && row.Item.sn == sn)
                {
                    row.gameObject.SendMessage("OnClick");
                    UnityEngine.StandIn.Player.Settle();
                    return;
                }
            }
            Assert.Fail("no row of gear " + sn + " on the screen:\n" + Game.Screen());
        }

        // Taps the row of a glove list (the combine's materials) that shows the glove of that serial.
        private static void TapShopRow(long sn)
        {
            foreach (UIGloveShopListItem row in Object.FindObjectsOfType<UIGloveShopListItem>())
            {
                if (row.gameObject.activeInHierarchy && row.Item != null && row.Item.sn == sn)
                {
                    row.gameObject.SendMessage("OnClick");
                    UnityEngine.StandIn.Player.Settle();
                    return;
                }
            }
            Assert.Fail("no row of glove " + sn + " on the screen:\n" + Game.Screen());
        }

        private static JsonObject ServerGear(Game game, long sn)
        {
            Member member = game.State.FindMember(1001);
            return Json.Find(Json.Array(member.Data, "GEAR_LIST"), "sn", sn);
        }

        private static long SlotGear(Game game, int slotIdx)
        {
            Member member = game.State.FindMember(1001);
            JsonObject slot = Json.Find(Json.Array(member.Data, "EQUIPPED_GEAR_SLOT"), "SLOT_IDX", slotIdx);
            return slot == null ? 0 : Json.Long(slot, "GLOVE_SN");
        }

        // The lobby again after a restart, and from it the player's gear (My gear).
        private static void RestartToMyGear(Game game)
        {
            game.Restart();
            game.TouchToStart();
            game.Tap("Gear");
            game.Tap("Manage");
            game.WaitFor("Quick mitts");
        }

        [Fact]
        public void The_player_swaps_gloves_as_main_glove_wears_the_starting_one_again_and_locks_one()
        {
            // Gear inventory & equip (GearEnter -> GearManagement: browse, equip as main glove, lock as non-material)
            using (Game game = Lobby())
            {
                game.Tap("Gear");
                game.Tap("Manage");
                string list = game.WaitFor("Iron knuckles");
                Assert.Contains("Quick mitts", list);
                Assert.Contains("Training gloves", list);

                TapGear(6);
                string detail = game.WaitFor("\"Lv.10/10\"");
                Assert.Contains("Iron knuckles", detail);
                // The main option at the gear's level (10: the option's tenth value, 10 jab levels); the extra health
                // at its first value (1 level: 2% of the base 1,000, as the fight's CalcHealth).
                Assert.Contains("\"+10\"", detail);
                Assert.Contains("\"+20\"", detail);
                game.Tap("Equip");
                Assert.True(game.RunUntil(() => SlotGear(game, (int)Champion.UI.Gear.GearSlotType.MainGlove) == 6));
                Assert.Contains("Equipped [toggle on]", Game.Screen());
                TapGear(8);
                game.Tap("Equip");
                Assert.True(game.RunUntil(() => SlotGear(game, (int)Champion.UI.Gear.GearSlotType.MainGlove) == 8), Game.Screen());

                RestartToMyGear(game);
                TapGear(5);
                game.Tap("Equip");
                Assert.True(game.RunUntil(() => SlotGear(game, (int)Champion.UI.Gear.GearSlotType.MainGlove) == 5), Game.Screen());
                Assert.Equal(5, MonoSingleton<GameItemManager>.instance.GetMainGlove().sn);

                TapGear(6);
                game.Tap("Lock");
                Assert.True(game.RunUntil(() => Json.Bool(ServerGear(game, 6), "NotMaterial")));
                Assert.Empty(UnityEngine.StandIn.Player.Errors);
            }
        }

        [Fact]
        public void The_player_equips_an_armour_in_the_equipment_screen_and_takes_it_off_in_my_gear()
        {
            // Armour (GearModifyMode's armour tab: equip into a free armour slot; GearManagement's armour tab: release)
            using (Game game = Lobby())
            {
                game.Tap("Gear");
                game.Tap("Modify");
                Assert.Contains("\"All", game.WaitFor("Iron knuckles"));
                game.Tap("Tabs/Armor");
                game.WaitFor("Padded robe");
                TapGear(9);
                game.Tap("Equip");
                Assert.True(game.RunUntil(() => SlotGear(game, 6) == 9), Game.Screen());

                RestartToMyGear(game);
                game.Tap("ArmourTab");
                Assert.DoesNotContain("Iron knuckles", game.WaitFor("Padded robe"));
                TapGear(9);
                Assert.Contains("Equipped [toggle on]", Game.Screen());
                Assert.Contains("Set mega punch power", Game.Screen());
                game.Tap("UnEquip");
                Assert.True(game.RunUntil(() => SlotGear(game, 6) == 0), Game.Screen());
                Assert.Equal(2, Json.Array(game.State.FindMember(1001).Data, "EQUIPPED_GEAR_SLOT").Count);
                Assert.Empty(UnityEngine.StandIn.Player.Errors);
            }
        }

        [Fact]
        public void The_player_expands_the_gear_inventory_once_for_its_cash_price()
        {
            // Expand inventory (the row past the gear in My gear -> CommonCostPopup -> GameItem/PurchaseInventory)
            using (Game game = Lobby())
            {
                game.Tap("Gear");
                game.Tap("Manage");
                Assert.Contains("\"5/50\"", game.WaitFor("Iron knuckles"));
                UIGearListItem expansion = System.Array.Find(Object.FindObjectsOfType<UIGearListItem>(), row => row.gameObject.activeInHierarchy && row.Item == null);
                Assert.NotNull(expansion);
                Assert.Contains("\"20\"", Game.Screen());
                expansion.gameObject.SendMessage("OnClick");
                UnityEngine.StandIn.Player.Settle();
                game.Tap("CostButton");
                Assert.True(game.RunUntil(() => Json.Long(game.State.FindMember(1001).User, "INVENTORY_MAX_COUNT") == 60), Game.Screen());
                Assert.Equal(100, Json.Long(game.State.FindMember(1001).User, "CASH"));

                RestartToMyGear(game);
                Assert.Contains("\"5/60\"", Game.Screen());
                Assert.Contains("\"40\"", Game.Screen());
                Assert.Empty(UnityEngine.StandIn.Player.Errors);
            }
        }

        [Fact]
        public void The_player_picks_a_spare_glove_and_sells_it_for_gold()
        {
            // Sell / dismantle gear (GearSellMode: the gear that may go, picked for the gold shown, sold)
            using (Game game = Lobby())
            {
                game.Tap("Gear");
                game.Tap("Manage");
                game.Tap("Sell");
                game.WaitFor("Quick mitts");
                TapGear(7);
                Assert.Contains("\"50\"", game.WaitFor("Picked"));
                game.Tap("SellButton");
                Assert.True(game.RunUntil(() => ServerGear(game, 7) == null));
                Assert.Equal(5050, game.State.FindMember(1001).Gold);
                Assert.Single(System.Text.RegularExpressions.Regex.Matches(game.WaitFor("Quick mitts"), "Quick mitts"));
                Assert.Empty(UnityEngine.StandIn.Player.Errors);
            }
        }

        [Fact]
        public void The_player_grades_up_a_top_level_glove_with_gold_and_materials()
        {
            // Grade up gear (GearGradeUpMode -> GearGradeUpEffectMode -> the result popup)
            using (Game game = Lobby())
            {
                game.Tap("Gear");
                game.Tap("Manage");
                game.WaitFor("Iron knuckles");
                TapGear(7);
                Assert.DoesNotContain("GradeUp", Game.Screen());
                Assert.Contains("Upgrade [button]", Game.Screen());
                TapGear(6);
                Assert.DoesNotContain("Upgrade [button]", Game.Screen());
                game.Tap("GradeUp");
                string panel = game.WaitFor("Steel knuckles");
                Assert.Contains("\"2,000\"", panel);
                Assert.Contains("\"14/2\"", panel);

                game.Tap("DoGradeUp");
                string result = game.WaitFor("Graded up");
                Assert.Contains("Steel knuckles", result);
                Member member = game.State.FindMember(1001);
                Assert.Null(ServerGear(game, 6));
                Assert.NotNull(Json.Find(Json.Array(member.Data, "GEAR_LIST"), "id", 20004));
                Assert.Equal(3000, member.Gold);
                Assert.Equal(12, Json.Long(Json.Find(Json.Array(member.Data, "USER_INVENTORY"), "id", 40001), "ItemValue"));

                game.Tap("OK");
                game.WaitFor("My gear");

                RestartToMyGear(game);
                long steel = Json.Long(Json.Find(Json.Array(member.Data, "GEAR_LIST"), "id", 20004), "sn");
                TapGear(steel);
                Assert.Contains("Steel knuckles", game.WaitFor("\"Lv.1/15\""));
                Assert.Empty(UnityEngine.StandIn.Player.Errors);
            }
        }

        // The screen shows the values of the gear's options (not the main one) as the option table words them, at the
        // gear's level index of the option (counted from 1).
        private static void AssertOptionValuesShown(long sn)
        {
            Marlboro.GameItem.GearItem gear = MonoSingleton<GameItemManager>.instance.GetGearItemFromSn(sn);
            foreach (Marlboro.GameItem.GearOption option in gear.Options)
            {
                if (option != null && option.GroupType != GearOptionGroupType.DEFAULT)
                {
                    string value = global::GearOptionTable.GetOptionValueString(option.Type, option.Param, option.GetOptionValue(gear.GetOptionLevelIndex(option)));
                    Assert.False(string.IsNullOrEmpty(value));
                    Assert.Contains("\"" + value + "\"", Game.Screen());
                }
            }
        }

        [Fact]
        public void The_max_level_preview_shows_the_main_option_at_the_top_level()
        {
            // The detail view's max-level preview: the main option (DEFAULT group) at the gear's top level, the
            // other options at the level indexes the gear holds.
            using (Game game = Lobby())
            {
                game.Tap("Gear");
                game.Tap("Manage");
                game.WaitFor("Quick mitts");
                TapGear(7);
                string detail = game.WaitFor("\"Lv.1/10\"");
                Assert.Contains("\"Jab power\"\n  \"+1\"", detail);
                game.Tap("ShowMaxLevel");
                Assert.Contains("\"Jab power\"\n  \"+5\"", Game.Screen());
                Assert.Contains("\"Extra jab power\"\n  \"+2\"", Game.Screen());
                Assert.Empty(UnityEngine.StandIn.Player.Errors);
            }
        }

        [Fact]
        public void The_player_rerolls_the_options_of_a_glove_for_gold_then_its_values_for_cash()
        {
            // Re-roll gear options (GearModifyMode detail view -> GearOptionChangeMode: new options for gold, new
            // values for cash, each spending the gear's O-coins -> the result popup)
            using (Game game = Lobby())
            {
                game.Tap("Gear");
                game.Tap("Modify");
                game.WaitFor("Iron knuckles");
                TapGear(6);
                game.Tap("OptionChange");
                string panel = game.WaitFor("O-coins 14/6");
                Assert.Contains("600", panel);
                Assert.Contains("\"20 cash\"", panel);

                game.Tap("Change");
                Assert.Contains("Iron knuckles", game.WaitFor("New options"));
                Member member = game.State.FindMember(1001);
                Assert.Equal(4400, member.Gold);
                Assert.Contains(Json.Long(ServerGear(game, 6), "Option1_ID"), new long[] { 201, 202 });
                AssertOptionValuesShown(6);
                game.Tap("OK");

                game.Tap("HardChange");
                Assert.True(game.RunUntil(() => member.Cash == 100));
                game.WaitFor("New options");
                Assert.Equal(4400, member.Gold);
                Assert.Equal(2, Json.Long(Json.Find(Json.Array(member.Data, "USER_INVENTORY"), "id", 40001), "ItemValue"));
                AssertOptionValuesShown(6);

                game.Restart();
                game.TouchToStart();
                game.Tap("Gear");
                game.Tap("Modify");
                game.WaitFor("Iron knuckles");
                TapGear(6);
                game.Tap("OptionChange");
                game.WaitFor("O-coins 2/6");
                AssertOptionValuesShown(6);
                Assert.Empty(UnityEngine.StandIn.Player.Errors);
            }
        }

        [Fact]
        public void The_player_opens_the_season_set_and_sees_its_pieces_and_bonus()
        {
            // Gear info (the season set's detail popup from the gear menu: pieces, a piece's tooltip, set bonus, preview
            // button: the set's mega punch played on the player, then back)
            using (Game game = Lobby())
            {
                game.Tap("Gear");
                game.Tap("Omega");
                string popup = game.WaitFor("Steel set");
                Assert.Contains("This season's set", popup);
                Assert.Contains("Steel knuckles", popup);
                Assert.Contains("Padded robe", popup);
                Assert.Contains("Set mega punch power", popup);
                Assert.Contains("\"+15%\"", popup);
                Assert.Contains("Preview [button]", popup);

                // A piece held down shows its tooltip (the piece and where it is obtained).
                Champion.UI.Gear.UIGearItem piece = System.Array.Find(Object.FindObjectsOfType<Champion.UI.Gear.UIGearItem>(), item => item.ItemData != null && item.ItemData.itemID == 20004);
                piece.gameObject.SendMessage("OnPress", true);
                UnityEngine.StandIn.Player.Settle();
                Assert.Contains("From the glove shop", Game.Screen());
                piece.gameObject.SendMessage("OnPress", false);

                // Preview plays the set's mega punch (option 301: skill 601) on the player; the back key returns.
                game.Tap("Preview");
                Assert.True(game.RunUntil(() => GameManager.instance.curGameMode.ModeId == GameType.MegaPunchPreview), Game.Screen());
                int hits = 0;
                GameManager.player.onAttackResult += hitter => hits++;
                Assert.True(game.RunUntil(() => hits > 0), Game.Screen());
                Assert.False(Game.Active("Omega"));
                UnityEngine.StandIn.Player.Command("back");
                Assert.True(game.RunUntil(() => Game.Active("Omega")), Game.Screen());
                Assert.Empty(UnityEngine.StandIn.Player.Errors);
            }
        }

        [Fact]
        public void The_player_levels_up_a_glove_by_spending_two_spare_gear()
        {
            // Level up glove (the detail view's Level up -> GearUpgradeMode, the glove level-up UIGloveLevelUpPanel:
            // pick materials, the expected level and the gold price, pay gold, the completion popup)
            using (Game game = Lobby())
            {
                game.Tap("Gear");
                game.Tap("Manage");
                game.WaitFor("Quick mitts");
                TapGear(8);
                game.Tap("Upgrade");
                game.WaitFor("Padded robe");
                // A top-level glove as material gives its level's experience (grade 2, level 10: 100 x 10), to the top
                // level at most; picked and dropped.
                TapShopRow(6);
                Assert.Contains("\"Expected level: 10\"", Game.Screen());
                TapShopRow(6);
                TapShopRow(7);
                TapShopRow(9);
                Assert.Contains("\"Expected level: 2\"", Game.Screen());
                Assert.Contains("LevelUp [button] \"Level up\" \"200\"", Game.Screen());
                game.Tap("LevelUp");

                Assert.True(game.RunUntil(() => ServerGear(game, 7) == null && ServerGear(game, 9) == null));
                Assert.Equal(2, Json.Long(ServerGear(game, 8), "level"));
                Assert.Equal(70, Json.Long(ServerGear(game, 8), "Exp"));
                Assert.Equal(4800, game.State.FindMember(1001).Gold);
                Assert.Contains("Quick mitts", game.WaitFor("\"Lv.1 to Lv.2\""));
                game.Tap("GearUpgradeCompletePopup/OK");
                Assert.DoesNotContain("Padded robe", game.WaitFor("Material selected 0/5"));
                Assert.Empty(UnityEngine.StandIn.Player.Errors);
            }
        }

        [Fact]
        public void With_too_little_gold_the_level_up_offers_the_gold_for_cash_and_sends_nothing_when_refused()
        {
            // The glove level-up's money check (ResourceShortage.CheckSoftCurrency): 150 gold for a 200 gold
            // level-up: the price in gold offered for its cash; refused, nothing sent; bought, the gold pays the level-up.
            using (Game game = Lobby(member => member.Gold = 150))
            {
                Member member = game.State.FindMember(1001);
                game.Tap("Gear");
                game.Tap("Manage");
                game.WaitFor("Quick mitts");
                TapGear(8);
                game.Tap("Upgrade");
                game.WaitFor("Padded robe");
                TapShopRow(7);
                TapShopRow(9);
                game.Tap("LevelUp");
                Assert.Contains("Confirm [button] \"Buy gold\" \"2\"", game.WaitFor("\"Buy the 200 gold it costs for 2 cash?\""));
                game.Tap("CancelCost");
                Assert.False(game.RunUntil(() => ServerGear(game, 7) == null || member.Cash != 120));
                Assert.Equal(150, member.Gold);

                game.Tap("LevelUp");
                game.Tap("Confirm");
                Assert.True(game.RunUntil(() => ServerGear(game, 7) == null && ServerGear(game, 9) == null), Game.Screen());
                Assert.Equal(2, Json.Long(ServerGear(game, 8), "level"));
                Assert.Equal(150, member.Gold);
                Assert.Equal(118, member.Cash);
                game.WaitFor("\"Lv.1 to Lv.2\"");
                Assert.Empty(UnityEngine.StandIn.Player.Errors);
            }
        }

        // The combine screen of a Quick mitts (7), the other (8) picked to fuse into it.
        private static void CombineTheQuickMitts(Game game)
        {
            game.Tap("Gear");
            game.Tap("Manage");
            game.WaitFor("Quick mitts");
            TapGear(7);
            game.Tap("Combine");
            game.WaitFor("Combine two gloves into one");
            TapShopRow(8);
        }

        [Fact]
        public void The_player_combines_two_gloves_of_a_grade_into_a_new_one()
        {
            // Combine gloves (the gear management's Combine -> GloveCombine: pick the material, combine, result)
            using (Game game = Lobby())
            {
                CombineTheQuickMitts(game);
                // No grade up chance: Quick mitts has no grade-up glove, and the server never grades it up.
                Assert.Contains("\"0\"", game.WaitFor("\"400\""));
                game.Tap("Try");

                Assert.Contains("Quick mitts", game.WaitFor("Combined"));
                Member member = game.State.FindMember(1001);
                Assert.Null(ServerGear(game, 7));
                Assert.Null(ServerGear(game, 8));
                Assert.Single(Json.Array(member.Data, "GEAR_LIST"), g => Json.Long((JsonObject)g, "id") == 20003);
                Assert.Equal(4600, member.Gold);
                Assert.Empty(UnityEngine.StandIn.Player.Errors);
            }
        }

        // A finger held on the object: the screen while it is down, then let go.
        private static string Hold(string name)
        {
            GameObject target = UnityEngine.StandIn.Player.FindTarget(name);
            target.SendMessage("OnPress", true);
            UnityEngine.StandIn.Player.Settle();
            string shown = Game.Screen();
            target.SendMessage("OnPress", false);
            UnityEngine.StandIn.Player.Settle();
            return shown;
        }

        [Fact]
        public void The_picked_glove_shows_its_details_and_held_options_their_tooltips()
        {
            // The combine's Detail shows the picked glove (UIGloveDetailPopup), an option held down its tooltip
            // (UIGloveOptionTooltip: the option's text); a set piece's set option held down the set's tooltip
            // (UIGearSetTooltip: the set and its pieces); each goes when let go.
            using (Game game = Lobby())
            {
                CombineTheQuickMitts(game);
                game.Tap("Combine/Detail");
                string popup = game.WaitFor("[UIGloveDetailPopup]");
                Assert.Contains("\"Jab\"", popup);
                // Each option row names the stat it raises (the option type's name formatted with its stat).
                Assert.Contains("Normal [button] \"Jab power\"", popup);
                Assert.Contains("Normal [button] \"Health\"", popup);
                Assert.Contains("Extra health", Hold("SubOptions/Option1/Normal"));
                Assert.DoesNotContain("Extra health", Game.Screen());
                // A finger put straight from one option on the next shows the next one's tooltip.
                UnityEngine.StandIn.Player.Command("press SubOptions/Option1/Normal");
                UnityEngine.StandIn.Player.Command("press MainOption/Normal");
                Assert.Contains("[UIGloveOptionTooltip(Clone)]\n  \"Jab power\"", Game.Screen());
                UnityEngine.StandIn.Player.Command("release");

                game.Tap("UIGloveDetailPopup/OK");
                game.Tap("Back");
                game.Tap("ArmourTab");
                game.WaitFor("Padded robe");
                TapGear(9);
                string tooltip = Hold("GearSet/Option");
                Assert.Contains("Steel set", tooltip);
                Assert.Contains("Steel knuckles", tooltip);
                Assert.DoesNotContain("Steel set", Game.Screen());
                Assert.Empty(UnityEngine.StandIn.Player.Errors);
            }
        }

        [Fact]
        public void The_player_trades_a_spare_glove_of_its_grade_for_a_new_one()
        {
            // Trade gloves (the gear management's Trade -> GearExchangeMode: pick the glove to give, trade, result)
            using (Game game = Lobby())
            {
                game.Tap("Gear");
                game.Tap("Manage");
                game.WaitFor("Quick mitts");
                TapGear(7);
                game.Tap("Trade");
                game.WaitFor("GearExchangePanel");
                Assert.DoesNotContain("Iron knuckles", Game.Screen());
                TapGear(8);
                Assert.Contains("\"400\"", Game.Screen());
                game.Tap("Trade");

                Member member = game.State.FindMember(1001);
                Assert.True(game.RunUntil(() => ServerGear(game, 7) == null && ServerGear(game, 8) == null), Game.Screen());
                Assert.Equal(4600, member.Gold);
                Assert.Contains("Quick mitts", game.WaitFor("ExchangeResultPopup"));
                game.Tap("OK");
                game.WaitFor("My gear");

                long traded = Json.Long((JsonObject)Json.Array(member.Data, "GEAR_LIST")[^1], "sn");
                RestartToMyGear(game);
                TapGear(traded);
                Assert.Empty(UnityEngine.StandIn.Player.Errors);
            }
        }

        // The host: the rows of a list share a name; `tap <name>#<n>` reaches the n-th of them the screen shows: the
        // fourth glove of My gear (the second Quick mitts) is the one equipped.
        [Fact]
        public void The_player_taps_the_fourth_glove_row_by_its_place_on_the_screen_and_equips_it()
        {
            using (Game game = Lobby())
            {
                game.Tap("Gear");
                game.Tap("Manage");
                string[] rows = System.Array.FindAll(game.WaitFor("Quick mitts").Split('\n'), line => line.Contains("Item(Clone) [button]"));
                Assert.Contains("Quick mitts", rows[3]);
                game.Tap("Item(Clone)#4");
                game.Tap("Equip");
                Assert.True(game.RunUntil(() => SlotGear(game, (int)Champion.UI.Gear.GearSlotType.MainGlove) == 8), Game.Screen());
                Assert.Empty(UnityEngine.StandIn.Player.Errors);
            }
        }

        [Fact]
        public void A_locked_glove_is_not_offered_for_sale_and_the_server_refuses_to_sell_it()
        {
            // The lock (NotMaterial) the sell, level-up and combine lists rest on.
            using (Game game = Lobby())
            {
                game.Tap("Gear");
                game.Tap("Manage");
                game.WaitFor("Quick mitts");
                TapGear(7);
                game.Tap("Lock");
                Assert.True(game.RunUntil(() => Json.Bool(ServerGear(game, 7), "NotMaterial")));

                game.Tap("Sell");
                game.WaitFor("Sell for gold");
                Assert.Single(System.Text.RegularExpressions.Regex.Matches(Game.Screen(), "Quick mitts"));
                bool refused = false;
                MonoSingleton<GameItemManager>.instance.RequestGearSell(new System.Collections.Generic.List<long> { 7 }, result => refused = !result.isSuccess);
                Assert.True(game.RunUntil(() => refused), Game.Screen());
                Assert.NotNull(ServerGear(game, 7));
            }
        }
    }
}
