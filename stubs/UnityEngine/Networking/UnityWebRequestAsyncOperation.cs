// Stand-in for the Unity engine: UnityEngine.Networking.UnityWebRequestAsyncOperation (done when its request is).
namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        private bool raised;

        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
        }

        public UnityWebRequest webRequest { get; internal set; }

        // Polled on the frame loop: the completed event is raised there, once the request is done.
        protected internal override bool CheckDone()
        {
            if (!webRequest.isDone)
                return false;
            if (!raised)
            {
                raised = true;
                Complete();
            }
            return true;
        }

        public override float progress
        {
            get { return webRequest.isDone ? 1f : 0f; }
        }
    }
}
