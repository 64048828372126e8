/*
 * Drives a view that has a three-tab top menu: Prioritization, Settings and Preset. When the view
 * loads, the menu is published through the ThirdMenuChange event, and null is published when it
 * unloads. Each item's MenuData holds a panel's class name, and its command calls TopNavMenuClick,
 * which swaps CurrentTopNavControl among three panels built once per view model. EventAggregator
 * comes from the static import of Mediator.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Prism.Mvvm;
using IXVEVO.Omen.Core.UI.Common.Events;
using static IXVEVO.Omen.Core.Common.Events.Mediator;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using IXVEVO.Omen.Features.Services.Dummy.Module.Views;

namespace IXVEVO.Omen.Features.Services.Dummy.Module.ViewModels
{
    public class DummyControl11ViewModel : BindableBase
    {
        public DummyControl11ViewModel()
        {
            LoadedCommand = new DelegateCommand(LoadedExecute);
            UnloadedCommand = new DelegateCommand(UnloadedExecute);
            TopNavMenuCollection = GetTopNavMenuCollection();
            // Field initializers run before the constructor body, so _prioritization already holds
            // its control here.
            CurrentTopNavControl = _prioritization;
        }

        private void UnloadedExecute()
        {
            // Publishes null so that subscribers stop receiving this view's menu after it unloads.
            EventAggregator.GetEvent<ThirdMenuChange>().Publish(null);
        }

        private void LoadedExecute()
        {
            // The same collection instance is sent on every load, so loading the view again
            // re-announces the existing items.
            EventAggregator.GetEvent<ThirdMenuChange>().Publish(TopNavMenuCollection);
        }

        public DelegateCommand LoadedCommand { get; set; }

        public DelegateCommand UnloadedCommand { get; set; }

        #region Top navigation

        private ObservableCollection<IMenuItem> _topNavMenuCollection;

        public ObservableCollection<IMenuItem> TopNavMenuCollection
        {
            get => _topNavMenuCollection;
            set => SetProperty(ref _topNavMenuCollection, value);
        }

        /// <summary>
        /// Each call builds new items with new commands, so assigning the result to
        /// TopNavMenuCollection replaces the menu rather than updating it.
        /// </summary>
        public ObservableCollection<IMenuItem> GetTopNavMenuCollection()
        {
            return new ObservableCollection<IMenuItem>
            {
                GetPrioritizationMenuItem(),
                GetSettingsMenuItem(),
                GetPresetMenuItem(),
            };
        }

        /// <summary>
        /// MenuData is "SettingsControl", the string TopNavMenuClick matches; if the style key is
        /// missing, the resource lookup gives null and MenuStyle stays null.
        /// </summary>
        public IMenuItem GetSettingsMenuItem()
        {
            var menuItem = new MenuItem
            {
                MenuName = "Settings",
                MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/icon_settings_inactive@2x.png",
                MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/icon_settings_active@2x.png",
                MenuGroupName = "dummy",
                MenuData = nameof(SettingsControl),
                MenuStyle = Application.Current.Resources["TopNavMenuButtonStyle"] as Style,
                MenuCommand = new DelegateCommand<string>(TopNavMenuClick)
            };
            return menuItem;
        }

        /// <summary>
        /// Unlike the Prioritization item, this one does not set MenuChecked, so it starts
        /// unchecked; MenuData "PresetControl1" selects _preset.
        /// </summary>
        public IMenuItem GetPresetMenuItem()
        {
            var menuItem = new MenuItem
            {
                MenuName = "Preset",
                MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/icon_preset_inactive@2x.png",
                MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/icon_preset_active@2x.png",
                MenuGroupName = "dummy",
                MenuData = nameof(PresetControl1),
                MenuStyle = Application.Current.Resources["TopNavMenuButtonStyle"] as Style,
                MenuCommand = new DelegateCommand<string>(TopNavMenuClick)
            };
            return menuItem;
        }

        private UIElement _currentTopNavControl;

        /// <summary>
        /// SetProperty raises change notification only when a different control reference is
        /// assigned.
        /// </summary>
        public UIElement CurrentTopNavControl
        {
            get => _currentTopNavControl;
            set => SetProperty(ref _currentTopNavControl, value);
        }

        /// <summary>
        /// Each panel is created once and reused, so switching tabs shows the same instance again
        /// instead of building a fresh one.
        /// </summary>
        readonly UIElement _settings = new SettingsControl();
        readonly UIElement _prioritization = new PrioritizationControl();
        readonly UIElement _preset = new PresetControl1();

        /// <summary>
        /// For example, "PresetControl1" selects _preset; any other string, including null, matches
        /// no case and leaves the current panel shown.
        /// </summary>
        private void TopNavMenuClick(string name)
        {
            switch (name)
            {
                case nameof(SettingsControl):
                    CurrentTopNavControl = _settings;
                    break;
                case nameof(PrioritizationControl):
                    CurrentTopNavControl = _prioritization;
                    break;
                case nameof(PresetControl1):
                    CurrentTopNavControl = _preset;
                    break;
            }
        }

        /// <summary>
        /// This item alone uses the "NBTopNavMenuButtonStyle" resource; the other two use
        /// "TopNavMenuButtonStyle".
        /// </summary>
        public IMenuItem GetPrioritizationMenuItem()
        {
            // Starts checked, and the constructor shows its panel first so the selected tab and
            // the shown panel agree.
            var menuItem = new MenuItem
            {
                MenuName = "Prioritization",
                MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/icon_prioritization_inactive@2x.png",
                MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/icon_prioritization_active@2x.png",
                MenuChecked = true,
                MenuData = nameof(PrioritizationControl),
                MenuGroupName = "dummy",
                MenuStyle = Application.Current.Resources["NBTopNavMenuButtonStyle"] as Style,
                MenuCommand = new DelegateCommand<string>(TopNavMenuClick)
            };
            return menuItem;
        }
        #endregion
    }
}
