/*
 * Holds the signed-in player's live state as a singleton and keeps it in step with server data.
 * Init takes the login intent and fills profile, wealth, stats, skills, face defaults, campaign
 * progress, shop offers and league score in that order. It then asks the server for luxury-item
 * ownership and equipment, which arrive later through callbacks. Later server replies go through
 * RefreshProfile, which copies the keys that are present into the profile and then into the
 * currency, level and stamina properties, whose setters clamp values and notify the interface with
 * "RefreshAssets". Skill changes also push the default preset into the player's live skill system,
 * and the search cost stays cached until the leader score changes.
 */
using UnityEngine;
using Marlboro.MatchBot;
using System.Collections.Generic;
using System;
using Marlboro.UserData;
using Marlboro.GameItem;
using Marlboro.Npc;
using Marlboro.Stat;
using Marlboro.Shop;
using Evdebex.Skill;
using MaldivesUnity;
using MaldivesUnity.Core;
using MaldivesUnity.LitJson;
using MaldivesUnity.Util;
using MaldivesUnity.Channel;
using System.Linq;
using Champion.UI;
using Champion.Game;
using Marlboro.DivisionLeague;
using Marlboro.GameAuth;
using Marlboro.MatchRound;
using Marlboro.SuperRich;
using Marlboro.Xml;
using Champion.Skill;
using Marlboro.Advertisement;
using Champion.Advertisement;

public class PCDataManager : MonoSingleton<PCDataManager>
{
	/// <summary>
	/// Cached search price. Null means it must be looked up again from the match cost table, and
	/// the LeaderScore setter resets it to null whenever the score changes.
	/// </summary>
	private int? SearchCost;
	private AdUnit adFreeSearch;
	public int FreeSearchCount { get { return adFreeSearch != null ? adFreeSearch.Value : 0; } }
	/// <summary>
	/// Ad unit id, looked up once from the ad table. 0 is stored when the table has no
	/// "LeagueSearch" entry, so the lookup is not repeated.
	/// </summary>
	private int? adIdFreeSearch;
	
	/// <summary>
	/// Returns 0 while free searches remain, otherwise the cached cost. On first use it takes the
	/// cost row closest to the current leader score and falls back to 0 when there is no row. The
	/// result is kept until LeaderScore changes.
	/// </summary>
	public int GetSearchCost()
    {
        if (FreeSearchCount > 0)
            return 0;

        if (SearchCost == null)
        {
            var cost = BaseTable<int, MatchCostData, MatchCostContainer, MatchCostTable>.Instance.GetClosestValue((int)LeaderScore);
            if (cost != null)
            {
                SearchCost = cost.SearchCost;
            }
            else
            {
                SearchCost = 0;
            }
        }

        return SearchCost.Value;
    }

    /// <summary>
    /// Until this has run, adFreeSearch is null and FreeSearchCount reads 0, so GetSearchCost
    /// always charges.
    /// </summary>
    public void RefreshFreeSearch()
	{
        if(adIdFreeSearch == null)
	        adIdFreeSearch = BaseTable<int, AdUnitData, AdContainer, AdTable>.Instance.Get("LeagueSearch")?.ID ?? 0;

		adFreeSearch = AdManager.instance.Get(adIdFreeSearch.Value);				
	}

	#region Skill feature management

	/// <summary>
	/// Presets keyed by preset index. Only the preset at SkillManager.DefaultPresetId drives the
	/// player's live skill system.
	/// </summary>
	private Dictionary<byte, SkillPreset> skillPresets = new Dictionary<byte, SkillPreset>();
	/// <summary>
	/// Owned skills keyed by Skill_ID. A later SetSkill with the same id replaces the entry.
	/// </summary>
	private Dictionary<int, SkillItem> skills = new Dictionary<int, SkillItem>();

	/// <summary>
	/// Clears all skills and presets and removes the default group from the live skill system, then
	/// rebuilds both. Skills are stored before slots because SetSkillSlot looks up each equipped
	/// skill by id and adds nothing for a skill that is not yet stored. Neither list is checked for
	/// null.
	/// </summary>
	public void InitSkill(List<SkillItem> newSkills, List<SkillSlotItem> slots)
	{
		skills.Clear();
		skillPresets.Clear();

		if(GameManager.player != null)
		{
			var skillSystem = GameManager.player.skillSystem;
			skillSystem.RemoveSkill(SkillGroup.Default);
		}

		for(int i = 0; i < newSkills.Count; i++)
			SetSkill(newSkills[i]);
		
		for(int i = 0; i < slots.Count; i++)
			SetSkillSlot(slots[i]);
	}

	/// <summary>
	/// A skill whose Parent_Skill_ID is not in the skill table counts as a root and unlocks at
	/// player level &gt;= Unlock_LV. Otherwise it unlocks when the owned parent's total level
	/// reaches Unlock_LV: a parent at total level 5 unlocks a child with Unlock_LV 3. If the parent
	/// is not owned, the result is always false.
	/// </summary>
	public bool IsUnlockSkill(int skillId)
	{
		var skillData = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.Get(skillId);
		if(skillData == null) return false;

		bool isParent = !BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.Exists(skillData.Parent_Skill_ID);
		if(isParent)
		{
			return level >= skillData.Unlock_LV;
		}

		var parent = GetSkill(skillData.Parent_Skill_ID);
		if(parent == null) return false;

		return parent.GetSkillTotalLevel() >= skillData.Unlock_LV;
	}

	public bool IsOwnSkill(int skillId)
	{
		return skills.ContainsKey(skillId);
	}

	/// <summary>
	/// Looks only at the default preset, so a skill equipped in another preset reads as not
	/// equipped.
	/// </summary>
	public bool IsEquipSkill(int skillId)
	{
		var preset = GetSkillPreset();
		return preset != null && preset.IsEquipped(skillId);
	}

	public SkillItem GetSkill(int id)
	{
		SkillItem skill = null;
		if(skills != null)
		{
			skills.TryGetValue(id, out skill);
		}
		return skill;
	}

	public List<BaseSkillItem> GetEquipSkills()
	{
		return GetEquipSkills(SkillManager.DefaultPresetId);
	}

	/// <summary>
	/// Walks the preset's slots and keeps only slots whose equipped id is an owned skill, so empty
	/// or unknown slots are skipped. A missing preset gives an empty list, never null.
	/// </summary>
	public List<BaseSkillItem> GetEquipSkills(byte presetIdx)
	{
		var list = new List<BaseSkillItem>();
		var preset = GetSkillPreset(presetIdx);

		if(preset != null)
		{
			foreach(SkillSlotItem item in preset)
			{
				var skill = GetSkill(item.EquippedSkillId);
				if(skill != null)
				{
					list.Add(skill);
				}
			}
		}

		return list;
	}

	public void SetSkill(SkillItem newSkill)
	{
		if(newSkill == null) return;

		skills[newSkill.Skill_ID] = newSkill;
	}

	/// <summary>
	/// Stores the new skill. If the default preset has it equipped, the skill is removed and
	/// re-added so the live skill system holds the new instance instead of the old one. Then any
	/// child skills the new level reaches are flagged. GameManager.player is read without a null
	/// check on this path.
	/// </summary>
	public void UpdateSkill(SkillItem newSkill)
	{
		if(newSkill == null) return;

		SetSkill(newSkill);

		var preset = GetSkillPreset();
		if(preset != null && preset.IsEquipped(newSkill.Skill_ID))
		{
			var skillSystem = GameManager.player.skillSystem;
			skillSystem.RemoveSkill(newSkill.Skill_ID);
			skillSystem.AddSkill(SkillGroup.Default, newSkill);
		}

		UpdateSkillUnlock(newSkill);
	}

