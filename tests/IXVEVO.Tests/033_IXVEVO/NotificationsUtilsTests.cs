using System;
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;
using IXVEVO.Omen.Features.Services.Notifications.Module.Utilities;
using Xunit;

namespace IXVEVO.Tests.NotificationsModule
{
    /// <summary>
    /// Rules of the notification centre (NotificationsUtils) that need no window or server.
    /// </summary>
    public class NotificationsUtilsTests
    {
        private static long SecondsAgo(double seconds) => DateTimeOffset.UtcNow.ToUnixTimeSeconds() - (long)seconds;

        [Fact]
        public void GetElapsedDuration_PicksTheLabelBucketForTheAgeOfTheNotification()
        {
            const double day = 86400;
            Assert.Equal("JustNow", NotificationsUtils.GetElapsedDuration(SecondsAgo(10)));
            Assert.Equal("OneMinuteAgo", NotificationsUtils.GetElapsedDuration(SecondsAgo(90)));
            Assert.Equal("MinutesAgo", NotificationsUtils.GetElapsedDuration(SecondsAgo(30 * 60)));
            Assert.Equal("OneHourAgo", NotificationsUtils.GetElapsedDuration(SecondsAgo(90 * 60)));
            Assert.Equal("HoursAgo", NotificationsUtils.GetElapsedDuration(SecondsAgo(5 * 3600)));
            Assert.Equal("OneDayAgo", NotificationsUtils.GetElapsedDuration(SecondsAgo(1.5 * day)));
            Assert.Equal("DaysAgo", NotificationsUtils.GetElapsedDuration(SecondsAgo(4 * day)));
            Assert.Equal("OneWeekAgo", NotificationsUtils.GetElapsedDuration(SecondsAgo(10 * day)));
            Assert.Equal("WeeksAgo", NotificationsUtils.GetElapsedDuration(SecondsAgo(20 * day)));
            Assert.Equal("OneMonthAgo", NotificationsUtils.GetElapsedDuration(SecondsAgo(45 * day)));
            Assert.Equal("MonthsAgo", NotificationsUtils.GetElapsedDuration(SecondsAgo(100 * day)));
            Assert.Equal("OneYearAgo", NotificationsUtils.GetElapsedDuration(SecondsAgo(400 * day)));
            Assert.Equal("YearsAgo", NotificationsUtils.GetElapsedDuration(SecondsAgo(800 * day)));
        }

        [Fact]
        public void GetImageIdFromAdditionalProp_PrefersAdditionalProps_FallsBackToContent_NullWithoutId()
        {
            var fromProps = new Notification
            {
                AdditionalProps = "{\"id\":\"img-1\"}",
                Content = "{\"AdditionalProps\":{\"id\":\"img-2\"}}"
            };
            Assert.Equal("img-1", NotificationsUtils.GetImageIdFromAdditionalPropOfNotification(fromProps));

            var fromContent = new Notification
            {
                AdditionalProps = " ",
                Content = "{\"AdditionalProps\":{\"id\":\"img-2\"}}"
            };
            Assert.Equal("img-2", NotificationsUtils.GetImageIdFromAdditionalPropOfNotification(fromContent));

            var noId = new Notification { AdditionalProps = "{\"other\":\"x\"}" };
            Assert.Null(NotificationsUtils.GetImageIdFromAdditionalPropOfNotification(noId));
            Assert.Null(NotificationsUtils.GetImageIdFromAdditionalPropOfNotification(null));
        }

        [Fact]
        public void GetImageIdFromAdditionalProp_BlankPropsAndNoPropsInContent_ReturnsNull()
        {
            var noPropsInContent = new Notification { AdditionalProps = "", Content = "{\"Title\":\"t\"}" };
            Assert.Null(NotificationsUtils.GetImageIdFromAdditionalPropOfNotification(noPropsInContent));

            var emptyContent = new Notification { AdditionalProps = null, Content = "" };
            Assert.Null(NotificationsUtils.GetImageIdFromAdditionalPropOfNotification(emptyContent));
        }
    }
}
