using GameServer;
using MaldivesUnity;
using Marlboro.GameItem;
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

        // J54: gold bought with cash (the exchange the game offers when gold runs short), then a game-shop item.
        [Fact]
        public void Gold_bought_with_cash_shows_in_the_top_menu_and_a_game_shop_item_lands_in_the_inventory()
        {
            using (Game game = Game.Lobby())
            {
                bool exchanged = false;
                GameItemManager items = MonoSingleton<GameItemManager>.instance;
                items.SetCurrencyExchange(1000, () => exchanged = true);
                items.SendExchangeBuyItem();
                Assert.True(game.RunUntil(() => exchanged), Seen());
                Assert.Contains("\"6000\"", Game.Screen());
                Member member = game.State.FindMember(1001);
                Assert.Equal(6000, member.Gold);
                Assert.Equal(110, member.Cash);

                // The game shop's energy drink (200 gold): one more in the inventory, the gold paid.
                bool bought = false;
                MaldivesGameShop.Instance.PurchaseGameShopProduct(3, (result, item, blackGold, clanExp) => bought = result.isSuccess);
                Assert.True(game.RunUntil(() => bought), Seen());
                Assert.Equal(3, MaldivesInventory.GetItemCount(30001));
                Assert.Contains("\"5800\"", Seen());
            }
        }

        // J58: an energy drink used from the inventory gives a point of stamina and leaves one drink fewer.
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

        // J57: the part-time job's pay, collected from the common menu: the pay popup, then the gold counted.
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
    }
}
