using Marlboro.Xml;

namespace Marlboro.Mail
{
	/// <summary>
	/// The kinds of mail and how each shows, by MailSubType.
	/// </summary>
	public class MailTable : BaseTable<MailSubType, MailSubTypeData, MailContainer, MailTable>
	{
	}
}
