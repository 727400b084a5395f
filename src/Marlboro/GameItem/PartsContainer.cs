using System.Collections.Generic;
using System.Xml.Serialization;
using Marlboro.Xml;

namespace Marlboro.GameItem
{
	// The boxer model's parts (PartsTable.xml): <PartsTable><Parts>..</Parts><Defaults>..</Defaults><Scars>..</Scars>
	// <ShapeTypes>..</ShapeTypes><BodyMaterials>..</BodyMaterials><Substitutes>..</Substitutes><Effects>..</Effects></PartsTable>.
	[XmlRoot("PartsTable")]
	public class PartsContainer
	{
		public const string TableName = "PartsTable";

		[XmlArray("Parts"), XmlArrayItem("Parts", typeof(PartsData))]
		public List<PartsData> listParts = new List<PartsData>();

		// A default part per type (Name of a part, Type).
		[XmlArray("Defaults"), XmlArrayItem("Parts", typeof(PartsData))]
		public List<PartsData> listDefaults = new List<PartsData>();

		[XmlArray("Scars"), XmlArrayItem("Scar", typeof(ScarData))]
		public List<ScarData> listScars = new List<ScarData>();

		[XmlArray("ShapeTypes"), XmlArrayItem("Body", typeof(PartsBodyData))]
		public List<PartsBodyData> listShapeType = new List<PartsBodyData>();

		[XmlArray("BodyMaterials"), XmlArrayItem("Material", typeof(PartsBodyMaterialData))]
		public List<PartsBodyMaterialData> listBodyMaterials = new List<PartsBodyMaterialData>();

		[XmlArray("Substitutes"), XmlArrayItem("Substitute", typeof(PartsSubstituteData))]
		public List<PartsSubstituteData> listSubstitutes = new List<PartsSubstituteData>();

		[XmlArray("Effects"), XmlArrayItem("Effect", typeof(PartsEffectData))]
		public List<PartsEffectData> effects = new List<PartsEffectData>();

		// Read from the build's PartsTable file, as the tables are; null when the build has none.
		public static PartsContainer Load()
		{
			string xml = TableFiles.ReadText(TableName, TableFiles.IsLocalBuild);
			return xml != null ? XmlUtil.Deserialize<PartsContainer>(xml) : null;
		}
	}
}
