using System.Text.Json.Nodes;
using GameServer;
using UnityEngine.StandIn;
using Xunit;

namespace Program.Tests
{
    // The boxer's skills, training and looks, as a player goes to them from the lobby.
    public class BoxerTests
    {
        // J44: the skill tree: a bought skill put into the preset's open slot, one more slot bought with cash, the
        // hook skills' points reset (the skill given back for its point, out of its slot).
        [Fact]
        public void A_player_equips_a_skill_buys_a_slot_and_resets_the_skill_points()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("SkillButton");
                game.Tap("HookTab");
                game.Tap("Skill_201");
                Assert.Contains("\"[Attack] Liver Hook\"", game.WaitFor("Equip [button] \"Equip\""));

                game.Tap("DetailPopup/Equip");
                game.WaitFor("Equip [button] \"Unequip\"");
                JsonObject slot = Json.Find(Json.Array(game.State.FindMember(1001).Data, "SKILL_SLOTS"), "SLOT_IDX", 3);
                Assert.Equal(201, Json.Long(slot, "SKILL_ID"));

                // The last slot is locked: its offer opens the next slot (4) for 30 cash.
                game.Tap("SkillTreeSlot(Clone)");
                Assert.Contains("Open [button] \"Open\" \"30\"", game.WaitFor("\"Open a skill slot\""));
                game.Tap("Open");
                Assert.True(game.RunUntil(() => game.State.FindMember(1001).Cash == 90));
                Assert.NotNull(Json.Find(Json.Array(game.State.FindMember(1001).Data, "SKILL_SLOTS"), "SLOT_IDX", 4));

                game.Tap("ResetHook");
                Assert.Contains("Confirm [button] \"Reset\" \"10\"", game.WaitFor("\"Take back the points spent on Hook skills?\""));
                game.Tap("Confirm");
                game.WaitFor("ResetHook [button, disabled]");
                Assert.Equal(-1, Json.Long(slot, "SKILL_ID"));
                Assert.Equal(3, Json.Long(Json.Object(game.State.FindMember(1001).Data, "WEALTH_DATA"), "SKILL_POINT"));
                Assert.Empty(Player.Errors);
            }
        }

        // J45: a skill's ability raised two levels with skill points; its child skill unlocks.
        [Fact]
        public void A_player_spends_skill_points_on_an_ability_and_the_next_skill_unlocks()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("SkillButton");
                game.Tap("Skill_102");
                Assert.Contains("\"Unlocks at skill Lv.2\"", game.WaitFor("\"[Attack] Double Jab\""));
                game.Tap("Skill_101");
                game.Tap("Plus1");
                game.Tap("Plus1");
                game.WaitFor("Upgrade [button] \"2\"");

                game.Tap("Upgrade");
                game.WaitFor("\"Skill Lv.3\"");
                game.Tap("Skill_102");
                Assert.DoesNotContain("Unlocks at", game.WaitFor("\"[Attack] Double Jab\""));
                JsonObject member = game.State.FindMember(1001).Data;
                Assert.Equal(2, Json.Long(Json.Find(Json.Array(member, "PURCHASED_SKILLS"), "SKILL_ID", 101), "ABILITY_LEVEL_1"));
                Assert.Equal(0, Json.Long(Json.Object(member, "WEALTH_DATA"), "SKILL_POINT"));
            }
        }

        // J43: the wardrobe: an owned outfit worn in place of the worn one.
        [Fact]
        public void A_player_wears_an_owned_outfit_from_the_costume_shop()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("CostumeButton");
                // The cards show the costumes' names.
                game.WaitFor("\"Red Trunks\"");
                game.Tap("Costume_11002");
                Assert.Contains("\"Satin trunks in the champion's red.\"", game.WaitFor("Wear [button] \"Wear\""));

                game.Tap("Wear");
                game.WaitFor("Wear [button, disabled] \"Worn\"");
                JsonArray worn = Json.Array(game.State.FindMember(1001).Data, "EQUIPPED_COSTUMES");
                Assert.NotNull(Json.Find(worn, "id", 11002));
                Assert.Null(Json.Find(worn, "id", 11001));
            }
        }

        // J47: the skill preview: the boxer throws the skill at the dummy again and again, then back to the tree.
        [Fact]
        public void A_player_previews_a_skill_thrown_again_and_again_at_the_dummy()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("SkillButton");
                game.Tap("Skill_101");
                int hits = 0;
                GameManager.player.onAttackResult += hitter => hits++;
                game.Tap("DetailPopup/Preview");
                Assert.Contains("\"Snap Jab\"", game.WaitFor("[SkillPreviewPanel]"));
                Assert.True(GameManager.enemy.gameObject.activeInHierarchy);

                Player.RunFor(3);
                Assert.True(hits >= 2, "the skill hit " + hits + " time(s)");
                game.Tap("ExitPreview");
                game.WaitFor("[SkillTreePanel]");
                Assert.Empty(Player.Errors);
            }
        }

        // J48: the coaches: a coach's stats reset with the stat reset product; at the base level a reset charges nothing.
        [Fact]
        public void A_player_resets_the_stats_a_coach_trained()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("CoachButton");
                game.WaitFor("\"Coach Mickey: POWER_JAB Lv.3, POWER_HOOK Lv.2\"");

                game.Tap("Coach1/Reset");
                game.WaitFor("\"Coach Mickey: POWER_JAB Lv.1, POWER_HOOK Lv.1\"");
                Member member = game.State.FindMember(1001);
                Assert.Equal(100, member.Cash);
                string stats = Json.Object(member.Data, "PLAYER_STAT").ToJsonString();
                Assert.Contains("{\"STAT_ID\":\"POWER_JAB\",\"STAT_LEVEL\":1}", stats);
                Assert.Contains("{\"STAT_ID\":\"POWER_UPPERCUT\",\"STAT_LEVEL\":2}", stats);

                // Reset again at the base level: refused, nothing charged.
                game.Tap("Coach1/Reset");
                Assert.False(game.RunUntil(() => member.Cash != 100));
            }
        }
    }
}
