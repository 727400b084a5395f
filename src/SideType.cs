// The hand (and side of the ring) an attack, a hit or a boxer's guard is on. Left and Right index the per-side
// arrays (hand and finger transforms, hit effect offsets, "L"/"R" name suffixes); Invalid is "no side".
public enum SideType
{
	Invalid = 0,
	Left = 1,
	Right = 2,
}
