using System;

namespace IXVEVO.Omen.Onboarding
{
    public static class UserSession
    {
        /// <summary>Event which fires when userId is set or UserSession.RaiseUserIdChanged is called</summary>
        internal static event EventHandler<UserIdChangedEventArgs> UserIdChanged;
        /// <summary>Raises the UserIdChanged event</summary>
        /// <param name="userId">string value of userId which will be sent to UserIdChanged event consumers, null is handled correctly</param>
        public static void RaiseUserIdChanged(string userId)
        {
            RaiseUserIdChanged(new UserIdChangedEventArgs(userId));
        }
        /// <summary>Raises the UserIdChanged event</summary>
        /// <param name="userIdChangedEventArgs">Custom event argument to pass to UserIdChanged event consumers, must not be null</param>
        public static void RaiseUserIdChanged(UserIdChangedEventArgs userIdChangedEventArgs)
        {
            UserIdChanged?.Invoke(null, userIdChangedEventArgs);
        }
    }
}
