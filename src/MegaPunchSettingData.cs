public enum MegaPunchProductionType
{
    Sequence,
    Action,
    RandomAction,
    Damage,
    Message,
    RestoreBackground,
    Effect,
    DestroyEffect,
}

[System.Serializable]
public class MegaPunchProductionInfo
{
    public MegaPunchProductionType type;
    public string productionName;
}
