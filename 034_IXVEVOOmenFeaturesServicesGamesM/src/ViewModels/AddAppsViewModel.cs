/*
 * Backs a dialog for adding apps to the games list. Loading the view subscribes to two aggregator
 * events. AddAppsEvent fetches every app from the adapter into a collection shown through a view
 * that is sorted by friendly name and filtered by the search text. MyGameSelectionEvent adds or
 * removes games in a pending list that enables Add. Add and Cancel raise the static
 * AddAppsCompleted with that list or null, then empty it, while Browse picks an executable,
 * resolving shortcuts, and raises AddExeCompleted with its path.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Features.Services.Games.Module.Events;
using IXVEVO.Omen.Features.Services.Games.Module.Models;
using IXVEVO.Omen.Features.Services.Games.Module.Properties;
using IXVEVO.Omen.Features.Services.Games.Module.Utilities;
using IXVEVO.Omen.Core.Model.AppIndexer;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Microsoft.Win32;
using IXVEVO.Omen.Core.Common.Utilities;

namespace IXVEVO.Omen.Features.Services.Games.Module.ViewModels
{
    public class AddAppsViewModel : BindableBase
    {
        /// <summary>
        /// OpenFileDialog filter in "description|pattern" form, so only files ending in .exe are
        /// listed.
        /// </summary>
        const string FILTER = "(*.exe)|*.exe";
        const string INITIAL_DIRECTORY = @"C:\"; 
        readonly IEventAggregator _eventAggregator;
        private readonly IGamesBGAdapter _gamesBGAdapter;
        /// <summary>
        /// Static, so handlers hear completions from every instance; a null list signals a cancel.
        /// </summary>
        public static EventHandler<List<MyGame>> AddAppsCompleted;
        public static EventHandler<string> AddExeCompleted;
        /// <summary>
        /// Pending selections, passed to AddAppsCompleted by reference and cleared right after the
        /// handlers return.
        /// </summary>
        private readonly List<MyGame> AddList;
        public DelegateCommand LoadedCommand { get; set; }
        public DelegateCommand UnloadedCommand { get; set; }
        public DelegateCommand AddCommand { get; set; }
        public DelegateCommand CancelCommand { get; set; }
        public DelegateCommand BrowseCommand { get; set; }
        private Visibility _LoaderVisibility = Visibility.Collapsed;
        public Visibility LoaderVisibility
        {
            get => _LoaderVisibility;
            set => SetProperty(ref _LoaderVisibility, value);
        }
        private bool _addEnabled;
        public bool AddEnabled
        {
            get => _addEnabled;
            set => SetProperty(ref _addEnabled, value);
        }
        private bool _clearSearchText = true;
        public bool ClearSearchText
        {
            get => _clearSearchText;
            set => SetProperty(ref _clearSearchText, value);
        }
        private string _searchText = string.Empty;
        public string SearchText
        {
            // Lowercased on read so NameFilter matches case-insensitively: typing "Hal" becomes
            // "hal", which is found in the lowered friendly name "half life".
            get => _searchText.ToLower();
            set
            {
                SetProperty(ref _searchText, value);
                if (FilteredApps != null)
                {
                    // Filter and refresh run on every set, even when SetProperty saw no change, so
                    // assigning an empty string always shows every app again.
                    FilteredApps.Filter = new Predicate<object>((p) => { return NameFilter((MyGame)p); });
                    FilteredApps.Refresh();
                }
            }
        }
        private string _title = string.Empty;
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }
        private string _filter = string.Empty;
        public string Filter
        {
            get => _filter;
            set => SetProperty(ref _filter, value);
        }
        private ListCollectionView _filteredApps;
        public ListCollectionView FilteredApps
        {
            get => _filteredApps;
            set => SetProperty(ref _filteredApps, value);
        }

        private ObservableCollection<MyGame> _appList;
        public virtual ObservableCollection<MyGame> AllAppList
        {
            get => _appList;
            set
            {
                SetProperty(ref _appList, value);

                // Filtering and sorting act on the default view WPF keeps for the collection; the
                // sort description's default direction is ascending.
                FilteredApps = (ListCollectionView)CollectionViewSource.GetDefaultView(_appList);
                FilteredApps.SortDescriptions.Add(new SortDescription() { PropertyName = "GameNode.FriendlyName" });
            }
        }
        public AddAppsViewModel(IGamesBGAdapter gamesBGAdapter)
        {
            _gamesBGAdapter = gamesBGAdapter;
            // Comes from the shared Mediator aggregator, so events published anywhere through it
            // reach this instance while it is subscribed.
            _eventAggregator = Mediator.EventAggregator;
            LoadedCommand = new DelegateCommand(LoadedExecuteAsync);
            UnloadedCommand = new DelegateCommand(UnloadedExecute);
            AddCommand = new DelegateCommand(AddExecute);
            CancelCommand = new DelegateCommand(CancelExecute);
            BrowseCommand = new DelegateCommand(BrowseExecute);
            AddList = new List<MyGame>();
            Title = Resources.Browse;
        }

        /// <summary>
        /// A game whose AddVisiblity is Visible is appended with no duplicate check; any other
        /// state removes only the first entry with the same GameId.
        /// </summary>
        void HandleAppSelectionChange(MyGame game)
        {
            if (game.AddVisiblity == Visibility.Visible)
                AddList.Add(game);
            else
            {
                foreach (var item in AddList)
                {
                    if (item.GameId == game.GameId)
                    {
                        AddList.Remove(item);
                        // Leaving the loop right after Remove is required, because enumerating a
                        // list that changed during foreach throws InvalidOperationException.
                        break;
                    }
                }
            }
            AddEnabled = AddList.Count > 0;            
        }

        private bool NameFilter(object item)
        {            
            return (item as MyGame).GameNode.FriendlyName.ToLower().Contains(SearchText);
        }

        private void CancelExecute()
        {
            _ = GameLauncherAnalytics.MyGamesAddGamesCancel();
            AddAppsCompleted?.Invoke(this, null);
            AddList.Clear();
        }

        private void AddExecute()
        {
            // Handlers get the live list, which the next line empties, so they must copy its items
            // during the call.
            AddAppsCompleted?.Invoke(this, AddList);
            AddList.Clear();
        }

        private void BrowseExecute()
        {
            _ = GameLauncherAnalytics.BrowseButtonClicked();

            var dialog = new OpenFileDialog()
            {
                Multiselect = false,
                RestoreDirectory = true,
                Title = Title,
                Filter = FILTER,
                InitialDirectory = INITIAL_DIRECTORY,
            };
            // FileOk runs before the dialog closes, so its checks decide whether ShowDialog can
            // return true.
            dialog.FileOk += Open_FileOk;
            var res = dialog.ShowDialog();

            if (res == true)
            {
                // Reached only after Open_FileOk accepted the file, so the name may be a
                // shortcut's resolved target.
                AddExeCompleted?.Invoke(this, dialog.FileName);
            }
            else
            {
                _ = GameLauncherAnalytics.BrowseCancelled();
            }
        }

        private void Open_FileOk(object sender, CancelEventArgs e)
        {
            var dialog = (sender as OpenFileDialog);
            if (Win32LnkParser.IsLnkFile(dialog.FileName))
            {
                // The chosen name is replaced by the shortcut's target only when the parser yields
                // a non-empty one.
                var lnkFileParser = new Win32LnkParser(dialog.FileName, true);
                if (!string.IsNullOrEmpty(lnkFileParser.TargetPath))
                    dialog.FileName = lnkFileParser.TargetPath;
            }

            if (!Win32LnkParser.IsExeFile(dialog.FileName))
            {
                // Cancelling keeps the dialog open, so the user must pick another file.
                e.Cancel = true;
            }
        }

        private void UnloadedExecute()
        {
            // Mirrors LoadedExecuteAsync; without it the aggregator would keep calling this
            // instance after its view is gone.
            _eventAggregator.GetEvent<AddAppsEvent>().Unsubscribe(AddAppsStarted);
            _eventAggregator.GetEvent<MyGameSelectionEvent>().Unsubscribe(HandleAppSelectionChange);
        }

        private void LoadedExecuteAsync()
        {
            _eventAggregator.GetEvent<AddAppsEvent>().Subscribe(AddAppsStarted);
            _eventAggregator.GetEvent<MyGameSelectionEvent>().Subscribe(HandleAppSelectionChange);
        }

        private void AddAppsStarted()
        {
            LoaderVisibility = Visibility.Visible;
            // Toggling false then true makes SetProperty raise two change notifications even when
            // the value was already true.
            ClearSearchText = false;
            ClearSearchText = true;
            try
            {
                // On failure the exception is logged, and the previous list and view stay in
                // place.
                AllAppList = _gamesBGAdapter.GetAllApps();
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"LoadedExecuteAsync Exception: {ex.Message}");
            }
            SearchText = string.Empty;
            LoaderVisibility = Visibility.Collapsed;
        }

    }
}
