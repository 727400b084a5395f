/*
 * Plays a looping preview of a mega punch skill. A caller builds an Intent with CreateContext, and
 * entry reads the skill from it and sets up a MegaPunchPreviewHandler. Entry also swaps the
 * player's gloves if asked, turns the enemy into a silhouette and stops AI and wandering. The
 * Preload coroutine compiles every attack the punch uses, then waits for the boxer, the sequence
 * manager and the scene change before the first play. Each finished preview schedules the next one
 * after a random 0.5 to 1 second delay until Back sets the leaving flag. OnLeaveMode unhooks the
 * events and puts back the original gloves.
 */
using System;
using System.Collections;
using Champion.Game.Skill;
using Champion.SceneManagement;
using DG.Tweening;
using Marlboro.GameItem;
using Evdebex.Skill;
using UnityEngine;
using CostumeType = Marlboro.GameItem.CostumeType;
using Random = UnityEngine.Random;

namespace Champion.Game.Mode
{
    public class MegaPunchPreviewMode : GameMode
    {
        /// <summary>
        /// The skill read from the scene context on entry.
        /// </summary>
        private SkillItemData skill;
        /// <summary>
        /// Created once per mode instance and reused across entries; it runs the punch on the
        /// player.
        /// </summary>
        private MegaPunchPreviewHandler handler;
        /// <summary>
        /// The glove parts name worn before the preview swapped gloves; it is null when no swap
        /// happened and is cleared after restoring.
        /// </summary>
        private string backupPartsName;
        /// <summary>
        /// Set by the scene change end event; Preload waits on it and rounding reports it.
        /// </summary>
        private bool sceneChanged;
        /// <summary>
        /// Set by Back so that RandomPlay and Play stop scheduling or starting previews once the
        /// user leaves.
        /// </summary>
        private bool leaving;

        public MegaPunchPreviewMode() : base(GameType.MegaPunchPreview)
        {
        }

        /// <summary>
        /// Returns null for a skill id missing from SkillTable. The parts name is added only when
        /// non-empty, so the Contains check in OnEnterMode decides whether the gloves change.
        /// </summary>
        public static Intent CreateContext(int skill, string parts = null)
        {
            SkillItemData skillItemData = SkillTable.Instance.Get(skill);
            if (skillItemData == null)
                return null;
            var intent = new Intent();
            if (skillItemData != null)
                intent.AddIntentData("SKILL", skillItemData);
            if (!string.IsNullOrEmpty(parts))
                intent.AddIntentData("GLOVE_PARTS_NAME", parts);
            return intent;
        }

        /// <summary>
        /// rounding stays false until the scene change has finished.
        /// </summary>
        public override bool rounding => sceneChanged;

        /// <summary>
        /// The enemy stays on the screen as the punch's silhouetted target.
        /// </summary>
        public override bool isShowEnemy => true;