	/// <summary>
	/// Marks each table child of the skill whose Unlock_LV is at or below the skill's total level
	/// as newly unlocked. This runs on every update, so children that were already unlocked are
	/// marked again.
	/// </summary>
	private void UpdateSkillUnlock(SkillItem newSkill)
	{
		var level = newSkill.GetSkillTotalLevel();
		var child = GetChildSkill(newSkill);
		if(child == null)
		{
			return;
		}
		else
		{
			for(int i = 0; i < child.Count; i++)
			{
				var item = child[i];
				var unlock = level >= item.Unlock_LV;
				if(unlock)
				{
					NotificationExtension.SetUnlockNewSkill(item.Skill_ID);
				}
			}
		}
	}

	/// <summary>
	/// Scans the whole skill table on each call. Returns null rather than an empty list when no
	/// entry names this skill as its parent.
	/// </summary>
	private static List<SkillItemData> GetChildSkill(SkillItem skill)
	{
		List<SkillItemData> childSkills = null;
		foreach(var child in SkillTable.Items.Values)
		{		
			if(skill.Skill_ID == child.Parent_Skill_ID)
			{
				if(childSkills == null)
				{
					childSkills = new List<SkillItemData>();
				}
				childSkills.Add(child);
			}
		}

		return childSkills;
	}

	/// <summary>
	/// Adds the slot index to every existing preset so that all presets keep the same slot layout.
	/// </summary>
	public void AddSkillSlot(byte slotIdx)
	{
		foreach(var preset in skillPresets.Values)
		{
			preset.Create(slotIdx);
		}
	}

	public int GetSkillPresetCount()
	{
		return skillPresets.Count;
	}

	public SkillPreset GetSkillPreset()
	{
		return GetSkillPreset(SkillManager.DefaultPresetId);
	}

	public SkillPreset GetSkillPreset(byte slotIdx)
	{
		SkillPreset skillPreset = null;
		if(skillPresets != null)
		{
			skillPresets.TryGetValue(slotIdx, out skillPreset);
		}
		
		return skillPreset;
	}

	/// <summary>
	/// Creates the preset the first time its index is seen. The slot's previous content is read
	/// before Set overwrites it. For the default preset this lets the old skill be removed from the
	/// live skill system before the new one is added. An equipped id that is not owned leaves the
	/// slot empty in the live system.
	/// </summary>
	public void SetSkillSlot(SkillSlotItem slot)
	{
		var preset = GetSkillPreset(slot.SkillPresetIdx);
		if(preset == null)
		{
			preset = new SkillPreset(slot.SkillPresetIdx);
			skillPresets.Add(preset.presetIdx, preset);
		}

		var before = preset.Get(slot.SlotIdx);
		preset.Set(slot);

		var defaultPreset = preset.presetIdx == SkillManager.DefaultPresetId;
		if(defaultPreset && GameManager.player != null)
		{
			var skillSystem = GameManager.player.skillSystem;

			if(before != null)
			{
				skillSystem.RemoveSkill((int)before.EquippedSkillId);
			}

			var skill = GetSkill(slot.EquippedSkillId);
			if(skill != null)
			{
				skillSystem.AddSkill(SkillGroup.Default, skill);
			}
		}
	}

	#endregion SLlot feature management

	/////////////// Indivisual ///////////////

	#region SuperRich feature management

	private SuperRichSlot purchaseSuperRich;
	/// <summary>
	/// Flat list of owned luxury entries with their update dates. It is replaced only through the
	/// property below, which keeps the same list object.
	/// </summary>
	private List<SuperRichInfo> _retainSuperRichList = new List<SuperRichInfo>();
	/// <summary>
	/// The same owned entries grouped by table category, rebuilt by InitSuperRich.
	/// </summary>
	private Dictionary<eSuperRichType, List<SuperRichData>> retainSuperRichDic = new Dictionary<eSuperRichType, List<SuperRichData>>();
	private SuperRichSlot equipSuperRich = new SuperRichSlot();

	private List<SuperRichInfo> retainSuperRichList
	{
		get { return _retainSuperRichList; }
		// Copies into the existing list instead of swapping it, so held references see the new
		// content. Null or empty input leaves the list empty.
		set
		{
			_retainSuperRichList.Clear();
			if(value != null && value.Count > 0)
			{
				_retainSuperRichList.AddRange(value);
			}
		}
	}

	/// <summary>
	/// Rebuilds the category map from the server list, resolving each id through the luxury table,
	/// then copies the flat list. Each id must have a table row, because the row's Category is read
	/// without a null check.
	/// </summary>
	public void InitSuperRich(List<SuperRichInfo> retain)
	{
		retainSuperRichDic.Clear();
		if(retain != null)
		{
			foreach(var info in retain)
			{
				var data = BaseTable<int, SuperRichData, SuperRichContainer, SuperRichTable>.Instance.GetSuperRichData(info.id);
				if(!retainSuperRichDic.ContainsKey(data.Category))
				{
					retainSuperRichDic[data.Category] = new List<SuperRichData>();
				}
				retainSuperRichDic[data.Category].Add(data);
			}
		}
		retainSuperRichList = retain;
	}

	/// <summary>
	/// Builds a new slot that copies the current equipment and puts the chosen item in its place,
	/// so callers get the equipment as it would be after buying. When SetItem rejects the item, the
	/// stored result is null.
	/// </summary>
	public void SetPurchaseData(int nItemID)
	{
		var data = BaseTable<int, SuperRichData, SuperRichContainer, SuperRichTable>.Instance.GetSuperRichData(nItemID);
		purchaseSuperRich = new SuperRichSlot();
		equipSuperRich.copyTo(purchaseSuperRich);
		if(!purchaseSuperRich.SetItem(data))
		{
			purchaseSuperRich = null;
		}
	}

	public SuperRichSlot GetPurchaseData()
	{
		return purchaseSuperRich;
	}

	public void ClearPurchaseData()
	{
		purchaseSuperRich = null;
	}

	public SuperRichSlot GetMyEquipData()
	{
		return equipSuperRich;
	}

	/// <summary>
	/// Treats the dummy house, vehicle or staff id as equipped when that slot of the current
	/// equipment holds -1. In all other cases it asks the slot itself.
	/// </summary>
	public bool IsEquipSuperRich(int itemID)
	{
		return (equipSuperRich.equipped_house_item_id == -1 && itemID == Constants.instance.SuperRich_Dummy_House)
			|| (equipSuperRich.equipped_vehicle_item_id == -1 && itemID == Constants.instance.SuperRich_Dummy_Vehicle)
			|| (equipSuperRich.equipped_staff_item_id == -1 && itemID == Constants.instance.SuperRich_Dummy_Staff)
			|| equipSuperRich.IsEquipSuperRich(itemID);
	}

	public SuperRichData GetEquipSuperRich(eSuperRichType type)
	{
		SuperRichData data = null;
		if(equipSuperRich != null)
		{
			int itemId = equipSuperRich.Get(type);
			data = BaseTable<int, SuperRichData, SuperRichContainer, SuperRichTable>.Instance.Get(itemId);
		}
		return data;
	}

