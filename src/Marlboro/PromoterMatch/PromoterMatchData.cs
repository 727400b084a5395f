using System.Xml.Serialization;

namespace Marlboro.PromoterMatch
{
	// A promoter match: <Data ID="1" EntryTermsType="2" EntryTermsValue="3" PassFeeKind="C" PassFeeValue="50"
	// Name=".." Desc1=".." PosterBG="Promoter/Poster_01" PoseClipPC="Pose_01" PoseClipNPC="Pose_02"
	// RewardPackageID="701"/>: who may enter (a sponsor and its level; type 0: anyone), the fee, its texts and
	// poster, and its reward.
	public class PromoterMatchData
	{
		[XmlKey]
		[XmlAttribute("ID")] public int MatchId;

		[XmlAttribute("EntryTermsType")] public int EntryTerms_Type;
		[XmlAttribute("EntryTermsValue")] public int EntryTerms_Value;
		[XmlAttribute("PassFeeKind")] public string PassFee_Kind;
		[XmlAttribute("PassFeeValue")] public int PassFee_Value;
		[XmlAttribute("Name")] public string Match_Name;
		[XmlAttribute("Desc1")] public string Match_Desc1;
		[XmlAttribute("PosterBG")] public string PosterBG_Image;
		[XmlAttribute("PoseClipPC")] public string PosClip_PC;
		[XmlAttribute("PoseClipNPC")] public string PoseClip_NPC;
		[XmlAttribute("RewardPackageID")] public int Reward_PackageID;
	}
}
