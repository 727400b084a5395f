/// <summary>
/// One serialized step of a mega punch production list: a type and a name.
/// </summary>
[System.Serializable]
public class MegaPunchProductionInfo
{
    public MegaPunchProductionType type;
    public string productionName;
}
