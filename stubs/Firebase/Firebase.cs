// Stand-in for the Firebase Unity SDK: FirebaseApp's dependency check and FirebaseMessaging's events.
using System;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available
    }

    public sealed class FirebaseApp
    {
        /// <summary>
        /// Nothing has to be installed here, so the check completes at once as available.
        /// </summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            Console.WriteLine("[Firebase] dependencies checked: Available");
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.Messaging
{
    public sealed class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; private set; }
    }

    public sealed class MessageReceivedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// There is no messaging server here: handlers are kept, but no registration token is issued
    /// and no message arrives.
    /// </summary>
    public static class FirebaseMessaging
    {
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived;
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
    }
}
