/*
 * Fills the inherited opponent record with the local player's profile, gear, skills, VIP data and
 * clan skills, then passes it to up to four preview widgets that each draw one part of the card.
 * In revenge matches the same fields come from the replay's player profile instead of the live
 * managers. InitUserData has to run before GetStance or SetStanceAdvantage can give a useful
 * answer, because both read the skill list it stores. SetStanceAdvantage compares this side's
 * stance with one passed in from the other card and marks the skill widget as winning, losing or
 * neither.
 */
using Champion.Skill;
using Evdebex.Skill;
using Marlboro.MatchBot;
using Marlboro.MatchRound;
using Marlboro.Xml;
using UnityEngine;

using DataSkillItem = Evdebex.Skill.SkillItemData;

namespace Champion.UI.Boxer
{
    public class OpponentInfoPlayer : UIBoxerInfoBase
    {
        [SerializeField] private OpponentPreviewInfo opponentInfo;
        [SerializeField] private OpponentPreviewGlove opponentGlove;
        [SerializeField] private OpponentPreviewSkill opponentSkill;
        [SerializeField] private OpponentPreviewEquip opponentEquip;

        /// <summary>
        /// Clears name, link and country to empty, the gear, skill, VIP and armor references to
        /// null, and memberIdx to -1. The skill preset, clan skills, character and trophy keep
        /// their values.
        /// </summary>
        private void InitData()
        {
            _opponentData.name = string.Empty;
            _opponentData.url = string.Empty;
            _opponentData.country = string.Empty;
            _opponentData.mainGlove = null;
            _opponentData.subGloves = null;
            _opponentData.memberIdx = -1;
            _opponentData.skills = null;
            _opponentData.vipInfo = null;
            _opponentData.armor = null;
        }
        public void Close()
        {

        }
        public void InitUserData(MatchType matchType)
        {
            // The default label sits with the PVE and PVP cases, so any match type not listed also
            // takes the local-player path. Only PVP_RVG reads a different source.
            switch (matchType)
            {
                default:
                case MatchType.PVE_NEWBIE:
                case MatchType.PVE_CHAMPION:
                case MatchType.PVE_REGULAR:
                case MatchType.PVE_TRAINING:
                case MatchType.PVP_RANK:
                case MatchType.PVP_LEAGUE:
                case MatchType.PVP_SNS:
                case MatchType.PVP_CLAN_WAR:
                    _opponentData.name = MonoSingleton<PCDataManager>.instance.userName;
                    _opponentData.url = MonoSingleton<PCDataManager>.instance.ThumbnailUrl;
                    _opponentData.country = MonoSingleton<PCDataManager>.instance.Country;
                    _opponentData.mainGlove = MonoSingleton<GameItemManager>.instance.GetMainGlove();
                    _opponentData.subGloves = MonoSingleton<GameItemManager>.instance.GetEquipGears();
                    _opponentData.character = GameManager.player;
                    _opponentData.type = OpponentType.Player;
                    _opponentData.bodyType = BodyShapeType.Shape_M;
                    _opponentData.memberIdx = MonoSingleton<PCDataManager>.instance.MEMBER_IDX;
                    _opponentData.skills = MonoSingleton<PCDataManager>.instance.GetEquipSkills();
                    _opponentData.skillPreset = MonoSingleton<PCDataManager>.instance.GetSkillPreset();
                    _opponentData.vipInfo = MonoSingleton<VipManager>.instance.GetCurrentEquip();
                    _opponentData.armor = MonoSingleton<GameItemManager>.instance.GetArmor();
                    _opponentData.trophy = MonoSingleton<PCDataManager>.instance.LeaderScore;
                    // Clan skills and the slot info are only overwritten when the clan manager has
                    // them. Otherwise the record keeps whatever was stored there before.
                    if (MonoSingleton<ClanManager>.instance.clanSkillItemList != null)
                    {
                        _opponentData.clanSkills = MonoSingleton<ClanManager>.instance.clanSkillItemList;
                    }
                    if (MonoSingleton<ClanManager>.instance.clanSkillSlotInfo != null)
                    {
                        _opponentData.clanSkillSlot = MonoSingleton<ClanManager>.instance.clanSkillSlotInfo;
                    }
                    break;
                // A revenge match shows the replay's player profile. Character, type and bodyType
                // are not set here and keep their earlier values.
                case MatchType.PVP_RVG:
                    MatchUserProfile reVengeData = ReplayService.matchPlayerProfile;
                    _opponentData.name = reVengeData.UserName;
                    _opponentData.url = reVengeData.ProfileImgUrl;
                    _opponentData.country = reVengeData.Country;
                    _opponentData.mainGlove = MatchService.GetMainGlove(reVengeData);
                    _opponentData.subGloves = MatchService.GetSubGearItems(reVengeData);
                    _opponentData.memberIdx = reVengeData.MemberIdx;
                    // ConvertAll with an identity lambda builds a new list typed as BaseSkillItem
                    // from the profile's skills, which is the list type the record's skills field
                    // takes.
                    _opponentData.skills = reVengeData.Skills.ConvertAll<BaseSkillItem>(skill => { return skill; });
                    // The second argument is false here, while the target card passes true when it
                    // builds a preset from the same kind of profile.
                    _opponentData.skillPreset = new SkillPreset(reVengeData.SkillSlots, false);
                    _opponentData.clanSkills = reVengeData.ClanSkillList;
                    _opponentData.clanSkillSlot = reVengeData.ClanSkillSlot;
                    _opponentData.picture = null;
                    _opponentData.vipInfo = reVengeData.VipData;
                    _opponentData.armor = MatchService.GetArmorItem(reVengeData);
                    _opponentData.trophy = reVengeData.SCORE;
                    OpponentActive(true);
                    break;
            }
            InitPreview();
        }

