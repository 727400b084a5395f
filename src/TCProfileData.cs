/*
 * Flat profile records built from a ProfileData, plus a ranking subclass that adds rank type, rank
 * and score. The copying constructor takes the name, image address, country, level, member index
 * and intro message as they are. The parameterless constructors leave every property at its
 * default.
 */
using System;
using MaldivesUnity.LitJson;

[Serializable]
public class TCProfileData
{
    public static readonly string NOT_FOUND_IMAGE_URL = "http://images.studio.example/404";

    public TCProfileData(Marlboro.UserData.ProfileData userProfile)
    {
        this.DisplayName   = userProfile.UserName;
        this.ThumbnailUrl  = userProfile.ProfileImageUrl;
        this.Country       = userProfile.Country;
        this.Level         = userProfile.Level;
        this.MemberIdx     = userProfile.MemberIdx;
        // The intro message is copied unmasked, unlike PcCharacterData.Reply, which masks banned
        // words.
        this.Reply         = userProfile.IntroMessage;
    }

    public TCProfileData()
    {
    }

    public string DisplayName { get; set; }
    public string ThumbnailUrl { get; set; }
    public string Country { get; set; }
    public int Level { get; set; }
    public long MemberIdx { get; set; }
    public string Reply { get; set; }

    /// <summary>
    /// Prints only the name, image address and member index.
    /// </summary>
    public override string ToString()
    {
        return string.Format("DISPNAME : {0}, THUMBNAIL_URL : {1}, MemberIdx : {2}", DisplayName, ThumbnailUrl, MemberIdx);
    }
}

// ranking profile
[Serializable]
public class TCRankingProfile : TCProfileData
{
    public TCRankingProfile()
    {
    }

    /// <summary>
    /// Reuses the base copy; RankType, Rank and Score stay at their defaults until set.
    /// </summary>
    public TCRankingProfile(Marlboro.UserData.ProfileData profile)
        : base(profile)
    {
    }

    public RankingType RankType { get; set; }
    public int Rank { get; set; }
    public long Score { get; set; }
}
