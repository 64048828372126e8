/*
 * Logging helpers that extend any object for the rewards code.
 */
using System.Runtime.CompilerServices;
using System.Text;
using IXVEVO.Omen.Core.Common.Extensions;
using Versus;

namespace IXVEVO.Omen.Background.RewardsBg.Extensions
{
    internal static class RewardsLoggingExtensions
    {
        /// <summary>
        /// Through CallerMemberName, errorMessagePrefix defaults to the calling member's name and
        /// is passed as LogError's second argument.
        /// </summary>
        internal static void LogRewardsNetRequestStatusError(this object source, NetRequestStatus netRequestStatus, [CallerMemberName] string errorMessagePrefix = "")
        {
            // A status without an error logs nothing, so callers can pass every response.
            if (!netRequestStatus.HasError)
            {
                return;
            }

            var errorText = new StringBuilder()
                .Append("ErrorCode: ").Append(netRequestStatus.error.code);
            // With code 5 and an empty message, the logged text is just "ErrorCode: 5".
            if (!string.IsNullOrEmpty(netRequestStatus.error.message))
            {
                errorText.Append(" ErrorMessage: ").Append(netRequestStatus.error.message);
            }
            source.LogError(errorText.ToString(), errorMessagePrefix);
        }

        internal static void LogRewardsTrace(this object source, [CallerMemberName] string callerMemberName = "")
        {
        }
    }
}