        public override void OnEnterMode()
        {
            // 변수 초기화
            sceneChanged = false;
            // Both flags are reset on every entry because the same instance is reused between
            // previews.
            leaving = false;

            // 캐릭터 초기화
            base.OnEnterMode();

            if (handler == null)
                handler = new MegaPunchPreviewHandler(GameManager.player);

            // Intent를 통한 프리뷰
            Intent intent = MonoSingleton<GameManager>.instance.sceneManager.GetContext();
            if (intent != null)
            {
                skill = intent.GetValue<SkillItemData>("SKILL");

                // The mega punch attribute is looked up by the skill's id and becomes what the
                // handler plays and what Preload compiles.
                MegaPunchAttribute megapunch = AttackAttributeTable.instance.GetMegaPunchAttribute(skill.Skill_ID);

                handler.Init(megapunch);
                // Subscribed on each entry and removed in Back and OnLeaveMode, so a full
                // enter-leave cycle leaves no extra subscription on the reused handler.
                handler.Finished += OnPreviewFinished;

                // 장갑에 대한 설정
                if (intent.Contains("GLOVE_PARTS_NAME"))
                {
                    var parts = intent.GetValue<string>("GLOVE_PARTS_NAME");
                    // The current gloves are saved before the preview gloves go on, so OnLeaveMode
                    // can put them back.
                    backupPartsName = GameManager.player.GetPartsName(CostumeType.GLOVE);
                    Equip(parts);
                }
            }

            // OnSceneChanged removes itself when it first fires, so it runs once per entry.
            MonoSingleton<GameManager>.instance.onSceneChangeEnd +=
                OnSceneChanged; // 씬 변경 끝 이벤트 등록
            GameManager.player.onAttackResult +=
                OnPreviewAttackResult; // 캐릭터 공격결과 이벤트 등록

            // The enemy's AI agent is turned off, and the preview drives its reactions through the
            // attack result handler instead.
            MonoSingleton<AiManager>.instance.DisableAgent(GameManager.enemy);
            InitEnemy();
            ApplyWaitMotion();

            //진행하기 전 예열, 캐싱
            SetActiveWandering(false);
            // Started by name so that StopAllCoroutines in OnLeaveMode can end it while it is
            // still waiting.
            StartCoroutine("Preload");
        }

        private void Equip(string partsName)
        {
            // Null or empty parts names are ignored.
            if (string.IsNullOrEmpty(partsName)) return;

            Character c = GameManager.player;
            string[] parts = c.GetPartsNames();
            // Only the glove entry in the current parts names is replaced, then the full set is
            // equipped.
            PartsAsset.SetPartsName(ref parts, CostumeType.GLOVE, partsName);
            c.Equip(parts);
        }

        /// <summary>
        /// Each finished preview starts the next one after a random delay, which makes the preview
        /// loop.
        /// </summary>
        private void OnPreviewFinished()
        {
            RandomPlay();
        }

        private void InitEnemy()
        {
            // The enemy gets fixed costumes, a silhouette material, no skills and its stance, so
            // it serves only as a silhouetted target.
            GameItemManager.ApplyConanCostumes(GameManager.enemy);
            var sm = new CharacterSilhouette(GameManager.enemy, GameItemManager.SilhouetteMaterial);
            sm.SetMaterialChange();

            GameManager.enemy.skillSystem.RemoveAll();
            GameManager.enemy.ApplyStance();
        }

        public override void OnLeaveMode()
        {
            base.OnLeaveMode();

            if (handler != null)
                handler.Finished -= OnPreviewFinished;

            // Effects are despawned and both boxers are reset to idle before wandering is turned
            // back on.
            EffectObject.DespawnAll();
            ApplyWaitMotion();
            SetActiveWandering(true);

            GameManager.player.onAttackResult -= OnPreviewAttackResult;

            // 장갑 적용 이전으로 롤백합니다.
            if (!string.IsNullOrEmpty(backupPartsName))
            {
                Equip(backupPartsName);
                // Cleared so that a later entry without glove parts doesn't restore stale gloves.
                backupPartsName = null;
            }
            // Ends a Preload that is still waiting on its conditions.
            StopAllCoroutines();
        }

