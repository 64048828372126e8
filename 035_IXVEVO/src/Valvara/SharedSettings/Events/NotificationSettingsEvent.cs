/*
 * Prism event whose payload is a whole observable collection of NotificationSettings objects.
 */
using System.Collections.ObjectModel;
using IXVEVO.Omen.SharedSettings.Models;
using Prism.Events;

namespace IXVEVO.Omen.SharedSettings.Events
{
    public class NotificationSettingsEvent : PubSubEvent<ObservableCollection<NotificationSettings>>
    {
    }
}
