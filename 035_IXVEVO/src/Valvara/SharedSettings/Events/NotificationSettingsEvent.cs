using System.Collections.ObjectModel;
using IXVEVO.Valvara.SharedSettings.Models;
using Prism.Events;

namespace IXVEVO.Valvara.SharedSettings.Events
{
    public class NotificationSettingsEvent : PubSubEvent<ObservableCollection<NotificationSettings>>
    {
    }
}
