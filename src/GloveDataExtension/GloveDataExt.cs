/*
 * Extension methods that test whether a gear item's stored flag field holds every bit of the given
 * flag.
 */
using Marlboro.GameItem;

namespace GloveDataExtension
{
    public static class GloveDataExt
    {
        public static bool IsDisableMaterial(this GearItemData gloveItemData, DisableMaterial type)
        {
            // For example, type 0b0110 with stored 0b0111 gives true, but with stored 0b0100 gives
            // false; a zero type is always true.
            return type == (type & (DisableMaterial)gloveItemData.disableMaterial);
        }

        public static bool IsDisableUpgrade(this GearItemData gloveItemData, DisableUpgrade type)
        {
            return type == (type & (DisableUpgrade)gloveItemData.disableUpgrade);
        }
    }
}
