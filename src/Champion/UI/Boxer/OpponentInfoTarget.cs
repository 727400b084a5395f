/*
 * Fills the inherited opponent record for the other fighter and passes it to the preview widgets
 * that draw the opponent card. The source depends on the match type: the selected NPC for newbie
 * and champion matches, the replay's target profile for revenge, nothing for regular PVE, and the
 * searched character for every other type. Visibility is decided apart from the data. InitUserData
 * shows the card only when it found an opponent, and UpdateUI later refills and reveals it once a
 * search ends. The intro bubble carries the searched character's reply and is hidden whenever the
 * card is.
 */
using Champion.Skill;
using Evdebex.Skill;
using Marlboro.MatchBot;
using Marlboro.MatchRound;
using UnityEngine;
using Marlboro.Xml;

using DataSkillItem = Evdebex.Skill.SkillItemData;

namespace Champion.UI.Boxer
{
    public class OpponentInfoTarget : UIBoxerInfoBase
    {
        [SerializeField] private OpponentPreviewInfo opponentInfo;
        [SerializeField] private OpponentPreviewGlove opponentGlove;
        [SerializeField] private OpponentPreviewSkill opponentSkill;
        [SerializeField] private OpponentPreviewEquip opponentEquip;
        [SerializeField] private UILabel introMessage;
        [SerializeField] private UISprite introMessageBubble;
        /// <summary>
        /// Clears name, link and country to empty, every gear, skill, preset, clan skill, VIP and
        /// armor reference to null, and memberIdx to -1. Character, type, trophy, picture and clan
        /// skill slot keep their values.
        /// </summary>
        void InitData()
        {
            _opponentData.name = string.Empty;
            _opponentData.url = string.Empty;
            _opponentData.country = string.Empty;
            _opponentData.mainGlove = null;
            _opponentData.subGloves = null;
            _opponentData.memberIdx = -1;
            _opponentData.skills = null;
            _opponentData.skillPreset = null;
            _opponentData.clanSkills = null;
            _opponentData.vipInfo = null;
            _opponentData.armor = null;
        }
        public void Close()
        {
        }
        public void InitUserData(MatchType matchType)
        {
            // These are set before the switch, so every match type, including the ones that clear
            // the record, points it at the enemy character.
            _opponentData.character = GameManager.enemy;
            _opponentData.type = OpponentType.Target;
            // Stays false unless a case finds an opponent to show, so regular PVE and an empty
            // search leave the card hidden.
            bool opActive = false;

            switch (matchType)
            {
                case MatchType.PVE_NEWBIE:
                case MatchType.PVE_CHAMPION:
                    // Reads the NPC selected in the Npc manager. The link, clan skills and armor
                    // are cleared, and the clan skill slot and trophy are set to their type's
                    // default.
                    NpcCharacterData npcData = MonoSingleton<Npc>.instance.selected;
                    _opponentData.name = npcData.name;
                    _opponentData.url = string.Empty;
                    _opponentData.country = npcData.Country;
                    _opponentData.mainGlove = npcData.outfitGear;
                    _opponentData.subGloves = npcData.equippedGears;
                    _opponentData.memberIdx = npcData.memberIdx;
                    _opponentData.skills = npcData.skills;
                    _opponentData.skillPreset = npcData.skillPreset;
                    _opponentData.picture = null;
                    _opponentData.vipInfo = npcData.vipInfo;
                    _opponentData.clanSkills = null;
                    _opponentData.clanSkillSlot = default;
                    _opponentData.armor = null;
                    _opponentData.trophy = default;
                    opActive = true;
                    break;
                case MatchType.PVE_REGULAR:
                    InitData();
                    break;
                // Uses the same field mapping as the player card's revenge case, but reads
                // matchTargetProfile and builds the preset with true as its second argument.
                case MatchType.PVP_RVG:
                    MatchUserProfile reVengeData = ReplayService.matchTargetProfile;
                    _opponentData.name = reVengeData.UserName;
                    _opponentData.url = reVengeData.ProfileImgUrl;
                    _opponentData.country = reVengeData.Country;
                    _opponentData.mainGlove = MatchService.GetMainGlove(reVengeData);
                    _opponentData.subGloves = MatchService.GetSubGearItems(reVengeData);
                    _opponentData.memberIdx = reVengeData.MemberIdx;
                    _opponentData.skills = reVengeData.Skills.ConvertAll<BaseSkillItem>(skill => { return skill; });
                    _opponentData.skillPreset = new SkillPreset(reVengeData.SkillSlots, true);
                    _opponentData.clanSkills = reVengeData.ClanSkillList;
                    _opponentData.clanSkillSlot = reVengeData.ClanSkillSlot;
                    _opponentData.picture = null;
                    _opponentData.vipInfo = reVengeData.VipData;
                    _opponentData.armor = MatchService.GetArmorItem(reVengeData);
                    _opponentData.trophy = reVengeData.SCORE;
                    opActive = true;
                    break;
                default:
                    // Every match type not listed reads the result of the opponent search.
                    PcCharacterData data = MonoSingleton<GameManager>.instance.searchedData;
                    // Before the league's search there is no opponent: the card stays hidden until UpdateUI.
                    if (data == null)
                    {
                        InitData();
                        break;
                    }
                    _opponentData.name = data.name;
                    _opponentData.url = data.Thumbnail_Url;
                    _opponentData.country = data.Country;
                    _opponentData.mainGlove = data.equipGearItem;
                    _opponentData.subGloves = data.subGearItems;
                    _opponentData.skills = data.skills;
                    _opponentData.skillPreset = data.skillPreset;
                    _opponentData.clanSkills = data.clanSkillList;
                    _opponentData.clanSkillSlot = data.clanSkillSlot;
                    _opponentData.memberIdx = data.memberIdx;
                    _opponentData.picture = null;
                    _opponentData.trophy = data.LeaderScore;
                    _opponentData.vipInfo = data.vipInfo;
                    _opponentData.armor = data.armorItem;
                    opActive = true;
                    break;
            }
            // Visibility is applied before the widgets are filled. InitPreview on this card does
            // not change it.
            OpponentActive(opActive);
            InitPreview();
        }
        /// <summary>
        /// Runs the base preview first, then gives the record to each assigned widget. Unlike the
        /// player card, it shows no widget here, so a card hidden by InitUserData stays hidden.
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
        }
        /// <summary>
        /// Any state other than SearchEnd hides the card, which also hides the intro bubble, and
        /// stops there. At SearchEnd the widgets are made visible before the data check. With no
        /// searched character, they keep showing the previous record and only the bubble is hidden.
        /// </summary>
        public void UpdateUI(OpponentSearchState searchState)
        {
            OpponentActive(searchState == OpponentSearchState.SearchEnd);
            if (searchState != OpponentSearchState.SearchEnd)
            {
                return;
            }
            if (MonoSingleton<GameManager>.instance.searchedData == null)
            {
                ResetIntroMessage();
                return;
            }
            PcCharacterData characterData = MonoSingleton<GameManager>.instance.searchedData;
            // Uses the same mapping as the default case of InitUserData, so the record holds the
            // same fields whether the search ended before or after the card was set up.
            _opponentData.name = characterData.name;
            _opponentData.url = characterData.Thumbnail_Url;
            _opponentData.country = characterData.Country;
            _opponentData.mainGlove = characterData.equipGearItem;
            _opponentData.subGloves = characterData.subGearItems;
            _opponentData.skills = characterData.skills;
            _opponentData.skillPreset = characterData.skillPreset;
            _opponentData.clanSkills = characterData.clanSkillList;
            _opponentData.clanSkillSlot = characterData.clanSkillSlot;
            _opponentData.memberIdx = characterData.memberIdx;
            _opponentData.vipInfo = characterData.vipInfo;
            _opponentData.armor = characterData.armorItem;
            _opponentData.trophy = characterData.LeaderScore;
            _opponentData.picture = null;
            // Refills the widgets first, then puts the searched character's reply text into the
            // bubble.
            InitPreview();
            SetIntroMessage(characterData.Reply);
        }
        /// <summary>
        /// Toggles the skill and info widgets and the inherited sponsor object. Hiding also hides
        /// the intro bubble, while showing leaves the bubble to SetIntroMessage.
        /// </summary>
        private void OpponentActive(bool active)
        {
            if (opponentSkill != null && opponentSkill.gameObject != null)
            {
                opponentSkill.gameObject.SetActive(active);
            }
            if (opponentInfo != null && opponentInfo.gameObject != null)
            {
                opponentInfo.gameObject.SetActive(active);
            }
            if (sponsor != null)
            {
                sponsor.gameObject.SetActive(active);
            }
            if (!active)
            {
                ResetIntroMessage();
            }
        }

