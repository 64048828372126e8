/*
 * Declares storage for per-category notification settings: lookup by category, bulk add, full
 * read, clear and update. Update takes the alert style and the enable flag as strings, not a bool.
 */
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Notifications.Common.Repository.Interfaces
{
    public interface INotificationSettingsRepository
    {
        OmenNotificationSettings GetNotificationSettings(string category);

        bool Add(List<OmenNotificationSettings> notificationSettingsList);

        List<OmenNotificationSettings> GetSettingsFromTable();

        bool Update(string notificationCategory, string alertStyle, string enableNotification);

        bool DeleteAll();
    }
}
