/*
 * Backs a view with a three-tab top navigation that switches between a prioritization, a settings
 * and a preset panel. The constructor builds the menu items, each wired to TopNavMenuClick, and
 * starts on the prioritization panel. On load, the menu collection is published on the shared
 * ThirdMenuChange event; on unload, null is published. A tab click maps its MenuData string to one
 * of three long-lived panel instances and assigns it to CurrentTopNavControl, whose change
 * notification lets the view swap content.
 */
using IXVEVO.Omen.Core.UI.Common.Events;
using static IXVEVO.Omen.Core.Common.Events.Mediator;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Features.Services.Dummy.Module.Views;
using Prism.Commands;
using Prism.Mvvm;
using System.Collections.ObjectModel;
using System.Windows;

namespace IXVEVO.Omen.Features.Services.Dummy.Module.ViewModels
{
    public class DummyControl3ViewModel : BindableBase
    {
        private ObservableCollection<IMenuItem> _topNavMenuCollection;
        private UIElement _currentTopNavControl;

        public DelegateCommand LoadedCommand { get; set; }
        public DelegateCommand UnloadedCommand { get; set; }
        public ObservableCollection<IMenuItem> TopNavMenuCollection
        {
            get => _topNavMenuCollection;
            set => SetProperty(ref _topNavMenuCollection, value);
        }

        /// <summary>
        /// Each panel is created once per view model and the same instance is reassigned on every
        /// tab switch, so showing a tab again does not rebuild its panel.
        /// </summary>
        private readonly UIElement _settings = new SettingsControl();
        private readonly UIElement _prioritization = new PrioritizationControl();
        private readonly UIElement _preset = new PresetControl1();

        /// <summary>
        /// Field initializers have already created the three panels, so _prioritization is non-null
        /// here; building the menu reads Application.Current.Resources, so construction needs a
        /// running WPF Application.
        /// </summary>
        public DummyControl3ViewModel()
        {
            LoadedCommand = new DelegateCommand(LoadedExecute);
            UnloadedCommand = new DelegateCommand(UnloadedExecute);
            TopNavMenuCollection = GetTopNavMenuCollection();
            CurrentTopNavControl = _prioritization;
        }

        private void UnloadedExecute()
        {
            // Publishing null tells ThirdMenuChange subscribers there is no third-level menu once
            // this view is gone, undoing the publish made on load.
            EventAggregator.GetEvent<ThirdMenuChange>().Publish(null);
        }

        private void LoadedExecute()
        {
            // Hands subscribers the collection built in the constructor, so tabs shown elsewhere
            // invoke this view model's TopNavMenuClick.
            EventAggregator.GetEvent<ThirdMenuChange>().Publish(TopNavMenuCollection);
        }

        /// <summary>
        /// The order here is the tab order: Prioritization, Settings, Preset; each call makes new
        /// MenuItem objects and commands.
        /// </summary>
        public ObservableCollection<IMenuItem> GetTopNavMenuCollection()
        {
            var thirdMenuItems = new ObservableCollection<IMenuItem>
            {
                GetPrioritizationMenuItem(),
                GetSettingsMenuItem(),
                GetPresetMenuItem(),
            };
            return thirdMenuItems;
        }

        public IMenuItem GetSettingsMenuItem()
        {
            return new MenuItem
            {
                MenuName = "Settings",
                MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/icon_settings_inactive@2x.png",
                MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/icon_settings_active@2x.png",
                MenuGroupName = "dummy",
                MenuData = "SettingsControl",
                MenuStyle = Application.Current.Resources["TopNavMenuButtonStyle"] as Style,
                MenuCommand = new DelegateCommand<string>(TopNavMenuClick),
            };
        }

        public IMenuItem GetPresetMenuItem()
        {
            return new MenuItem
            {
                MenuName = "Preset",
                MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/icon_preset_inactive@2x.png",
                MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/icon_preset_active@2x.png",
                MenuGroupName = "dummy",
                MenuData = "PresetControl1",
                MenuStyle = Application.Current.Resources["TopNavMenuButtonStyle"] as Style,
                MenuCommand = new DelegateCommand<string>(TopNavMenuClick),
            };
        }

        /// <summary>
        /// Starts as the Prioritization panel to match the initially checked tab; TopNavMenuClick
        /// swaps it.
        /// </summary>
        public UIElement CurrentTopNavControl
        {
            get => _currentTopNavControl;
            set => SetProperty(ref _currentTopNavControl, value);
        }

        /// <summary>
        /// name is compared with the MenuData strings set in the menu item methods; any other
        /// value, including null, matches no case and leaves the current panel unchanged, while
        /// "PresetControl1", for example, selects _preset.
        /// </summary>
        private void TopNavMenuClick(string name)
        {
            switch (name)
            {
                case "SettingsControl":
                    CurrentTopNavControl = _settings;
                    break;
                case "PrioritizationControl":
                    CurrentTopNavControl = _prioritization;
                    break;
                case "PresetControl1":
                    CurrentTopNavControl = _preset;
                    break;
            }
        }

        /// <summary>
        /// Unlike the other two items it starts checked, matching the constructor's starting panel,
        /// and uses the NBTopNavMenuButtonStyle resource instead of TopNavMenuButtonStyle.
        /// </summary>
        public IMenuItem GetPrioritizationMenuItem()
        {
            return new MenuItem
            {
                MenuName = "Prioritization",
                MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/icon_prioritization_inactive@2x.png",
                MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/icon_prioritization_active@2x.png",
                MenuChecked = true,
                MenuData = "PrioritizationControl",
                MenuGroupName = "dummy",
                MenuStyle = Application.Current.Resources["NBTopNavMenuButtonStyle"] as Style,
                MenuCommand = new DelegateCommand<string>(TopNavMenuClick),
            };
        }
    }
}