	/// <summary>
	/// Asynchronous. On success the reply replaces ownership through InitSuperRich, but only when
	/// the key is present. On failure a popup is shown.
	/// </summary>
	public void RequestMySuperRichData()
	{
		MaldivesUnityController.Instance.SendPacket("SuperRich/RequestSuperRichInfo", null, (request_result, req, ack) =>
		{
			if(request_result.isSuccess)
			{
				if(ack.ContainsKey("SUPERRICH_INFO"))
				{
					var retain = JsonMapper.ToObject<List<SuperRichInfo>>(ack["SUPERRICH_INFO"].ToJson());
					InitSuperRich(retain);
				}
			}
			else
			{
				UIPopupShortcut.CreateServerRequestFailed(request_result);
			}
		});
	}

	/// <summary>
	/// The equipped slot is replaced wholesale by the deserialized reply. Until the reply arrives,
	/// the default SuperRichSlot created at field init stays in place.
	/// </summary>
	public void RequestMySuperRichSlot()
	{
		MaldivesUnityController.Instance.SendPacket("SuperRich/RequestSuperRichSlot", null, (request_result, req, ack) =>
		{
			if(request_result.isSuccess)
			{
				if(ack.ContainsKey("SUPERRICH_SLOT"))
				{
					SetEquipInfo(JsonMapper.ToObject<SuperRichSlot>(ack["SUPERRICH_SLOT"].ToJson()));
				}
			}
			else
			{
				UIPopupShortcut.CreateServerRequestFailed(request_result);
			}
		});
	}

	/// <summary>
	/// Linear scan of the flat list that checks every entry, even after a match.
	/// </summary>
	public bool IsOwnSuperRich(int idx)
	{
		bool retVal = false;
		if(retainSuperRichList != null)
		{
			retainSuperRichList.ForEach(o =>
			{
				if(o.id == idx)
				{
					retVal = true;
				}
			});
		}
		return retVal;
	}

	public int GetRetainCount(eSuperRichType type)
	{
		List<SuperRichData> list;
		if(retainSuperRichDic.TryGetValue(type, out list))
		{
			return list.Count;
		}
		return 0;
	}

	/// <summary>
	/// Falls back to the dummy house's scene when the equipped id has no table entry. It returns
	/// null only when the dummy house is missing as well.
	/// </summary>
	public string GetCurEquipHouseScene()
	{
		string scene = null;
		if(equipSuperRich != null)
		{
			var data = BaseTable<int, SuperRichData, SuperRichContainer, SuperRichTable>.Instance.GetSuperRichData(equipSuperRich.equipped_house_item_id);
			if(data != null)
			{
				scene = data.SceneHouse;
			}
		}

		if(scene == null)
		{
			var dummy = BaseTable<int, SuperRichData, SuperRichContainer, SuperRichTable>.Instance.GetSuperRichData(Constants.instance.SuperRich_Dummy_House);
			if(dummy != null)
			{
				scene = dummy.SceneHouse;
			}
		}
		return scene;
	}

	public string GetHouseScene(SuperRichSlot slot)
	{
		string scene = null;
		if(slot != null)
		{
			var data = BaseTable<int, SuperRichData, SuperRichContainer, SuperRichTable>.Instance.GetSuperRichData(slot.equipped_house_item_id);
			if(data != null)
			{
				scene = data.SceneHouse;
			}
		}

		if(scene == null)
		{
			var dummy = BaseTable<int, SuperRichData, SuperRichContainer, SuperRichTable>.Instance.GetSuperRichData(Constants.instance.SuperRich_Dummy_House);
			if(dummy != null)
			{
				scene = dummy.SceneHouse;
			}
		}
		return scene;
	}

	/// <summary>
	/// Reads the searched opponent's slot. With no slot it returns the dummy house scene, or null
	/// when the dummy has no row.
	/// </summary>
	public string GetCurEquipHouseScene_opponent()
	{
		var slot = GameManager.instance.searchedData.SuperRichSlotData;
		if(slot == null)
		{
			var dummy = BaseTable<int, SuperRichData, SuperRichContainer, SuperRichTable>.Instance.GetSuperRichData(Constants.instance.SuperRich_Dummy_House);
			if(dummy != null)
			{
				return dummy.SceneHouse;
			}
			return null;
		}

		var data = BaseTable<int, SuperRichData, SuperRichContainer, SuperRichTable>.Instance.GetSuperRichData(slot.equipped_house_item_id);
		return data != null ? data.SceneHouse : GetHouseScene(null);
	}

	/// <summary>
	/// With no opponent slot data, only the three dummy ids count as equipped.
	/// </summary>
	public bool IsEquipSuperRich_opponent(int idx)
	{
		var slot = GameManager.instance.searchedData.SuperRichSlotData;
		if(slot == null)
		{
			return Constants.instance.SuperRich_Dummy_House == idx
				|| Constants.instance.SuperRich_Dummy_Vehicle == idx
				|| Constants.instance.SuperRich_Dummy_Staff == idx;
		}
		return slot.equipped_house_item_id == idx
			|| slot.equipped_staff_item_id == idx
			|| slot.equipped_vehicle_item_id == idx;
	}

	/// <summary>
	/// Returns the stored list itself, so changes made by the caller alter this manager's state.
	/// Null when the player owns nothing in the category.
	/// </summary>
	public List<SuperRichData> GetRetainList(eSuperRichType type)
	{
		List<SuperRichData> list;
		if(retainSuperRichDic.TryGetValue(type, out list))
		{
			return list;
		}
		return null;
	}

	public SuperRichSlot GetEquipData()
	{
		return equipSuperRich;
	}

	public void SetEquipInfo(SuperRichSlot slot)
	{
		equipSuperRich = slot;
	}

	public int GetTotalStaffCount()
	{
		return GetRetainCount(eSuperRichType.Staff);
	}

	/// <summary>
	/// Counts staff entries for which IsExpired(update_date) holds and whose update date is not
	/// today's UTC date. An entry updated at 09:00 UTC today is not counted until the next UTC day.
	/// </summary>
	public int GetAvailableStaffCount()
	{
		int count = 0;
		for(int i = 0; i < retainSuperRichList.Count; i++)
		{
			var info = retainSuperRichList[i];
			var data = BaseTable<int, SuperRichData, SuperRichContainer, SuperRichTable>.Instance.GetSuperRichData(info.id);
			if(data.Category == eSuperRichType.Staff && MaldivesEvent.Instance.IsExpired(info.update_date))
			{
				if(!CommonUtil.UTCNow.Date.Equals(info.update_date.Date))
				{
					count++;
				}
			}
		}
		return count;
	}

	/// <summary>
	/// Returns midnight after the update date of the first staff entry that IsExpired accepts and
	/// that was updated today. An update at 09:00 on one day gives 00:00 of the following day.
	/// DateTime.MinValue means no such entry exists.
	/// </summary>
	public DateTime GetNextStaffUpdateTime()
	{
		DateTime next = DateTime.MinValue;
		for(int i = 0; i < retainSuperRichList.Count; i++)
		{
			var info = retainSuperRichList[i];
			var data = BaseTable<int, SuperRichData, SuperRichContainer, SuperRichTable>.Instance.GetSuperRichData(info.id);
			if(data.Category == eSuperRichType.Staff && MaldivesEvent.Instance.IsExpired(info.update_date))
			{
				if(CommonUtil.UTCNow.Date.Equals(info.update_date.Date))
				{
					next = info.update_date.Date + new TimeSpan(1, 0, 0, 0);
					break;
				}
			}
		}
		return next;
	}

	#endregion SuperRich feature management

	#region 치트 추출 방지 및 제어 프로퍼티, 필드

	public Dictionary<int, long> FriendProgress {get; private set;}

	#endregion

	public BaseCharacterData baseData
	{
		get { return _data; }
	}

