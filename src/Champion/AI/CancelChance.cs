/*
 * Supplies per-attack-type cancel chances for the AI, taken either from a player's recorded play
 * data or from the AI data's cancel set in AiTable. Setters and Reset only store inputs and mark
 * the instance dirty; Get rebuilds the chance map on its next call. When play data is present it
 * wins over AI data; its chances are scaled by a per-type handler and capped by a per-type
 * maximum. Both come from AiTable, loaded once into static arrays shared by all instances.
 */
using Evdebex;
using Marlboro.AI;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Champion.AI
{
    public class CancelChance : IPlayDataSet
    {
        /// <summary>
        /// Three slots filled from Jab and the two enum values after it, each defaulting to 1 when
        /// the table has no matching key.
        /// </summary>
        static float[] ChanceMaxValues;
        static float[] ChanceHandlers;

        #region Public Functions
        public CancelChance() { }

        static float GetMaxValue(AttackType type)
        {
            if (ChanceMaxValues == null)
            {
                ChanceMaxValues = new float[] { 1f, 1f, 1f };

                AttackType target = AttackType.Jab;
                var en = EnumUtil<AttackType>.Instance;
                var table = AiTable.Instance;

                for (int i = 0 ; i < ChanceMaxValues.Length; ++i)
                {
                    string key = string.Format("CancelChanceMax{0}", en.GetEnumString(target));
                    if (table.HasHandlerValue(key))
                    {
                        ChanceMaxValues[i] = table.GetHandlerValue<float>(key);
                    }

                    target++;
                }
            }

            // Maps enum value v to slot v - 1 clamped to 0..2, so a value of 0 reads slot 0 and
            // any value above 3 reads slot 2.
            int index = Mathf.Clamp(((int)type) - 1, 0, 2);
            return ChanceMaxValues[index];
        }

        static float GetHandler(AttackType type)
        {
            if (ChanceHandlers == null)
            {
                ChanceHandlers = new float[] { 1f, 1f, 1f };

                AttackType target = AttackType.Jab;
                var en = EnumUtil<AttackType>.Instance;
                var table = AiTable.Instance;
                for (int i = 0 ; i < ChanceHandlers.Length; ++i)
                {
                    string key = string.Format("CancelChanceHandler{0}", en.GetEnumString(target));
                    if (table.HasHandlerValue(key))
                    {
                        ChanceHandlers[i] = table.GetHandlerValue<float>(key);
                    }

                    target++;
                }
            }

            int index = Mathf.Clamp(((int)type) - 1, 0, 2);
            return ChanceHandlers[index];
        }

        public void Reset()
        {
            // Only play data is dropped; stored AI data stays and becomes the source on the next
            // rebuild.
            playData = null;
            dirty = true;
        }

        public void Set(AiData newData)
        {
            data = newData;
            dirty = true;
        }

        public void Set(Marlboro.UserData.GamePlayData newData)
        {
            playData = newData;
            dirty = true;
        }
        
        public float Get(Game.IAttackAttribute attack)
        {
            // A fresh instance is not dirty, so until a setter runs this returns 0 for every
            // attack.
            if (dirty) { Validate(); }

            float rv = 0;
            if (attack != null)
            {
                if (chances != null)
                {
                    // Types missing from the map, and a null attack, give 0.
                    chances.TryGetValue(attack.type, out rv);
                }
            }

            return rv;
        }
        #endregion

        #region Private Functions
        void Validate()
        {
            if (!dirty) { return; }

            // 검증
            chances.Clear();
            var en = EnumUtil<AttackType>.Instance;
            if (playData != null)
            {
                foreach (var type in en.EnumValues)
                {
                    if (type == AttackType.Invalid) { continue; }

                    int index = (int)type - 1;
                    var chance = playData.GetCancelChance01(index);
                    // Example: recorded chance 0.4, handler 2 and max 0.6 give min(0.8, 0.6) =
                    // 0.6; results that are not positive are left out of the map.
                    float value = Mathf.Min(chance * GetHandler(type), GetMaxValue(type));
                    if (value > 0f)
                    {
                        chances.Add(type, value);
                    }
                }
            }
            else if (data != null)
            {
                var cancelchance = AiTable.Instance.GetCancelChance(data.cancelId);
                if (cancelchance != null)
                {
                    foreach (var type in en.EnumValues)
                    {
                        if (type == AttackType.Invalid) { continue; }
                        int index = (int)type - 1;
                        // Unlike the play data branch, every type is stored here, zeros included,
                        // clamped to 0..1.
                        chances[type] = Mathf.Clamp01(cancelchance.GetChance01(index));
                    }
                }
            }

            dirty = false;
        }
        #endregion

        Dictionary<AttackType, float> chances = new Dictionary<AttackType, float>();
        bool dirty;
        AiData data;
        Marlboro.UserData.GamePlayData playData;
    }


}
