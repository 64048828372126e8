using System;

namespace GoogleAnalytics.Args
{
    /// <summary>
    /// Describes hit request failed event arguments.
    /// </summary>
    public sealed class RequestFailedArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RequestFailedArgs"/> class.
        /// </summary>
        /// <param name="request">The affected request.</param>
        /// <param name="error">The occurred error.</param>
        internal RequestFailedArgs(IGA4Request request, Exception error)
        {
            // Raised only for a hit's first five attempts. Error is the exception thrown while
            // sending; the hit is not re-queued.
            this.Error = error;
            this.Request = request;
        }

        /// <summary>
        /// Gets the occurred error.
        /// </summary>
        public Exception Error { get; private set; }

        /// <summary>
        /// Gets the affected request.
        /// </summary>
        public IGA4Request Request { get; private set; }
    }
}
