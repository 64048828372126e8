using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Core.UI.Common.BehaviorCommand.Buttons;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.GameLauncher.Models;
using Prism.Commands;
using Prism.Mvvm;
using IXVEVO.Omen.GameLauncher.Properties;

namespace IXVEVO.Omen.GameLauncher.ViewModels
{
    /// <summary>
    /// GamesGroupingViewModel class
    /// </summary>
    internal class GamesGroupingViewModel : BindableBase
    {
        /// <summary>
        /// Public static events are shared by every instance, so subscribers receive events from
        /// all grouping menus.
        /// </summary>
        public static EventHandler<string> GroupingCompleted;
        public static EventHandler<string> UpdateCatorigizedList;

        private SortKey _lastSelectedGroup;


        /// <summary>
        /// Gets or sets the item selected command.
        /// </summary>
        /// <value>
        /// The item selected command.
        /// </value>
        public DelegateCommand<SortKey> ItemSelectedCommand { get; set; }
        /// <summary>
        /// Gets or sets the close group menu command.
        /// </summary>
        /// <value>
        /// The close group menu command.
        /// </value>
        public DelegateCommand CloseGroupMenuCommand { get; set; }

        /// <summary>
        /// Gets or sets the navigation request command for OnLoaded
        /// </summary>
        /// <value>OnLoaded command</value>
        public DelegateCommand OnLoaded { get; set; }

        /// <summary>
        /// Gets or sets the GroupMenuList that contains all groups in Launcher grouping menu
        /// </summary>
        /// <value>
        /// List of class SortKey
        /// Each SortKey item represents a group in Launcher grouping menu
        /// </value>
        public ObservableCollection<SortKey> GroupMenuList { get; set; }

        private readonly IGameCategorizedList _gameCategorizedList;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GamesGroupingViewModel" /> class.
        /// </summary>
        public GamesGroupingViewModel(IGameCategorizedList gameCategorizedList)
        {
            _gameCategorizedList = gameCategorizedList;
            OnLoaded = new DelegateCommand(OnLoadedExecute);
            CloseGroupMenuCommand = new DelegateCommand(CloseGroupMenuExecute);
            ItemSelectedCommand = new DelegateCommand<SortKey>(ItemSelectedExecute);
            GroupMenuList = new ObservableCollection<SortKey>();
        }

        #endregion

        /// <summary>
        /// Called when [loaded execute].
        /// </summary>
        private void OnLoadedExecute()
        {
            // The menu is built only once; later loads keep the current selection.
            if (GroupMenuList.Count > 0) return;
            SetGroupMenuList();
        }

        internal void ClearGroupsExecute()
        {
            SetGroupMenuList();
            // After a reset, listeners are told to use the default GameGroup value.
            UpdateCatorigizedList(this, default(GameGroup).ToString());
        }

        private void SetGroupMenuList()
        {
            GroupMenuList.Clear();

            // The saved choice decides which entry starts selected, and that entry becomes
            // _lastSelectedGroup.
            GameGroup lastChoice = _gameCategorizedList.GetGroupInfo();

            foreach (string name in Enum.GetNames(typeof(GameGroup)))
            {
                SortKey sortKey = new SortKey(
                    name, Properties.Resources.ResourceManager.GetString(name), "");

                if (name.Equals(lastChoice.ToString()))
                {
                    sortKey.IsSelected = true;
                    _lastSelectedGroup = sortKey;
                }

                GroupMenuList.Add(sortKey);
            }
        }

        /// <summary>
        /// Executes Item Selected command
        /// </summary>
        /// <param name="sortKeyItem">The group that was selected.</param>
        private void ItemSelectedExecute(SortKey sortKeyItem)
        {
            // Reselecting the current group does nothing: the radio-style selection stays and no
            // update is raised.
            if (sortKeyItem.Equals(_lastSelectedGroup))
                return;

            sortKeyItem.IsSelected = true;
            // The previous key is cleared so only one group is ever selected.
            _lastSelectedGroup.IsSelected = false;
            _lastSelectedGroup = sortKeyItem;

            UpdateCatorigizedList(this, sortKeyItem.Key);
        }

        /// <summary>
        /// Raises the grouping completed event.
        /// </summary>
        private void CloseGroupMenuExecute()
        {
            GroupingCompleted?.Invoke(this, null);
        }
    }
}
