/*
 * Picks which attack type the AI throws, using weighted random sets. Random chooses a set by
 * situation. When the target state is Evade, it uses the set keyed by the opponent's current
 * attack type, learned from play data. When the opponent cannot attack, is low on stamina, groggy
 * or block-broken, it uses the skill set. Otherwise, or when the chosen set is missing or empty,
 * it uses the default set. GetCounterAttack answers only uppercuts, from a set without jabs. The
 * Set overloads fill these sets from AI data, a skill list or play data.
 */
using Evdebex;
using Evdebex.Skill;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Champion.AI
{
    public class RandomAttack : IPlayDataSet
    {
        #region Public Functions
        public RandomAttack() { }

        /// <summary>
        /// Replaces the set's contents with exactly these three weights; a null set is ignored.
        /// </summary>
        static void SetWeight(FilteredRandomWeight<AttackType> weight, int jab, int hook, int uppercut)
        {
            if (weight == null) { return; }

            weight.Clear();
            weight.Add(AttackType.Jab, jab);
            weight.Add(AttackType.Hook, hook);
            weight.Add(AttackType.Uppercut, uppercut);
        }

        public AttackType Random(Marlboro.InGame.BoxerState targetState, Character opponent)
        {
            AttackType rv = AttackType.Invalid;
            FilteredRandomWeight<AttackType> selected = null;

            if (opponent != null)
            {
                switch (targetState)
                {
                    case Marlboro.InGame.BoxerState.Evade:
                        {
                            var attack = opponent.curAttack;
                            if (attack != null && weightTable != null)
                            {
                                weightTable.TryGetValue(attack.type, out selected);
                            }
                        }
                        break;
                    default:
                        {
                            if (!opponent.canAttack || opponent.lowStamina || opponent.isGroggy || opponent.CheckState(BoxerState.BlockBroken))
                            {
                                selected = skillWeight;
                            }
                        }
                        break;
                }
            }
            else
            {
                // do nothing
            }

            if (selected == null || selected.isEmpty)
            {
                selected = defaultWeight;
            }

            selected.Next(out rv);
            // Fallback when the draw yields Invalid: Range(0, 3) returns 0..2, so the cast gets
            // integer value 1, 2 or 3 with equal odds.
            if (rv == AttackType.Invalid) { rv = (AttackType)(1 + UnityEngine.Random.Range(0, 3)); }

            return rv;
        }

        public AttackType GetCounterAttack(Game.IAttackAttribute opponentAttack)
        {
            AttackType rv = AttackType.Invalid;
            if (opponentAttack != null)
            {
                // Any other attack, or a null one, returns Invalid, meaning no counter.
                if (opponentAttack.type == AttackType.Uppercut)
                {
                    counterWeight.Next(out rv);
                }
                else
                {
                    // No Counter
                }
            }

            return rv;
        }

        public void Set(AiData newData)
        {
            var data = newData.attackDefault;
            SetWeight(defaultWeight, data.jab, data.hook, data.uppercut);
            // Jab weight forced to 0 so counters come only as hooks or uppercuts.
            SetWeight(counterWeight, 0, data.hook, data.uppercut);
            SetWeight(skillWeight, data.jab, data.hook, data.uppercut);
        }

        public void Set(List<BaseSkillItem> skills)
        {
            bool IgnoreDefaultAttackPreference = MonoSingleton<AiManager>.instance.IgnoreDefaultAttackPreference;
            var data = AiManager.AnalyzeMainAttack(skills);
            // With the manager flag set, the default set holds only jab, while the counter and
            // skill sets still follow the skill analysis.
            if (IgnoreDefaultAttackPreference)
            {
                // 기본 기술 탐색
                SetWeight(defaultWeight, 1, 0, 0);
            }
            else
            {
                SetWeight(defaultWeight, data.jab, data.hook, data.uppercut);
            }
            SetWeight(counterWeight, 0, data.hook, data.uppercut);
            SetWeight(skillWeight, data.jab, data.hook, data.uppercut);
        }

        public void Set(Marlboro.UserData.GamePlayData newData)
        {
            if (newData == null)
            {
                // Null play data clears the evade sets instead of leaving earlier ones in use.
                Reset();
                return;
            }

            var types = EnumUtil<AttackType>.Instance.EnumValues;
            // 기본 확률 먼저 생성
            if (weightTable == null)
            {
                weightTable = new Dictionary<AttackType, FilteredRandomWeight<AttackType>>();
                foreach (var type in types)
                {
                    if (type == AttackType.Invalid) { continue; }

                    var weight = new FilteredRandomWeight<AttackType>();
                    weightTable.Add(type, weight);
                }
            }
            // 전체 초기화
            int counter = 0;
            foreach (var type in types)
            {
                if (type == AttackType.Invalid) { continue; }

                FilteredRandomWeight<AttackType> weight = null;
                if (!weightTable.TryGetValue(type, out weight)) { continue; }

                weight.Clear();

                foreach (var rtype in types)
                {
                    if(rtype == AttackType.Invalid) { continue; }

                    // evade_attack_counts is read as a flat grid, one row per type: the outer type
                    // is the opponent's attack and the inner type is the response. Example: if the
                    // types come as Jab, Hook, Uppercut, the Hook row reads entries 3, 4 and 5.
                    // The array needs at least as many entries as the number of types squared.
                    weight.Add(rtype, newData.evade_attack_counts[counter]);
                    counter++;
                }
            }
        }

        public void Reset()
        {
            // Only the evade sets are cleared; the default, counter and skill sets keep their
            // weights.
            if (weightTable != null)
            {
                foreach (var pair in weightTable)
                {
                    var weight = pair.Value;
                    if (weight != null)
                    {
                        weight.Clear();
                    }
                }
            }
        }
        #endregion

        #region Private Functions
        #endregion

        /// <summary>
        /// Null until play data is first set, so Random in Evade uses the default set before then.
        /// </summary>
        Dictionary<AttackType, FilteredRandomWeight<AttackType>> weightTable;
        FilteredRandomWeight<AttackType> defaultWeight = new FilteredRandomWeight<AttackType>();
        FilteredRandomWeight<AttackType> counterWeight = new FilteredRandomWeight<AttackType>();
        FilteredRandomWeight<AttackType> skillWeight = new FilteredRandomWeight<AttackType>();
    }
}