        /// <summary>
        /// Runs the base preview first, then passes the filled record to each widget assigned in
        /// the inspector and skips the rest. It ends by showing the glove and skill widgets, so the
        /// player card is visible after every refresh.
        /// </summary>
        protected override void InitPreview()
        {
            base.InitPreview();
            if (opponentInfo != null)
            {
                opponentInfo.Init(this._opponentData);
            }
            if (opponentGlove != null)
            {
                opponentGlove.Init(this._opponentData);
            }
            if (opponentSkill != null)
            {
                opponentSkill.Init(_opponentData);
            }
            if (opponentEquip != null)
            {
                opponentEquip.Init(_opponentData);
            }
            OpponentActive(true);
        }

        /// <summary>
        /// Toggles only the glove and skill widgets. Nothing in this card hides the info or
        /// equipment widgets.
        /// </summary>
        private void OpponentActive(bool active)
        {
            if (opponentGlove != null && opponentGlove.gameObject != null)
            {
                opponentGlove.gameObject.SetActive(active);
            }
            if (opponentSkill != null && opponentSkill.gameObject != null)
            {
                opponentSkill.gameObject.SetActive(active);
            }
        }
        /// <summary>
        /// Walks the skill list in order and returns the data of the first entry whose type is
        /// STANCE, so an earlier stance wins over a later one. Returns null when no skills are
        /// stored or none of them is a stance.
        /// </summary>
        public DataSkillItem GetStance()
        {
            if (_opponentData.skills == null)
            {
                return null;
            }

            DataSkillItem myStance = null;

            for (int i = 0; i < _opponentData.skills.Count; ++i)
            {
                BaseSkillItem tempItem = _opponentData.skills[i];
                if (tempItem.data.Skill_Type == SkillType.STANCE)
                {
                    myStance = tempItem.data;
                    break;
                }
            }

            return myStance;
        }

        /// <summary>
        /// Does nothing without a skill widget, and hides the marker when either stance is missing.
        /// Otherwise it asks the skill table twice, in opposite orders. If this stance beats the
        /// other, the marker shows true; if only the other beats this one, it shows false; if
        /// neither, it is hidden. For stances A and B with IsAdvantageType(A, B) false and
        /// IsAdvantageType(B, A) true, the call is ShowStanceAdvantage(false).
        /// </summary>
        public void SetStanceAdvantage(DataSkillItem enemyStance)
        {
            if (opponentSkill == null)
            {
                return;
            }

            if (enemyStance == null)
            {
                opponentSkill.HideStanceAdvantage();
                return;
            }

            DataSkillItem myStance = GetStance();
            if (myStance == null)
            {
                opponentSkill.HideStanceAdvantage();
                return;
            }

            bool hasAdvantage = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.IsAdvantageType(myStance.Skill_ID, enemyStance.Skill_ID);
            if (hasAdvantage == true)
            {
                opponentSkill.ShowStanceAdvantage(true);
            }
            else
            {
                // This lookup runs only after the first one fails, so when the table reports
                // advantage both ways, the first result wins.
                bool hasAdvantage2 = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.IsAdvantageType(enemyStance.Skill_ID, myStance.Skill_ID);
                if (hasAdvantage2 == true)
                {
                    opponentSkill.ShowStanceAdvantage(false);
                }
                else
                {
                    opponentSkill.HideStanceAdvantage();
                }
            }
        }
    }
}
