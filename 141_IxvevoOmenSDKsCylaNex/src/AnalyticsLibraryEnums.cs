/*
 * Shared constants: a mutable static eventName, initialization result codes, and the custom
 * dimension indices that the builder extensions cast to int.
 */
namespace Ixvevo.Omen.SDKs.CylaNex
{
    public static class AnalyticsLibraryEnums
    {
        public static string eventName = "gameLauncher";

        internal enum AnalyticsInitializationValue
        {
            AnalyticsInitialized = 0,
            AnalyticsEmbargoFailure = 1,
            AnalyticsTrackerFailure = 2,
            AnalyticsUnknownFailure = 3
        }

        public enum SharedCustomDimensionNames
        {
            ModuleName = 19,
            PayloadSourceRole = 60
        }
    }
}
