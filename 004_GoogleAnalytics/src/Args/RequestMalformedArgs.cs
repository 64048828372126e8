using System;

namespace GoogleAnalytics.Args
{
    /// <summary>
    /// Describes hit request malformed event arguments.
    /// </summary>
    public sealed class RequestMalformedArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RequestMalformedArgs"/> class.
        /// </summary>
        /// <param name="request">The affected request.</param>
        /// <param name="httpStatusCode">The set HTTP status code.</param>
        internal RequestMalformedArgs(IGA4Request request, int httpStatusCode)
        {
            // Raised for a non-success response during a hit's first five attempts. The code is
            // the numeric HTTP status, for example 400.
            this.HttpStatusCode = httpStatusCode;
            this.Request = request;
        }

        /// <summary>
        /// Gets the set HTTP status code.
        /// </summary>
        public int HttpStatusCode { get; private set; }

        /// <summary>
        /// Gets the affected request.
        /// </summary>
        public IGA4Request Request { get; private set; }
    }
}
