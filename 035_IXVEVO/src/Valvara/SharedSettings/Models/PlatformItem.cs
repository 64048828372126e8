/*
 * Bindable row model for one linkable platform: its icon, texts, link status, commands and the
 * visibility of its refresh, loading and error indicators. Every property except the Title-driven
 * privacy flag is written through the base SetProperty, so bindings receive updates. The commands
 * are virtual, so a derived item can supply its own. All indicator visibilities start Collapsed,
 * and LastSyncedDate starts as the construction time formatted with a localized resource pattern.
 */
using System;
using System.Windows;
using System.Windows.Media;
using IXVEVO.Omen.SharedSettings.Enums;
using IXVEVO.Omen.SharedSettings.Models;
using IXVEVO.Omen.SharedSettings.Prism;
using Prism.Commands;
using Resources = IXVEVO.Omen.SharedSettings.Properties.Resources;

namespace IXVEVO.Omen.SharedSettings.Models
{
    public class PlatformItem : BindableBase
    {
        /// <summary>
        /// Uses local time at construction and the resource format string, so the text stays fixed
        /// until LastSyncedDate is set.
        /// </summary>
        private string _lastSyncedDate = DateTime.Now.ToString(Resources.Platform_Linking_LastSyncedDate_Format);
        private ImageSource _icon;
        private string _title;
        private string _description;
        private string _syncStatus;
        private LinkStatus _status;
        private DelegateCommand<string> _linkCommand;
        private DelegateCommand<string> _refreshCommand;
        private DelegateCommand _profilePrivacyCommand;

        private Visibility _refreshVisibility = Visibility.Collapsed;
        private Visibility _linkRefreshingVisibility = Visibility.Collapsed;
        private Visibility _loadingVisibility = Visibility.Collapsed;
        private Visibility _linkErrorVisibility = Visibility.Collapsed;
        private Visibility _unlinkErrorVisibility = Visibility.Collapsed;
        /// <summary>
        /// Set to true by the Title setter; nothing in this class sets it back to false.
        /// </summary>
        private bool _shouldShowProfilePrivacyLink;

        public ImageSource Icon
        {
            get => _icon;
            set => SetProperty(ref _icon, value);
        }

        public string Title
        {
            get => _title;
            set
            {
                SetProperty(ref _title, value);
                // The comparison runs on the stored field after SetProperty and ignores case, so
                // "Steam" also matches; a null title would make Equals throw.
                if (_title.Equals("STEAM", StringComparison.OrdinalIgnoreCase))
                {
                    // Writes the field directly, bypassing the ShouldShowProfilePrivacyLink setter
                    // and its SetProperty call.
                    _shouldShowProfilePrivacyLink = true;
                }
            }
        }

        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        public string SyncStatus
        {
            get => _syncStatus;
            set => SetProperty(ref _syncStatus, value);
        }

        public LinkStatus Status
        {
            get => _status;
            set => SetProperty(ref _status, value);
        }

        public virtual DelegateCommand<string> LinkCommand
        {
            get => _linkCommand;
            set => SetProperty(ref _linkCommand, value);
        }

        public virtual DelegateCommand<string> RefreshCommand
        {
            get => _refreshCommand;
            set => SetProperty(ref _refreshCommand, value);
        }

        public virtual DelegateCommand ProfilePrivacyCommand
        {
            get => _profilePrivacyCommand;
            set => SetProperty(ref _profilePrivacyCommand, value);
        }

        public bool ShouldShowProfilePrivacyLink
        {
            get => _shouldShowProfilePrivacyLink;
            set => SetProperty(ref _shouldShowProfilePrivacyLink, value);
        }
        
        public string LastSyncedDate
        {
            get => _lastSyncedDate;
            set => SetProperty(ref _lastSyncedDate, value);
        }

        public Visibility RefreshVisibility
        {
            get => _refreshVisibility;
            set => SetProperty(ref _refreshVisibility, value);
        }

        public Visibility LinkRefreshingVisibility
        {
            get => _linkRefreshingVisibility;
            set => SetProperty(ref _linkRefreshingVisibility, value);
        }

        public Visibility LoadingVisibility
        {
            get => _loadingVisibility;
            set => SetProperty(ref _loadingVisibility, value);
        }

        public Visibility LinkErrorVisibility
        {
            get => _linkErrorVisibility;
            set => SetProperty(ref _linkErrorVisibility, value);
        }

        public Visibility UnlinkErrorVisibility
        {
            get => _unlinkErrorVisibility;
            set => SetProperty(ref _unlinkErrorVisibility, value);
        }
    }
}
