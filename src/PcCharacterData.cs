/*
 * Character data for a player or bot opponent, assembled piece by piece from server responses.
 * SetProfileData supplies the profile that several getters read directly. LoadReceivedEquipData,
 * LoadReceivedTrainingData and LoadReceivedLeagueData parse JSON for gear, stats and league
 * standing, and RefreshEquipData then applies costumes and gloves to a Character. The leader score
 * drives delayId and, through NpcCharacterData.Set, the choice of AI.
 */
using System;
using System.Collections.Generic;
using Marlboro.GameItem;
using Marlboro.SuperRich;
using MaldivesUnity.LitJson;
using Marlboro.Stat;
using System.Linq;
using Marlboro.Security;
using Marlboro.Xml;
using MaldivesUnity;
using Marlboro.UserData;
using Marlboro.Vip;
using Marlboro.StringTable;
using Marlboro.Clan;
using Marlboro.Common;
using Marlboro.CostumeSet;
using Marlboro.DivisionLeague;
using Marlboro.MatchRound;

[Serializable]
public class PcCharacterData : BaseCharacterData
{
    /// <summary>
    /// Null until SetProfileData runs; experience, NationID, Thumbnail_Url, Reply,
    /// isVisibleProfile, isFriend and isBot all dereference it without a check, so they need that
    /// call first.
    /// </summary>
    private ProfileData profile = null;

    /// <summary>
    /// Backing store of LeaderScore, which LoadReceivedLeagueData overwrites.
    /// </summary>
    public long _leaderScore;
    private int _playCount;

    // 상대에게 선물받은 골드 
    protected long _lootableGold = 0;
    // Vip 등급정보
    protected VipInfo _vipInfo;

    protected long _lootedGold = 0;
    protected int _lootableGoldRandomSeed = 0;
    protected long _acquirableLeaderScore = 0; //대전 승리시 획득가능한 리더 스코어
    /// <summary>
    /// Starts at division 1 until league data sets it.
    /// </summary>
    public int _currentDivision = 1;

    protected GearItem _equipGearItem;
    protected List<InventoryItem> _costumeList;
    protected List<GearItem> _subGloveList;
    protected List<GearItem> _armorItemList;
    protected CostumeSetInfoExt _costumeSetInfo;
    public List<ClanSkillItem> clanSkillList;
    public ClanSkillSlotItem clanSkillSlot;
    protected GamePlayData _playData;
    protected SuperRichSlot _superRichData;

    public PcCharacterData()
    {
    }

    #region properties

    public SuperRichSlot SuperRichSlotData
    {
        get
        {
            return _superRichData;
        }
        set
        {
            _superRichData = value;
        }
    }

    public override GamePlayData playData
    {
        get
        {
            return _playData;
        }
        set
        {
            _playData = value;
        }
    }

    public override int delayId
    {
        get
        {
            // The long score is cast to int.
            return (int)this.LeaderScore;
        }
    }

    public List<InventoryItem> costumeList
    {
        get
        {
            return _costumeList;
        }
        set
        {
            _costumeList = value;
        }
    }

    public GearItem equipGearItem
    {
        get
        {
            return _equipGearItem;
        }
        set
        {
            _equipGearItem = value;
        }
    }

    public List<GearItem> subGearItems
    {
        get
        {
            return _subGloveList;
        }
        set
        {
            _subGloveList = value;
        }
    }

    public CostumeSetInfoExt costumeSetInfo
    {
        get
        {
            return _costumeSetInfo;
        }
        set
        {
            _costumeSetInfo = value;
        }
    }

    public List<GearItem> armorItem
    {
        get
        {
            return _armorItemList;
        }
        set
        {
            _armorItemList = value;
        }
    }

    public float experience
    {
        get
        {
            return profile.LevelExp;
        }
    }

    public long lootableGold
    {
        get
        {
            return _lootableGold;
        }
        set
        {
            _lootableGold = value;
        }
    }

    public VipInfo vipInfo
    {
        get
        {
            return _vipInfo;
        }
        set
        {
            _vipInfo = value;
        }
    }

    public long lootedGold
    {
        get
        {
            return _lootedGold;
        }
        set
        {
            _lootedGold = value;
        }
    }

    public long acquirableLeaderScore
    {
        get
        {
            return _acquirableLeaderScore;
        }
        set
        {
            _acquirableLeaderScore = value;
        }
    }

    public int CurDivision
    {
        get
        {
            return _currentDivision;
        }
        set
        {
            _currentDivision = value;
        }
    }

    public long LeaderScore
    {
        get
        {
            return _leaderScore;
        }
        set
        {
            _leaderScore = value;
        }
    }

    public int PlayCount
    {
        get
        {
            return _playCount;
        }
        set
        {
            _playCount = value;
        }
    }

    public string NationID
    {
        get
        {
            return profile.NationID;
        }
    }

    public string Thumbnail_Url
    {
        get
        {
            return profile.ProfileImageUrl;
        }
        set
        {
            profile.ProfileImageUrl = value;
        }
    }
    public string Reply
    {
        get
        {
            // Returns the intro message with banned words masked by '*'.
            return BannedWordTable.Instance.Replace(profile.IntroMessage, '*');
        }

    }
    public bool isVisibleProfile
    {
        get
        {
            return profile.IsVisibleProfileImg;
        }
    }
    public bool isFriend
    {
        get
        {
            return MaldivesFriend.IsExist(profile.MemberIdx);
        }
    }
    public override bool isBot
    {
        get
        {
            // Bot status is decided from the profile's member index, not from a stored flag.
            return CommonLogicFunc.IsBotData(profile.MemberIdx);
        }
    }

