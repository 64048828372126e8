/*
 * Defines the launcher service's application error codes, each built by
 * ErrorParser.ServiceApplicationErrorCode from a small index, and maps each code to a short
 * message. LauncherResult.GetFriendlyStatusMessage looks up a status in ErrorMessages once
 * ErrorParser reports it as an application error code.
 */
using System.Collections.Generic;
using static Ixvevo.Bridge.Client.Error.ErrorParser;

namespace Ixvevo.Bridge.Client.SDKs.LauncherSDK.Enums
{
    /// <summary>
    /// LauncherService errors
    /// </summary>
    public sealed class LauncherServiceErrors
    {
        /// <summary>
        /// Constructor of Launcher service errors
        /// </summary>
        public LauncherServiceErrors()
        {
        }

        /// <summary>
        /// These fields are static but not readonly, and ErrorMessages copies their values when the
        /// class is initialized, so reassigning one later leaves the dictionary keys unchanged.
        /// </summary>
        public static int FunctionNotFoundError = ServiceApplicationErrorCode(1);
        public static int InternalError = ServiceApplicationErrorCode(2);
        public static int ApplicationNotFoundError = ServiceApplicationErrorCode(3);
        public static int UserIsNotInAdministratorGroupError = ServiceApplicationErrorCode(4);
        public static int ApplicationIsNotTrusted = ServiceApplicationErrorCode(5);
        public static int CannotLaunchProcess = ServiceApplicationErrorCode(6);

        /// <summary>
        /// GetFriendlyStatusMessage reads this with the indexer, so every code it treats as an
        /// application error needs an entry here.
        /// </summary>
        public static readonly Dictionary<int, string> ErrorMessages = new Dictionary<int, string>()
        {
            {FunctionNotFoundError, "function is not supported"},
            {InternalError, "internal service error"},
            {ApplicationNotFoundError, "application not found"},
            {UserIsNotInAdministratorGroupError, "user is not admin"},
            {ApplicationIsNotTrusted, "application is not trusted"},
            { CannotLaunchProcess, "cannot launch the process"}
        };
    }
}
