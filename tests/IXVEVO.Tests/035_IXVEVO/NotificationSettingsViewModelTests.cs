using System.Collections.Generic;
using System.Linq;
using IXVEVO.Omen.SharedSettings.Models;
using IXVEVO.Omen.SharedSettings.Registry;
using IXVEVO.Omen.SharedSettings.ViewModels;
using Prism.Events;
using Xunit;

namespace IXVEVO.Tests.SharedSettings
{
    public class NotificationSettingsViewModelTests
    {
        private class FakeRegistry : IOmenRegistry
        {
            public UserNotificationSettings Stored = new UserNotificationSettings();
            public List<NotificationSettings> Written;

            public void SetValue(string keyName, object value) { }
            public object GetValue(string keyName, object defaultValue) => defaultValue;
            public UserNotificationSettings GetNotificationSettingsFromRegistry() => Stored;
            public bool UpdateNotificationEnabledSettingInRegistry(bool newValue) => true;
            public bool UpdateNotificationsSettingsInRegistry(List<NotificationSettings> list) { Written = list; return true; }
        }

        [Fact]
        public void StoredChoicesAreLoadedAndSavedBackUnchanged()
        {
            var registry = new FakeRegistry();
            registry.Stored.NotificationEnabled = true;
            registry.Stored.NotificationSettings = new List<NotificationSettings>
            {
                new NotificationSettings { Category = "ALERTS_AND_EVENTS", EnableNotification = false, AlertStyle = "TOAST" },
                new NotificationSettings { Category = "APP_UPDATES", EnableNotification = true, AlertStyle = "FLOATING" },
            };

            var vm = new NotificationSettingsViewModel(registry, new EventAggregator());
            Assert.Equal((int)UserNotificationValues.NOTIFICATION_DISABLED, vm.AlertsAndEventsValue);
            Assert.Equal((int)UserNotificationValues.FLOATING_WINDOW, vm.AppUpdateValue);
            Assert.Equal((int)UserNotificationValues.COMBINED, vm.FeatureUpdateValue);

            vm.SelectionChangedCommand.Execute("Notification_AlertsEvents");

            var written = registry.Written.ToDictionary(s => s.Category);
            Assert.False(written["ALERTS_AND_EVENTS"].EnableNotification);
            Assert.Equal("FLOATING", written["APP_UPDATES"].AlertStyle);
            Assert.True(written["FEATURE_UPDATES"].EnableNotification);
            Assert.Equal("ALL", written["FEATURE_UPDATES"].AlertStyle);
        }
    }
}
