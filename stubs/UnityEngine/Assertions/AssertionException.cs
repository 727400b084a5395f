// Stand-in for the Unity engine: UnityEngine.Assertions.AssertionException (a failed Assert).
using System;

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        private readonly string userMessage;

        public AssertionException(string message, string userMessage)
            : base(message)
        {
            this.userMessage = userMessage;
        }

        public override string Message
        {
            get
            {
                string m = base.Message;
                if (userMessage != null)
                    m = userMessage + "\n" + m;
                return m;
            }
        }
    }
}
