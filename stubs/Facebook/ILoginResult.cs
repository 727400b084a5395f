// Stand-in for the Facebook SDK: Facebook.Unity.ILoginResult (the sign-in's answer: the token, or cancelled).
namespace Facebook.Unity
{
    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }
}