        private IEnumerator Preload()
        {
            Character boxer = GameManager.player;
            PreloadData data = new PreloadData();
            // Covers every SideType value, including None, which the loop below skips.
            SideType[] sides = EnumUtil<SideType>.Instance.EnumValues;

            // preloadAttack
            if (handler.megapunch != null)
                handler.megapunch.Compile(boxer.gameObject, data);

            // Action productions compile one named attack. RandomAction productions compile one
            // variant per side, named from the production name, an underscore and the side name,
            // so any variant a random pick could use is ready. Names with no matching attack are
            // skipped.
            if (handler.megapunch != null && handler.megapunch.productionInfos != null)
            {
                foreach (MegaPunchProductionInfo info in handler.megapunch.productionInfos)
                {
                    switch (info.type)
                    {
                        case MegaPunchProductionType.Action:
                            AttackAttribute attack = AttackAttributeTable.GetAttack(info.productionName);
                            if (attack != null) attack.Compile(true, true, data);
                            break;
                        case MegaPunchProductionType.RandomAction:
                            foreach (SideType side in sides)
                            {
                                if (side == SideType.Invalid) continue;

                                string name = string.Format("{0}_{1}", info.productionName,
                                    GameManager.GetSideName(side));
                                AttackAttribute preAttack = AttackAttributeTable.GetAttack(name);
                                if (preAttack != null) preAttack.Compile(true, true, data);
                            }

                            break;
                    }
                }
            }

            // The compiled data goes to both the boxer and the sequence manager, and the coroutine
            // waits until each reports done.
            boxer.Preload(data);
            MonoSingleton<SequenceManager>.instance.Preload(data);

            yield return new WaitUntil(() => { return boxer.isDone; });

            yield return new WaitUntil(() => { return MonoSingleton<SequenceManager>.instance.isDone; });


            // Because of this wait, the first preview never starts before the scene change has
            // finished.
            yield return new WaitUntil(() => { return sceneChanged; });

            OnPreloadDone();
        }

        private void OnPreloadDone()
        {
            RandomPlay();
        }

        // 랜덤 딜레이 후 프리뷰 공격
        private void RandomPlay()
        {
            if (leaving) return;

            // The delay is a random float from 0.5 to 1.0 seconds, and the false argument makes
            // DelayedCall use scaled time, so a slowed time scale also delays the play.
            float delay = Random.Range(0.5f, 1.0f);
            DOVirtual.DelayedCall(delay, Play, false);
        }

        private void Play()
        {
            // Checked again because Back may run during the delay.
            if (leaving) return;

            handler.Start();
        }

        private void OnSceneChanged(GameSceneData scene)
        {
            MonoSingleton<GameManager>.instance.onSceneChangeEnd -= OnSceneChanged;

            sceneChanged = true;
        }

        public override bool Back()
        {
            // leaving is set first so that a Play already scheduled does nothing. The handler,
            // sequences, effects and audio are then stopped before the base handles going back.
            leaving = true;
            if (handler != null)
            {
                handler.Finished -= OnPreviewFinished;

                handler.Stop();
            }

            MonoSingleton<SequenceManager>.instance.Stop();
            EffectObject.DespawnAll();
            ApplyWaitMotion();
            AudioController.StopAll();
            return base.Back();
        }


        /// <summary>
        /// Stops both boxers and returns them to their default idle.
        /// </summary>
        protected override void ApplyWaitMotion()
        {
            foreach (Character c in GameManager.boxers)
            {
                c.Stop();
                c.Idle();
            }
        }

        protected void SetActiveWandering(bool active)
        {
            foreach (Character c in GameManager.boxers)
            {
                // Boxers without a WanderSystem are skipped.
                var wander = c.GetCharacterComponent<WanderSystem>() as WanderSystem;
                if (wander != null)
                {
                    wander.SetActive(active);
                }
            }
        }

        private void OnPreviewAttackResult(Character hitter)
        {
            AttackResultType resultType = AttackResultType.Hit;

            // NonControlCombo punches report a normal Hit, and every other type reports a
            // MegaPunch result. The result always goes from player to enemy whatever character is
            // passed in, and is handed to the handler.
            switch (handler.megapunchType)
            {
                case MegaPunchType.NonControlCombo:
                    resultType = AttackResultType.Hit;
                    break;
                default:
                    resultType = AttackResultType.MegaPunch;
                    break;
            }

            var result = new AttackResult(GameManager.player, GameManager.enemy, resultType, 0.0f, 0.0f, false, true, false, default(Evdebex.Skill.SkillAbilityType));
            handler.OnAttackResult(result);
        }
    }
}
