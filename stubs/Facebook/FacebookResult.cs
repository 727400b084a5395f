// Stand-in for the Facebook SDK: a Graph or app-request result (its error and the raw answer text).
using System.Collections.Generic;

namespace Facebook.Unity
{
    internal sealed class FacebookResult : IGraphResult, IAppRequestResult
    {
        public FacebookResult(string error)
        {
            Error = error;
            RawResult = "{\"error\":{\"message\":\"" + error + "\",\"type\":\"OAuthException\",\"code\":2500}}";
        }

        public string Error { get; private set; }

        public string RawResult { get; private set; }

        public bool Cancelled
        {
            get { return false; }
        }
    }
}
