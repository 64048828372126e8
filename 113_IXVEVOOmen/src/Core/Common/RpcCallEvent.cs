using System.Runtime.CompilerServices;

namespace IXVEVO.Omen.Core.Common
{
    /// <summary>
    /// App Center event sent when a call to a device or service fails.
    /// </summary>
    public static class RpcCallEvent
    {
        public const string EventName = "RpcCallEvent";

        /// <summary>
        /// The calling source file, passed on as the event's source property.
        /// </summary>
        public static string SourceFormat([CallerFilePath] string sourceFilePath = "")
        {
            return sourceFilePath;
        }
    }
}
