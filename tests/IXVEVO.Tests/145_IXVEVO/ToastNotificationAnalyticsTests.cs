using IXVEVO.Omen.Features.Services.Notifications.Common.Models;
using Xunit;

namespace IXVEVO.Tests.NotificationsCommon
{
    public class ToastNotificationAnalyticsTests
    {
        [Fact]
        public void ARestoredRecordKeepsItsStringId()
        {
            var record = new ToastNotificationAnalytics();

            // The repository fills a read row back one typed column at a time.
            record.SetProperty("ID", "toast-42");
            record.SetProperty("ToastClick", 3L);

            Assert.Equal("toast-42", record.ID);
            Assert.Equal(3L, record.ToastClick);
        }
    }
}
