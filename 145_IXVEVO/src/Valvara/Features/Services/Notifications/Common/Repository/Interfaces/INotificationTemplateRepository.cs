/*
 * Declares storage for notification templates, looked up by category and subcategory, with bulk
 * add, full read and clear returning bool success.
 */
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Notifications.Common.Repository.Interfaces
{
    public interface INotificationTemplateRepository
    {
        NotificationTemplate GetNotificationTemplate(string category, string subCategory);

        bool Add(List<NotificationTemplate> notificationTemplateList);

        List<NotificationTemplate> Get();

        bool DeleteAll();
    }
}