	public string UID
	{
		get
		{
			// Empty when no platform info exists for the current login platform.
			var info = GameService.GetPlatformInfo(GameService.loginPlatform);
			return info != null ? info.PlatformId : string.Empty;
		}
	}

	public long MEMBER_IDX
	{
		get { return profile != null ? profile.MemberIdx : 0L; }
	}
	
	/// <summary>
	/// 캐릭터 생성 유무
	/// </summary>
	public bool Created
	{
		// A character counts as created only when the profile has a nonzero member index and a
		// non-empty name. Both read as empty before a profile is set.
		get { return MEMBER_IDX != 0L && !string.IsNullOrEmpty(userName); }
	}
	
	public bool reviewed
	{
		get { return profile != null && profile.IsReview;  }
	}

	public PlatformType platform 
	{
		get
		{ 
			return GameService.loginPlatform;
		}
	}
	
	public bool guestLogin 
	{
		get { return GameService.isGuest; }
	}

	public int RankerMatchUseCount
	{
		get { return profile.RankerMatchUseCount; }
	}

	public int RankerMatchPoint
	{
		get { return profile.RankerMatchPoint; }
	}

	public byte CrackerReportCount
	{
		get { return profile.CrackerReportCount; }
		set { profile.CrackerReportCount = value; }
	}

	/// <summary>
	/// 보유 머니
	/// </summary>
	public long money
	{
		get { return _Money; }
		// Values below zero are stored as zero, so setting -50 stores 0. The interface is notified
		// only when the stored value actually changes.
		private set
		{
			var before = _Money;
			_Money = Math.Max(0L, value);
			if(before != _Money)
			{
				OnAssetChanged();
			}
		}
	}

	/// <summary>
	/// 보유 캐쉬
	/// </summary>
	private int cash
	{
		get { return _Cash; }
		// Same clamp-and-notify rule as money. The before value is read through the getter, which
		// returns the same field.
		set
		{
			var before = cash;
			_Cash = Mathf.Max(0, value);
			if(before != _Cash)
			{
				OnAssetChanged();
			}
		}
	}

	public int SCoin
	{
		get { return _SCoin; }
		set
		{
			var before = _SCoin;
			_SCoin = Mathf.Max(0, value);
			if(before != _SCoin)
			{
				OnAssetChanged();
			}
		}
	}
	/// <summary>
	/// 보너스 캐쉬. 결제되면 안된다
	/// </summary>
	private int bonusCash
	{
		get { return _BonusCash; }
		set
		{
			var before = _BonusCash;
			_BonusCash = Mathf.Max(0, value);
			if(before != _BonusCash)
			{
				OnAssetChanged();
			}
		}
	}

	/// <summary>
	/// 전체 캐쉬
	/// </summary>
	public long totalCash
	{
		// Sum of paid and bonus cash, both already clamped at zero. For example, 100 cash and 20
		// bonus give 120.
		get { return cash + bonusCash; }
	}

	/// <summary>
	/// Does nothing while no UIManager instance exists, so setters can run during early init
	/// without effect on the interface.
	/// </summary>
	void OnAssetChanged()
	{
		if(UIManager.instance != null)
		{
			UIManager.instance.Notify("RefreshAssets");
		}
	}
	
	/// <summary>
	/// 프로필 이름
	/// </summary>
	public string userName
	{
		get { return profile != null ? profile.UserName : string.Empty; }
	}
	
	/// <summary>
	/// 레벨
	/// </summary>
	public int level
	{
		get { return _Level; }
		// Stores the value as a short. When the level table has a row for the level, that row's
		// maxAp becomes the stamina target; a level with no row keeps the previous target. No
		// asset notification is sent from here.
		private set
		{
			_Level = (short)value;
			var levelInfo = MaldivesLevelTable.GetItem(value);
			if(levelInfo != null)
			{
				_MaxChargeAp = levelInfo.maxAp;
			}
		}
	}

	/// <summary>
	/// 경험치
	/// </summary>
	public long experience
	{
		get { return _LevelExp; }
		private set
		{
			_LevelExp = value;
		}
	}

	/// <summary>
	/// 초대한 친구수
	/// </summary>
	public int inviteCount
	{
		get { return profile == null ? 0 : profile.FriendInviteCount; }
	}
	
	/// <summary>
	/// 국가코드
	/// </summary>
	public string Country
	{
		get
		{
			if(profile != null && string.IsNullOrEmpty(profile.Country) == false)
			{
				return profile.Country;
			}
			return MaldivesNative.UnknownCountryCode;
		}
	}

	public StatData stats
	{
		get { return _data.stats; }
	}

	public long LeaderScore
	{
		get { return _data.LeaderScore; }

		// Any change clears the cached search cost, so GetSearchCost re-reads the cost table for
		// the new score.
		private set
		{
			if (_data.LeaderScore != value)
			{
				SearchCost = null;
			}
			
			_data.LeaderScore = value;
		}
	}
	
	public bool messageBlocked
	{
		get 
		{
			if(_channelData == null) return false;
			return _channelData.messageBlocked;
		}
	}
	/// <summary>
	/// 프로필 사진 노출
	/// </summary>
	public bool isVisibleProfile
	{
		get { return profile.IsVisibleProfileImg; }
	}


	/// <summary>
	/// 누적 결제금액(원화)
	/// </summary>
	public long totalPriceKRW
	{
		get { return profile.TotalPriceKRW; }
	}

	/// <summary>
	/// 소속된 클랜
	/// </summary>
	public long ClanIdx
	{
		get { return profile.ClanIdx; }
		set { profile.ClanIdx = value; }
	}

	/// <summary>
	/// 스피리트 토큰
	/// </summary>
	public long SpiritGold
	{
		get { return profile.SpiritGold; }
		set { profile.SpiritGold = value; }
	}

	#region AP 충전관련

	/// <summary>
	/// 체력 풀충전 여부
	/// </summary>
	public bool isFullStamina
	{
		// Uses >=, so stamina above the target also counts as full.
		get { return CurrentStamina >= MaxChargeStamina; }
	}

	public bool isStaminaLimited
	{
		get { return BaseTable<int, Marlboro.GameCustomData.GameCustomData, Marlboro.GameCustomData.GameCustomContainer, Marlboro.GameCustomData.GameCustomTable>.Instance.GetApChargeMaxLimit(); }
	}

	/// <summary>
	/// 현재 체력
	/// </summary>
	public long CurrentStamina
	{
		get { return _AP; }
		private set
		{
			var before = _AP;
			_AP = value;
			if(before != _AP)
			{
				OnAssetChanged();
			}
		}
	}
	/// <summary>
	/// 충전 쿨타임에 도달했을 때 타겟 스태미너
	/// </summary>
	public long MaxChargeStamina
	{
		get { return _MaxChargeAp; }
	}

	/// <summary>
	/// 체력 비율
	/// </summary>
	public float CurrentStaminaRatio
	{
		// Clamped to 0..1, so stamina above the target still reads 1.
		get { return Mathf.Clamp01((float)CurrentStamina / (float)MaxChargeStamina); }
	}	
	#endregion

	/// <summary>
	/// 프로필 사진 URL
	/// </summary>
	public string ThumbnailUrl
	{
		get { return profile != null ? profile.ProfileImageUrl : string.Empty; }
	}

	/// <summary>
	/// 국가코드
	/// </summary>
	[Obsolete("혼란을 줄 수 있으니 사용을 금지합니다.", false)]
	public string NationID
	{
		get
		{
			if(profile != null && string.IsNullOrEmpty(profile.NationID) == false)
			{
				return profile.NationID;
			}
			return MaldivesNative.UnknownCountryCode;
		}
	}
	/// <summary>
	/// 친구 포인트
	/// </summary>
	public int FriendPoint
	{
		get { return profile != null ? profile.FriendPoint : 0; }
	}

