using System.Xml.Serialization;
using UnityEngine;

namespace Marlboro.SuperRich
{
	// A super rich item: <Data ID="1" Category="HOUSE" Name=".." Desc=".." Icon="SuperRich/House_01_Icon"
	// Image="SuperRich/House_01" Price="1000" Reward="10" SceneHouse="House_01"/>: its kind, texts, pictures,
	// price and reward, and for a house the scene it is.
	public class SuperRichData
	{
		[XmlKey]
		[XmlAttribute("ID")] public int Id;

		[XmlAttribute("Category")] public eSuperRichType Category;
		[XmlAttribute("Name")] public string Name;
		[XmlAttribute("Desc")] public string Desc;
		[XmlAttribute("Icon")] public string Icon;
		[XmlAttribute("Image")] public string Image;
		[XmlAttribute("Price")] public int PriceValue;
		[XmlAttribute("Reward")] public int RewardValue;
		[XmlAttribute("SceneHouse")] public string SceneHouse;

		public Texture GetResourceImage()
		{
			return TextureExtensions.GetResourceImage(this);
		}
	}
}
