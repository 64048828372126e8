/*
 * Backs the notifications screen by loading saved notifications from ReleaseNotesStore into a
 * bound list, and keeps the store and the list in step when items are removed or cleared. When
 * LoadedCommand runs, it subscribes to the removal and show events and then loads the list. Later
 * show events reload the list from the store. EmptyCheck sets EmptyVisibility and ClearVisibility
 * to opposite values after loads, removals and clears, so the empty message and the clear button
 * are not shown together.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.JSON;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Notification;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using IXVEVO.Omen.ReleaseNotesModule.Events;

namespace IXVEVO.Omen.ReleaseNotesModule.ViewModels
{
    public class NotificationsViewModel : BindableBase
    {
        /// <summary>
        /// Static, so every instance of the view model shares one list.
        /// </summary>
        private static ObservableCollection<OmenNotification> _myNotifications = new ObservableCollection<OmenNotification>();
        private IEventAggregator eventAggregator;
        /// <summary>
        /// Ids of loaded notifications, shared across instances; the set ignores repeats on reload.
        /// </summary>
        private static HashSet<string> SavedNotes = new HashSet<string>();

        public ObservableCollection<OmenNotification> MyNotifications
        {
            get => _myNotifications;
            set => SetProperty(ref _myNotifications, value);
        }

        private Visibility _emptyVisibility = Visibility.Hidden;
        public Visibility EmptyVisibility
        {
            get => _emptyVisibility;
            set => SetProperty(ref _emptyVisibility, value);
        }

        private Visibility _clearVisibility = Visibility.Hidden;
        public Visibility ClearVisibility
        {
            get => _clearVisibility;
            set => SetProperty(ref _clearVisibility, value);
        }

        public DelegateCommand ClearCommand { get; set; }

        public DelegateCommand LoadedCommand { get; set; }

        public NotificationsViewModel()
        {
            eventAggregator = Mediator.EventAggregator;
            ClearCommand = new DelegateCommand(ClearExecute);
            LoadedCommand = new DelegateCommand(LoadedExecute);
        }

        private void RemoveExecute(string id)
        {
            // Iterates over a copy of the list, and only the first item with a matching id is
            // removed.
            foreach (var n in MyNotifications.ToList())
            {
                if (n.Id == id)
                {
                    MyNotifications.Remove(n);
                    EmptyCheck();
                    break;
                }
            }

            var store = new ReleaseNotesStore();
            StringCollection notifications = store.Notifications;

            foreach (string jsonString in notifications)
            {
                // Matches by substring on the raw JSON, so the first stored entry containing the
                // id text anywhere is the one removed.
                if (jsonString.Contains(id))
                {
                    notifications.Remove(jsonString);
                    // The store returns a new collection on each read, so the edited one must be
                    // written back. Returning at once also stops the loop from continuing over the
                    // collection it just changed.
                    store.Notifications = notifications;
                    return;
                }
            }
        }

        private void EmptyCheck()
        {
            // Example: zero items shows the empty message and hides Clear; one or more items does
            // the reverse.
            if (MyNotifications.Count < 1)
            {
                EmptyVisibility = Visibility.Visible;
                ClearVisibility = Visibility.Hidden;
            }
            else
            {
                EmptyVisibility = Visibility.Hidden;
                ClearVisibility = Visibility.Visible;
            }
        }

        private void LoadedExecute()
        {
            // Unsubscribing first keeps repeated Loaded runs from adding duplicate handlers. Both
            // handlers run on the UI thread because they change bound properties.
            eventAggregator.GetEvent<NotificationRemoved>().Unsubscribe(RemoveExecute);
            eventAggregator.GetEvent<NotificationRemoved>().Subscribe(RemoveExecute, ThreadOption.UIThread);
            eventAggregator.GetEvent<ShowNotificationsEvent>().Unsubscribe(ShowNotifications);
            eventAggregator.GetEvent<ShowNotificationsEvent>().Subscribe(ShowNotifications, ThreadOption.UIThread);
            ShowNotifications();
        }

        private void ShowNotifications()
        {
            // Analytics
            AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?.TrackView(ReleaseNotesAnalytics.NotificationsModuleNameView, ReleaseNotesAnalytics.NotificationsModuleNameView, true).ConfigureAwait(false);

            LoadSavedNotifications();

            foreach (var n in MyNotifications)
            {
                // Each listed notification's message is reported to analytics without awaiting the
                // call.
                AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?.TrackNotificationListItem(n.Message).ConfigureAwait(false);
            }

            // Done here so that when app first launches, empty has the right info. 
            EmptyCheck();
        }

        private void LoadSavedNotifications()
        {
            var store = new ReleaseNotesStore();
            StringCollection notifications = store.Notifications;

            // The list is rebuilt from the store on every load, so reloads do not duplicate
            // entries.
            MyNotifications.Clear();

            foreach (string jsonString in notifications)
            {
                var note = JsonConvert.DeserializeObject<OmenNotification>(jsonString);
                MyNotifications.Add(note);
                SavedNotes.Add(note.Id);
            }
        }

        private void ClearExecute()
        {
            var store = new ReleaseNotesStore();
            StringCollection updatedNotifications = store.Notifications;
            // Writing an empty collection back empties the stored file before the visible list is
            // cleared.
            updatedNotifications.Clear();
            store.Notifications = updatedNotifications;

            MyNotifications.Clear();
            EmptyCheck();
        }
    }
}
