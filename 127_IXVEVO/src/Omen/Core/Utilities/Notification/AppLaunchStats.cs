namespace IXVEVO.Omen.Core.Utilities.Notification
{
    /// <summary>
    /// Launch counts and first/last launch timestamps of the app over a number of days, sent
    /// with a notification request.
    /// </summary>
    public class AppLaunchStats
    {
        public int Day { get; set; }

        public long LaunchCount { get; set; }

        public long FirstLaunchTs { get; set; }

        public long LastLaunchTs { get; set; }
    }
}