	/// <summary>
	/// 친구 포인트 뽑기 횟수
	/// </summary>
	public int FriendPointGachCount
	{
		get { return profile != null ? profile.FriendPointGachCount : 0; }
	}

	/// <summary>
	/// 답변
	/// </summary>
	public string Reply
	{
		get { return profile.IntroMessage.GetReplyString(); }
	}

	/// <summary>
	/// 연승 횟수 (연승 보너스 횟수 값 저장용)
	/// </summary>
	public short WinningStreakCount
	{
		get { return profile == null ? (short)0 : profile.WinningStreakCount; }
	}

	/// <summary>
	/// 골드보호비용 해제 가능 시간
	/// </summary>
	public DateTime GoldProtectTime
	{
		get { return profile == null ? DateTime.MinValue : profile.GoldProtectExpireTime; }
	}

	/// <summary>
	/// 보호 만료 시간
	/// </summary>
	public DateTime SuperProtectTime
	{
		get { return profile == null ? DateTime.MinValue : profile.ExpireSuperProtect; }
	}

	public TimeSpan GoldProtectRemainTime
	{
		get { return GoldProtectTime - Constants.UTCNow; }
	}

	public TimeSpan SuperProtectRemainTime
	{
		get { return SuperProtectTime - Constants.UTCNow; }
	}

	/// <summary>
	/// AP 충전까지 남은 시간
	/// </summary>
	public TimeSpan ChargeRemain
	{
		// Zero when stamina is full or there is no profile. Otherwise it is the last charge time
		// plus the charge term from the custom data table, minus now. A last charge at 10:00 with
		// a 5-minute term gives 2 minutes at 10:03. The value turns negative once that time has
		// passed, which canChargeStamina treats as ready.
		get
		{
			if(isFullStamina) return new TimeSpan(0);

			if(profile == null) return new TimeSpan();
			var next = profile.LastApChargeTime + BaseTable<int, Marlboro.GameCustomData.GameCustomData, Marlboro.GameCustomData.GameCustomContainer, Marlboro.GameCustomData.GameCustomTable>.Instance.GetApChargeTerm();
			var period = next - CommonUtil.UTCNow;
			return period;
		}
	}	

	public bool IsGoldProtect { get { return CommonUtil.UTCNow < GoldProtectTime; } }
	public bool IsSuperProtect { get { return CommonUtil.UTCNow < SuperProtectTime; } }
	private bool _IsLootingProtect;
	public bool isLootingProtect
	{
		get { return _IsLootingProtect; }
		protected set { _IsLootingProtect = value; }
	}

	/// <summary>
	/// AP 충전을 할수 있나 확인
	/// </summary>
	public bool canChargeStamina
	{
		get 
		{
			if(profile == null) return false;
			return ChargeRemain.TotalSeconds <= 0.0;
		}
	}

	public bool gameFriendGiftAllow
	{
		get 
		{
			if(profile == null) return false;
			// Only the exact string "Y" allows gifts.
			return profile.isAllowedGift.Equals("Y"); 
		}
	}

	/// <summary>
	/// Starts ten years ahead, so CanExtraIncome stays false until the profile or a successful reward
	/// reply sets the real time.
	/// </summary>
	DateTime _nextExtraIncomeReward = Constants.UTCNow.AddYears(10);
	/// <summary>
	/// 다음 추가 수입 타입
	/// </summary>
	public TimeSpan ExtraIncomeRemainTime
	{
		get { return _nextExtraIncomeReward - Constants.UTCNow; }
	}

	/// <summary>
	/// 다음 추가 수입 타입 (타임)
	/// </summary>
	public DateTime NextExtraIncomeTime
	{
		get { return _nextExtraIncomeReward; }
	}
	/// <summary>
	/// 수령 가능여부
	/// </summary>
	public bool CanExtraIncome
	{
		// True when the remaining time is zero or negative.
		get { return ExtraIncomeRemainTime.TotalSeconds <= 0.0; }
	}

	public int GloveCost
	{
		get { return _GloveCost; }
		protected set { _GloveCost = value; }
	}

	public int SkillPoint
	{
		get { return playerWealth != null ? playerWealth.Skill_point : 0; }
		// Writes only when a wealth object exists. Before one is stored, the assignment is dropped
		// and no notification is sent.
		private set 
		{
			if(playerWealth != null)
			{
				var before = playerWealth.Skill_point;
				playerWealth.Skill_point = value;
				if(before != value)
				{
					OnAssetChanged();
				}
			}
		}
	}

	public int InventoryMaxCount
	{
		get { return profile.InventoryMaxCount; }
	}

	public int TimeZone
	{
		get { return profile.TimeZone; }
	}

	/// <summary>
	/// Set by Init and InitProfile. Many properties above read it without a null check, so they
	/// require Init to have run.
	/// </summary>
	ProfileData profile;
	PlayerWealth playerWealth;

	public int equipCostumeSetID
	{
		get ;
		set ;
	}

	PcCharacterData _data = new PcCharacterData();
	
	bool isPublicDataChanged;
	bool isProfileVisibleChanged;
	bool isProfilePushAllowChanged;

	/// <summary>
	/// Balances are held in these types. The public properties wrap them with clamping and change
	/// notification.
	/// </summary>
	Marlboro.Security.ev_long _Money;
	Marlboro.Security.ev_int _Cash;
	Marlboro.Security.ev_int _SCoin;
	Marlboro.Security.ev_int _BonusCash;
	Marlboro.Security.ev_long _AP;
	Marlboro.Security.ev_int _GloveCost;
	Marlboro.Security.ev_long _MaxChargeAp;
	
	Marlboro.Security.ev_short _Level;
	Marlboro.Security.ev_long _LevelExp;

	ArcadeProgressManager _progressMgr = new ArcadeProgressManager();

	List<MatchLogItem> _logList;
	/// <summary>
	/// Cleared when play logs arrive in a reply and when gold protection is broken.
	/// </summary>
	DateTime? _goldProtectTime;

	

	MatchUserProfile _backUpUserProfile = new MatchUserProfile();

	public MatchUserProfile UserProfileBackUp
	{
		get { return _backUpUserProfile; }
		set { _backUpUserProfile = value; }
	}

	protected int _winningStreakCount = 0;

	#region Chat field
	[Obsolete("정리 요망")]
	ChannelUserData _channelData;	
	#endregion Chat field

#region CRM Field

	public List<CRMConditionInfo> crmList 
	{
		get{ return _CrmList; }
		private set 
		{
			_CrmList = value;
			if(_CrmList != null)
			{
				// Also rebuilds the id lookup used by GetCrmInfo. ToDictionary throws if two
				// entries share a crm_id, and null clears the lookup.
				tableCRM = _CrmList.ToDictionary<CRMConditionInfo, int, CRMConditionInfo>(p => p.crm_id, p => p);
			}
			else
			{
				tableCRM = null;
			}
		}
	}

	public List<ShopBaseData> crmEventData { get; private set; }
	public List<ShopBaseData> crmData { get; private set; }

#endregion

	#region Manager data
	public event System.Action CrmChanged;
	#endregion
	#region Local data
	List<CRMConditionInfo> _CrmList;
	#endregion

	#region Net data
	Dictionary<int, CRMConditionInfo> tableCRM; // 상점 테이블
	#endregion

