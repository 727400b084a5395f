using System;
using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using Marlboro.MatchRound;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Program.Tests
{
    // The fight itself, as a player boxes in a league fight started from the lobby: the touches and the round
    // panel's controls reaching the boxer, the punches landing.
    public class FightTests
    {
        // A tap on the ring (the right half: a right jab), a sideways stroke (a hook, with the hand against the
        // stroke's way) and an upward stroke (an uppercut) make the player's boxer punch; each punch lands on the
        // opponent, who takes the hit, and takes health off it.
        [Fact]
        public void A_tap_a_sideways_and_an_upward_stroke_throw_a_jab_a_hook_and_an_uppercut_that_land()
        {
            using (Game game = Game.Lobby())
            {
                StartLeagueFight(game);
                Punch(new Vector2(900, 360), new Vector2(900, 360), CommandID.Jab_R);
                Punch(new Vector2(800, 360), new Vector2(1000, 360), CommandID.Hook_L);
                Punch(new Vector2(900, 300), new Vector2(900, 500), CommandID.Uppercut_R);
                Assert.Empty(Player.Errors);
            }
        }

        // On the intro fight's evade step only the right evade counts: a left evade tapped first is dropped (the
        // boxer stays paused), the right one then evades and the intro goes on to its outro.
        [Fact]
        public void The_intro_evade_step_drops_a_left_evade_and_goes_on_with_the_right_one()
        {
            using (Game game = new Game())
            {
                game.TutorialFight();
                Player.Touch(new Vector2(900, 360), new Vector2(900, 360));
                Assert.True(game.RunUntil(() => GameObject.Find("TutorialGuide(Clone)") != null), Game.Screen());
                game.Tap("EvadeLeft");
                Assert.NotEqual(CommandID.Evade_L, GameManager.player.lastCommand);
                Assert.True(GameManager.paused);
                game.EvadeAndCounter();
                Assert.True(game.RunUntil(() => GameManager.instance.curSceneName == "TutorialOutro"), Game.Screen());
            }
        }

        // The stroke throws the punch; the opponent takes its hit and loses health.
        private static void Punch(Vector2 from, Vector2 to, CommandID punch)
        {
            Player.Settle();
            float health = GameManager.enemy.curHP;
            Player.Touch(from, to);
            Assert.Equal(punch, GameManager.player.lastCommand);
            for (int i = 0; i < 40 && GameManager.enemy.stateName != "Hit"; i++)
            {
                Player.Frame();
            }
            Assert.Equal("Hit", GameManager.enemy.stateName);
            Assert.True(GameManager.enemy.curHP < health, punch + ": the opponent's health stayed at " + health);
        }

        // A jab that takes the last of the player's points puts the player's boxer down; the round stops and the
        // round panel offers the instant recovery: paid on the server (100 gold, the first of the fight), or, for a
        // player behind on health, by a rewarded video (the AdTable's InstantRecovery: one view of the member's ad
        // unit used, no gold); either gets the boxer up and the round runs on.
        [Theory]
        [InlineData("Recovery", 100, 3)]
        [InlineData("RecoveryAd", 0, 2)]
        public void A_boxer_knocked_down_gets_up_at_once_by_the_paid_recovery_or_an_ad(string button, long price, long adViewsLeft)
        {
            using (Game game = Game.Lobby())
            {
                Member me = StartLeagueFight(game);
                long gold = me.Gold;
                KnockDown(game);
                Assert.False(GameManager.rounding);
                // The get-up clip is sampled on the player's boxer at its recovery point (DownRecovery_PC_Sample).
                USSampleAnimEvent getUp = SequenceManager.instance.GetSequence("DownRecovery_PC_Sample").GetComponentInChildren<USSampleAnimEvent>();
                Assert.True(GameManager.player.GetComponent<Animation>()[getUp.animClip.name].time > 0f, getUp.animClip.name);

                game.Tap(button);
                Assert.True(game.RunUntil(() => GameManager.rounding), Game.Screen());
                Assert.False(GameManager.player.isDown);
                Assert.Equal("Idle", GameManager.player.stateName);
                Assert.Equal(gold - price, me.Gold);
                Assert.Equal(adViewsLeft, Json.Long(Json.Find(Json.List(me.Data, "AD_INFO_LIST"), "AD_ID", 6), "REMAIN_COUNT"));
                Assert.Empty(Player.Errors);
            }
        }

        // A recovery the member can't pay (gold under its price) takes nothing, leaves the boxer down and lets the
        // round, paused for the payment, run on.
        [Fact]
        public void A_recovery_the_member_cannot_pay_takes_nothing_and_the_round_runs_on()
        {
            Game game = new Game();
            Member me = game.State.FindMember(1001);
            me.Gold = 50;
            using (game.SignIn())
            {
                StartLeagueFight(game);
                long gold = me.Gold;
                KnockDown(game);
                game.Tap("Recovery");
                Assert.True(game.RunUntil(() => !GameManager.paused), Game.Screen());
                Assert.True(GameManager.player.isDown);
                Assert.Equal(gold, me.Gold);
            }
        }

        // A boxer knocked down gets up by touches on the screen (the round panel's touch to get up, shown while down): each touch
        // adds to the recovery point, the get-up clip is sampled at it (DownRecovery_PC_Sample), and at its top the boxer
        // stands and the round runs on, with no gold paid.
        [Fact]
        public void A_boxer_knocked_down_gets_up_by_taps()
        {
            using (Game game = Game.Lobby())
            {
                Member me = StartLeagueFight(game);
                long gold = me.Gold;
                KnockDown(game);
                Assert.True(game.RunUntil(() => Game.Active("RecoveryTouch")), Game.Screen());
                USSampleAnimEvent getUp = SequenceManager.instance.GetSequence("DownRecovery_PC_Sample").GetComponentInChildren<USSampleAnimEvent>();
                AnimationState clip = GameManager.player.GetComponent<Animation>()[getUp.animClip.name];
                float sampled = clip.time;
                float furthest = sampled;
                for (int i = 0; i < 200 && GameManager.player.isDown; i++)
                {
                    Player.Touch(new Vector2(640, 360), new Vector2(640, 360));
                    Player.Frames(3);
                    furthest = Mathf.Max(furthest, clip.time);
                }
                Assert.False(GameManager.player.isDown, Game.Screen());
                Assert.True(furthest > sampled, getUp.animClip.name);
                Assert.True(game.RunUntil(() => GameManager.rounding), Game.Screen());
                Assert.Equal(gold, me.Gold);
                Assert.Empty(Player.Errors);
            }
        }

        // A punch takes twice as many down points as health points, so the opponent the player's jabs put down
        // has health left: no knock-out, the count runs, and it gets up with that health and the round runs on.
        [Fact]
        public void A_boxer_put_down_by_punches_has_health_left_and_gets_up()
        {
            using (Game game = Game.Lobby())
            {
                StartLeagueFight(game);
                Character enemy = GameManager.enemy;
                for (int i = 0; i < 200 && !enemy.isDown; i++)
                {
                    Player.Touch(new Vector2(900, 360), new Vector2(900, 360));
                    Player.RunFor(0.6f);
                }
                Assert.True(enemy.isDown, "the opponent's points: " + enemy.curDP);
                float health = enemy.curHP;
                Assert.True(health > enemy.maxHP / 3, "health left at the down: " + health);
                Assert.True(game.RunUntil(CountShown), Game.Screen());
                for (int i = 0; i < 3600 && !GameManager.rounding; i++)
                {
                    Player.Frame();
                }
                Assert.True(GameManager.rounding, Game.Screen());
                Assert.False(enemy.isDown);
                // Its down points rolled back up to its health as it stood: a punch that puts it down again as soon
                // as the round runs takes them to 0 for good, and that down is counted.
                Assert.True(enemy.curHP > 0 && enemy.curDP >= enemy.curHP, enemy.curHP + "/" + enemy.curDP);
                Assert.Empty(Player.Errors);
            }
        }

        // A league win by knock-out in the first round is graded SS (its cut-scene Victory_KO shows the victory's effect
        // by USSendUiMessageEvent); the result screen takes the league's branch:
        // the gold looted, the trophies, the box won into an empty slot and the grade's winning point, as the server
        // computed and keeps them over a restart; the win that levels up shows the level-up popup, then Next.
        [Fact]
        public void A_league_knock_out_win_shows_the_league_rewards_the_server_keeps_and_the_level_up()
        {
            using (Game game = Game.Lobby())
            {
                Member me = StartLeagueFight(game);
                me.User["LEVEL_EXP"] = 340;
                long looted = Json.Long(Json.Object(me.Record, "MATCH"), "LOOTABLE_GOLDS");
                GameManager.enemy.curDP = 1;
                GameManager.enemy.curHP = 1;
                Player.Touch(new Vector2(900, 360), new Vector2(900, 360));
                game.WaitFor("LevelUpOK [button]");
                // Victory_KO: the winner's clip on the player's boxer.
                Assert.Equal("Victory", GameManager.player.curAnimName);
                Assert.True(PoolExtension.IsSpawnPrefab(PoolExtension.PoolName.SkillEffect, "prefabs/effects/UI_Victory"));
                Assert.Equal(4, me.Level);
                game.Tap("LevelUpOK");
                string result = game.WaitFor("Next [button]");
                Assert.Equal(MatchResultGrade.SS, GameLogicFunc.GetMatchResultGrade());
                Assert.Contains("\"" + looted + "\"", result);
                Assert.True(Game.Active("MatchResult/Box") && Game.Active("MatchResult/WinningPoint"), result);
                Assert.Equal("1", Player.FindTarget("MatchResult/WinningPoint/Label").GetComponent<UILabel>().text);
                game.Tap("Next");
                game.WaitFor("Search [button]");
                game.Restart();
                game.TouchToStart();
                JsonObject boxes = Json.Object(game.State.FindMember(1001).Data, "TIMEBOX_INFO");
                Assert.Equal(11, Json.Long(Json.Objects(Json.List(boxes, "slot_list")).First(), "box_id"));
                Assert.Equal(1, Json.Long(boxes, "winningbox_point"));
                Assert.Empty(Player.Errors);
            }
        }

        // A story win takes the story's branch of the result screen (no league trophies or box) and Next goes
        // back to the world map.
        [Fact]
        public void A_story_win_shows_the_story_result_and_next_goes_back_to_the_map()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("Arcade");
                game.WaitFor("Downtown Gym");
                game.Tap("Start");
                game.Tap("Fight");
                Assert.True(game.RunUntil(() => GameManager.rounding), Game.Screen());
                HoldTheOpponent(game);
                GameManager.enemy.curDP = 1;
                GameManager.enemy.curHP = 1;
                Player.Touch(new Vector2(900, 360), new Vector2(900, 360));
                string result = game.WaitFor("Next [button]");
                Assert.False(Game.Active("MatchResult/Box") || Game.Active("MatchResult/Star"), result);
                game.Tap("Next");
                game.WaitFor("Downtown Gym");
                Assert.Empty(Player.Errors);
            }
        }

        // The opponent of a league fight fights back by its AI (the agent's modules, the AI table's row): it
        // punches, fakes (the fake time), guards and evades, and its punches take health off the player's boxer; well
        // behind on points it turns to evading the player's jab (the evade chance).
        [Fact]
        public void The_league_opponent_fights_back_and_its_punches_take_health_off_the_player()
        {
            using (Game game = Game.Lobby())
            {
                StartLeagueFight(game, true);
                float health = GameManager.player.curHP;
                System.Collections.Generic.Dictionary<string, PlayMakerFSM> modules = AiManager.instance.FindAgent(GameManager.enemy).GetComponents<PlayMakerFSM>().ToDictionary(fsm => fsm.FsmName);
                System.Collections.Generic.HashSet<string> moves = new System.Collections.Generic.HashSet<string>();
                // Its moves are drawn at random: the whole fight may pass before all show.
                for (int i = 0; i < WholeFight && GameManager.playing && !(moves.Count == 3 && GameManager.player.curHP < health && modules["RandomAction"].FsmVariables.GetFsmFloat("fakeTime").Value > 0); i++)
                {
                    Player.Frame();
                    if (GameManager.enemy.stateName == "Attack" || GameManager.enemy.stateName == "Block" || GameManager.enemy.stateName == "Evade")
                    {
                        moves.Add(GameManager.enemy.stateName);
                    }
                }
                Assert.True(moves.Count == 3, string.Join(",", moves) + " " + GameManager.player.stateName + " " + Game.Screen());
                Assert.True(modules["RandomAction"].FsmVariables.GetFsmFloat("fakeTime").Value > 0, "no fake");
                Assert.True(GameManager.player.curHP < health, "the player's health stayed at " + health);
                // Its points cut to a tenth of the player's, the fuzzy rule turns it to EvadeAttack: each time it
                // watches for the player's attack, the player jabs, until it evades one (a player's boxer knocked down
                // by the watch's end gets up by taps first).
                PlayMakerFSM evading = modules["EvadeAttack"];
                string watched = null;
                for (int i = 0; i < WholeFight && GameManager.playing && evading.FsmVariables.GetFsmFloat("evadeChance").Value == 0; i++)
                {
                    Player.Frame();
                    if (GameManager.player.isDown)
                    {
                        Player.Touch(new Vector2(640, 360), new Vector2(640, 360));
                        continue;
                    }
                    GameManager.enemy.curDP = Mathf.Min(GameManager.enemy.curDP, GameManager.enemy.maxHP * GameManager.player.normalizeDP / 10);
                    string state = evading.enabled ? evading.ActiveStateName : null;
                    if (state == "Watch" && watched != "Watch")
                    {
                        Player.Touch(new Vector2(900, 360), new Vector2(900, 360));
                    }
                    watched = state;
                }
                Assert.True(evading.FsmVariables.GetFsmFloat("evadeChance").Value > 0, "no evade against a jab");
                // The round panel names both boxers.
                Assert.Equal("Ironfist", Player.FindTarget("RoundPanel/Player/Info/Name").GetComponent<UILabel>().text);
                Assert.Equal(MonoSingleton<GameManager>.instance.searchedData.name, Player.FindTarget("RoundPanel/Enemy/Info/Name").GetComponent<UILabel>().text);
                // The round's time left in number sprites (UINumberSpriteUpdater), one a digit, as its label has it.
                Assert.Equal(Player.FindTarget("RoundPanel/Time").GetComponent<UILabel>().text,
                    string.Concat(Player.FindTarget("RoundPanel/Time/Number").GetComponentsInChildren<UISprite>().Skip(1).Select(d => d.spriteName)));
                Assert.Empty(Player.Errors);
            }
        }

        // The league opponent's AI plays the attack patterns its row names (AiTable Patterns, AiPatternTable): by
        // its chance every few seconds it takes one and plays its steps in order, each for its time, punching as the step
        // says (pattern 1: a left jab, a right jab, a hook; pattern 2: a jab, an uppercut, a step aside).
        [Fact]
        public void The_league_opponent_plays_an_attack_pattern_of_its_ai_row()
        {
            using (Game game = Game.Lobby())
            {
                StartLeagueFight(game, true);
                AiAgent agent = AiManager.instance.FindAgent(GameManager.enemy);
                PlayMakerFSM module = agent.GetComponents<PlayMakerFSM>().Single(f => f.FsmName == "PatternPlay");
                System.Collections.Generic.List<float> steps = new System.Collections.Generic.List<float>();
                System.Collections.Generic.HashSet<AttackType> punches = new System.Collections.Generic.HashSet<AttackType>();
                bool played = false;
                for (int i = 0; i < WholeFight && GameManager.playing && !played; i++)
                {
                    Player.Frame();
                    string state = module.enabled ? module.ActiveStateName : null;
                    if (state == "Hold")
                    {
                        float step = module.FsmVariables.GetFsmFloat("duration").Value;
                        if (steps.Count == 0 || steps[steps.Count - 1] != step)
                        {
                            steps.Add(step);
                        }
                        if (steps.Count == 3 && GameManager.enemy.stateName == "Attack")
                        {
                            punches.Add(GameManager.enemy.curAttack.type);
                        }
                    }
                    // A pattern played to its end, the agent back to its fuzzy module; one cut short by a down starts again.
                    played = steps.Count == 3 && state == null && agent.activeAgent;
                    if (state == "Select" || !agent.activeAgent)
                    {
                        steps.Clear();
                        punches.Clear();
                    }
                }
                Assert.True(steps.SequenceEqual(new[] { 0.8f, 0.9f, 1f }) || steps.SequenceEqual(new[] { 0.85f, 1.1f, 0.7f }), string.Join(", ", steps));
                if (steps[0] == 0.8f)
                {
                    Assert.Contains(AttackType.Hook, punches);
                }
                Assert.Empty(Player.Errors);
            }
        }

        // A player who has bought the mega punch (skill 601, the skill tree's Special tab) and put it in the
        // preset's slot takes Rage at the break: the second round starts with the rage gauge full, the mega punch
        // button throws it (its cut-in, MegaPunch_601, spawns the skill's effect by USSpawnSkillEffectEvent) and it lands.
        [Fact]
        public void Rage_at_the_break_lets_the_mega_punch_land_in_the_next_round()
        {
            using (Game game = Game.Lobby())
            {
                EquipTheMegaPunch(game);
                StartLeagueFight(game);

                game.WaitFor("\"Break time\"");
                // The rage gauge's fill flash (RageIn) shows as the rage comes and goes by itself (UIGageEffectItem).
                Assert.True(Player.Tap("BreakTime/Rage"));
                bool flashed = false;
                for (int i = 0; i < 300 && !flashed; i++)
                {
                    Player.Frame();
                    flashed = Game.Active("RoundPanel/Player/RageIn");
                }
                Assert.True(flashed, Game.Screen());
                game.WaitFor("\"Round 2\"");
                // The rage lasts a few seconds of the round: the mega punch is thrown as soon as the round runs.
                for (int i = 0; i < 600 && !GameManager.rounding; i++)
                {
                    Player.Frame();
                }
                Assert.True(GameManager.player.canUseMegaPunch, "rage " + GameManager.player.rageGauge);
                Assert.False(Game.Active("RoundPanel/Player/RageIn"));
                float health = GameManager.enemy.curHP;
                game.Tap("MegaPunch");
                Assert.True(game.RunUntil(() => GameManager.player.gameResultAttribute.megaPunchSuccessfulCount == 1), Game.Screen());
                Assert.True(GameManager.enemy.curHP < health, "the opponent's health stayed at " + health);
                Assert.True(PoolExtension.IsSpawnPrefab(PoolExtension.PoolName.SkillEffect, "prefabs/effects/SkillEffect_601"));
                Assert.Empty(Player.Errors);
            }
        }

        // A mega punch that the opponent's jab stops during its cut-in (which pauses the round) resumes the round:
        // the clock runs on and the player's next jab lands.
        [Fact]
        public void A_mega_punch_stopped_by_the_opponents_hit_resumes_the_round()
        {
            using (Game game = Game.Lobby())
            {
                EquipTheMegaPunch(game);
                StartLeagueFight(game);
                // The rage the break's Rage gives.
                GameManager.player.RageGauseRise();
                Assert.True(game.RunUntil(() => GameManager.player.canUseMegaPunch), "rage " + GameManager.player.rageGauge);
                float playerHealth = GameManager.player.curHP;
                GameManager.enemy.Command(CommandID.Jab_L);
                Assert.True(Player.Tap("MegaPunch"));
                Assert.True(game.RunUntil(() => !GameManager.player.isPlayingMegaPunch), Game.Screen());
                Assert.True(GameManager.player.curHP < playerHealth, "the opponent's jab did not land");
                Assert.Equal(0, GameManager.player.gameResultAttribute.megaPunchSuccessfulCount);
                Assert.True(GameManager.rounding, Game.Screen());
                float left = GameTime.leftRoundTime;
                float health = GameManager.enemy.curHP;
                Player.Touch(new Vector2(900, 360), new Vector2(900, 360));
                Player.RunFor(1f);
                Assert.True(GameTime.leftRoundTime < left, "the clock stayed at " + left);
                Assert.True(GameManager.enemy.curHP < health, "the jab did not land");
                Assert.Empty(Player.Errors);
            }
        }

        // The mega punch (skill 601, the skill tree's Special tab) bought and put in the preset's slot, back to the lobby.
        internal static void EquipTheMegaPunch(Game game)
        {
            game.Tap("SkillButton");
            game.Tap("SpecialTab");
            game.Tap("Skill_601");
            game.Tap("PurchasePopup/Buy");
            game.WaitFor("Equip [button] \"Equip\"");
            game.Tap("DetailPopup/Equip");
            game.WaitFor("Equip [button] \"Unequip\"");
            Player.Command("back");
            Player.Command("back");
        }

        // Auto mode: in a photo match the player's boxer fights through the same AI agent as its opponent;
        // both punch, and each takes health off the other.
        [Fact]
        public void In_a_photo_match_both_boxers_fight_by_their_ai()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("PhotoMatch");
                game.Tap("MyBoxer");
                Assert.True(game.RunUntil(() => GameManager.rounding), Game.Screen());
                Assert.True(GameManager.autoMode);
                float playerHealth = GameManager.player.curHP;
                float enemyHealth = GameManager.enemy.curHP;
                for (int i = 0; i < WholeFight && GameManager.playing && (GameManager.player.curHP >= playerHealth || GameManager.enemy.curHP >= enemyHealth); i++)
                {
                    Player.Frame();
                }
                Assert.True(GameManager.player.curHP < playerHealth && GameManager.enemy.curHP < enemyHealth, GameManager.player.curHP + "/" + playerHealth + " " + GameManager.enemy.curHP + "/" + enemyHealth + " " + Game.Screen());
                Assert.Empty(Player.Errors);
            }
        }

        // A member whose staff raises the rage (the hype man, HYPER_BOOST, hired) takes Rage at the break:
        // the staff's ring girl takes the arena's one's place.
        [Fact]
        public void At_the_break_a_hired_staffs_ring_girl_comes_with_the_rage()
        {
            using (Game game = Game.Lobby())
            {
                JsonObject staff = new JsonObject();
                staff["id"] = 2;
                staff["expired_datetime"] = DateTime.UtcNow.AddHours(2).Ticks;
                staff["unlock"] = true;
                staff["bonus"] = true;
                Json.List(game.State.FindMember(1001).Data, "STAFF_INFO_LIST").Add(staff);
                game.Restart();
                game.TouchToStart();
                StartLeagueFight(game);
                game.WaitFor("\"Break time\"");
                // She stands in the ring while the player's choice plays (the opponent's choice comes next): looked for
                // at every frame from the tap on.
                Assert.True(Player.Tap("BreakTime/Rage"));
                bool shown = false;
                for (int i = 0; i < 300 && !shown; i++)
                {
                    Player.Frame();
                    shown = Game.Active("Ringgirl/Prefabs/ringgirl_lv06/ringgirl_lv06") && !Game.Active("Ringgirl/Default");
                }
                Assert.True(shown, Game.Screen());
            }
        }

        // With the sponsor hired on the staff screen and the VIP equipped on the VIP screen, a league fight
        // runs (the VIP's trigger rate takes the sponsor's bonus) and is fought to its end: the knock-out win the
        // server keeps.
        [Fact]
        public void A_league_fight_with_a_sponsor_hired_and_a_vip_equipped_is_fought_to_its_end()
        {
            using (Game game = Game.Lobby())
            {
                game.Tap("StaffButton");
                game.Tap("Staff1/Hire");
                Assert.True(game.RunUntil(() => StaffManager.instance.IsPlayerStaffOfTypeActive(Marlboro.Shop.StaffOptionType.ONAIR_SPONSER)), Game.Screen());
                game.Tap("Back");
                game.Tap("Gear");
                game.Tap("Sponsor");
                game.Tap("VipUpgradePanel/Achieve");
                game.Tap("VipUpgradePanel/Equip");
                game.WaitFor("\"Equipped\"");
                game.Tap("Back");
                game.Tap("Back");

                Member me = StartLeagueFight(game);
                Assert.Equal(8f, VipManager.instance.GetTriggerRate(true));
                GameManager.enemy.curDP = 1;
                GameManager.enemy.curHP = 1;
                Player.Touch(new Vector2(900, 360), new Vector2(900, 360));
                Assert.Contains("\"WIN\"", game.WaitFor("Next [button]"));
                Assert.True(Json.Bool(Json.Objects(Json.List(me.Record, "MATCH_LOG")).First(), "WIN"));
                Assert.Empty(Player.Errors);
            }
        }

        // Where the recovery is paid in cash (the client's INSTANT_HP_RECOVERY_PAY_ID, the server's payType C),
        // Recovery asks first (CommonReaffirmedPopup: the cost, the recoveries used); OK pays the cash on the server
        // and the boxer gets up.
        [Fact]
        public void A_cash_recovery_is_confirmed_in_the_reaffirmed_popup_and_paid_in_cash()
        {
            using (Game game = Game.Lobby())
            {
                Json.Object(Json.Section(game.State.Doc, "match"), "instantRecovery")["payType"] = "C";
                Marlboro.Constants.ConstantTable.Items[Marlboro.Constants.ConstantsType.INSTANT_HP_RECOVERY_PAY_ID] = 1;
                try
                {
                    Member me = StartLeagueFight(game);
                    long cash = me.Cash;
                    KnockDown(game);
                    game.Tap("Recovery");
                    Assert.Contains("\"Used 0/1\"", game.WaitFor("[CommonReaffirmedPopup]"));
                    game.Tap("CommonReaffirmedPopup/OK");
                    Assert.True(game.RunUntil(() => GameManager.rounding), Game.Screen());
                    Assert.False(GameManager.player.isDown);
                    Assert.Equal(cash - 100, me.Cash);
                    Assert.Empty(Player.Errors);
                }
                finally
                {
                    Marlboro.Constants.ConstantTable.Items[Marlboro.Constants.ConstantsType.INSTANT_HP_RECOVERY_PAY_ID] = 0;
                }
            }
        }

        // The opponent knocked down, Provoke taunts it while it gets up.
        [Fact]
        public void A_player_provokes_an_opponent_who_is_down()
        {
            using (Game game = Game.Lobby())
            {
                StartLeagueFight(game);
                GameManager.enemy.curDP = 1;
                Player.Touch(new Vector2(900, 360), new Vector2(900, 360));
                Assert.True(game.RunUntil(() => GameManager.enemy.stateName == "Recovery"), GameManager.enemy.stateName);
                // The count's number on the round panel; each goes back to its pool after its second.
                Assert.True(CountShown());
                game.Tap("Provoke");
                Assert.Equal("provoke_01", GameManager.player.fsm.FsmVariables.GetFsmString("animName").Value);
                Assert.True(game.RunUntil(() => !CountShown()));
                Assert.Empty(Player.Errors);
            }
        }

        // A staff mission taken before the league fight (go down at most 2 times) shows on the round screen with
        // its count; a knock-down (got up from at once) counts on it.
        [Fact]
        public void The_staff_mission_taken_shows_on_the_round_screen_and_counts_the_downs()
        {
            using (Game game = Game.Lobby())
            {
                Member me = game.State.FindMember(1001);
                Json.Object(Json.Section(game.State.Doc, "match"), "staffMission")["rate"] = 1.0;
                Json.Section(me.Data, "SUPERRICH_SLOT")["equipped_staff_item_id"] = 3;
                game.Tap("League");
                game.Tap("Search");
                Assert.True(game.RunUntil(() => Json.String(Json.Object(me.Record, "MATCH"), "STATE") == "picked"), Game.Screen());
                game.Tap("Fight");
                game.WaitFor("\"Last 2 rounds\"");
                game.Tap("Mission2");
                Assert.True(game.RunUntil(() => GameManager.rounding), Game.Screen());
                Assert.Contains("\"Go down at most 2 times\"\n  \"0/2\"", game.WaitFor("\"Go down at most 2 times\""));
                HoldTheOpponent(game);
                KnockDown(game);
                game.Tap("Recovery");
                Assert.True(game.RunUntil(() => GameManager.rounding), Game.Screen());
                game.WaitFor("\"1/2\"");
                Assert.Empty(Player.Errors);
            }
        }

        // A number of the down's count (GameManager.CountDown's round effects) on the round panel.
        private static bool CountShown()
        {
            return UnityEngine.Object.FindObjectsOfType<AutoDestroy>().Any(a => a.name.StartsWith("CountDown_"));
        }

        // A jab that takes the last of the player's points: the player's boxer is down and the round panel offers the
        // recovery.
        private static void KnockDown(Game game)
        {
            GameManager.player.curDP = 1;
            GameManager.enemy.Command(CommandID.Jab_L);
            Assert.True(game.RunUntil(() => Game.Active("Recovery")), Game.Screen());
            Assert.True(GameManager.player.isDown);
        }

        // Frames enough for a whole fight (three rounds of 180 s at 30 frames a second, and their breaks): a test that
        // waits on what the AI draws at random waits while the fight goes on (GameManager.playing), at most this long.
        private const int WholeFight = 20000;

        // A league fight against the opponent the search found, once its first round runs.
        // The opponent's AI is held (the agent disabled) unless the test lets it fight: the tests of the player's own
        // punches and guards meet only the opponent's moves they ask for.
        internal static Member StartLeagueFight(Game game, bool opponentFights = false)
        {
            Member me = game.State.FindMember(1001);
            game.Tap("League");
            game.Tap("Search");
            Assert.True(game.RunUntil(() => Json.String(Json.Object(me.Record, "MATCH"), "STATE") == "picked"), Game.Screen());
            game.Tap("Fight");
            game.WaitFor("\"Round 1\"");
            Assert.True(game.RunUntil(() => GameManager.rounding), Game.Screen());
            if (!opponentFights)
            {
                HoldTheOpponent(game);
            }
            return me;
        }

        // The opponent's AI stopped and its boxer back to idle (out of a guard it may have been holding).
        internal static void HoldTheOpponent(Game game)
        {
            Assert.True(game.RunUntil(() => GameManager.rounding), Game.Screen());
            AiManager.instance.DisableAgent(GameManager.enemy);
            GameManager.enemy.Command(CommandID.Idle);
            Assert.True(game.RunUntil(() => GameManager.enemy.stateName == "Idle"), GameManager.enemy.stateName);
        }

        // Held guard takes most of the opponent's jab; an evade away from the jab's hand makes it miss, an evade
        // towards it is hit.
        [Fact]
        public void Guard_takes_most_of_a_jab_and_an_evade_the_right_way_makes_it_miss()
        {
            using (Game game = Game.Lobby())
            {
                StartLeagueFight(game);
                // The opponent's punches break no guard here (the guard break is a chance).
                GameManager.enemy.blockBreakState = ForceState.Deactive;
                float open = DamageOfAJab(() => { });
                Assert.True(open > 0);
                Assert.True(DamageOfAJab(() => Player.FindTarget("Guard").SendMessage("OnPress", true)) < open);
                Player.FindTarget("Guard").SendMessage("OnPress", false);
                Assert.Equal(0, DamageOfAJab(() => Player.Tap("EvadeRight")));
                Assert.True(DamageOfAJab(() => Player.Tap("EvadeLeft")) > 0);
                Assert.Empty(Player.Errors);
            }
        }

        // The host: a stroke takes the time of its own frames, not the second and a half a tap settles for, so the
        // player's jabs follow each other as fast as the boxer throws them: two land within 1.5 s of game time.
        [Fact]
        public void Strokes_from_the_host_follow_each_other_faster_than_a_second_and_a_half()
        {
            using (Game game = Game.Lobby())
            {
                StartLeagueFight(game);
                float start = Time.unscaledTime;
                for (int jab = 1; jab <= 2; jab++)
                {
                    float health = GameManager.enemy.curHP;
                    Player.Command("touch 900 360");
                    Player.RunFor(0.6f);
                    Assert.True(GameManager.enemy.curHP < health, "jab " + jab + " did not land");
                }
                Assert.True(Time.unscaledTime - start < 1.5f, (Time.unscaledTime - start) + " s");
                Assert.Empty(Player.Errors);
            }
        }

        // Out of breath (the stamina warning: its punches take the hit delay's penalty) the player's boxer still
        // throws a whole jab: the hit lasts a finite positive time, the jab lands and the boxer is back at idle.
        [Fact]
        public void A_jab_on_low_stamina_has_a_finite_hit_delay_lands_and_ends()
        {
            using (Game game = Game.Lobby())
            {
                StartLeagueFight(game);
                Character player = GameManager.player;
                JabUntilOutOfBreath();
                float health = GameManager.enemy.curHP;
                Player.Touch(new Vector2(900, 360), new Vector2(900, 360));
                Assert.Equal("Attack", player.stateName);
                float hitDelay = player.hitEndDelay - player.hitBeginDelay;
                Assert.True(hitDelay > 0f && !float.IsInfinity(hitDelay), "hit delay " + hitDelay);
                Player.RunFor(1f);
                Assert.True(GameManager.enemy.curHP < health, "the jab did not land");
                Assert.Equal("Idle", player.stateName);
                Assert.Empty(Player.Errors);
            }
        }

        // Each jab spends a share of the stamina the round panel shows, a landed one wins a little of it back, so
        // jabs in a row bring it down step by step to the warning; rested, it comes back.
        [Fact]
        public void Jabs_in_a_row_drain_the_stamina_step_by_step_and_it_comes_back_at_rest()
        {
            using (Game game = Game.Lobby())
            {
                StartLeagueFight(game);
                Assert.True(JabUntilOutOfBreath() > 5);
                float low = GameManager.player.staminaGauge;
                Assert.Contains(string.Format("\"{0:P0}\"", low), Game.Screen());
                Player.RunFor(3f);
                Assert.False(GameManager.player.lowStamina, "stamina " + GameManager.player.staminaGauge);
                Assert.Empty(Player.Errors);
            }
        }

        // The player's jabs, as fast as the boxer throws them, till its stamina is low: the first lands and takes the
        // jab's cost less what a landed jab wins back off the gauge; the opponent evades the others, each of which
        // takes the jab's cost and a miss's. Answers how many it took.
        private static int JabUntilOutOfBreath()
        {
            var constants = Marlboro.Constants.ConstantTable.Items;
            float jab = (float)constants[Marlboro.Constants.ConstantsType.ST_REDUCTION_RATE_OF_JAB];
            float landed = (float)constants[Marlboro.Constants.ConstantsType.ST_RECOVERY_RATE_OF_JAB];
            float miss = (float)constants[Marlboro.Constants.ConstantsType.ST_REDUCTION_RATE_OF_MISS];
            int jabs = 0;
            while (!GameManager.player.lowStamina)
            {
                float stamina = GameManager.player.staminaGauge, health = GameManager.enemy.curHP;
                if (jabs++ > 0)
                {
                    GameManager.enemy.Command(CommandID.Evade_L);
                }
                Player.Command("touch 900 360");
                Player.RunFor(0.6f);
                Assert.Equal(jabs == 1, GameManager.enemy.curHP < health);
                Assert.Equal(stamina - jab + (jabs == 1 ? landed : -miss), GameManager.player.staminaGauge, 3);
            }
            return jabs;
        }

        // A stroke made while the punch before it flies is the combo's next punch: the boxer's state machine takes it once
        // that punch is over (invoked, after its end), so it lands too and the boxer stands idle again.
        [Fact]
        public void A_hook_stroked_while_a_jab_flies_follows_it_and_lands()
        {
            using (Game game = Game.Lobby())
            {
                StartLeagueFight(game);
                Player.Settle();
                float health = GameManager.enemy.curHP;
                Player.Touch(new Vector2(900, 360), new Vector2(900, 360));
                Player.Touch(new Vector2(800, 360), new Vector2(1000, 360));
                Assert.True(game.RunUntil(() => GameManager.enemy.curHP < health && GameManager.player.stateName == "Idle"), GameManager.player.stateName);
                Assert.Equal(1, GameManager.player.gameResultAttribute.hookHitCount);
                Assert.Empty(Player.Errors);
            }
        }

        // The health the player's boxer loses to the opponent's left jab, met with the player's move.
        private static float DamageOfAJab(System.Action move)
        {
            Player.Settle();
            float health = GameManager.player.curHP;
            GameManager.enemy.Command(CommandID.Jab_L);
            move();
            Player.RunFor(0.7f);
            return health - GameManager.player.curHP;
        }
    }
}
