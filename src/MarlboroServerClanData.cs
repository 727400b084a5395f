/// <summary>
/// Clan role ranks from Visitor 0 to Master 2, and a clan's phase moves from Ready to End.
/// </summary>
public enum ClanMemberState
{
    Visitor = 0,
    Member = 1,
    Master = 2,
}

public enum ClanState
{
    Invalid = 0,
    Ready = 1,
    Start = 2,
    End = 3,
}
