using MaldivesUnity.LitJson;

namespace Marlboro.Resource
{
	// A named resource value of the game data (RESOURCE_LIST).
	public class ResourceItem
	{
		[JsonAttrib(Name = "ITEM_KEY")]
		public string ItemKey;

		[JsonAttrib(Name = "ITEM_VALUE")]
		public string ItemValue;
	}
}
