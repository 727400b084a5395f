/*
 * A two-valued case part whose member name is what rules match.
 */
namespace Marlboro.AI.Fuzzy
{
	public enum AiFuzzyValueBool
	{
		False,
		True,
	}
}
