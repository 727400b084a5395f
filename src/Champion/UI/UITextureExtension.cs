/*
 * Extension methods that load textures into UITextures from raw names or from game data. Every
 * overload ends in SetTexture, which loads synchronously and refreshes the panel, or in
 * SetTextureAsync, which hands loading to ResourceManager. Names that fail XmlUtil.IsValidValue
 * are ignored, so the texture already shown stays. The skill overloads also hide the texture when
 * no skill is given.
 */
using Marlboro;
using Marlboro.Box;
using Marlboro.GameItem;
using Marlboro.Rewards;
using Evdebex.Skill;

namespace Champion.UI
{
    public static class UITextureExtension
    {
        public static void SetTexture(this UITexture texture, string textureName)
        {
            if (XmlUtil.IsValidValue(textureName) == false)
                return;

            texture.mainTexture = ResourceManager.LoadTexture(textureName);
            // The panel is refreshed so the new texture is drawn at once; a widget without a panel
            // skips this.
            if (texture.panel != null)
            {
                texture.panel.Refresh();
            }
        }

        public static void SetTextureAsync(this UITexture texture, string textureName,
            System.Action callback = null)
        {
            if (XmlUtil.IsValidValue(textureName) == false)
                return;

            // Loading, assignment and the callback are all left to ResourceManager; no panel
            // refresh happens here.
            ResourceManager.LoadTextureAsync(texture, textureName, callback);
        }
        
        public static void Set(this UITexture texture, RewardItem reward)
        {
            var textureName = reward.GetIconName();
            texture.SetTexture(textureName);
        }

        public static void Set(this UITexture texture, GameItemData itemData)
        {
            if (itemData == null)
                return;

            texture.SetTexture(itemData.iconName);
        }

        public static void Set(this UITexture texture, BoxData boxData)
        {
            if (boxData == null)
                return;

            texture.SetTexture(boxData.BoxImage);
        }

        public static void Set(this UITexture texture, CommonReward reward)
        {
            // The reward is converted to a RewardItem so the icon lookup in Set(RewardItem) is
            // reused.
            var rewardItem = new RewardItem(reward._rewardType, reward._rewardID, reward._amount);
            texture.Set(rewardItem);
        }
        
        public static void Set(this UITexture texture, SkillItemData skill)
        {
            var isBound = skill != null;
            // Hiding the texture for a null skill and showing it otherwise makes the slot reflect
            // whether a skill is bound.
            texture.gameObject.SetActive(isBound);
            if (isBound == false)
                return;

            texture.SetTexture(skill.Skill_ImgName);
        }
        
        public static void SetAsync(this UITexture texture, SkillItemData skill,
            System.Action callback = null)
        {
            var isBound = skill != null;
            texture.gameObject.SetActive(isBound);
            if (isBound == false)
                return;

            texture.SetTextureAsync(skill.Skill_ImgName, callback);
        }
    }
}
