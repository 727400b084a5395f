// Stand-in for the Facebook SDK: Facebook.Unity.IGraphResult (a Graph API answer).
namespace Facebook.Unity
{
    public interface IGraphResult : IResult
    {
    }
}
