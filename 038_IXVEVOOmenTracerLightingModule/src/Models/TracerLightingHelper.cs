/*
 * Sends module errors to the shared OMEN event log. A call such as LogError("x") from ApplyClick
 * logs "TracerLightingModule (ApplyClick) : x".
 */
using IXVEVO.Omen.Core.Common.Utilities;
using System.Runtime.CompilerServices;

namespace IXVEVO.Omen.TracerLightingModule.Models
{
    public class TracerLightingHelper
    {
        /// <summary>
        /// Unified log processing
        /// </summary>
        /// <param name="msg"></param>
        public static void LogError(string msg, [CallerMemberName] string callerName = "")
        {
            OMENEventSource.Log.Error("TracerLightingModule (" + callerName + ") : " + msg);
        }
    }
}
