// Stand-in for the Adjust SDK: com.adjust.sdk.AdjustLogLevel (how much the SDK logs).
namespace com.adjust.sdk
{
    public enum AdjustLogLevel
    {
        Verbose = 1,
        Debug,
        Info,
        Warn,
        Error,
        Assert,
        Suppress,
    }
}
