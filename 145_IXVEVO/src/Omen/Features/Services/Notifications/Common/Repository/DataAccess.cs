namespace IXVEVO.Omen.Features.Services.Notifications.Common.Repository
{
    /// <summary>
    /// Names used when reading from the notification repositories.
    /// </summary>
    public static class DataAccess
    {
        /// <summary>
        /// Sort directions as GetInAppNotifications takes them.
        /// </summary>
        public static class SortOrderBy
        {
            public const string DESC = "DESC";
        }
    }
}
