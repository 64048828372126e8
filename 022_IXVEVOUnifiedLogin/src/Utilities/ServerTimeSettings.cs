/*
 * Holds the wait time in seconds that SettingsDataProvider reads from JSON.
 */
namespace IXVEVO.UnifiedLogin.Utilities
{
    public class ServerTimeSettings
    {
        public int WaitTimeInSeconds { get; set; }
    }
}