    #endregion

    public void SetProfileData(ProfileData _profile)
    {
        if (_profile == null)
        {
            // A null profile is ignored, and the previous profile, if any, stays in place.
            return;
        }

        profile = _profile;
        _country = profile.Country;
        _Name = profile.UserName;
        _Level = profile.Level;
        // Name, level, country and member index are copied into the base fields, so later edits to
        // the profile do not reach them.
        _memberIdx = _profile.MemberIdx;
    }

    public void SetPlayData(GamePlayData newData)
    {
        playData = newData;
    }

    public void LoadReceivedEquipData(JsonData equip)
    {
        if (equip != null)
        {
            // Reads the EQUIP_COSTUMES, GEAR_LIST and GEAR_SLOT keys of the payload.
            _costumeList = JsonMapper.ToObject<List<InventoryItem>>(equip["EQUIP_COSTUMES"].ToJson());
            // The gear list must be parsed before the slot line below, because GetMainGlove
            // searches this list.
            _subGloveList = JsonMapper.ToObject<List<GearItem>>(equip["GEAR_LIST"].ToJson());
            // The main glove is looked up by serial number in the sub-glove list and is null if
            // nothing matches.
            _equipGearItem = GetMainGlove(JsonMapper.ToObject<GearSlotItem>(equip["GEAR_SLOT"].ToJson()));
        }
    }

    public GearItem GetMainGlove(GearSlotItem item)
    {
        long sn = item.GloveSn;
        // Requires _subGloveList to be set; the first glove with a matching sn wins.
        foreach (GearItem glove in _subGloveList)
        {
            if (glove.sn == sn)
            {
                return glove;
            }
        }
        return null;
    }

    public void SetClanSkillDatas(List<ClanSkillItem> clan_skill_list, ClanSkillSlotItem clan_skill_slot)
    {
        this.clanSkillList = clan_skill_list;
        this.clanSkillSlot = clan_skill_slot;
    }

    public void RefreshEquipData(Character target, bool applyCostume = true)
    {
        // With applyCostume false, costumes are left alone and only gear is applied.
        if (applyCostume == true)
        {
            if (_costumeList != null && _costumeList.Count > 0)
            {
                GameItemManager.ApplyCostumes(target, _costumeList);
            }
            else
            {
                // An empty or missing costume list falls back to the default costumes rather than
                // keeping the old look.
                GameItemManager.ApplyDefaultCostumes(target);
            }
        }

        // A glove whose id or level is zero counts as empty, and nothing is applied.
        if (_equipGearItem != null && _equipGearItem.id != 0 && _equipGearItem.level != 0)
        {
            // Non-bot gloves also need a non-zero serial number, while bots are exempt; gear
            // options come from the whole sub-glove list.
            if (this.isBot || _equipGearItem.sn != 0)
            {
                MonoSingleton<GameItemManager>.instance.ApplyGlove(target, _equipGearItem);
                MonoSingleton<GameItemManager>.instance.ApplyGearOptions(target, _subGloveList);
            }
        }
    }

    public void LoadReceivedTrainingData(JsonData training)
    {
        if (training != null)
        {
            // Existing stats are updated in place, so the same StatData object stays shared;
            // otherwise a new one is created from the payload.
            if (_Stats != null)
            {
                _Stats.UpdateStat( JsonMapper.ToObject<StatData>(training.ToJson()) );
            }
            else
            {
                _Stats = JsonMapper.ToObject<StatData>(training.ToJson());
            }
        }
    }

    public void LoadReceivedLeagueData(JsonData league)
    {
        if (league == null)
        {
            return;
        }

        // The payload's DIVISION and SCORE overwrite CurDivision and LeaderScore.
        DivisionRankingItem item = JsonMapper.ToObject<DivisionRankingItem>(league.ToJson());
        CurDivision = item.DIVISION;
        LeaderScore = item.SCORE;
    }

    // AI DP 감소량 계산을 위해 재정의
    public override float GetDownReduceHp()
    {
        // Uses the global player ratio while the Constants singleton is available, and the base
        // value otherwise.
        if (MonoSingleton<Constants>.available)
        {
            return MonoSingleton<Constants>.instance.playerHpDeducationRatio;
        }
        return base.GetDownReduceHp();
    }

    public override GearItem GetGearItem(int slotIndex)
    {
        // The slot whose number equals defaultSubGloveSlotCount maps to the main glove, and this
        // is checked before the sub-glove lookup.
        if (slotIndex == GameItemManager.defaultSubGloveSlotCount)
        {
            return equipGearItem;
        }

        // Other slots are one-based into the sub-glove list: slot 1 reads _subGloveList[0], while
        // slot 0, a null list or a slot past the end gives null.
        int subGloveIndex = slotIndex - 1;
        if (subGloveIndex < 0 || _subGloveList == null || subGloveIndex >= _subGloveList.Count)
        {
            return null;
        }

        return _subGloveList[subGloveIndex];
    }
}
