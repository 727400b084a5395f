/*
 * Models one achievement as a progress tracker built from an AchievementData row. The constructor
 * resolves the title and description text, picks a per-type update function from
 * AchievementManager, and derives the target count through a table of parse functions indexed by
 * the achievement type. Progress is held in currentCount, which Refresh sets. Update passes the
 * instance to the update function and uses its boolean result to detect the moment the achievement
 * becomes completable, then logs it and raises BecameCompletable. Description text is built once
 * per instance from the shared string table with the row's values filled in, while the rate
 * strings are rebuilt on every read from the current and target counts. Subclasses can extend it
 * through the protected setters and the virtual Refresh, RefreshMissionCount and Update.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

using Marlboro.Achievement;
using Marlboro.DailyMission;
using Evdebex.Skill;
using Marlboro.Stat;
using Marlboro.Xml;
using Marlboro.StringTable;

public class Achievement {

   /// <summary>
   /// Per-type progress callback looked up once in the constructor from the achievement type. It
   /// can be null, in which case Update does nothing and the event below is never raised by this
   /// class.
   /// </summary>
   protected AchievementManager.UpdateFunction updateFunc;
   /// <summary>
   /// Raised by Update only when canComplete goes from false to true, so listeners hear about each
   /// such transition once rather than on every Update while it stays completable.
   /// </summary>
   public event EventFunc BecameCompletable;
   public delegate void EventFunc(Achievement achivement);
   /// <summary>
   /// Indexed by (int)AchievementType in the constructor, so each slot must stay at its enum
   /// value's position and the order must follow the enum exactly; the inline names show which type
   /// each slot serves. Inserting or removing an entry shifts every later type onto the wrong
   /// parser, and a type whose value lies past the end throws when an Achievement is constructed.
   /// </summary>
   private static ParseCompleteCountFunc[] parseCompleteCountFuncs = new ParseCompleteCountFunc[]
   {
      ParseCompleteCount/*AT_EQUIP*/,
      ParseCompleteCount/*AT_EQUIP_ENHANCE*/,
      ParseCompleteCount/*AT_EQUIP_CHANGE*/,
      ParseCompleteCount/*AT_NPC_RELATION*/,
      ParseCompleteCount/*AT_NPC_ENHANCE*/,
      ParseCompleteCountList/*AT_EQUIP_COLLECT*/,
      ParseCompleteCount/*AT_NPC_CHANGE*/,
      ParseCompleteCount/*AT_NPC_RELEASE*/,
      ParseCompleteCount/*AT_NPC_SKILL_UNLOCK*/,
      ParseCompleteCount/*AT_EQUIP_RELEASE*/,
      ParseCompleteCount/*AT_CHAMPION_GRADE*/,
      ParseCompleteCount/*AT_CHAMPION_DUEL*/,
      ParseCompleteCount/*AT_CHAMPION_TOURNAMENT*/,
      ParseCompleteCount/*AT_EQUIP_LEVEL*/,
      ParseCompleteCount/*AT_EQUIP_AWAKENTYPECOUNT*/,
      ParseCompleteCount/*AT_EQUIP_HAVE_SPECIFIC*/,
      ParseCompleteCount/*AT_NPC_BACKGROUND*/,
      ParseCompleteCount/*AT_NPC_SKILL_STATE*/,
      ParseCompleteCount/*AT_EQUIP_PERFOMANCE*/,
      ParseCompleteCount/*AT_EQUIP_ATTACK*/,
      ParseCompleteCount/*AT_EQUIP_DEFENSE*/,
      ParseCompleteCount/*AT_EQUIP_SPEED*/,
      ParseCompleteCount/*AT_EQUIP_MAXHP*/,
      ParseCompleteCount/*AT_EQUIP_HPRATIO*/,
      ParseCompleteCount/*AT_EQUIP_PHYSICALATTACK*/,
      ParseCompleteCount/*AT_EQUIP_MAGICATTACK*/,
      ParseCompleteCount/*AT_EQUIP_PHYSICALDEFENSE*/,
      ParseCompleteCount/*AT_EQUIP_MAGICDEFENSE*/,
      ParseCompleteCount/*AT_EQUIP_CRITICALPERCENT*/,
      ParseCompleteCount/*AT_EQUIP_CRITICALAVOIDPERCENT*/,
      ParseCompleteCount/*AT_EQUIP_CRITICALDAMAGE*/,
      ParseCompleteCount/*AT_EQUIP_CRITICALAVOIDDAMAGE*/,
      ParseCompleteCount/*AT_EQUIP_ORBITPERCENT*/,
      ParseCompleteCount/*AT_EQUIP_ORBITAVOIDPERCENT*/,
      ParseCompleteCount/*AT_EQUIP_DAMAGERATIO*/,
      ParseCompleteCount/*AT_EQUIP_AVOIDRATIO*/,
      ParseCompleteCount/*AT_EQUIP_ARENAPERFOMANCE*/,
      ParseCompleteCount/*AT_EFFECT_USE_CREDIT*/,
      ParseCompleteCountTarget/*AT_STRING_NOTICE*/,
      ParseCompleteCount/*AT_EFFECT_USE_ENERGY*/,
      ParseCompleteCount/*AT_EFFECT_USE_RUBY*/,
      ParseCompleteCount/*AT_EFFECT_USE_ENERGYINJECTION_COUNT*/,
      ParseCompleteCount/*AT_EFFECT_GACHA_COMMON_COUNT*/,
      ParseCompleteCount/*AT_EFFECT_GACHA_PICKUP_COUNT*/,
      ParseCompleteCount/*AT_EFFECT_GACHA_SINGLE_COUNT*/,
      ParseCompleteCount/*AT_EFFECT_EQUIP_GACHA_COUNT*/,
      ParseCompleteCount/*AT_EFFECT_EVENT_GACHA_COUNT*/,
      ParseCompleteCount/*AT_EFFECT_ATTENDANCE_COUNT*/,
      ParseCompleteCount/*AT_EFFECT_ACHIEVEMENT_DONE*/,
      ParseCompleteCount/*AT_EFFECT_ACHIEVEMENT_CLEAR*/,
      ParseCompleteCount/*AT_EFFECT_EQUIP_MIX_COUNT*/,
      ParseDailyMissionCount/*AT_DAILY_MISSION_ACHIEVEMENT*/,
      ParseCompleteCount/*AT_EFFECT_DAILYMISSION_COUNT*/,
      ParseCompleteCount/*AT_EFFECT_SELL_COUNT*/,
      ParseCompleteCount/*AT_EFFECT_NPC_CREDIT3000_BUYCOUNT*/,
      ParseCompleteCount/*AT_EFFECT_NPC_CREDIT8000_BUYCOUNT*/,
      ParseCompleteCount/*AT_EFFECT_NPC_RUBY50_BUYCOUNT*/,
      ParseCompleteCount/*AT_EFFECT_NPC_RUBY100_BUYCOUNT*/,
      ParseCompleteCount/*AT_EFFECT_POST_SEND_COUNT*/,
      ParseCompleteCount/*AT_EFFECT_ENERGYINJECTION_USE*/,
      ParseCompleteCount/*AT_EFFECT_FACEBOOKSHARE_COUNT*/,
      ParseCompleteCount/*AT_EFFECT_TWITTERSHARE_COUNT*/,
      ParseCompleteCount/*AT_EFFECT_CONVERT_COUNT*/,
      ParseCompleteCount/*AT_EFFECT_EVENTGACHA_LOTTERY_COUNT*/,
      ParseCompleteCount/*AT_EFFECT_ENERGYINJECTION_COMPENSATION_COUNT*/,
      ParseCompleteCount/*AT_EFFECT_LEVEL_UP*/,
      ParseCompleteCount/*AT_EFFECT_USE_ACHIEVEMENT_RANDOM_SELECT*/,
      ParseCompleteCount/*AT_EFFECT_CHAMPION_GRADE*/,
      ParseCompleteCount/*AT_EFFECT_SKILLTREE_SUBLEVEL*/,
      ParseCompleteCount/*AT_EFFECT_CHAMPION_ACHIEVEMENT_CLEAR*/,
      ParseCompleteCount/*AT_EQUIP_GRADE*/,
      ParseCompleteCount/*AT_EFFECT_EQUIP_GRADE_UPGRADE*/,
      ParseCompleteCount/*AT_EFFECT_RELEVANCE_LEVEL*/,
      ParseCompleteCount/*AT_EFFECT_EQUIP_LEVEL_UP*/,
      ParseCompleteCount/*AT_EFFECT_ITEM_COUNT*/,
      ParseCompleteCount/*AT_EFFECT_PLAY_ARENA_COUNT*/,
      ParseCompleteCount/*AT_EFFECT_EQUIP_GRADE_DOWNGRADE*/,
      ParseCompleteCount/*AT_EFFECT_EQUIP_GRADE_SOLDIER_COUNT*/,
      ParseCompleteCount/*AT_EQUIP_MAX*/,
      ParseCompleteCount/*AT_EQUIP_LEVEL_OVER*/,
      ParseCompleteCount/*AT_NPC_REINFORCEMENT*/,
      ParseCompleteCount/*AT_STRING_MASSIVE_EQUIP*/,
      ParseCompleteCount/*AT_EFFECT_WIN_ARENA_COUNT*/
   };
   
   /// <summary>
   /// The first argument is the row's raw AchievementValue string and the second is the whole row,
   /// so a parser can read either one.
   /// </summary>
   protected delegate int ParseCompleteCountFunc(string param, Marlboro.Achievement.AchievementData achvData);
   
   /// <summary>
   /// Ignores both arguments: the target is a fixed count of one, so a single recorded step is
   /// enough to make the achievement completable.
   /// </summary>
   public static int ParseCompleteCountTarget(string param, Marlboro.Achievement.AchievementData achvData)
   {
      return 1;
   }

   /// <summary>
   /// Reads the target straight from the value text, for example "25" gives 25. Text that is not a
   /// whole number, including null or empty, leaves res at 0 because TryParse writes 0 on failure;
   /// a target of 0 makes canComplete true from the start.
   /// </summary>
   public static int ParseCompleteCount(string param, Marlboro.Achievement.AchievementData achvData)
   {
      int res = 0;
      int.TryParse(param, out res);
      return res;
   }

   /// <summary>
   /// Treats the row's AchievementValue, not param, as a collection id and uses the number of
   /// entries in that collection as the target. For example, a value of "7" whose collection lists
   /// five items gives 5. A null row, unparsable text, or a missing collection or list all give 0.
   /// </summary>
   public static int ParseCompleteCountList(string param, Marlboro.Achievement.AchievementData achvData)
   {
      int v = 0;
      if(achvData != null && int.TryParse(achvData.AchievementValue, out v))
      {
         AchievementCollectData collectList = BaseTable<int, AchievementData, AchievementContainer, AchievementTable>.Instance.GetItemCollection(v);
         if(collectList != null && collectList.CollectList != null)
         {
            return collectList.CollectList.Count;
         }
      }
      return 0;
   }

   public static int ParseDailyMissionCount(string param, Marlboro.Achievement.AchievementData achvData)
   {
      // Uses today's mission from the daily mission table, so the target depends on the day the
      // Achievement is constructed and is not recomputed afterwards.
      DailyMissionData todayMission = BaseTable<int, DailyMissionData, DailyMissionContainer, DailyMissionTable>.Instance.GetTodayMission();
      // A fresh DailyMissionStatus is passed in, so the list comes from a new status object rather
      // than the player's recorded progress.
      List<RepeatAchievementStatus> missionList = todayMission.MakeMissionList(new DailyMissionStatus());
      if (null == missionList || missionList.Count <= 0)
         return 0;

      // One less than the number of missions, for example six missions give a target of 5; a null
      // or empty list returns 0 above.
      return (missionList.Count - 1);
   }

   /// <summary>
   /// The order matters: data must be assigned first because updateFunc and completeCount are
   /// chosen from data.AchievementType. Title and desc are computed once here and stored, so they
   /// are not rebuilt when the row's values change later. baseCount and missionGroupID are not
   /// assigned in this class and keep their default of 0 here.
   /// </summary>
   public Achievement(AchievementData achvData)
   {
      data = achvData;

      Title = AchievementManager.GetTitleText(achvData);
      desc = GetDescText(achvData);

      updateFunc = AchievementManager.GetUpdateFunction(data.AchievementType);
      // The parse function is chosen by the type's integer value; see the table above for the
      // ordering rule.
      completeCount = parseCompleteCountFuncs[(int)data.AchievementType].Invoke(data.AchievementValue, achvData);
      this.SuccessType = achvData.SuccessType;
   }

   public AchievementData data
   {
      get;
      protected set;
   }

   public int id
   {
      // Returns -1 when there is no data row.
      get { return data != null ? data.AchievementID : -1;}
   }

   public string achievementValue
   {
      // Returns an empty string when there is no data row.
      get { return data != null ? data.AchievementValue : string.Empty; }
   }

   public AchievementType type
   {
      // Falls back to AT_EQUIP_COLLECT when there is no data row.
      get { return data != null ? data.AchievementType : AchievementType.AT_EQUIP_COLLECT; }
   }

   public int baseCount
   {
      get;
      protected set;
   }

   public int missionSubGroupType
   {
      // Returns the row's Tab, or 0 when there is no data row.
      get { return data == null ? 0 : data.Tab; }
   }

   public int missionGroupID
   {
      get;
      protected set;
   }

   public AchievementSuccessType SuccessType
   {
      get;
      protected set;
   }

   public int currentCount
   {
      get;
      protected set;
   }

   public int completeCount
   {
      get;
      protected set;
   }

   public bool canComplete
   {
      // Equality counts as complete, for example 3 of 3 is true. A target of 0 makes this true
      // even with no progress.
      get { return currentCount >= completeCount; }
   }

   public float completePercent
   {
      // Multiplying by 100f first keeps the arithmetic in floating point, so 3 of 4 gives 75
      // instead of being truncated by integer division. The result is not clamped, so 6 of 4 gives
      // 150.
      get { return 100f * currentCount / completeCount; }
   }

   public string Title
   {
      get;
      protected set;
   }

   public string desc
   {
      get;
      protected set;
   }

   public string rate
   {
      // Rebuilt on each read, so it always shows the current counts.
      get { return AchievementRateFormat(); }
   }

   public string shortRate
   {
      // Same as rate but uses the short string keys; also rebuilt on each read.
      get { return ShortAchievementRateFormat(); }
   }

   /// <summary>
   /// Produces text such as "12(AT_EQUIP): COMPLETE" or "12(AT_EQUIP): 75% (3/4)"; the percent is
   /// printed unrounded.
   /// </summary>
   public override string ToString()
   {
      StringBuilder sb = new StringBuilder();
      sb.Append(string.Format("{0}({1}): ", id, type));

      if(canComplete)
      {
         sb.Append("COMPLETE");
      }
      else
      {
         sb.Append(string.Format("{0}% ({1}/{2})", completePercent, currentCount, completeCount));
      }
      return sb.ToString();
   }

   /// <summary>
   /// Empty hook; the base class keeps no mission count to refresh.
   /// </summary>
   public virtual void RefreshMissionCount(int isInit) {
   }

   /// <summary>
   /// The base version ignores isInit and overwrites currentCount, so the value given replaces any
   /// earlier progress instead of being added to it.
   /// </summary>
   public virtual void Refresh(int count, bool isInit)
   {
      currentCount = count;
   }

   /// <summary>
   /// Detects the false-to-true transition of completability around one updateFunc call.
   /// Completability is read before the call, and the callback's return value is used as the new
   /// state instead of reading canComplete again. Neither the log action nor BecameCompletable
   /// fires when the achievement was already completable or is still not completable after the
   /// call.
   /// </summary>
   public virtual void Update(bool isInit)
   {
      if(updateFunc != null)
      {
         // Captured before the callback runs, because the callback may change currentCount and
         // with it canComplete.
         bool prev = canComplete;
         bool curr = updateFunc.Invoke(this, isInit);

         if(!prev && curr)
         {
            // The log call comes before the event, so it is recorded even if a listener throws.
            LogManager.instance.AchievementAction(id);
            if(BecameCompletable != null)
            {
               BecameCompletable.Invoke(this);
            }
         }
      }
   }

   /// <summary>
   /// Builds the localized description by formatting the row's DescStringID with values that depend
   /// on the type. res holds the raw AchievementValue text, which is substituted unchanged. Types
   /// with no case here keep "ERROR", and any exception thrown during a lookup or format is caught
   /// and also becomes "ERROR".
   /// </summary>
   public static string GetDescText(AchievementData data)
   {
      string res = data.AchievementValue;
      // Reused for two meanings: the NPC id in the NPC cases and the equipment grade number in the
      // grade cases.
      int npcId = -1;
      string result = "ERROR";

      try 
      {
         switch(data.AchievementType) 
         {
            case AchievementType.AT_EQUIP_COLLECT:
               result = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(data.DescStringID);
               break;
            case AchievementType.AT_NPC_ENHANCE:
            case AchievementType.AT_NPC_CHANGE:
            case AchievementType.AT_NPC_RELEASE:
            case AchievementType.AT_NPC_SKILL_UNLOCK:
               // The NPC id comes from SubCondition, not from AchievementValue; text that is not a
               // number returns "ERROR" at once.
               if (!int.TryParse(data.SubCondition, out npcId)) 
               {
                  return "ERROR";
               }

               // The NPC's name is looked up first, then placed into the description format as its
               // only argument.
               result = MonoSingleton<Npc>.instance.GetNpcData(npcId).name;

               result = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(data.DescStringID, result);
               break;

            case AchievementType.AT_CHAMPION_GRADE:
               // The string key is built from the raw value, for example a value of "3" gives
               // "Common_ChampionGradeLevel_3". The text found under that key is then passed to
               // the description format.
               string gradeKey = string.Format("Common_ChampionGradeLevel_{0}", res);
               string grade = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(gradeKey);

               result = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(data.DescStringID, grade);
               break;
            // All of these types format the description with the raw value text as their only
            // argument.
            case AchievementType.AT_EQUIP:
            case AchievementType.AT_EQUIP_ENHANCE:
            case AchievementType.AT_EQUIP_CHANGE:
            case AchievementType.AT_NPC_RELATION:
            case AchievementType.AT_EQUIP_RELEASE:
            case AchievementType.AT_CHAMPION_DUEL:
            case AchievementType.AT_CHAMPION_TOURNAMENT: 
            case AchievementType.AT_EQUIP_LEVEL:
            case AchievementType.AT_EQUIP_AWAKENTYPECOUNT:
            case AchievementType.AT_EQUIP_HAVE_SPECIFIC:
            case AchievementType.AT_NPC_BACKGROUND:
            case AchievementType.AT_EQUIP_ARENAPERFOMANCE:
            case AchievementType.AT_EFFECT_USE_CREDIT:
            case AchievementType.AT_EFFECT_USE_ENERGY:
            case AchievementType.AT_EFFECT_USE_RUBY:
            case AchievementType.AT_EFFECT_USE_ENERGYINJECTION_COUNT:
            case AchievementType.AT_EFFECT_GACHA_COMMON_COUNT:
            case AchievementType.AT_EFFECT_GACHA_PICKUP_COUNT:
            case AchievementType.AT_EFFECT_GACHA_SINGLE_COUNT:
            case AchievementType.AT_EFFECT_EQUIP_GACHA_COUNT:
            case AchievementType.AT_EFFECT_EVENT_GACHA_COUNT:
            case AchievementType.AT_EFFECT_ATTENDANCE_COUNT:
            case AchievementType.AT_EFFECT_ACHIEVEMENT_DONE:
            case AchievementType.AT_EFFECT_ACHIEVEMENT_CLEAR:
            // Uses the raw value text here, not the computed completeCount, even though its target
            // comes from the daily mission list.
            case AchievementType.AT_DAILY_MISSION_ACHIEVEMENT:
            case AchievementType.AT_EFFECT_DAILYMISSION_COUNT:
            case AchievementType.AT_EFFECT_SELL_COUNT:
            case AchievementType.AT_EFFECT_POST_SEND_COUNT:
            case AchievementType.AT_EFFECT_ENERGYINJECTION_USE:
            case AchievementType.AT_EFFECT_FACEBOOKSHARE_COUNT:
            case AchievementType.AT_EFFECT_TWITTERSHARE_COUNT:
            case AchievementType.AT_EFFECT_CONVERT_COUNT:
            case AchievementType.AT_EFFECT_EVENTGACHA_LOTTERY_COUNT:
            case AchievementType.AT_EFFECT_ENERGYINJECTION_COMPENSATION_COUNT:
            case AchievementType.AT_EFFECT_LEVEL_UP:
            case AchievementType.AT_EFFECT_CHAMPION_GRADE:
            case AchievementType.AT_EFFECT_SKILLTREE_SUBLEVEL:
            case AchievementType.AT_EFFECT_CHAMPION_ACHIEVEMENT_CLEAR:
            case AchievementType.AT_EFFECT_RELEVANCE_LEVEL:
            case AchievementType.AT_EFFECT_EQUIP_LEVEL_UP:
            case AchievementType.AT_EFFECT_ITEM_COUNT:
            case AchievementType.AT_EFFECT_PLAY_ARENA_COUNT:
               result = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(data.DescStringID, res);
               break;
            case AchievementType.AT_EQUIP_GRADE:
            case AchievementType.AT_EFFECT_EQUIP_GRADE_UPGRADE:
            case AchievementType.AT_EFFECT_EQUIP_GRADE_DOWNGRADE:
            case AchievementType.AT_EFFECT_EQUIP_GRADE_SOLDIER_COUNT:
               // The grade number comes from SubCondition, for example "2" gives the key
               // "Common_EquipGrade_2". The format gets the raw value first and the grade text
               // second.
               if (!int.TryParse(data.SubCondition, out npcId))
               {
                  return "ERROR";
               }

               string gradeStrKey = string.Format("Common_EquipGrade_{0}", npcId);
               result = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(data.DescStringID, res, BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(gradeStrKey));
               break;

            // Uses the description string unchanged, without filling in the value.
            case AchievementType.AT_EFFECT_EQUIP_MIX_COUNT:
               result = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(data.DescStringID);
               break;
            // Each stat case below passes the localized stat name as the first format argument and
            // the raw value as the second; the cases differ only in the StatType used.
            case AchievementType.AT_EQUIP_ATTACK:
               result = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(data.DescStringID, StringTableExtension.GetStatName(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance, StatType.NPC_STAT_ATTACK) ,res);
               break;
            case AchievementType.AT_EQUIP_DEFENSE:
               result = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(data.DescStringID, StringTableExtension.GetStatName(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance, StatType.NPC_STAT_DEFENSE)  ,res);
               break;
            case AchievementType.AT_EQUIP_CRITICALDAMAGE:
               result = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(data.DescStringID, StringTableExtension.GetStatName(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance, StatType.NPC_STAT_CRITICAL_DAMAGE)  ,res);
               break;
            case AchievementType.AT_EQUIP_CRITICALAVOIDDAMAGE:
               result = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(data.DescStringID, StringTableExtension.GetStatName(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance, StatType.NPC_STAT_CRITICAL_AVOID_DAMAGE) ,res);
               break;
            case AchievementType.AT_EQUIP_HPRATIO:
               result = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(data.DescStringID, StringTableExtension.GetStatName(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance, StatType.NPC_STAT_HP_RATIO) ,res);
               break;
            case AchievementType.AT_EQUIP_SPEED:
               result = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(data.DescStringID, StringTableExtension.GetStatName(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance, StatType.NPC_STAT_SPEED) ,res);
               break;
            case AchievementType.AT_EQUIP_MAGICATTACK:
               result = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(data.DescStringID, StringTableExtension.GetStatName(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance, StatType.NPC_STAT_MAGICAL_ATTACK_POWER) ,res);
               break;
            case AchievementType.AT_EQUIP_PHYSICALDEFENSE:
               result = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(data.DescStringID, StringTableExtension.GetStatName(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance, StatType.NPC_STAT_PHYSICAL_DEFENSE_POWER) ,res);
               break;
            case AchievementType.AT_EQUIP_CRITICALPERCENT:
               result = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(data.DescStringID, StringTableExtension.GetStatName(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance, StatType.NPC_STAT_CRITICAL_PERCENT) ,res);
               break;
            case AchievementType.AT_EQUIP_ORBITPERCENT:
               result = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(data.DescStringID, StringTableExtension.GetStatName(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance, StatType.NPC_STAT_ORBIT_PERCENT) ,res);
               break;
            case AchievementType.AT_EQUIP_DAMAGERATIO:
               result = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(data.DescStringID, StringTableExtension.GetStatName(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance, StatType.NPC_STAT_DAMAGE_RATIO)  ,res);
               break;
            case AchievementType.AT_EQUIP_MAXHP:
               result = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(data.DescStringID, StringTableExtension.GetStatName(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance, StatType.NPC_STAT_HP) ,res);
               break;
            case AchievementType.AT_EQUIP_PHYSICALATTACK:
               result = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(data.DescStringID, StringTableExtension.GetStatName(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance, StatType.NPC_STAT_PHYSICAL_ATTACK_POWER) ,res);
               break;
            case AchievementType.AT_EQUIP_MAGICDEFENSE:
               result = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(data.DescStringID, StringTableExtension.GetStatName(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance, StatType.NPC_STAT_MAGICAL_DEFENSE_POWER) ,res);
               break;
            case AchievementType.AT_EQUIP_CRITICALAVOIDPERCENT:
               result = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(data.DescStringID, StringTableExtension.GetStatName(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance, StatType.NPC_STAT_CRITICAL_AVOID_PERCENT) ,res);
               break;
            case AchievementType.AT_EQUIP_ORBITAVOIDPERCENT:
               result = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(data.DescStringID, StringTableExtension.GetStatName(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance, StatType.NPC_STAT_ORBIT_AVOID_PERCENT) ,res);
               break;
            case AchievementType.AT_EQUIP_AVOIDRATIO:
               result = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(data.DescStringID, StringTableExtension.GetStatName(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance, StatType.NPC_STAT_AVOID_RATIO) ,res);
               break;
            // Uses the description string unchanged.
            case AchievementType.AT_STRING_NOTICE:
               result = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(data.DescStringID);
               break;
            // SubCondition is read as a skill id, and the skill item's Name is used as a string
            // key whose text comes first in the format, followed by the raw value. If SubCondition
            // is not a number, result stays "ERROR" without returning early.
            case AchievementType.AT_EFFECT_USE_ACHIEVEMENT_RANDOM_SELECT:
               int skillId = 0;
               if (int.TryParse(data.SubCondition, out skillId))
               {
                  SkillItemData itemData = MonoSingleton<SkillManager>.instance.GetSkillItemData(skillId);
                  result = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(data.DescStringID, BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(itemData.Name), res);
               }
               break;
         }
      }
      catch
      {
         result = "ERROR";
      }

      return result;
   }

   /// <summary>
   /// Chooses between a count rate (current and target passed to "Common_AchievementRate") and a
   /// fixed check text. Types not listed in either group return "ERROR". The grouping of types must
   /// stay the same as in ShortAchievementRateFormat, which uses the same two groups with the short
   /// keys.
   /// </summary>
   protected string AchievementRateFormat()
   {
      string result = "ERROR";
      // data is read without a null check, unlike the properties above.
      switch(data.AchievementType)
      {
         case AchievementType.AT_EQUIP:
         case AchievementType.AT_EQUIP_ENHANCE:
         case AchievementType.AT_EQUIP_CHANGE:
         case AchievementType.AT_EQUIP_COLLECT:
         case AchievementType.AT_EQUIP_RELEASE:
         case AchievementType.AT_CHAMPION_DUEL:
         case AchievementType.AT_CHAMPION_TOURNAMENT:
         case AchievementType.AT_EQUIP_LEVEL:
         case AchievementType.AT_EQUIP_AWAKENTYPECOUNT:
         case AchievementType.AT_EQUIP_HAVE_SPECIFIC:
         case AchievementType.AT_EQUIP_ATTACK:
         case AchievementType.AT_EQUIP_DEFENSE:
         case AchievementType.AT_EQUIP_SPEED:
         case AchievementType.AT_EQUIP_MAXHP:
         case AchievementType.AT_EQUIP_HPRATIO:
         case AchievementType.AT_EQUIP_PHYSICALATTACK:
         case AchievementType.AT_EQUIP_MAGICATTACK:
         case AchievementType.AT_EQUIP_PHYSICALDEFENSE:
         case AchievementType.AT_EQUIP_MAGICDEFENSE:
         case AchievementType.AT_EQUIP_CRITICALPERCENT:
         case AchievementType.AT_EQUIP_CRITICALAVOIDPERCENT:
         case AchievementType.AT_EQUIP_CRITICALDAMAGE:
         case AchievementType.AT_EQUIP_CRITICALAVOIDDAMAGE:
         case AchievementType.AT_EQUIP_ORBITPERCENT:
         case AchievementType.AT_EQUIP_ORBITAVOIDPERCENT:
         case AchievementType.AT_EQUIP_DAMAGERATIO:
         case AchievementType.AT_EQUIP_AVOIDRATIO:
         case AchievementType.AT_EQUIP_ARENAPERFOMANCE:
         case AchievementType.AT_EFFECT_USE_CREDIT:
         case AchievementType.AT_STRING_NOTICE:
         case AchievementType.AT_EFFECT_USE_ENERGY:
         case AchievementType.AT_EFFECT_USE_RUBY:
         case AchievementType.AT_EFFECT_USE_ENERGYINJECTION_COUNT:
         case AchievementType.AT_EFFECT_GACHA_COMMON_COUNT:
         case AchievementType.AT_EFFECT_ACHIEVEMENT_DONE:
         case AchievementType.AT_EFFECT_ACHIEVEMENT_CLEAR:
         case AchievementType.AT_EFFECT_EQUIP_MIX_COUNT:
         case AchievementType.AT_EFFECT_POST_SEND_COUNT:
         case AchievementType.AT_EFFECT_ENERGYINJECTION_USE:
         case AchievementType.AT_EFFECT_FACEBOOKSHARE_COUNT:
         case AchievementType.AT_EFFECT_TWITTERSHARE_COUNT:
         case AchievementType.AT_EFFECT_CONVERT_COUNT:
         case AchievementType.AT_EFFECT_EVENTGACHA_LOTTERY_COUNT:
         case AchievementType.AT_EFFECT_ENERGYINJECTION_COMPENSATION_COUNT:
         case AchievementType.AT_EFFECT_LEVEL_UP:
         case AchievementType.AT_EFFECT_USE_ACHIEVEMENT_RANDOM_SELECT:
            result = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Common_AchievementRate", currentCount, completeCount);
            break;
         // These types show a fixed check text instead of numbers.
         case AchievementType.AT_NPC_RELATION:
         case AchievementType.AT_NPC_ENHANCE:
         case AchievementType.AT_NPC_CHANGE:
         case AchievementType.AT_CHAMPION_GRADE:
         case AchievementType.AT_NPC_BACKGROUND:
         case AchievementType.AT_EFFECT_ATTENDANCE_COUNT:
            result = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_AchievementCheck");
            break;
      }
      return result;
   }

   /// <summary>
   /// Uses the same two type groups as AchievementRateFormat, with the short string keys; types not
   /// listed return "ERROR".
   /// </summary>
   protected string ShortAchievementRateFormat()
   {
      string result = "ERROR";
      switch(data.AchievementType)
      {
         case AchievementType.AT_EQUIP:
         case AchievementType.AT_EQUIP_ENHANCE:
         case AchievementType.AT_EQUIP_CHANGE:
         case AchievementType.AT_EQUIP_COLLECT:
         case AchievementType.AT_EQUIP_RELEASE:
         case AchievementType.AT_CHAMPION_DUEL:
         case AchievementType.AT_CHAMPION_TOURNAMENT:
         case AchievementType.AT_EQUIP_LEVEL:
         case AchievementType.AT_EQUIP_AWAKENTYPECOUNT:
         case AchievementType.AT_EQUIP_HAVE_SPECIFIC:
         case AchievementType.AT_EQUIP_ATTACK:
         case AchievementType.AT_EQUIP_DEFENSE:
         case AchievementType.AT_EQUIP_SPEED:
         case AchievementType.AT_EQUIP_MAXHP:
         case AchievementType.AT_EQUIP_HPRATIO:
         case AchievementType.AT_EQUIP_PHYSICALATTACK:
         case AchievementType.AT_EQUIP_MAGICATTACK:
         case AchievementType.AT_EQUIP_PHYSICALDEFENSE:
         case AchievementType.AT_EQUIP_MAGICDEFENSE:
         case AchievementType.AT_EQUIP_CRITICALPERCENT:
         case AchievementType.AT_EQUIP_CRITICALAVOIDPERCENT:
         case AchievementType.AT_EQUIP_CRITICALDAMAGE:
         case AchievementType.AT_EQUIP_CRITICALAVOIDDAMAGE:
         case AchievementType.AT_EQUIP_ORBITPERCENT:
         case AchievementType.AT_EQUIP_ORBITAVOIDPERCENT:
         case AchievementType.AT_EQUIP_DAMAGERATIO:
         case AchievementType.AT_EQUIP_AVOIDRATIO:
         case AchievementType.AT_EQUIP_ARENAPERFOMANCE:
         case AchievementType.AT_EFFECT_USE_CREDIT:
         case AchievementType.AT_STRING_NOTICE:
         case AchievementType.AT_EFFECT_USE_ENERGY:
         case AchievementType.AT_EFFECT_USE_RUBY:
         case AchievementType.AT_EFFECT_USE_ENERGYINJECTION_COUNT:
         case AchievementType.AT_EFFECT_GACHA_COMMON_COUNT:
         case AchievementType.AT_EFFECT_ACHIEVEMENT_DONE:
         case AchievementType.AT_EFFECT_ACHIEVEMENT_CLEAR:
         case AchievementType.AT_EFFECT_EQUIP_MIX_COUNT:
         case AchievementType.AT_EFFECT_POST_SEND_COUNT:
         case AchievementType.AT_EFFECT_ENERGYINJECTION_USE:
         case AchievementType.AT_EFFECT_FACEBOOKSHARE_COUNT:
         case AchievementType.AT_EFFECT_TWITTERSHARE_COUNT:
         case AchievementType.AT_EFFECT_CONVERT_COUNT:
         case AchievementType.AT_EFFECT_EVENTGACHA_LOTTERY_COUNT:
         case AchievementType.AT_EFFECT_ENERGYINJECTION_COMPENSATION_COUNT:
         case AchievementType.AT_EFFECT_LEVEL_UP:
         case AchievementType.AT_EFFECT_USE_ACHIEVEMENT_RANDOM_SELECT:
            result = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Common_ShortAchievementRate", currentCount, completeCount);
            break;
         // These types show the fixed short check text instead of numbers.
         case AchievementType.AT_NPC_RELATION:
         case AchievementType.AT_NPC_ENHANCE:
         case AchievementType.AT_NPC_CHANGE:
         case AchievementType.AT_CHAMPION_GRADE:
         case AchievementType.AT_NPC_BACKGROUND:
         case AchievementType.AT_EFFECT_ATTENDANCE_COUNT:
            result = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_ShortAchievementCheck");
            break;
      }
      return result;
   }
}
