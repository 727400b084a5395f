/*
 * A string container whose Language override returns whatever language Set last stored.
 */
using System.Xml.Serialization;
using UnityEngine;

using Marlboro.Xml;
using Marlboro.StringTable;

[XmlRoot("Items")]
public class SystemStringContainer : StringBaseContainer
{
	LangId language;
	
	public override LangId Language {
		get {
			return language;
		}
	}
	
	public void Set(LangId lang) {
		language = lang;
	}
}
