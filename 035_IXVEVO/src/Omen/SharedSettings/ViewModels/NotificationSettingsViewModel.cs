/*
 * Backs a notification settings view. It holds an on/off flag for all notifications and one
 * display choice for each of three categories: alerts and events, app updates and feature updates.
 * Each choice is stored as a UserNotificationValues integer. The constructor builds the four
 * selectable display types, then reads the saved settings through IOmenRegistry and turns each
 * category's enable flag and alert style string into that integer. The two commands go the other
 * way: they write the flag, or all three categories, back through IOmenRegistry, and publish a
 * NotificationSettingsEvent only when that write reports success.
 */
using IXVEVO.Omen.SharedSettings.Events;
using IXVEVO.Omen.SharedSettings.Models;
using IXVEVO.Omen.SharedSettings.Prism;
using IXVEVO.Omen.SharedSettings.Registry;
using IXVEVO.Omen.SharedSettings.Utilities;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Prism.Commands;

namespace IXVEVO.Omen.SharedSettings.ViewModels
{
    public class NotificationSettingsViewModel : BindableBase
    {
        public DelegateCommand IsCheckedChangedCommand { get; set; }
        /// <summary>
        /// Takes a category name, which must be a member name of
        /// Constants.NotificationGAClickAction.
        /// </summary>
        public DelegateCommand<string> SelectionChangedCommand { get; set; }

        private readonly IOmenRegistry _omenRegistry;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Starts true; loading can only turn it off, never back on.
        /// </summary>
        private bool _isNotificationEnabled = true;
        /// <summary>
        /// Category values start at 2 and keep it when the registry has no entry for that category
        /// or the read fails.
        /// </summary>
        private int _alertsAndEventsValue = 2;
        private int _appUpdateValue = 2;
        private int _featureUpdateValue = 2;

        private List<NotificationDisplayType> _notificationDisplayTypes;

        public NotificationSettingsViewModel(IOmenRegistry omenRegistry, IEventAggregator eventAggregator)
        {
            _omenRegistry = omenRegistry;
            _eventAggregator = eventAggregator;
            IsCheckedChangedCommand = new DelegateCommand(IsCheckedChangedCommandExecute);
            SelectionChangedCommand = new DelegateCommand<string>(SelectionChangedCommandExecute);
            // Each entry pairs a UserNotificationValues integer with its display text. The
            // AlertStyle integers are the same values the three category properties hold, which is
            // how SelectionChangedCommandExecute finds the display name of a selection.
            NotificationDisplayTypes = new List<NotificationDisplayType>()
            {
                new NotificationDisplayType()
                {
                    AlertStyle = (int)UserNotificationValues.COMBINED,
                    DisplayName = Properties.Resources.InAppAndDesktop_Text

                },
                 new NotificationDisplayType()
                {
                    AlertStyle = (int)UserNotificationValues.FLOATING_WINDOW,
                    DisplayName = Properties.Resources.InApp_Text

                },
                  new NotificationDisplayType()
                {
                    AlertStyle = (int)UserNotificationValues.TOAST_NOTIFICATION,
                    DisplayName = Properties.Resources.Desktop_Text

                },
                new NotificationDisplayType()
                {
                    AlertStyle = (int)UserNotificationValues.NOTIFICATION_DISABLED,
                    DisplayName = Properties.Resources.Disabled_Text

                }
            };
            // Loads last, overwriting the defaults set in the field initializers.
            LoadNotificationSettingsFromRegistry();
        }

        public List<NotificationDisplayType> NotificationDisplayTypes
        {
            get => _notificationDisplayTypes;
            set => SetProperty(ref _notificationDisplayTypes, value);
        }

        public bool IsNotificationEnabled
        {
            get => _isNotificationEnabled;
            set => SetProperty(ref _isNotificationEnabled, value);
        }
        public int AlertsAndEventsValue
        {
            get => _alertsAndEventsValue;
            set => SetProperty(ref _alertsAndEventsValue, value);
        }

        public int AppUpdateValue
        {
            get => _appUpdateValue;
            set => SetProperty(ref _appUpdateValue, value);
        }

        public int FeatureUpdateValue
        {
            get => _featureUpdateValue;
            set => SetProperty(ref _featureUpdateValue, value);
        }

