using System;
using System.Reflection;

namespace IXVEVO.Omen.Core.Utilities
{
    /// <summary>
    /// Version of the running application.
    /// </summary>
    public static class AssemblyHelper
    {
        /// <summary>
        /// Replaceable so that callers can be run without an entry assembly.
        /// </summary>
        public static Func<Assembly> GetEntryAssembly { get; set; } = Assembly.GetEntryAssembly;

        /// <summary>
        /// True when the application's version is at least the given one; an unreadable version gives false.
        /// </summary>
        public static bool IsReleaseVersionGreaterThanOrEqualTo(string version)
        {
            if (!Version.TryParse(version, out Version minimum))
            {
                return false;
            }
            Version current = GetEntryAssembly.Invoke()?.GetName().Version;
            return current != null && current >= minimum;
        }
    }
}
