/*!
 * @breif champion(AI) 캐릭터의 attack 회피율 정보.
 */
using System.Linq;
using Evdebex;
using Marlboro.AI;
using Marlboro.UserData;
using Marlboro.Shop;
using Marlboro.Xml;

namespace Champion.AI {
    /// <summary>
    /// Works out how likely the AI fighter is to dodge a given attack, keyed by attack ID. Set and
    /// Reset only store their inputs and mark the table dirty. The next Get rebuilds it in
    /// Validate: it starts from the table defaults for the AI's evade id, then overwrites them with
    /// per-type chances from the play data, scaled and capped by shared static values. Get then
    /// looks up the attack and caches any fallback hit under the attack's full ID.
    /// </summary>
    public class AiEvadeChance : IPlayDataSet {
        public AiEvadeChance() {
        }

        /*!
         * @brief AI 설정 정보를 설정.
         */
        public void Set(AiData newData) {
            this.data = newData;
            this.dirty = true;
        }

        /*!
         * @brief 챔피언 플레이 정보를 설정.
         */
        public void Set(GamePlayData newData) {
            this.playData = newData;
            this.dirty = true;
        }

        /// <summary>
        /// Only the play data is dropped and the AI data stays, so the next rebuild falls back to
        /// the table's default chances.
        /// </summary>
        public void Reset() {
            this.playData = null;
            this.dirty = true;
        }
#region 클랜전 전용
        /// 클랜전의 경우처럼 추가적인 Evade 확률이 주어질 수 있어 이를
        /// 챔피언 캐릭터를 나타내는 본 class에 적용할 수 있도록 작성한 임시 함수
        [System.Obsolete("클랜전에서 사용하던 기능으로 사용 방법이 결정 되지 않아 비활성화된 상태입니다.")]
        public void Set(float extraChance) {
            throw new System.NotImplementedException("[클랜전] 회피율 증가 브레이크 타임 선택지에 대한 처리 필요");
        }

        public float Get(Game.IAttackAttribute attack) {
            if ( attack == null ) {
                return 0f;
            }
            // On a miss, TryGetValue leaves this at 0, so an attack that matches no key returns 0.
            float chance = 0f;
            if ( this.dirty ) {
                this.Validate();
            }

            if ( !this.chances.TryGetValue(attack.ID, out chance) ) {
                /// - AI Xml 데이터 상으로 L/R side 단위 회피가 처리어있다면 이를 누락 없이 반영하기 위한 처리.
                if ( AiEvadeChance.exSide.IsMatch(attack.ID) ) {
                    // An ID "X_L" is retried as "X". A hit is added under "X_L" so later calls
                    // find it directly, and Add cannot collide because the first lookup of this ID
                    // just missed.
                    var id = AiEvadeChance.exSide.Replace(attack.ID, string.Empty);
                    if ( this.chances.TryGetValue(id, out chance) ) {
                        this.chances.Add(attack.ID, chance);
                        return chance;
                    }
                }

                /// - 특정 attack(jab/hook/uppercut)에 대해서가 아니라 이들의 전체 범주에서의 회피율이 있을 수 있으므로 이에 대한 처리.
                /// - Clinch와 같은 경우에는 별도로 회피 처리가 가능(int attack type을 확장하여 관리할 경우에는 설계가 엉켜 회피할 수 없고 이로 인해 새로운 기능 각각 별도로 만드는 과도한 개발비용 발생)
                if ( attack.type != AttackType.unknown ) {
                    // The second fallback is the type's enum name, the key Validate writes
                    // play-data chances under, so one per-type chance covers every attack of that
                    // type.
                    var enumUtil = EnumUtil<AttackType>.Instance;
                    var id = enumUtil.GetEnumString(attack.type);
                    if ( this.chances.TryGetValue(id, out chance) ) {
                        this.chances.Add(attack.ID, chance);
                        return chance;
                    }
                }
            }
            return chance;
        }

