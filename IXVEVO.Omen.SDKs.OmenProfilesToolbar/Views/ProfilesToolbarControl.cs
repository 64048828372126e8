// IXVEVO.Omen.SDKs.OmenProfilesToolbar: the profiles toolbar that the Prime bar (019) places in its XAML; a namespace
// root that no part holds. A profile list with a new-profile and a profile-manager button. It follows the notices the
// profile pages send through ProfileBarEvents and reports the user's choices through its events.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ixvevo.Omen.SDKs.OmenProfileInterfaces.DataStructures;
using IXVEVO.Omen.SDKs.OmenProfilesToolbar.Events;

namespace IXVEVO.Omen.SDKs.OmenProfilesToolbar.Views
{
    public class ProfilesToolbarControl : UserControl
    {
        private readonly ComboBox _profileList;
        private bool _selectingFromLogic;
        private string _userId;

        public ProfilesToolbarControl()
        {
            _profileList = new ComboBox { MinWidth = 160, DisplayMemberPath = nameof(IProfileMetadata.Name), ItemsSource = Profiles };
            _profileList.SelectionChanged += OnProfileListSelectionChanged;

            var newProfileButton = new Button { Content = "+", Margin = new Thickness(4, 0, 0, 0) };
            newProfileButton.Click += (s, e) => CreateNewProfileButtonClick?.Invoke(this, EventArgs.Empty);

            var profileManagerButton = new Button { Content = "...", Margin = new Thickness(4, 0, 0, 0) };
            profileManagerButton.Click += (s, e) => ProfileManagerButtonClick?.Invoke(this, EventArgs.Empty);

            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(_profileList);
            panel.Children.Add(newProfileButton);
            panel.Children.Add(profileManagerButton);
            Content = panel;

            Loaded += (s, e) => SubscribeProfileBarEvents();
            Unloaded += (s, e) => UnsubscribeProfileBarEvents();
        }

        /// <summary>The user asked for a new profile.</summary>
        public event EventHandler CreateNewProfileButtonClick;

        /// <summary>The user asked for the profile manager page.</summary>
        public event EventHandler ProfileManagerButtonClick;

        /// <summary>The user picked a profile in the list.</summary>
        public event EventHandler<ProfileMetadataEventArgs> ProfileSelectedFromUi;

        /// <summary>A user signed in: the host is asked for the active profile.</summary>
        public event EventHandler RequestActiveProfileAfterLogin;

        /// <summary>The profiles shown in the list.</summary>
        public ObservableCollection<IProfileMetadata> Profiles { get; } = new ObservableCollection<IProfileMetadata>();

        private void SubscribeProfileBarEvents()
        {
            ProfileBarEvents.Instance.ProfileSelectedFromLogic += OnProfileSelectedFromLogic;
            ProfileBarEvents.Instance.ProfileListModified += OnProfileSelectedFromLogic;
            ProfileBarEvents.Instance.UserIdChanged += OnUserIdChanged;
        }

        private void UnsubscribeProfileBarEvents()
        {
            ProfileBarEvents.Instance.ProfileSelectedFromLogic -= OnProfileSelectedFromLogic;
            ProfileBarEvents.Instance.ProfileListModified -= OnProfileSelectedFromLogic;
            ProfileBarEvents.Instance.UserIdChanged -= OnUserIdChanged;
        }

        private void OnProfileSelectedFromLogic(string profileId)
        {
            Dispatcher.Invoke(() =>
            {
                // A selection made by the program is shown, not reported back as a user choice.
                _selectingFromLogic = true;
                try
                {
                    _profileList.SelectedItem = Profiles.FirstOrDefault(p => p.Id == profileId);
                }
                finally
                {
                    _selectingFromLogic = false;
                }
            });
        }

        private void OnUserIdChanged(string userId)
        {
            if (_userId == userId)
            {
                return;
            }

            _userId = userId;
            if (!string.IsNullOrEmpty(userId) && userId != Guid.Empty.ToString())
            {
                Dispatcher.Invoke(() => RequestActiveProfileAfterLogin?.Invoke(this, EventArgs.Empty));
            }
        }

        private void OnProfileListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!_selectingFromLogic && _profileList.SelectedItem is IProfileMetadata profile)
            {
                ProfileSelectedFromUi?.Invoke(this, new ProfileMetadataEventArgs(profile));
            }
        }
    }
}
