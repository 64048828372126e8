/*
 * Wraps one stored profile as a bindable item for a profile list, and its commands publish Prism
 * events that carry this object for other handlers to act on. Its visibility and menu flags are
 * worked out from the profile's app list each time they are read. Whether it has active games is
 * found by matching the profile's app names against a private copy of the shared game list in
 * ProfileUtilities. The constructor subscribes to GameListUpdatedEvent and refreshes that copy at
 * once, so the flag is correct before any update arrives. Two instances are equal when their
 * profile ids hash the same.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.Features.Services.Profiles.Module.Events;
using IXVEVO.Omen.Features.Services.Profiles.Module.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace IXVEVO.Omen.Features.Services.Profiles.Module.Model
{
    public class GameProfile : BindableBase, IGameProfile
    {
        /// <summary>
        /// Private copy of ProfileUtilities.MyGameList, replaced on each GameListUpdatedEvent;
        /// DoHaveActiveGames reads only this copy, so later changes to the shared list are not seen
        /// here until the next refresh.
        /// </summary>
        internal List<IMyGame> _myGameList;
        private IEventAggregator _eventAggregator;
        private bool _isSelected;
        private bool _isGameListVisible;

        public IProfile Profile { get; set; }

        //Commands
        public DelegateCommand SelectedCommand { get; set; }
        public DelegateCommand EditCommand { get; set; }
        public DelegateCommand DuplicateCommand { get; set; }
        public DelegateCommand DeleteCommand { get; set; }
        public DelegateCommand ShowGamesCommand { get; set; }
        public DelegateCommand CloseGameListCommand { get; set; }
        public string MenuOptionDuplicate { get; }
        public string MenuOptionEdit { get; }
        public string MenuOptionDelete { get; }
        /// <summary>
        /// The thresholds differ: the app-list button needs at least 2 apps, the scroll area needs
        /// 4 (see AppListScrollableVisibility), and the title menu option needs 1.
        /// </summary>
        public bool DoShowAppListButton => Profile.AppList.Count > 1;


        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }
        public bool IsGameListVisible
        {
            get { return _isGameListVisible; }
            set { SetProperty(ref _isGameListVisible, value); }
        }

        /// <summary>
        /// The getter recomputes the result on every read. The setter ignores the value it is given
        /// and only raises PropertyChanged, so assigning the property to itself is how bindings are
        /// told to read it again.
        /// </summary>
        public bool HasActiveGames { get => DoHaveActiveGames(); set { RaisePropertyChanged(nameof(HasActiveGames)); } }
        public Visibility AppListScrollableVisibility
        {
            get
            {
                if (Profile.AppList.Count >= 4)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }

        private Visibility _gameListVisibility = Visibility.Collapsed;
        public Visibility GameListVisibility
        {
            get { return _gameListVisibility; }
            set { SetProperty(ref _gameListVisibility, value); }
        }

        public bool IsDefault => Profile.IsDefault;

        public bool ShowDeleteMenuOption => !Profile.IsDefault;
        public bool ShowTitleMenuOption => Profile.AppList.Count > 0;

        /// <summary>
        /// These overloads use the shared Mediator.EventAggregator; the parameterless one wraps a
        /// newly created blank profile.
        /// </summary>
        public GameProfile() : this(ProfileFactory.CreateProfile(), Mediator.EventAggregator) { }
        public GameProfile(IProfile profile) : this(profile, Mediator.EventAggregator) { }

        public GameProfile(IProfile profile, IEventAggregator eventAggregator)
        {
            SelectedCommand = new DelegateCommand(SelectedExecute);
            EditCommand = new DelegateCommand(EditExecute);
            DuplicateCommand = new DelegateCommand(DuplicateExecute);
            DeleteCommand = new DelegateCommand(DeleteExecute);
            ShowGamesCommand = new DelegateCommand(ShowGamesExecute);
            CloseGameListCommand = new DelegateCommand(CloseGameList);

            MenuOptionDuplicate = Properties.Resources.MenuOption_Duplicate;
            MenuOptionEdit = Properties.Resources.MenuOption_Edit;
            MenuOptionDelete = Properties.Resources.MenuOption_Delete;

            Profile = profile;
            _eventAggregator = eventAggregator;
            _eventAggregator.GetEvent<GameListUpdatedEvent>().Subscribe(GameListUpdatedExecute);
            // Runs once now so _myGameList and HasActiveGames are ready before the first update
            // event.
            GameListUpdatedExecute();
        }

        internal void SelectedExecute()
        {
            // The flag is flipped before publishing, so handlers of GameProfileSelectedEvent see
            // the new value.
            IsSelected = !IsSelected;
            _eventAggregator.GetEvent<GameProfileSelectedEvent>().Publish(this);
        }

        internal void EditExecute()
        {
            _eventAggregator.GetEvent<GameProfileEditEvent>().Publish(this);
        }

        internal void DuplicateExecute()
        {
            _eventAggregator.GetEvent<GameProfileDuplicateEvent>().Publish(this);
        }

        internal void DeleteExecute()
        {
            _eventAggregator.GetEvent<GameProfileDeleteEvent>().Publish(this);
        }

        internal void ShowGamesExecute()
        {
            _eventAggregator.GetEvent<ShowGameListEvent>().Publish(this);
        }

        public void CloseGameList()
        {
            IsGameListVisible = false;
        }

        public override bool Equals(object obj)
        {
            // Equality compares Profile.Id hash codes, so two wrappers around different profile
            // objects with the same id count as equal.
            if (obj == null || !(obj is GameProfile))
                return false;
            else
                return GetHashCode() == ((GameProfile)obj).GetHashCode();
        }

        public override int GetHashCode()
        {
            return Profile.Id.GetHashCode();
        }

        internal virtual bool DoHaveActiveGames()
        {
            // Returns true when there is nothing to check against: no games known, the default
            // profile, or an empty app list.
            if (_myGameList == null || _myGameList.Count < 1 || IsDefault || Profile.AppList == null || Profile.AppList.Count == 0)
                return true;
            foreach (var game in Profile.AppList)
            {
                // Matches by exact, case-sensitive string equality of a game's FriendlyName to an
                // app-list entry. For example, with an app list of ["A","B"] and a game named "B",
                // the second pass finds it and returns true.
                var gameFound = _myGameList?.Where(x => x.gameNode.FriendlyName.Equals(game)).FirstOrDefault();
                if (gameFound != null)
                    return true;
            }
            return false;
        }

        internal virtual void GameListUpdatedExecute()
        {
            var list = Utilities.ProfileUtilities.MyGameList;
            // A null shared list becomes an empty copy, which DoHaveActiveGames treats as "true".
            _myGameList = list != null ? new List<IMyGame>(list) : new List<IMyGame>();
            HasActiveGames = HasActiveGames;
        }

        public override string ToString()
        {
            return Profile.Name;
        }
    }
}
