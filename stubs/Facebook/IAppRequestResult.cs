// Stand-in for the Facebook SDK: Facebook.Unity.IAppRequestResult (an app request's answer).
namespace Facebook.Unity
{
    public interface IAppRequestResult : IResult
    {
    }
}
