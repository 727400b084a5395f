using System.Text.Json.Nodes;
using GameServer;
using UnityEngine.StandIn;
using Xunit;

namespace Program.Tests
{
    // The boxer's skills, training and looks, as a player goes to them from the lobby.
    public class BoxerTests
    {
        // The skill tree: a bought skill put into the preset's open slot, one more slot bought with cash, the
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

        // A skill's ability raised two levels with skill points; its child skill unlocks.
        [Fact]
        public void A_player_spends_skill_points_on_an_ability_and_the_next_skill_unlocks()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("SkillButton");
                game.Tap("Skill_102");
                Assert.Contains("\"Unlocks at skill Lv.3\"", game.WaitFor("\"[Attack] Double Jab\""));
                // The touched skill, off the tree's clipped row, scrolls into it (UIScrollButton).
                UnityEngine.Transform tree = UnityEngine.GameObject.Find("SkillTreePanel/Tree").transform;
                Assert.True(game.RunUntil(() => tree.localPosition.x + 400 < 200), "tree at " + tree.localPosition.x);
                game.Tap("Skill_101");
                game.Tap("Plus1");
                game.Tap("Plus1");
                game.WaitFor("Upgrade [button] \"2\"");

                game.Tap("Upgrade");
                game.WaitFor("\"Skill Lv.3\"");
                game.Tap("Skill_102");
                Assert.DoesNotContain("Unlocks at", game.WaitFor("\"[Attack] Double Jab\""));
                JsonObject data = game.State.FindMember(1001).Data;
                Assert.Equal(2, Json.Long(Json.Find(Json.Array(data, "PURCHASED_SKILLS"), "SKILL_ID", 101), "ABILITY_LEVEL_1"));
                Assert.Equal(0, Json.Long(Json.Object(data, "WEALTH_DATA"), "SKILL_POINT"));
            }
        }

        // The wardrobe: an owned outfit worn in place of the worn one.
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

        // The skill preview: the boxer throws the skill at the dummy again and again, then back to the tree.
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

        // The coaches: a coach's stats reset with the stat reset product, its price asked first; at the base level a
        // reset charges nothing.
        [Fact]
        public void A_player_resets_the_stats_a_coach_trained()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("CoachButton");
                game.WaitFor("\"Coach Mickey: Jab power Lv.3, Hook power Lv.2\"");

                game.Tap("Coach1/Reset");
                Assert.Contains("Confirm [button] \"Reset\" \"20\"", game.WaitFor("\"Take back the stat levels Coach Mickey trained?\""));
                game.Tap("Confirm");
                game.WaitFor("\"Coach Mickey: Jab power Lv.1, Hook power Lv.1\"");
                Member member = game.State.FindMember(1001);
                Assert.Equal(100, member.Cash);
                string stats = Json.Object(member.Data, "PLAYER_STAT").ToJsonString();
                Assert.Contains("{\"STAT_ID\":\"POWER_JAB\",\"STAT_LEVEL\":1}", stats);
                Assert.Contains("{\"STAT_ID\":\"POWER_UPPERCUT\",\"STAT_LEVEL\":2}", stats);

                // Reset again at the base level: refused, nothing charged.
                game.Tap("Coach1/Reset");
                game.Tap("Confirm");
                Assert.False(game.RunUntil(() => member.Cash != 100));
            }
        }

        // Stat training: a coach's Train opens its trainings (TrainingMode, a tab a coach); a stat's hour-long
        // training finished at once by the ad (UIAdSkillTrainingPopup): the stat one level up, kept over a restart.
        [Fact]
        public void A_player_trains_a_stat_with_a_coach_and_speeds_it_up_by_an_ad()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("CoachButton");
                game.WaitFor("\"Coach Mickey: Jab power Lv.3, Hook power Lv.2\"");
                game.Tap("Coach1/Train");
                Assert.Contains("Stat2 [button] \"Hook power\"", game.WaitFor("Tab1 [button] \"Coach Mickey\""));
                game.Tap("Stat1");
                Assert.DoesNotContain("Stat1", game.WaitFor("\"Coach Mickey: Jab power Lv.3, Hook power Lv.2 (training, "));

                game.Tap("SpeedUp");
                game.WaitFor("[AdSkillTrainingPopup]");
                game.Tap("Watch");
                game.WaitFor("\"Coach Mickey: Jab power Lv.4, Hook power Lv.2\"");
                Member member = game.State.FindMember(1001);
                Assert.Contains("{\"STAT_ID\":\"POWER_JAB\",\"STAT_LEVEL\":4}", Json.Object(member.Data, "PLAYER_STAT").ToJsonString());
                Assert.Equal(2, Json.Int(Json.Find(Json.List(member.Data, "AD_INFO_LIST"), "AD_ID", 9), "REMAIN_COUNT"));

                game.Restart();
                game.TouchToStart();
                game.Tap("CoachButton");
                game.WaitFor("\"Coach Mickey: Jab power Lv.4, Hook power Lv.2\"");
                Assert.Empty(Player.Errors);
            }
        }

        // The skill coach: "Train with the skill coach?" on too few skill points goes to the coach (SkillCoachMode);
        // its level's last training, finished by the ad, pays its skill points, then the coach levels up (the scene
        // SkillCoachLevelUpMode, its popup, OK back to the coach), kept over a restart.
        [Fact]
        public void A_player_trains_with_the_skill_coach_and_levels_it_up()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("SkillButton");
                game.Tap("Skill_101");
                game.Tap("Plus1");
                game.Tap("Plus1");
                game.Tap("Plus1");
                game.Tap("Upgrade");
                game.WaitFor("\"Train with the skill coach to earn skill points?\"");
                game.Tap("Yes");
                Assert.Contains("Train [button]", game.WaitFor("\"Skill coach Lv.1, training 1\""));
                game.Tap("Train");
                game.WaitFor("\"Skill coach Lv.1, training 2 (training, ");
                game.Tap("SpeedUp");
                game.Tap("Watch");
                game.WaitFor("LevelUp [button] \"Level up\"");
                Member member = game.State.FindMember(1001);
                Assert.Equal(4, Json.Long(Json.Object(member.Data, "WEALTH_DATA"), "SKILL_POINT"));

                game.Tap("LevelUp");
                game.WaitFor("\"The skill coach is now Lv.2!\"");
                game.Tap("OK");
                Assert.Contains("Train [button]", game.WaitFor("\"Skill coach Lv.2, training 2\""));
                Assert.Equal(2, Json.Long(Json.Find(Json.List(member.Data, "COACH_STATUS_LIST"), "TRAINING_TYPE", TrainingManager.SkillTrainingType), "CURRENT_LEVEL"));

                game.Restart();
                game.TouchToStart();
                Assert.Equal(2, MonoSingleton<TrainingManager>.instance.GetCoachStatus().CurrentLevel);
                Assert.Empty(Player.Errors);
            }
        }

        // The wardrobe's outfits (OutfitMode): an owned set worn whole, an owned outfit's next colour
        // (GameItem/requestItemColorUpdate) kept over a restart; makeup (MakeupMode) shows the faces, the pose
        // (CharacterMode) the wardrobe.
        [Fact]
        public void A_player_wears_a_set_and_changes_an_outfits_colour_in_the_wardrobe()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("CostumeButton");
                game.Tap("Outfit");
                game.WaitFor("\"Outfits\"\n");
                game.Tap("Costume_11002");
                game.Tap("WearSet");
                Member member = game.State.FindMember(1001);
                JsonArray worn = Json.Array(member.Data, "EQUIPPED_COSTUMES");
                Assert.True(game.RunUntil(() => Json.Find(worn, "id", 11002) != null), Game.Screen());
                Assert.NotNull(Json.Find(worn, "id", 10001));

                Assert.Contains("\"Colour 1\"", game.WaitFor("Colour [button]"));
                game.Tap("Colour");
                game.WaitFor("\"Colour 2\"");
                Assert.Equal(1, Json.Int(Json.Find(Json.Array(member.Data, "USER_INVENTORY"), "sn", 4), "COSTUME_COLOR"));

                game.Tap("Makeup");
                Assert.Contains("Costume_10002", game.WaitFor("\"Makeup\"\n"));
                game.Tap("Pose");
                game.WaitFor("\"Pose\"\n");

                game.Restart();
                game.TouchToStart();
                game.Tap("CostumeButton");
                game.Tap("Costume_11002");
                game.WaitFor("\"Colour 2\"");
                Assert.Empty(Player.Errors);
            }
        }

        // Errors of the trainings: the empty coach slot's tab trains nothing; the ad popup closed finishes nothing;
        // with no view left of the ad unit the server refuses the training's end (an error popup), the stat stays.
        [Fact]
        public void A_training_is_not_finished_without_an_ad_watched()
        {
            using (Game game = Game.Lobby())
            {
                Member member = game.State.FindMember(1001);
                game.Tap("CoachButton");
                game.Tap("Coach1/Train");
                game.Tap("Tab2");
                game.Tap("Stat2");
                game.Tap("SpeedUp");
                game.Tap("AdSkillTrainingPopup/Close");
                game.WaitFor("SpeedUp [button]");
                Assert.DoesNotContain("[AdSkillTrainingPopup]", Game.Screen());

                Json.Find(Json.List(member.Data, "AD_INFO_LIST"), "AD_ID", 9)["REMAIN_COUNT"] = 0;
                game.Tap("SpeedUp");
                game.Tap("Watch");
                Assert.Contains("SpeedUp [button]", game.WaitFor("\"The request could not be handled.\""));
                Assert.Contains("{\"STAT_ID\":\"POWER_HOOK\",\"STAT_LEVEL\":2}", Json.Object(member.Data, "PLAYER_STAT").ToJsonString());
                Assert.Equal(1, Json.Int(Json.Find(Json.List(member.Data, "COACH_STATUS_LIST"), "TRAINING_TYPE", 1), "TASK_STATE"));
            }
        }
    }
}
