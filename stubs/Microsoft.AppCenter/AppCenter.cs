// Stands in for Microsoft.AppCenter (AppCenter, LogLevel). Plain stand-in: the telemetry
// service is never reached and nothing is sent.
using System;
using System.Threading.Tasks;

namespace Microsoft.AppCenter
{
    public enum LogLevel
    {
        Verbose = 2
    }

    public static class AppCenter
    {
        public static LogLevel LogLevel { get; set; }

        public static void Start(string appSecret, params Type[] services)
        {
        }

        public static Task SetEnabledAsync(bool enabled)
        {
            return Task.CompletedTask;
        }

        public static void SetCountryCode(string countryCode)
        {
        }

        public static void SetUserId(string userId)
        {
        }
    }
}
