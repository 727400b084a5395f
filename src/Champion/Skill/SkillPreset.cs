/*
 * Holds one skill preset as a dictionary of slots keyed by slot index, with table data for the
 * preset looked up by its index. A preset is built either empty from an index or from a list of
 * slots, where the first slot's SkillPresetIdx sets the preset index. Create, Set and Get keep at
 * most one slot per index, and a later Set on the same index replaces the earlier slot.
 * Enumeration, IsEquipped and Find walk the slot values, and ToList copies them into a new list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Marlboro.Xml;
using Evdebex;
using Marlboro.Common;
using Evdebex.Skill;

namespace Champion.Skill
{
	public class SkillPreset : IEnumerable
	{
        /// <summary>
        /// Keyed by SlotIdx, so adding a slot whose index is already present overwrites the old
        /// entry.
        /// </summary>
        Dictionary<byte, SkillSlotItem> slots = new Dictionary<byte, SkillSlotItem>();


        public SkillPreset(byte idx)
        {
            presetIdx = idx;
            data = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetSkillPresetData(presetIdx);
        }

        /// <summary>
        /// With replay and a null list, or with an empty list, the constructor returns early:
        /// presetIdx stays 0, data stays null and type falls back to Attack. A null list without
        /// replay throws ArgumentNullException.
        /// </summary>
        public SkillPreset(List<SkillSlotItem> slots, bool replay = false)
        {
            if ((replay && slots == null) || (slots != null && slots.Count == 0))
            {
                return;
            }

            if (slots == null || slots.Count == 0)
            {
                throw new ArgumentNullException();
            }

            // Only the first slot's SkillPresetIdx is read; the other slots are stored as given,
            // whatever preset index they carry.
            presetIdx = slots[0].SkillPresetIdx;
            data = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetSkillPresetData(presetIdx);

            for (int i = 0; i < slots.Count; i++)
            {
                Set(slots[i]);
            }
        }

        public byte presetIdx
        {
            get;
            private set;
        }

        public SkillPresetData data
        {
            get;
            private set;
        }
        
        public SkillPresetType type
        {
            get
            {
                // Falls back to Attack when no preset data was loaded, which is the case after the
                // early return in the list constructor.
                return data?.PresetType ?? SkillPresetType.Attack;
            }
        }

        public int Count
        {
            get { return slots.Count; }
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return slots.Values.GetEnumerator();
        }

        /// <summary>
        /// Returns the slot already stored at slotIdx, or adds and returns a new slot carrying this
        /// preset's index, so repeated calls with the same index yield the same object.
        /// </summary>
        public SkillSlotItem Create(byte slotIdx)
        {
            SkillSlotItem existing = Get(slotIdx);
            if (existing == null)
            {
                var slot = new SkillSlotItem();
                slot.SkillPresetIdx = presetIdx;
                slot.SlotIdx = slotIdx;
                Set(slot);

                return slot;
            }

            return existing;
        }

        public void Set(SkillSlotItem newSlot)
        {
            if (null == newSlot || slots == null)
            {
                return;
            }

            slots[newSlot.SlotIdx] = newSlot;
        }

        public SkillSlotItem Get(byte slotIdx)
        {
            if (slots == null)
            {
                return null;
            }

            SkillSlotItem slot = null;
            slots.TryGetValue(slotIdx, out slot);

            return slot;
        }

        /// <summary>
        /// Compares against every stored slot; an empty preset returns false.
        /// </summary>
        public bool IsEquipped(int skillId)
        {
            foreach (var item in this)
            {
                if ((item as SkillSlotItem).EquippedSkillId == skillId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first matching slot in dictionary enumeration order, or null when no slot
        /// holds the skill.
        /// </summary>
        public SkillSlotItem Find(int skillId)
        {
            foreach (var item in this)
            {
                var slot = item as SkillSlotItem;
                if (slot.EquippedSkillId == skillId)
                {
                    return slot;
                }
            }

            return null;
        }

        public void Clear()
        {
            if (slots == null)
            {
                return;
            }

            slots.Clear();
        }

        public List<SkillSlotItem> ToList()
        {
            return new List<SkillSlotItem>(slots.Values);
        }
    }
}
