using IXVEVO.Omen.Features.Services.Notifications.Common.Utility;
using Xunit;

namespace IXVEVO.Tests.NotificationsCommon
{
    public class NotificationBlocklistTests
    {
        private class BlocklistFromValue : NotificationSettingsUtility
        {
            private readonly string _value;

            public BlocklistFromValue(string value)
            {
                _value = value;
            }

            public override string ReadValueFromRegistry(string keyName) => _value;
        }

        [Fact]
        public void BlockedCategoriesAreHiddenAndABrokenListHidesEverything()
        {
            Assert.True(new BlocklistFromValue(null).IsNotificationEligibleToShow("GALLERY"));

            var gallery = new BlocklistFromValue("[\"GALLERY\"]");
            Assert.False(gallery.IsNotificationEligibleToShow("GALLERY"));
            Assert.True(gallery.IsNotificationEligibleToShow("gallery"));

            Assert.False(new BlocklistFromValue("[\"ALL\"]").IsNotificationEligibleToShow("APP_UPDATES"));
            Assert.False(new BlocklistFromValue("not json").IsNotificationEligibleToShow("APP_UPDATES"));
        }
    }
}
