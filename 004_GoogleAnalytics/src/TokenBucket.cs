using System;

namespace GoogleAnalytics
{
    /// <summary>
    /// Starts full; capacity equals the initial token count.
    /// </summary>
    internal class TokenBucket
    {
        private readonly object locker = new object();
        private double capacity;
        private double tokens;
        private double fillRate;
        private DateTime timeStamp;

        /// <summary>
        /// Token bucket implementation, used to throttle client request to the GoogleAnalytics
        /// server. This prevents the throttling problems that occur when there are many requests
        /// over a short period of time setting up a single analytics client session.
        /// </summary>
        public TokenBucket(double tokens, double fillRate)
        {
            capacity = tokens;
            this.tokens = tokens;
            this.fillRate = fillRate;
            timeStamp = DateTime.UtcNow;
        }

        /// <summary>
        /// Method used to consume a 'token' by a client request, will return false if no
        /// tokens can be consumed.
        /// </summary>
        /// <param name="tokens">Amount of tokens to consume.</param>
        /// <returns>True if enough tokens to consume, false otherwise.</returns>
        public bool Consume(double tokens = 1)
        {
            lock (locker)
            {
                // Strictly greater, so the last token is never taken. Example: with 1.0 left,
                // Consume() fails.
                if (GetTokens() - tokens > 0)
                {
                    this.tokens -= tokens;
                    return true;
                }
                return false;
            }
        }

        private double GetTokens()
        {
            DateTime utcNow = DateTime.UtcNow;
            // While the bucket is full the timestamp is not moved. The next refill counts from it
            // and is capped at capacity, so idle time beyond full is not banked.
            if (tokens < capacity)
            {
                double newTokens = fillRate * (utcNow - timeStamp).TotalSeconds;
                tokens = Math.Min(capacity, tokens + newTokens);
                timeStamp = utcNow;
            }
            return tokens;
        }
    }
}