        /// <summary>
        /// Returns the data of the first STANCE skill in list order, or null when the record has no
        /// skills or none of them is a stance.
        /// </summary>
        public DataSkillItem GetStance()
        {
            if (_opponentData.skills == null)
            {
                return null;
            }

            DataSkillItem opponentStance = null;

            for (int i = 0; i < _opponentData.skills.Count; ++i)
            {
                BaseSkillItem tempItem = _opponentData.skills[i];
                if (tempItem.data.Skill_Type == SkillType.STANCE)
                {
                    opponentStance = tempItem.data;
                    break;
                }
            }

            return opponentStance;
        }

        /// <summary>
        /// Applies the same rule as the player card, seen from this side. The marker shows true
        /// when this card's stance beats the given one and false when only the given one beats it.
        /// It is hidden when neither wins or either stance is missing.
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

            DataSkillItem opponentStance = GetStance();
            if (opponentStance == null)
            {
                opponentSkill.HideStanceAdvantage();
                return;
            }

            bool hasAdvantage = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.IsAdvantageType(opponentStance.Skill_ID, enemyStance.Skill_ID);
            if (hasAdvantage == true)
            {
                opponentSkill.ShowStanceAdvantage(true);
            }
            else
            {
                // This lookup runs only if the first one is false, so advantage reported both ways
                // counts as this side winning.
                bool hasAdvantage2 = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.IsAdvantageType(enemyStance.Skill_ID, opponentStance.Skill_ID);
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

        /// <summary>
        /// Only hides the bubble. The label text stays until the next SetIntroMessage.
        /// </summary>
        private void ResetIntroMessage()
        {
            if (introMessageBubble != null)
            {
                introMessageBubble.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Sets the text if a label is assigned, then shows the bubble and forces its alpha to 1
        /// while keeping its RGB. A bubble left partly transparent therefore comes back fully
        /// opaque.
        /// </summary>
        private void SetIntroMessage(string message)
        {
            if (introMessage != null)
            {
                introMessage.text = message;
            }
            if (introMessageBubble != null)
            {
                introMessageBubble.gameObject.SetActive(true);
                Color color = introMessageBubble.color;
                introMessageBubble.color = new Color(color.r, color.g, color.b, 1.0f);
            }
        }
    }
}
