// Stand-in for the Adjust SDK: com.adjust.sdk.AdjustEnvironment (which Adjust backend the events are for).
namespace com.adjust.sdk
{
    public enum AdjustEnvironment
    {
        Sandbox,
        Production,
    }
}
