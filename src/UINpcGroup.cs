/*
 * Lays out one NPC group prefab. Init creates an item for each NPC id at the matching spot, and a
 * lookup by id lets callers select or animate an NPC. Every selection path ends in the protected
 * Select, which reports the pick through onSelectNpc, selects the new item and deselects the
 * previous one held in _prevSelected.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Marlboro.Npc;
using System;

public class UINpcGroup : MonoBehaviour
{
    [SerializeField] private GameObject _NpcItemPrefab;

    [SerializeField] private Transform[] _Spots;

    private CharacterListItem[] _npcs;
    public int level { get; protected set; }

    public Action<CharacterListItem> onSelectNpc;
    private CharacterListItem _prevSelected;

    private Dictionary<int, CharacterListItem> _table = new Dictionary<int, CharacterListItem>();

    public void Init(NpcGroupData groupData)
    {
        level = groupData.Difficult;

        int count = groupData.npcCount;
        _npcs = new CharacterListItem[count];

        _table.Clear();

        for (int i = 0; i < count; ++i)
        {
            int npcId = groupData.NpcIdxList[i];
            NpcCharacterData npcData = Npc.instance.GetNpcData(npcId);

            Transform parent = transform;
            // NPCs beyond the number of spots are parented to the group object itself.
            if (i < _Spots.Length)
            {
                parent = _Spots[i];
            }

            if (npcData != null)
            {
                // The last NPC in the list is the boss, so with 5 NPCs that is index 4.
                bool isBoss = (i + 1 == count);

                CharacterListItem npcItem = CharacterListItem.Create(_NpcItemPrefab, this, npcData, parent, isBoss);
                _npcs[i] = npcItem;

                // For a repeated id the item is still created and placed, but lookups by id return
                // the first one.
                if (_table.ContainsKey(npcData.npcID))
                {
                    continue;
                }
                _table.Add(npcData.npcID, npcItem);
            }
        }
    }

    public void Select(int npcID)
    {
        CharacterListItem item = GetNpcItem(npcID);
        if (item == null)
        {
            Deselect();
            return;
        }

        Select(item, false);
    }

    protected CharacterListItem GetNpcItem(int npcID)
    {
        CharacterListItem item = null;
        _table.TryGetValue(npcID, out item);
        return item;
    }

    /// <summary>
    /// Reuses the items built by Init in list order and skips slots whose NPC data was missing. It
    /// then re-applies the previous selection only if that NPC is now unlocked, and deselects it
    /// otherwise.
    /// </summary>
    public void RefreshGroup(NpcGroupData groupData, int selected_level)
    {
        level = selected_level;

        for (int i = 0; i < groupData.NpcIdxList.Length; ++i)
        {
            int npcId = groupData.NpcIdxList[i];
            NpcCharacterData npcData = Npc.instance.GetNpcData(npcId);
            if (_npcs[i] == null)
            {
                continue;
            }
            _npcs[i].Init(this, npcData, (i + 1 == groupData.NpcIdxList.Length));
        }

        if (_prevSelected != null)
        {
            if (_prevSelected.isUnlocked)
            {
                _prevSelected.Select(false);
            }
            else 
            {
                _prevSelected.Deselect();
            }
        }
    }

    public void PlayClear(int npcID)
    {
        CharacterListItem item = GetNpcItem(npcID);
        if (item == null)
        {
            // With no matching item the end message is broadcast directly, so the world map does
            // not wait for an animation that never plays.
            UIPanelManager.instance.BroadcastToPanel("ArcadeWorldMap", "OnNpcClearEnd", null);
            return;
        }

        item.PlayClear();
    }

    public void PlayUnlock(int npcID)
    {
        CharacterListItem item = GetNpcItem(npcID);
        if (item == null)
        {
            UIPanelManager.instance.BroadcastToPanel("ArcadeWorldMap", "OnNpcUnlockEnd", null);
            return;
        }

        item.PlayUnlock();
    }

    public void OnItemClick(CharacterListItem item)
    {
        // Clicks are ignored while the world map holds its input lock, for example during a group
        // fade.
        if (UIArcadeWorldMap.locked)
        {
            return;
        }
        Select(item, true);
    }

    protected void Select(CharacterListItem item, bool force)
    {
        // The callback fires before the same-item check, including with null from Deselect, so
        // listeners clear their state as well.
        if (onSelectNpc != null)
        {
            onSelectNpc(item);
        }

        if (item != null)
        {
            item.Select(force);
        }

        // Picking the item that is already selected keeps it selected instead of deselecting it.
        if (_prevSelected == item)
        {
            return;
        }

        if (_prevSelected != null)
        {
            _prevSelected.Deselect();
        }

        _prevSelected = item;
    }

    public void Deselect()
    {
        Select(null, true);
    }
}
