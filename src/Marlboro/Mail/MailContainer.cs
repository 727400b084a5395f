/*
 * Holds the mail kind rows read from the mail XML, each keyed by its MailSubType; MailTable is
 * built on this container type.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.Mail
{
	/// <summary>
	/// &lt;MailTable&gt;&lt;MailSubTypes&gt;&lt;Data .../&gt;...&lt;/MailSubTypes&gt;&lt;/MailTable&gt;
	/// </summary>
	[XmlRoot("MailTable")]
	public class MailContainer
	{
		[XmlList]
		[XmlArray("MailSubTypes"), XmlArrayItem("Data", typeof(MailSubTypeData))]
		public List<MailSubTypeData> items = new List<MailSubTypeData>();
	}
}
