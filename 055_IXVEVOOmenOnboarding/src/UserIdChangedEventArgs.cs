using System;

namespace IXVEVO.Omen.Onboarding
{
    /// <summary>Represents user id change data for UserIdChanged event consumers. Create instance and ensure UserId is not null.</summary>
    public sealed class UserIdChangedEventArgs : EventArgs
    {
        /// <summary>Constructor that sets UserId to string.empty if userId param is null</summary>
        public UserIdChangedEventArgs(string userId)
        {
            UserId = userId ?? string.Empty;
        }

        /// <summary>The userId last seen to be set during this session's life.</summary>
        public string UserId { get; }
    }
}
