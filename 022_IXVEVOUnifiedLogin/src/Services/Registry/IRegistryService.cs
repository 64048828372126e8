using System.Collections.Generic;
using System.Collections.ObjectModel;
using IXVEVO.UnifiedLogin.Utilities;

namespace IXVEVO.UnifiedLogin.Services.Registry
{
    public interface IRegistryService
    {
        List<NotificationSettings> GetNotificationSettingsFromRegistry();
        bool UpdateNotificationsSettingsInRegistry(ObservableCollection<NotificationSettings> notificationSettingsList);
    }
}
