/*
 * Maps a server stack choice to the base API URL for that environment: Dev and Staging get their
 * own addresses, and Production or any other value gets the production URL.
 */
using System.Collections.Generic;
using IXVEVO.Omen.SharedSettings.Enums;

namespace IXVEVO.Omen.SharedSettings.Services
{
    /// <summary>
    /// Get Base URL for Stack
    /// </summary>
    internal static class ApiConfig
    {
        private const string DEV_URL = "https://sandbox.api-stack.example/api";
        private const string STAGE_URL = "https://staging.api-stack.example/api";
        private const string PROD_URL = "https://www.api-stack.example/api";
        public static string GetBaseUrl(ServerStack serverStack)
        {
            string baseUrl;
            switch (serverStack)
            {
                case ServerStack.Dev: baseUrl = DEV_URL; break;
                case ServerStack.Staging: baseUrl = STAGE_URL; break;
                // Unlisted values, including casts of undefined numbers to the enum, also land
                // here.
                case ServerStack.Production:
                default: baseUrl = PROD_URL; break;
            }
            return baseUrl;
        }
    }
}
