/*
 * Extension methods that set a sprite's name from a reward, item data or box data; a null source
 * leaves the sprite unchanged.
 */
using Marlboro;
using Marlboro.Box;
using Marlboro.GameItem;
using Marlboro.Rewards;

namespace Champion.UI
{
    public static class UISpriteExtension
    {
        public static void Set(this UISprite sprite, RewardItem reward)
        {
            if (reward != null)
                sprite.spriteName = reward.GetIconName();
        }

        public static void Set(this UISprite sprite, GameItemData itemData)
        {
            if (itemData == null)
                return;

            sprite.spriteName = itemData.iconName;
        }

        public static void Set(this UISprite sprite, BoxData boxData)
        {
            if (boxData == null)
                return;

            sprite.spriteName = boxData.BoxImage;
        }

        /// <summary>
        /// Lets callers check that a name exists in the sprite's atlas before assigning it.
        /// </summary>
        public static bool Exist(this UISprite sprite, string spriteName)
        {
            return sprite.atlas.GetSprite(spriteName) != null;
        }
    }
}