	#region Server data
	protected JsonData _refreshData;
	#endregion

	#region BaseManager methods
	/// <summary>
	/// Order matters here. The profile comes before stats so the level has already fixed the
	/// stamina target, and skills come before slots. League score is applied only when the intent
	/// carries it. The last two calls are asynchronous, so luxury data is not ready when Init
	/// returns.
	/// </summary>
	public override void Init(Intent it)
	{
		profile = it["USER_DATA"] as ProfileData;
		InitProfile(profile);

		playerWealth = it["WEALTH_DATA"] as PlayerWealth;
		InitPlayerWealth(playerWealth);

		StatData stat = it["PLAYER_STAT"] as StatData;
		RefreshStat(stat);

		List<SkillItem> newSkills = it["PURCHASED_SKILLS"] as List<SkillItem>;
        List<SkillSlotItem> slots = it["SKILL_SLOTS"] as List<SkillSlotItem>;
		InitSkill(newSkills, slots);

		List<FaceInfoStatus> depenInfo = it["FACE_INFO_LIST"] as List<FaceInfoStatus>;
		RefreshFaceInfo(depenInfo);

		_progressMgr.Init(it);

		if(it.Contains("CRM_LIST"))
		{
			crmList = it["CRM_LIST"] as List<CRMConditionInfo>;
			RefreshCrmData();
		}

		if(it.Contains("PLAYER_LEAGUE_DATA"))
		{
			var ranking = it.GetValue<DivisionRankingItem>("PLAYER_LEAGUE_DATA");
			if(ranking != null)
			{
				this.LeaderScore = ranking.SCORE;
			}
		}

		this.RequestMySuperRichSlot();
		this.RequestMySuperRichData();
    }

	public override void OnReset()
	{}
	//-------------------------------------------------------------------------
	#endregion
	//-------------------------------------------------------------------------
	#region public methods
	//-------------------------------------------------------------------------
	public void GetExraIncomeReward(OnExtraIncomeReward result)
	{
		// Updates the next reward time only on success. The caller's callback runs on both
		// outcomes and receives the server result.
		ExtraIncomeService.RequestExtraIncomeReward((_result, currentReward, nextRewardTime)=> {
			if(_result.isSuccess)
			{
				_nextExtraIncomeReward = nextRewardTime;
			}
			
			if(result != null)
			{
				result(_result, currentReward);
			}
		});
	}

	public delegate void OnExtraIncomeReward(MaldivesResult result, Marlboro.ExtraIncome.ExtraIncomePriceData rewardData);

	//유저 정보 초기화 (InitPlayerData)
#region Init methods
	public void InitProfile(ProfileData initData)
	{	
		// Values are copied through the property setters so that clamping and notification apply.
		// initData must be non-null, because its fields are read directly.
		profile = initData;

		money = profile.Gold;
		cash = profile.Cash;
		bonusCash = profile.BonusCash;
		
		level = profile.Level;
		experience = profile.LevelExp;
		CurrentStamina = profile.AP;

		GloveCost = profile.GloveEquipCost;

		ClanIdx = profile.ClanIdx;

		equipCostumeSetID = profile.EquipCostumeSetId;
		_nextExtraIncomeReward = profile.NextExtraIncomeTime;

		_data.SetProfileData(profile);
	}

	public void InitPlayerWealth(PlayerWealth initData)
	{
		// Null is replaced by a default wealth object. Skill points and SCoin go through their
		// setters first; the skill point setter writes into the previous wealth object so it can
		// compare and notify. Then the new object takes its place, and one notification is always
		// sent.
		if(initData == null)
		{
			initData = new PlayerWealth();
		}

		this.SkillPoint = initData.Skill_point;
		this.SCoin = initData.SCoin;

		playerWealth = initData;
		OnAssetChanged();
	}

	
	/// <summary>
    /// LOBBY/Main 요청 이후 유저정보 갱신
    /// </summary>
    public void RefreshProfile()
    {
        // Applies a reply saved earlier by RefreshProfile(json, false) and then drops it, so a
        // second call does nothing.
        if (_refreshData == null) return;

        RefreshProfile(_refreshData);
        _refreshData = null;
    }

