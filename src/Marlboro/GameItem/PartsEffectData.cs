using System.Xml.Serialization;

namespace Marlboro.GameItem
{
	// An effect a part carries: <Effect PartsName="glove_01" EffectName="Fx_Glove_01"/>.
	public class PartsEffectData
	{
		[XmlAttribute("PartsName")] public string PartsName;
		[XmlAttribute("EffectName")] public string EffectName;
	}
}
