/// <summary>
/// Uses the base production flow and adds no behaviour of its own.
/// </summary>
public class MegaPunchControl : MegaPunchHandler
{
    public MegaPunchControl(Character boxer)
        : base(boxer)
    {
        
    }
}