        internal void LoadNotificationSettingsFromRegistry()
        {
            try
            {
                var notificationSettings = _omenRegistry.GetNotificationSettingsFromRegistry();
                // Only a false flag is copied; a true flag leaves IsNotificationEnabled as it is.
                if (!notificationSettings.NotificationEnabled)
                {
                    IsNotificationEnabled = false;
                }
                if (notificationSettings.NotificationSettings != null && notificationSettings.NotificationSettings.Count > 0)
                {
                    foreach (var item in notificationSettings.NotificationSettings)
                    {
                        // Categories are matched by exact string. Unknown categories are ignored,
                        // and if a category appears twice the later entry wins.
                        switch(item.Category) 
                        {
                            case "ALERTS_AND_EVENTS":
                                AlertsAndEventsValue = GetCurrentTypeValue(item);
                                break;
                            case "APP_UPDATES":
                                AppUpdateValue = GetCurrentTypeValue(item);
                                break;
                            case "FEATURE_UPDATES":
                                FeatureUpdateValue = GetCurrentTypeValue(item);
                                break;
                        }
                        
                    }
                }
                Log.Info("LoadNotificationSettingsFromRegistry");
            }
            catch (Exception ex)
            {
                // Any failure is only logged. Properties assigned before the exception keep their
                // new values and the rest keep their defaults.
                Log.Error("Exception in LoadNotificationSettingsFromServer with error " + ex.Message + ex.StackTrace);
            }
            
        }

        /// <summary>
        /// Turns a stored entry into a UserNotificationValues integer. A disabled entry maps to
        /// NOTIFICATION_DISABLED whatever its style. Otherwise "FLOATING" and "TOAST" map to their
        /// own types, and any other style, including null or "ALL", maps to COMBINED. For example,
        /// EnableNotification true with AlertStyle "TOAST" gives TOAST_NOTIFICATION.
        /// </summary>
        private int GetCurrentTypeValue(NotificationSettings item)
        {
            int currentValue = (int)UserNotificationValues.COMBINED;
            if (!item.EnableNotification)
            {
                currentValue = (int)UserNotificationValues.NOTIFICATION_DISABLED;
            }
            else
            {
                switch (item.AlertStyle)
                {
                    case "FLOATING":
                        currentValue = (int)UserNotificationValues.FLOATING_WINDOW;
                        break;
                    case "TOAST":
                        currentValue = (int)UserNotificationValues.TOAST_NOTIFICATION;
                        break;
                    default: currentValue = (int)UserNotificationValues.COMBINED;
                        break;
                }
            }           
            return currentValue;
        }

        /// <summary>
        /// Writes only the on/off flag; the category settings are left untouched.
        /// </summary>
        internal bool UpdateNotificationEnabledSettingsToRegistry()
        {       
            return _omenRegistry.UpdateNotificationEnabledSettingInRegistry(IsNotificationEnabled);

        }

        /// <summary>
        /// Writes all three categories from the current property values, not just the one that
        /// changed.
        /// </summary>
        internal bool UpdateNotificationSettingsToRegistry()
        {
            List<NotificationSettings> notificationSettings = new List<NotificationSettings>();
            // The disabled choice is stored as EnableNotification false, and its AlertStyle falls
            // through to ALL in GetAlertStyle.
            notificationSettings.Add(new NotificationSettings
            {
                Category = "ALERTS_AND_EVENTS",
                EnableNotification = !(AlertsAndEventsValue == (int)UserNotificationValues.NOTIFICATION_DISABLED),
                AlertStyle = GetAlertStyle(AlertsAndEventsValue)
            });
            notificationSettings.Add(new NotificationSettings
            {
                Category = "APP_UPDATES",
                EnableNotification = !(AppUpdateValue == (int)UserNotificationValues.NOTIFICATION_DISABLED),
                AlertStyle = GetAlertStyle(AppUpdateValue)
            });
            notificationSettings.Add(new NotificationSettings
            {
                Category = "FEATURE_UPDATES",
                EnableNotification = !(FeatureUpdateValue == (int)UserNotificationValues.NOTIFICATION_DISABLED),
                AlertStyle = GetAlertStyle(FeatureUpdateValue)
            });
            return _omenRegistry.UpdateNotificationsSettingsInRegistry(notificationSettings);
        }

        /// <summary>
        /// Maps back from the integer to the style string, the reverse of GetCurrentTypeValue.
        /// FLOATING_WINDOW and TOAST_NOTIFICATION give the enum names, which match the strings
        /// GetCurrentTypeValue looks for, while COMBINED and NOTIFICATION_DISABLED both give ALL.
        /// So the disabled state survives a save and reload only through the EnableNotification
        /// flag: NOTIFICATION_DISABLED is written as false plus ALL and read back as
        /// NOTIFICATION_DISABLED.
        /// </summary>
        private string GetAlertStyle(int currentTypeValue)
        {
            string alertValue = NotificationAlertType.ALL.ToString();
            if(currentTypeValue == (int)UserNotificationValues.FLOATING_WINDOW)
            {
                alertValue = NotificationAlertType.FLOATING.ToString();
            }
            else if (currentTypeValue == (int)UserNotificationValues.TOAST_NOTIFICATION)
            {
                alertValue = NotificationAlertType.TOAST.ToString();
            }
            return alertValue;
        }

