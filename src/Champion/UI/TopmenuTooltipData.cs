/*
 * Holds one top-menu tooltip entry read from XML attributes. MenuStyleTable indexes these entries
 * by Value.
 */
namespace Champion.UI
{
	public class TopmenuTooltipData
	{
		[System.Xml.Serialization.XmlAttribute("Value")] public string Value;
		[System.Xml.Serialization.XmlAttribute("TooltipStringID")] public string TooltipStringID;
		[System.Xml.Serialization.XmlAttribute("ShortcutMode")] public string ShortcutMode;
		[System.Xml.Serialization.XmlAttribute("shortcutLocal")] public string shortcutLocal;
	}
}
