using System.Xml.Serialization;

using Marlboro.Xml;

namespace Marlboro.Clan
{
	/// <summary>
	/// The clan's daily box for a league tier grade: the reward package it gives.
	/// &lt;Data TierGrade=".." PackageID=".."/&gt;
	/// </summary>
	public class DailyClanRewardData
	{
		[XmlKey]
		[XmlAttribute("TierGrade")] public int TierGrade;
		[XmlAttribute("PackageID")] public int PackageID;
	}
}
