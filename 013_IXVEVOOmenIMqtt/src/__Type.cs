/*
 * Groups shared string constants for subscribe and unsubscribe request types and for success and
 * failure statuses.
 */
namespace IXVEVO.Omen.IMqtt
{
    public static class Type
    {
        /// <summary>
        /// These are static readonly rather than const, so callers read them at run time instead of
        /// compiling in copies.
        /// </summary>
        public static readonly string SUBSCRIBE = "SUBSCRIBE";
        public static readonly string UNSUBSCRIBE = "UNSUBSCRIBE";
    }

    public static class Status
    {
        public static readonly string SUCCESS = "SUCCESS";
        public static readonly string FAILURE = "FAILURE";
    }
}
