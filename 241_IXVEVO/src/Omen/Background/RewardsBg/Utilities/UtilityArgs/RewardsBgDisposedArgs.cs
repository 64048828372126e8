using System.Threading;

namespace IXVEVO.Omen.Background.RewardsBg.Utilities.UtilityArgs
{
    /// <summary>
    /// Thread safe arguments to dispose Rewards Background
    /// </summary>
    public class RewardsBgDisposedArgs
    {
        /// <summary>
        /// Cancellation token
        /// </summary>
        public CancellationTokenSource cts;
        /// <summary>
        /// Lock to dispose Rewards Bg object thread safely
        /// </summary>
        public readonly object disposeLock;
        /// <summary>
        /// Flag indicating this object is going to be disposed
        /// </summary>
        public bool isDisposed;

        /// <summary>
        /// Constructor to initilize the attributes
        /// </summary>
        public RewardsBgDisposedArgs()
        {
            // No cancellation source exists until one is assigned. Code that reads cts must allow
            // for null.
            this.cts = null;
            this.disposeLock = new object();
            // Readers and writers of isDisposed and cts are meant to hold disposeLock, since the
            // fields are plain and not volatile.
            this.isDisposed = false;
        }
    }
}
