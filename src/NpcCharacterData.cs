/*
 * Character data for an arcade NPC, filled from an ArcadeNpcData row and from the AI, string and
 * mission tables. Set can also give the NPC a PcCharacterData: it copies the player's name, level,
 * nation, stats and VIP info and picks an online AI from the player's leader score. After that,
 * delayId follows the score of a non-bot player. breakTimeData and GetDownReduceHp both resolve
 * the AI entry through aiUID and fall back to null or the base value when it is missing.
 */
using System;
using System.Collections.Generic;
using Marlboro.GameItem;
using Marlboro.Security;
using Marlboro.Stat;
using Marlboro.Npc;
using Marlboro.StringTable;
using Marlboro.Xml;
using WellFired;
using Marlboro.NpcMission;
using Marlboro.Vip;

using Marlboro.AI;

[Serializable]
public class NpcCharacterData : BaseCharacterData
{
    public int _UnlockCondition;
    public int _NpcID;
    public bool _isTutorialNpc;
    public GearItem outfitGear;
    public List<GearItem> equippedGears;

    private string _BodyShape;
    private PcCharacterData pcData;
    private ArcadeNpcData arcadeData;

    /// <summary>
    /// Empty arrays by default so callers can loop over them without null checks.
    /// </summary>
    public USSequencer[] _Intros = new USSequencer[0];
    protected string[] _Gestures = new string[0];

    public List<InventoryItem> costumeItems = new List<InventoryItem>();

    #region Auto Properties

    public bool Active { get; private set; }

    public override int delayId
    {
        get
        {
            // Only a non-bot player source overrides the delay id, using its leader score cast to
            // int.
            if (this.pcData != null && this.pcData.isBot == false)
            {
                return (int)this.pcData.LeaderScore;
            }

            return base.delayId;
        }
    }

    public override string bodyShape
    {
        get
        {
            return this._BodyShape;
        }
    }

    /// <summary>
    /// Npc 퀘스트
    /// 조건 해결 후 보상을 획득하기 위해 서버에 요청해야할 Q를 나타냅니다.
    /// </summary>
    /// <value>The Npc mission data.</value>
    public NpcMissionData missionData
    {
        get;
        private set;
    }

    public int npcID
    {
        get
        {
            return _NpcID;
        }
    }

    #endregion

    public NpcCharacterData()
    {
    }

    public NpcCharacterData(ArcadeNpcData npcData)
    {
        arcadeData = npcData;
        _UnlockCondition = npcData.UnlockCondition;
        _NpcID = npcData.NpcID;
        // The display name comes from the string table under a key built from the NPC id; for
        // example, NPC 12 reads Common_ArcadeNpcName_12.
        _Name = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(string.Format("Common_ArcadeNpcName_{0}", npcData.NpcID));
        _AiIndex = npcData.Ai_Idx;
        _BodyShape = npcData.BodyShapeType;
        _Level = npcData.Level;
        _Stats = npcData.stat;
        // The NPC id doubles as the member index.
        _memberIdx = npcData.NpcID;
        HP = npcData.HealthCustom;
        Active = npcData.Active;

        SetSkills(npcData.skills, npcData.skillSlots);

        missionData = BaseTable<int, NpcMissionData, NpcMissionContainer, NpcMissionTable>.Instance.GetMissionData(npcData.NpcMissionID);
        _isTutorialNpc = npcData.isTutorial;

        // An empty value, or the single value "0", means no gestures and leaves the empty array in
        // place.
        if (false == string.IsNullOrEmpty(npcData.Gestures) && false == npcData.Gestures.Equals("0"))
        {
            _Gestures = npcData.Gestures.Split(',');
            if (_Gestures != null)
            {
                for (int k = 0; k < _Gestures.Length; k++)
                {
                    // Spaces are stripped from each part, so "wave, bow" becomes "wave" and "bow".
                    _Gestures[k] = _Gestures[k].Replace(" ", string.Empty);
                }
            }
        }

        outfitGear = npcData.outfitGear;
        equippedGears = npcData.equippedGears;
        _country = npcData.Country;
        costumeItems = npcData.GetCostumeItems();
        _vipInfo = npcData.vip;

    }

    public Marlboro.AI.BreakTimeData breakTimeData
    {
        get
        {
            var ai = Marlboro.AI.AiTable.Instance.Get(aiUID);
            if (ai != null)
            {
                // Null when the AI id has no entry in the AI table.
                return Marlboro.AI.AiTable.GetBreakTimeData(ai.breakTimeId);
            }
            return null;
        }
    }

    public bool isTutorialNpc
    {
        get
        {
            return _isTutorialNpc;
        }
    }

    public USSequencer[] intros
    {
        get
        {
            return _Intros;
        }
    }

    public string[] gestures
    {
        get
        {
            return _Gestures;
        }
    }

    public ev_int HP { get; protected set; }

    public override GearItem GetGearItem(int slotIndex)
    {
        if (equippedGears == null) return null;

        // Slots are one-based here: slot 1 reads equippedGears[0], and slot 0 or any slot past the
        // end of the list returns null.
        int gearIndex = slotIndex - 1;
        if (gearIndex < 0 || gearIndex >= equippedGears.Count) return null;

        return equippedGears[gearIndex];
    }

    public void Set(PcCharacterData data)
    {
        pcData = data;
        // The AI is chosen from the player's leader score, and this changes which AI entry
        // breakTimeData and GetDownReduceHp read.
        aiUID = MonoSingleton<AiManager>.instance.GetOnlineAi((int)data.LeaderScore);
        name = pcData.name;
        level = pcData.level;
        Country = pcData.NationID;
        stats = pcData.stats;
        _vipInfo = pcData.vipInfo;
    }

    public override float GetDownReduceHp()
    {
        var ai = Marlboro.AI.AiTable.Instance.Get(aiUID);
        if (ai != null)
        {
            // The AI's downRecoveryId selects the entry whose reduceHP is used; if either lookup
            // fails, the base value is returned.
            Marlboro.AI.DownRecoveryData recoveryData = Marlboro.AI.AiTable.GetDownRecoveryData(ai.downRecoveryId);
            if (recoveryData != null)
            {
                return recoveryData.reduceHP;
            }
        }

        return base.GetDownReduceHp();
    }
}
