using System.Xml.Serialization;

namespace Marlboro.Rewards
{
	// One reward of a package: <Data PackageID="100" Type="I" ID="3001" Value="1"/>.
	public class RewardPackageData
	{
		[XmlAttribute("PackageID")] public int packageID;
		[XmlAttribute("Type")] public string type;
		[XmlAttribute("ID")] public int id;
		[XmlAttribute("Value")] public int value;
	}
}