	/// <summary>
	/// 플레이어 이준 정보 보정
	/// </summary>
	/// <param name="json"></param>
	public void RefreshProfile(JsonData json, bool immediately = true)
	{
		// With immediately false, the reply is only stored, replacing any reply stored earlier,
		// for the parameterless overload to apply later; nothing is stored when there is no
		// profile. Profile fields are read from the nested USER_DATA object when present,
		// otherwise from the top level. PRICE_ITEM, WEALTH_DATA and STAR_POINT_CURRENT are always
		// read from the top level. Only keys that are present are written.
		JsonData info = json;

		if(profile == null) return;

		if(immediately == false)
		{
			_refreshData = json;
			return;
		}

		if(json.ContainsKey("PLAY_LOG_LIST")) 
		{
			//로그 정보가 갱신되면 다음부터 프로텍트 시간을 갱신해야 한다
			_goldProtectTime = null;
		}

		if(info.ContainsKey("USER_DATA"))
		{
			info = json["USER_DATA"];
		}
			
		if(info.ContainsKey("USER_NAME"))
		{
			profile.UserName = (string)info["USER_NAME"];
		}

		if(info.ContainsKey("GAME_FRIEND_GIFT_ALLOW"))
		{
            var isAllowedGift = (string)info["GAME_FRIEND_GIFT_ALLOW"];
			profile.isAllowedGift = isAllowedGift;
		}

		if(info.ContainsKey("CASH"))
		{
			// The raw server value goes into the profile and the clamped value into the property,
			// so the two differ when the server sends a negative amount.
			profile.Cash = (int)info["CASH"];
			cash = profile.Cash;
		}
			
		if(info.ContainsKey("BONUS_CASH"))
		{
			profile.BonusCash = (int)info["BONUS_CASH"];
			bonusCash = profile.BonusCash;
		}


		if(info.ContainsKey("GOLD"))
		{
			profile.Gold = (long)info["GOLD"];
			money = profile.Gold;
		}
		
		if(info.ContainsKey("LEVEL"))
		{
			profile.Level = (short)((int)info["LEVEL"]);
			level = profile.Level;
		}
			
		if(info.ContainsKey("LEVEL_EXP"))
		{
			profile.LevelExp = (long)info["LEVEL_EXP"];
			experience = profile.LevelExp;
		}
			
		if(info.ContainsKey("USER_INTRO_MSG"))
		{
			profile.IntroMessage = (string)info["USER_INTRO_MSG"];
		}
			
		if(info.ContainsKey("PROFILE_IMG_URL"))
		{
			profile.ProfileImageUrl = (string)info["PROFILE_IMG_URL"];
		}

		if(info.ContainsKey("COUNTRY"))
		{
			profile.Country = (string)info["COUNTRY"];
		}

		if(info.ContainsKey("VISIBLE_YN"))
		{
			profile.IsVisibleProfileImg = (bool)info["VISIBLE_YN"];
		}
		
		if(info.ContainsKey("AP"))
		{
			profile.AP = (long)info["AP"];
			CurrentStamina = profile.AP;
		}
		if(info.ContainsKey("FRIEND_POINT"))
		{
			profile.FriendPoint = (int)info["FRIEND_POINT"];
		}
		if(info.ContainsKey("FRIEND_POINT_GACHA_COUNT"))
		{
			profile.FriendPointGachCount = (int)info["FRIEND_POINT_GACHA_COUNT"];
		}
		if(info.ContainsKey("LAST_AP_CHARGE_TIME"))
		{
			// Time values arrive as tick counts and become DateTime values with an unspecified
			// kind.
			profile.LastApChargeTime = new DateTime((long)info["LAST_AP_CHARGE_TIME"]);
		}
		if(info.ContainsKey("NATION_ID"))
		{
			profile.NationID = (string)info["NATION_ID"];
		}
		if(info.ContainsKey("TIMEZONE"))
		{
			profile.TimeZone = (short)(int)info["TIMEZONE"];
		}

		if(info.ContainsKey("GOLD_PROTECT_EXPIRE_TIME"))
		{//<--! 골드보호 만료시간
			profile.GoldProtectExpireTime = new DateTime((long)info["GOLD_PROTECT_EXPIRE_TIME"]);
		}

		if(info.ContainsKey("EXPIRE_SUPER_PROTECT"))
		{//<--! 슈퍼보호 만료시간
			profile.ExpireSuperProtect = new DateTime((long)info["EXPIRE_SUPER_PROTECT"]);
		}

		if(info.ContainsKey("WINNING_STREAK_COUNT"))
		{
			profile.WinningStreakCount = (short)((int)info["WINNING_STREAK_COUNT"]);
		}

		if(info.ContainsKey("WINNING_BONUS_COUNT"))
		{
			profile.WinningBonusCount = (byte)((int)info["WINNING_BONUS_COUNT"]);
		}

		if(info.ContainsKey("BREAK_TIME_HP_RECOVERY_COUNT"))
		{
			profile.BreakTimeHpRecoveryCount = (short)((int)info["BREAK_TIME_HP_RECOVERY_COUNT"]);
		}

		if(info.ContainsKey("BREAK_TIME_RAGE_COUNT"))
		{
			profile.BreakTimeRageCount = (short)((int)info["BREAK_TIME_RAGE_COUNT"]);
		}

		if(info.ContainsKey("GLOVE_EQUIP_COST"))
		{
			profile.GloveEquipCost = (byte)((int)info["GLOVE_EQUIP_COST"]);
			GloveCost = profile.GloveEquipCost;
		}

		if(info.ContainsKey("NEXT_EXTRA_INCOME_TIME"))
		{
			profile.NextExtraIncomeTime = new DateTime((long)info["NEXT_EXTRA_INCOME_TIME"]);
			_nextExtraIncomeReward = profile.NextExtraIncomeTime;
		}
		
		if(info.ContainsKey("ALL_STAT_LEVEL"))
		{
			profile.AllStatLevel = (short)((int)info["ALL_STAT_LEVEL"]);
		}

		if(info.ContainsKey("LAST_DIVISION_WEEK_IDX"))
		{
			profile.LastDivisionWeekIdx = (short)((int)info["LAST_DIVISION_WEEK_IDX"]);
		}

		if(info.ContainsKey("FRIEND_INVITE_COUNT"))
		{
			profile.FriendInviteCount = (int)info["FRIEND_INVITE_COUNT"];
		}

		if(info.ContainsKey("RANKER_MATCH_POINT"))
		{
			profile.RankerMatchPoint = (short)((int)info["RANKER_MATCH_POINT"]);
		}

		if(info.ContainsKey("INVENTORY_MAX_COUNT"))
		{
			profile.InventoryMaxCount = (int)info["INVENTORY_MAX_COUNT"];
		}

		if(info.ContainsKey("TOTAL_PRICE_KRW"))
		{
			profile.TotalPriceKRW = (long)info["TOTAL_PRICE_KRW"];
		}

        if(info.ContainsKey("RANKER_MATCH_USE_COUNT"))
        {
            profile.RankerMatchUseCount = (short)((int)info["RANKER_MATCH_USE_COUNT"]);            
        }

        if(info.ContainsKey("EXPIRE_RANKER_MATCH_PROTECT"))
        {
            profile.ExpireRankerMatchProtect = new DateTime((long)info["EXPIRE_RANKER_MATCH_PROTECT"]);
        }

        if(info.ContainsKey("IS_REVIEW"))
        {
            profile.IsReview = (bool)info["IS_REVIEW"];
        }

		if(info.ContainsKey("SPIRIT_GOLD"))
        {
            profile.SpiritGold = (long)info["SPIRIT_GOLD"];
        }
        

        if(info.ContainsKey("CRACKER_REPORT_COUNT"))
        {
            profile.CrackerReportCount = (byte)(((int)info["CRACKER_REPORT_COUNT"]));
        }

		if(info.ContainsKey("CLAN_IDX"))
        {
            profile.ClanIdx = (long)info["CLAN_IDX"];
        }

		if(json.ContainsKey("PRICE_ITEM"))
		{			
			var item = JsonMapper.ToObject<InventoryItem>(json["PRICE_ITEM"].ToJson());
			MaldivesInventory.Instance.Refresh(item);
		}
		
		// A wealth block is applied only when it deserializes to a non-null object.
		var wealth = json.ToObject<PlayerWealth>("WEALTH_DATA");
		if(wealth != null)
		{
			this.InitPlayerWealth(wealth);
		}

		if(json.ContainsKey("STAR_POINT_CURRENT"))
        {
            LeaderScore = (long)json["STAR_POINT_CURRENT"];
        }

		// Sent even when nothing changed, so the interface always refreshes after a reply.
		OnAssetChanged();
	}

    public void SetLeaderScore(JsonData json)
    {
        // Writes the current score into the json under the key RefreshProfile reads. Passing that
        // json through RefreshProfile then leaves the score as it is.
        json["STAR_POINT_CURRENT"] = this.LeaderScore;
    }

	/// <summary>
	/// crm 갱신 처리
	/// </summary>
	/// <param name="ack"></param>
	public void RefreshShop(JsonData ack)
	{
		// Acts only when the reply carries a non-null list. The lookup and the split lists are
		// rebuilt before CrmChanged is raised, so listeners see the new data.
		if(ack.ContainsKey("CRM_LIST"))
		{
			var list = JsonMapper.ToObject<List<CRMConditionInfo>>(ack["CRM_LIST"].ToJson());
			if(list != null)
			{
				crmList = list;
				RefreshCrmData();

				if(CrmChanged != null)
				{
					CrmChanged();
				}
			}
		}
	}

	void RefreshCrmData()
	{
		// Reuses the existing list objects so that held references see the rebuild. They are
		// cleared before the null check, so a null CRM list leaves both lists empty.
		if(crmEventData != null)
		{
			crmEventData.Clear();
		}
		else
		{
			crmEventData = new List<ShopBaseData>();
		}

		if(crmData != null)
		{
			crmData.Clear();
		}
		else
		{
			crmData = new List<ShopBaseData>();
		}

		if(crmList == null)
		{
			return;
		}

		foreach(var item in crmList)
		{
			if(item == null) continue;
			// Entries whose crm id has no row in the product table are skipped. Event entries go
			// to one list and everything else to the other.
			var itemData = CRMProductTable.Instance.GetCRMData(item.crm_id);
			if(itemData == null) continue;

			if(itemData.CRMType == CRMCategory.Event)
			{
				crmEventData.Add(itemData as ShopBaseData);
			}
			else
			{
				crmData.Add(itemData as ShopBaseData);
			}
		}

		// Both lists are sorted ascending by orderNo. List.Sort is not stable, so entries with
		// equal orderNo may come out in any order.
		crmEventData.Sort((data1, data2) =>
		{
			return (data1 as CRMProductData).orderNo.CompareTo((data2 as CRMProductData).orderNo);
		}
		);

		crmData.Sort((data1, data2) =>
		{
			return (data1 as CRMProductData).orderNo.CompareTo((data2 as CRMProductData).orderNo);
		}
		);
	}

