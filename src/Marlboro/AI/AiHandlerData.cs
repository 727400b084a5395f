using System.Xml.Serialization;

namespace Marlboro.AI
{
	// A named tuning value of the AI: <Handler Key="CancelTimeOffset" Value="0.1"/>.
	public class AiHandlerData
	{
		[XmlAttribute("Key")] public string key;
		[XmlAttribute("Value")] public string value;
	}
}
