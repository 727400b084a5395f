// Stand-in for the Facebook SDK: Facebook.Unity.FacebookDelegate<T> (the callback of an SDK call).
namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
}
