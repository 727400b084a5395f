using System.Xml.Serialization;

namespace Marlboro.Mail
{
	/// <summary>
	/// How a kind of mail shows: the string ids of its sender's name and of its text, and the sender's icon.
	/// &lt;Data SubType=".." SenderNameId=".." ContentsId=".." SenderIcon=".."/&gt;
	/// </summary>
	public class MailSubTypeData
	{
		[XmlKey]
		[XmlAttribute("SubType")] public MailSubType subType;
		[XmlAttribute("SenderNameId")] public string senderNameId;
		[XmlAttribute("ContentsId")] public string contentsId;
		[XmlAttribute("SenderIcon")] public string senderIcon;
	}
}
