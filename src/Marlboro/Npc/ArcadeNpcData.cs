/*
 * Holds one arcade NPC row and turns its packed text cells into game objects on first read. The
 * stat, skill, slot, glove and gear properties each parse once and cache the result in a private
 * field, so later reads return the same objects; costumes and the VIP info are built anew on each
 * call. Cell parts come from XmlUtil.Split and are cut at colons, and a missing or unparsable
 * number takes a default instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;
using Evdebex.Skill;
using Marlboro.GameItem;
using Marlboro.Stat;
using Marlboro.Vip;

namespace Marlboro.Npc
{
	// An arcade NPC: <Data NpcID="101" Level="3" Ai="1" BodyShape="Shape_M" Active="true" Unlock="0"
	// HealthCustom="0" Mission="1" Tutorial="false" Gestures="Gesture_01,Gesture_02" Country="KR" RequireAP="5"
	// StoryEnter="0" StoryClear="0" Image="Npc/101" Scripts="1,2" Stats="STAT_JAB:3,STAT_HP:2"
	// Skills="1001:1:0:0" Glove="2001:1" Gears="3001:1,3002:1" Costumes="501,502" Vip="0"/>.
	// Stats are "stat:level", skills "skill id:ability levels", gears "gear id:level".
	public class ArcadeNpcData
	{
		[XmlKey]
		[XmlAttribute("NpcID")] public int NpcID;

		[XmlAttribute("Level")] public int Level = 1;
		[XmlAttribute("Ai")] public int Ai_Idx;
		[XmlAttribute("BodyShape")] public string BodyShapeType;
		[XmlAttribute("Active")] public bool Active = true;
		[XmlAttribute("Unlock")] public int UnlockCondition;
		[XmlAttribute("HealthCustom")] public int HealthCustom;
		[XmlAttribute("Mission")] public int NpcMissionID;
		[XmlAttribute("Tutorial")] public bool isTutorial;
		[XmlAttribute("Gestures")] public string Gestures;
		[XmlAttribute("Country")] public string Country;
		[XmlAttribute("RequireAP")] public int RequireAP;
		[XmlAttribute("StoryEnter")] public int StorytellingEnterID;
		[XmlAttribute("StoryClear")] public int StorytellingClearID;
		[XmlAttribute("Image")] public string ImageName;
		[XmlAttribute("Scripts")] public string Scripts;
		[XmlAttribute("Stats")] public string statCell;
		[XmlAttribute("Skills")] public string skillCell;
		[XmlAttribute("Glove")] public string gloveCell;
		[XmlAttribute("Gears")] public string gearCell;
		[XmlAttribute("Costumes")] public string costumeCell;
		[XmlAttribute("Vip")] public int vipId;

		private StatData stats;
		private List<BaseSkillItem> skillItems;
		private List<SkillSlotItem> slots;
		private GearItem glove;
		private List<GearItem> gears;

		private static string[] Fields(string part)
		{
			// Split always yields at least one element, so callers can read fields[0] even for a
			// part with no colon.
			return part.Split(':');
		}

		/// <summary>
		/// Too few fields or text that isn't an invariant-culture integer gives fallback, e.g.
		/// "1001:2" read at index 3 gives 0.
		/// </summary>
		private static int Int(string[] fields, int index, int fallback)
		{
			int value;
			return index < fields.Length && int.TryParse(fields[index].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : fallback;
		}

		[XmlIgnore]
		public StatData stat
		{
			get
			{
				if (stats == null)
				{
					stats = new StatData();
					foreach (string part in XmlUtil.Split(statCell))
					{
						string[] fields = Fields(part);
						StatType type;
						// A part whose name isn't a StatType member is skipped; a missing level
						// gives 0, so "STAT_JAB" alone adds STAT_JAB at 0.
						if (Enum.TryParse(fields[0].Trim(), out type))
						{
							stats.STAT_LIST.Add(new StatItem(type, Int(fields, 1, 0)));
						}
					}
				}
				return stats;
			}
		}

		[XmlIgnore]
		public List<BaseSkillItem> skills
		{
			get
			{
				if (skillItems == null)
				{
					skillItems = new List<BaseSkillItem>();
					foreach (string part in XmlUtil.Split(skillCell))
					{
						string[] fields = Fields(part);
						// Every part adds a skill, even one whose id doesn't parse (it gets id 0);
						// missing ability levels are 0.
						BaseSkillItem skill = new BaseSkillItem();
						skill.Skill_ID = Int(fields, 0, 0);
						skill.AbilityLevel_1 = Int(fields, 1, 0);
						skill.AbilityLevel_2 = Int(fields, 2, 0);
						skill.AbilityLevel_3 = Int(fields, 3, 0);
						skillItems.Add(skill);
					}
				}
				return skillItems;
			}
		}

		// The NPC's skills in its slots, in the order listed.
		[XmlIgnore]
		public List<SkillSlotItem> skillSlots
		{
			get
			{
				if (slots == null)
				{
					slots = new List<SkillSlotItem>();
					// Reading skills here fills that cache first; each slot number is the skill's
					// position in the list, from 0.
					for (int i = 0; i < skills.Count; i++)
					{
						SkillSlotItem slot = new SkillSlotItem();
						slot.SlotIdx = (byte)i;
						slot.EquippedSkillId = skills[i].Skill_ID;
						slots.Add(slot);
					}
				}
				return slots;
			}
		}

		// The NPC's gear: "id:level"; its serial number is its own (negative: no player item).
		private GearItem MakeGear(string part, int index)
		{
			string[] fields = Fields(part);
			GearItem gear = new GearItem();
			gear.id = Int(fields, 0, 0);
			gear.level = Int(fields, 1, 1);
			// Worked: NPC 101's glove (index 0) gets sn -10101 and its first gear (index 1)
			// -10102; equippedGears starts at i + 1 so no gear shares the glove's number. A gear
			// with no level field gets level 1.
			gear.sn = -((long)NpcID * 100 + index + 1);
			return gear;
		}

		[XmlIgnore]
		public GearItem outfitGear
		{
			get
			{
				// While XmlUtil.IsValidString rejects gloveCell, glove stays null and this check
				// repeats on each read.
				if (glove == null && XmlUtil.IsValidString(gloveCell))
				{
					glove = MakeGear(gloveCell, 0);
				}
				return glove;
			}
		}

		[XmlIgnore]
		public List<GearItem> equippedGears
		{
			get
			{
				if (gears == null)
				{
					gears = new List<GearItem>();
					string[] parts = XmlUtil.Split(gearCell);
					for (int i = 0; i < parts.Length; i++)
					{
						gears.Add(MakeGear(parts[i], i + 1));
					}
				}
				return gears;
			}
		}

		[XmlIgnore]
		public VipInfo vip
		{
			get
			{
				// Vip 0 or below means no VIP info; otherwise each read returns a fresh VipInfo
				// carrying only the id.
				if (vipId <= 0)
				{
					return null;
				}
				VipInfo info = new VipInfo();
				info.vipID = vipId;
				return info;
			}
		}

		// The costumes the NPC wears, new items each time.
		public List<InventoryItem> GetCostumeItems()
		{
			List<InventoryItem> items = new List<InventoryItem>();
			foreach (string part in XmlUtil.Split(costumeCell))
			{
				int id;
				// Parts that aren't integers are dropped; each costume counts as one item
				// (ItemValue 1).
				if (int.TryParse(part, NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
				{
					InventoryItem item = new InventoryItem();
					item.id = id;
					item.ItemValue = 1;
					items.Add(item);
				}
			}
			return items;
		}
	}
}