        /*!
         * @breif 수집한 정보를 기반으로 회피율을 정리.
         */
        private void Validate() {
            // While the AI data is missing, the method returns before clearing dirty, so every Get
            // retries the rebuild.
            if ( !this.dirty || this.data == null ) {
                return;
            }

            var defaultChances = AiTable.Instance.GetEvadeChances(this.data.evadeId);
            if ( defaultChances != null && defaultChances.Count > 0 ) {
                // A fresh copy replaces the dictionary and discards the IDs cached by Get. When
                // the table has no defaults, the existing dictionary is kept.
                this.chances = defaultChances.ToDictionary(p => p.Key, p => p.Value);
            }

            if ( this.playData != null ) {
                var enumUtil = EnumUtil<AttackType>.Instance;
                var evadeKinds = enumUtil.EnumValues;
                foreach ( var kind in evadeKinds ) {
                    /// - 기본(unknown)인 경우는 별도로 처리가 가능하므로 따로 확률을 기록하지 않는다.
                    if ( kind == AttackType.unknown ) {
                        continue;
                    }

                    // The slot is the enum value minus one, the same offset GetMaxValue and
                    // GetHandler use.
                    var index = ((int)kind) - 1;
                    var basePoint = this.playData.GetEvadeChance01(index);

                    // 회피 확률증가가 적용될 경우에 대한 처리
                    var evasionValue = 1.0f;   
                    if( MonoSingleton<StaffManager>.instance.IsEnemyStaffOfTypeActive(StaffOptionType.REDUCTION_ASSROLL) )
                    {                      
                        // The staff value is a percentage, so 20 gives a multiplier of 1.2.
                        evasionValue += MonoSingleton<Constants>.instance.StaffIncreaseDefenceEvasionValue * (1.0f * 0.01f);
                    }

                    // With base 0.3, handler 1.0 and multiplier 1.2 the result is 0.36. It stays
                    // 0.36 under a cap of 0.5 and becomes 0.3 under a cap of 0.3.
                    var chance = UnityEngine.Mathf.Min(basePoint * AiEvadeChance.GetHandler(kind) * evasionValue, AiEvadeChance.GetMaxValue(kind));
                    // A zero or negative result leaves the table default for that type in place.
                    if (chance > 0f) {
                        this.chances[enumUtil.GetEnumString(kind)] = chance;
                    }
                }

                // The clinch chance comes straight from the play data, with no handler, bonus or
                // cap, and it is written even when zero.
                this.chances[AttackAttributeTable.instance.clinchAttribute.ID] = this.playData.GetClinchEvadeChance();
            }

            this.dirty = false;
        }

        private static float GetMaxValue(AttackType type) {
            // Filled once on first use and shared by all instances. The three slots follow the
            // attack types from Jab upward, and a slot stays 1 when the table has no value under
            // that type's key.
            if ( AiEvadeChance.EvadeChanceMaxValues == null ) {
                AiEvadeChance.EvadeChanceMaxValues = new float[] { 1f, 1f, 1f };
                var kind = AttackType.Jab;
                var enumUtil = EnumUtil<AttackType>.Instance;
                var table = AiTable.Instance;
                for ( int i = 0; i < AiEvadeChance.EvadeChanceMaxValues.Length; ++i ) {
                    var key = string.Format("EvadeChanceMax{0}", enumUtil.GetEnumString(kind));
                    if ( table.HasHandlerValue(key) ) {
                        AiEvadeChance.EvadeChanceMaxValues[i] = table.GetHandlerValue<float>(key);
                    }
                    kind = (AttackType)((int)kind + 1);
                }
            }

            // Clamping sends any type below the first slot to slot 0 and any type beyond the third
            // to slot 2.
            var index = UnityEngine.Mathf.Clamp(((int)type) - 1, 0, 2);
            return AiEvadeChance.EvadeChanceMaxValues[index];
        }

        private static float GetHandler(AttackType type) {
            // Built the same way as the maximums, from handler-prefixed keys. A missing key leaves
            // the multiplier at 1.
            if ( AiEvadeChance.EvadeChanceHandlers == null ) {
                AiEvadeChance.EvadeChanceHandlers = new float[] { 1f, 1f, 1f };
                var kind = AttackType.Jab;
                var enumUtil = EnumUtil<AttackType>.Instance;
                var table = AiTable.Instance;
                for ( int i = 0; i < AiEvadeChance.EvadeChanceHandlers.Length; ++i ) {
                    var key = string.Format("EvadeChanceHandler{0}", enumUtil.GetEnumString(kind));
                    if ( table.HasHandlerValue(key) ) {
                        AiEvadeChance.EvadeChanceHandlers[i] = table.GetHandlerValue<float>(key);
                    }
                    kind = (AttackType)((int)kind + 1);
                }
            }

            var index = UnityEngine.Mathf.Clamp(((int)type) - 1, 0, 2);
            return AiEvadeChance.EvadeChanceHandlers[index];
        }

        private bool dirty = false;
        private AiData data;
        private GamePlayData playData;
        private System.Collections.Generic.Dictionary<string, float> chances = new System.Collections.Generic.Dictionary<string, float>();

        private static readonly System.Text.RegularExpressions.Regex exSide = new System.Text.RegularExpressions.Regex("_(L|R)$");
        private static float[] EvadeChanceMaxValues;
        private static float[] EvadeChanceHandlers;
#endregion 클랜전 전용
    }
}
