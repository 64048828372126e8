/*
 * Bindable view model for one notification category that also serves as the JSON shape for alert
 * style, category and enable flag. At construction it resolves the event aggregator from the
 * service locator. MenuClickCommand publishes the clicked menu string through
 * NotificationMenuClickHandlerEvent. The static converter maps a collection of these items to a
 * list of UserNotificationSettings, upper-casing the alert style.
 */
using CommonServiceLocator;
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Models;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace IXVEVO.UnifiedLogin.Utilities
{
    public class NotificationSettings : BindableBase
    {
        private readonly IEventAggregator _eventAggregator;
        public const int NOTIFICATION_CATEGORY_COUNT = 4;

        public DelegateCommand<string> MenuClickCommand { get; set; }

        public NotificationSettings()
        {
            MenuClickCommand = new DelegateCommand<string>(MenuClickCommandExecute);
            
            // ServiceLocator.Current must be set before any instance is created. This includes
            // instances that Json.NET builds through this public constructor during
            // deserialization.
            _eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
            
        }

        /// <summary>
        /// The empty default keeps ToUpper in the converter from failing when the JSON omits the
        /// field.
        /// </summary>
        [JsonProperty("alertStyle")]
        public string AlertStyle { get; set; } = string.Empty;

        private bool _isFloatNotificationSelected;
        private string _category;
        private string _categoryToDisplay;
        private string _notificationDetailsText;
        private bool _enableNotification = true;
        private bool _isToastNotificationSelected = true;

        public string CategoryToDisplay
        {
            get => _categoryToDisplay;
            set => SetProperty(ref _categoryToDisplay, value);
        }
        public string NotificationDetailsText
        {
            get => _notificationDetailsText;
            set => SetProperty(ref _notificationDetailsText, value);
        }

        [JsonProperty("category")]
        public string Category
        {
            get => _category;
            set => SetProperty(ref _category, value);
        }

        [JsonProperty("enableAlerts")]
        public bool EnableNotification
        {
            get => _enableNotification;
            set
            {
                // SetProperty returns false when the value is unchanged. The extra raise then
                // notifies anyway, so bound controls re-read the value after every assignment.
                if (!SetProperty(ref _enableNotification, value))
                {
                    RaisePropertyChanged("EnableNotification");
                }
            }
        }

        public bool IsToastNotificationSelected
        {
            get => _isToastNotificationSelected;
            set
            {
                // On a change, SetProperty already notifies, so the next line sends a second
                // notification. When the value is unchanged, that line sends the only
                // notification.
                SetProperty(ref _isToastNotificationSelected, value);
                RaisePropertyChanged("IsToastNotificationSelected");
            }
        }

        public bool IsFloatNotificationSelected
        {
            get => _isFloatNotificationSelected;
            set
            {
                // Same double notification as IsToastNotificationSelected.
                SetProperty(ref _isFloatNotificationSelected, value);
                RaisePropertyChanged("IsFloatNotificationSelected");
            }
        }

        private void MenuClickCommandExecute(string menu)
        {
            // The menu string is published as is; subscribers interpret it.
            _eventAggregator.GetEvent<NotificationMenuClickHandlerEvent>().Publish(menu);
        }

        public static List<UserNotificationSettings> ConvertToUpdateUserNotificationSettings(ObservableCollection<NotificationSettings> unifiedNotificationSettings)
        {
            List<UserNotificationSettings> updateUserNotificationSettingsList = new List<UserNotificationSettings>();
            foreach (NotificationSettings notificationSettings in unifiedNotificationSettings)
            {
                // ToUpper uses the current culture, so 'toast' becomes 'TOAST'. An empty input
                // collection gives an empty list.
                UserNotificationSettings userNotificationSettings = new UserNotificationSettings()
                {
                    AlertStyle = notificationSettings.AlertStyle.ToUpper(),
                    Category = notificationSettings.Category,
                    EnableNotification = notificationSettings.EnableNotification
                };
                updateUserNotificationSettingsList.Add(userNotificationSettings);
            }
            return updateUserNotificationSettingsList;
        }
    }
}