	public CRMConditionInfo GetCrmInfo(int crmId)
	{
		// Null when the id is absent or when no CRM list has ever been set.
		CRMConditionInfo crm = null;
		if(tableCRM != null)
		{
			tableCRM.TryGetValue(crmId, out crm);
		}
		
		return crm;
	}

	public void OnBreakGoldProtect()
	{
		_goldProtectTime = null;
		isLootingProtect = false;
	}
		

	public void RequestUpdateChanges()
	{
		// Sends only the profile visibility change. The flag is cleared only on success, so a
		// failed request is sent again on the next call.
		if(isProfileVisibleChanged)
		{
			UserDataService.RequestChangeUserProfileVisible(profile.IsVisibleProfileImg
			, result =>
			{
				if(result.isSuccess)
				{
					isProfileVisibleChanged = false;
				}
				else
				{
					UIPopupShortcut.CreateServerRequestFailed(result);
				}
			});
		}
	}
#endregion

	public bool IsMyself(long target)
	{
		// A member index of 0 never matches, even when target is 0.
		return MEMBER_IDX != 0L && MEMBER_IDX == target;
	}

	public bool CanPurchase(string priceType, long price, int priceItemId = 0)
	{
		// Compares the balance that priceType.GetMoney returns for the item id against the price.
		// An equal amount counts as enough.
		return priceType.GetMoney(priceItemId) >= price;
	}


	/// <summary>
	/// 캐릭터 정보 초기화
	/// 서버에서 새로운 정보를 가지고 왔을때도 사용하자
	/// 현재 프리뷰를 위해 기본 장착 아이템을 설정 하지만. 후에 변경될수도
	/// </summary>
	public void ResetCharacter()
	{
		// Applies the cached login data once and clears it, so a later reset does not run Init
		// again with old data. The costume is applied on every call.
		if(GameManager.instance.cachedInitGameData != null)
		{
			Init(GameManager.instance.cachedInitGameData);
			GameManager.instance.cachedInitGameData = null;
		}

		GameItemManager.instance.ApplyMyEquipCostume();
	}
#region Stat methods

	public void RefreshStat(StatData stat)
	{
		if(stat == null) return;
		_data._Stats = stat;
		ApplyBoxerStats();
	}

	void RefreshFaceInfo(List<FaceInfoStatus> depenInfo)
	{
		//얼굴 종속 정보 삽입
		if(depenInfo != null)
		{
			// Appends one dependency entry per face. Nothing here clears entries added by earlier
			// calls.
			foreach(var info in depenInfo)
			{
				FaceDependencyData depen = new FaceDependencyData();
				depen.faceItemID = info.Face_Item_ID;

				depen.defaultAccID = info.Acc_Item_ID;
				depen.defaultHairID = info.Hair_Item_ID;
				depen.defaultMustacheID = info.Mustache_Item_ID;
				GameItemManager.instance.FaceDependencyInfoFromServer.Add(depen);
			}
		}
	}

	public void ApplyBoxerStats()
	{
		if(GameManager.player != null)
		{
			GameManager.player.SetStats(_data);
		}
	}
#endregion

	public void ChangeProfileVisible( bool isVisible )
	{
		if(profile == null) return;
		// Only records the change locally. RequestUpdateChanges sends it to the server.
		profile.IsVisibleProfileImg = isVisible;
		isProfileVisibleChanged = true;		
	}

	public static bool CheckValidLevel(int minLevel, int maxLevel)
	{
		// Both bounds are inclusive: with bounds 10 and 20, levels 10 and 20 both pass. Returns
		// false when the singleton is not available.
		if(PCDataManager.available == false) return false;

		var curLevel = PCDataManager.instance.level;
		return minLevel <= curLevel
			&& curLevel <= maxLevel;
	}

	#region Arcade(adventure) methods
	public bool hasClearedNpc
	{
		get { return _progressMgr.hasFirstClear; }
	}

	public bool hasClearLevel
	{
		get
		{
			// True only when a first clear exists, that clear's group is fully cleared at its
			// difficulty, and the table has no next group after it.
			if(hasClearedNpc == false) return false;

			var group = ArcadeNpcTable.Instance.GetOpponentGroup(_progressMgr.clearOpponent.NpcID);
			if(group == null) return false;
			if(_progressMgr.IsGroupClear(group.GroupID, group.Difficult) == false) return false;

			var nextGroup= ArcadeNpcTable.Instance.GetNextGroup(group.Difficult, group.GroupID);
			return nextGroup == null;
		}
	}

	public bool hasUnlockedNpc
	{
		get{ return _progressMgr.hasUnlocked; }
	}

	public ArcadeNpcData nextOpponent
	{
		get { return _progressMgr.nextOpponent; }
	}

	public bool IsUnlockTarget(int npcID)
	{
		// False when there is no pending unlocked opponent.
		return unlockOpponent != null && unlockOpponent.NpcID == npcID;
	}

	public void RefreshClearNpc(ArcadeClearProgress clearNpc)
	{
		// A null progress record is ignored, leaving the current progress unchanged.
		if(clearNpc == null) return;

		_progressMgr.RefreshProgress(clearNpc);
	}


	public bool isUnlockGroup(int groupIdx, int difficult)
	{
		return _progressMgr.IsGroupUnlock(groupIdx, difficult);
	}

	public bool IsDifficultyClear(int difficulty)
	{
		return _progressMgr.IsDifficultyClear(difficulty);
	}

	public bool IsClearNpc(int npcId)
	{
		return _progressMgr.IsOpponentClear(npcId);
	}

	public bool isUnlockNpc(int npcID)
	{
		return _progressMgr.IsOpponentUnlock(npcID);
	}	


	public int currentDifficulty
	{
		get { return _progressMgr.currentDifficulty; }
	}

	public ArcadeNpcData firstClearOpponent
	{
		get { return _progressMgr.clearOpponent; }
	}

	public ArcadeNpcData unlockOpponent
	{
		get { return _progressMgr.unlockOpponent; }
	}
	public ArcadeNpcData currentOpponent
	{
		get { return _progressMgr.currentOpponent; }
	}

	public bool IsFirstClearOpponent(int npcID)
	{
		return _progressMgr.clearOpponent != null && _progressMgr.clearOpponent.NpcID == npcID;
	}

	public bool IsDifficultyExist(int difficulty)
	{
		// Checks the difficulty against the table's minimum and maximum, both inclusive.
		return difficulty >= ArcadeNpcTable.Instance.difficultyMin && difficulty <= ArcadeNpcTable.Instance.difficultyMax;
	}

	public bool IsDifficultyUnlock(int difficulty)
	{
		return _progressMgr.IsDifficultyUnlock(difficulty);
	}

	public void SelectOpponent(int npcID)
	{
		_progressMgr.SetNextOpponent(npcID);
	}

	public int FindOpponent(NpcGroupData groupData)
	{	
		return _progressMgr.FindOpponent(groupData);
	}

	public void OnShowUnlockOpponent()
	{
		_progressMgr.ResetUnlockOpponent();
	}

	public void OnShowOpponentFirstClear()
	{
		_progressMgr.ResetFirstClearOpponent();
	}

	public bool HasStorytelling(ArcadeNpcData npc)
	{
		return _progressMgr.HasStorytelling(npc);
	}

	public int GetStorytellingId(ArcadeNpcData npc)
	{
		return _progressMgr.GetStorytellingId(npc);
	}

	#endregion Arcade methods
	#endregion
}
