/*
 * A mega punch skill item that stores one level in all three ability level fields, with a separate
 * maximum, both set through Set.
 */
namespace Evdebex.Skill
{
    public class MegaPunchSkillItem : BaseSkillItem
    {
        public int Level
        {
            get
            {
                return AbilityLevel_1;
            }
            private set
            {
                // Each write keeps the three ability levels equal; the getter reads only the
                // first.
                AbilityLevel_1 = value;
                AbilityLevel_2 = value;
                AbilityLevel_3 = value;
            }
        }

        public int MaxLevel
        {
            get;
            private set;
        }

        /// <summary>
        /// True at or past the cap: level 5 or 6 against a max of 5.
        /// </summary>
        public override bool IsMaxLevel { get { return Level >= MaxLevel; } }

        public MegaPunchSkillItem()
        {
        }
        public void Set(int skillId, int level, int maxLevel)
        {
            Skill_ID = skillId;
            Level = level;
            MaxLevel = maxLevel;
        }

    }
}