        private void IsCheckedChangedCommandExecute()
        {
            // Subscribers hear of the change only if the registry write reports success. The
            // published collection holds the current category values, which this toggle does not
            // change.
            if (UpdateNotificationEnabledSettingsToRegistry())
            {
                ObservableCollection<NotificationSettings> notificationSettings = new ObservableCollection<NotificationSettings>();
                notificationSettings.Add(new NotificationSettings
                {
                    Category = "ALERTS_AND_EVENTS",
                    EnableNotification = !(AlertsAndEventsValue == (int)UserNotificationValues.NOTIFICATION_DISABLED),
                    AlertStyle = GetAlertStyle(AlertsAndEventsValue)
                });
                notificationSettings.Add(new NotificationSettings
                {
                    Category = "APP_UPDATES",
                    EnableNotification = !(AppUpdateValue == (int)UserNotificationValues.NOTIFICATION_DISABLED),
                    AlertStyle = GetAlertStyle(AppUpdateValue)
                });
                notificationSettings.Add(new NotificationSettings
                {
                    Category = "FEATURE_UPDATES",
                    EnableNotification = !(FeatureUpdateValue == (int)UserNotificationValues.NOTIFICATION_DISABLED),
                    AlertStyle = GetAlertStyle(FeatureUpdateValue)
                });
                _eventAggregator.GetEvent<NotificationSettingsEvent>().Publish(notificationSettings);
            }
            // Analytics is sent even when the registry write failed, as "on" or "off" from the
            // flag's current value.
            AnalyticsService.SendNotificationGAEvent(Constants.NotificationGAClickAction.Notification_Toggle.ToString(), IsNotificationEnabled ? "on" : "off");
        }

        private void SelectionChangedCommandExecute(string categoryName)
        {
            NotificationDisplayType notificationDisplayType = null;
            // Reads the category properties as they are now, so the new selection must already be
            // stored in its property when the command runs.
            if (UpdateNotificationSettingsToRegistry())
            {
                ObservableCollection<NotificationSettings> notificationSettings = new ObservableCollection<NotificationSettings>();
                notificationSettings.Add(new NotificationSettings
                    {
                        Category = "ALERTS_AND_EVENTS",
                        EnableNotification = !(AlertsAndEventsValue == (int)UserNotificationValues.NOTIFICATION_DISABLED),
                        AlertStyle = GetAlertStyle(AlertsAndEventsValue)
                });
                notificationSettings.Add(new NotificationSettings
                {
                    Category = "APP_UPDATES",
                    EnableNotification = !(AppUpdateValue == (int)UserNotificationValues.NOTIFICATION_DISABLED),
                    AlertStyle = GetAlertStyle(AppUpdateValue)
                });
                notificationSettings.Add(new NotificationSettings
                {
                    Category = "FEATURE_UPDATES",
                    EnableNotification = !(FeatureUpdateValue == (int)UserNotificationValues.NOTIFICATION_DISABLED),
                    AlertStyle = GetAlertStyle(FeatureUpdateValue)
                });
                _eventAggregator.GetEvent<NotificationSettingsEvent>().Publish(notificationSettings);
            }
            // Enum.Parse throws if categoryName is null or not a member name. Nothing here catches
            // it, and it runs after the registry write and the publish have already happened.
            Constants.NotificationGAClickAction notificationGAClickAction = (Constants.NotificationGAClickAction)Enum.Parse(typeof(Constants.NotificationGAClickAction), categoryName);
            switch (notificationGAClickAction)
            {
                case Constants.NotificationGAClickAction.Notification_AlertsEvents:
                    // Finds the display entry whose AlertStyle equals the category's current
                    // value; for example, TOAST_NOTIFICATION finds the entry shown with
                    // Desktop_Text.
                    notificationDisplayType = NotificationDisplayTypes.FirstOrDefault(x => x.AlertStyle == AlertsAndEventsValue);
                    break;
                case Constants.NotificationGAClickAction.Notification_ApplicationUpdates:
                    notificationDisplayType = NotificationDisplayTypes.FirstOrDefault(x => x.AlertStyle == AppUpdateValue);
                    break;
                case Constants.NotificationGAClickAction.Notification_FeatureUpdates:
                    notificationDisplayType = NotificationDisplayTypes.FirstOrDefault(x => x.AlertStyle == FeatureUpdateValue);
                    break;
                // Other click actions, such as Notification_Toggle, leave notificationDisplayType
                // null, so no analytics is sent.
                default:
                    break;
            }
            if (notificationDisplayType != null)
            {
                AnalyticsService.SendNotificationGAEvent(notificationGAClickAction.ToString(), notificationDisplayType.DisplayName);
            }
        }
    }
}
