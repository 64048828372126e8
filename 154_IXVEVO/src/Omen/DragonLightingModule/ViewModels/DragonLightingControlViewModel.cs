/*
 * Hosts the module's lighting page. It takes the background image, header, top navigation menu and
 * both the keyboard and chassis panels from the dragon lighting model, and shows one panel at a
 * time through LightingSettingControl. A LightingType event switches that property between the
 * keyboard panel and the chassis panel, starting on the keyboard panel. As a Prism navigation
 * target, it publishes its top navigation menu as the third-level menu on arrival and publishes
 * null on departure.
 */
using IXVEVO.Omen.Core.Common;
using static IXVEVO.Omen.Core.Common.Events.Mediator;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.DragonLightingModule.Models;
using static IXVEVO.Omen.DragonLightingModule.Models.LightingConsts;
using Prism.Mvvm;
using Prism.Regions;
using System.Collections.ObjectModel;
using System.Windows;

namespace IXVEVO.Omen.DragonLightingModule.ViewModels
{
    public class DragonLightingControlViewModel : BindableBase, IViewModelBase, INavigationAware
    {
        private UIElement _lightingSettingControl;
        private IMenuItem moduleHeader;
        private ObservableCollection<IMenuItem> _topNavMenuCollection;
        private string _modeMenuLabel;
        private ObservableCollection<IMenuItem> _modeMenuCollection;

        private IDragonLightingModel _lightingModel;
        private UIElement chassisLightingControl;
        private UIElement keyboardLightingControl;


        public DragonLightingControlViewModel(IDragonLightingModel lightingModel)
        {
            _lightingModel = lightingModel;

            BackgroundImage = _lightingModel.BackgroundImage;
            ModuleHeader = _lightingModel.GetModuleHeader();
            TopNavMenuCollection = _lightingModel.GetTopNavMenuCollection();
            // Both panels are created once here and kept in fields, so switching lighting types
            // reuses the same instances and each panel keeps its own state between switches.
            keyboardLightingControl = _lightingModel.GetKeyboardLightingControl();
            chassisLightingControl = _lightingModel.GetChassisLightingControl();

            // The keyboard panel is the one shown before any LightingType event arrives.
            LightingSettingControl = keyboardLightingControl;

            ChassisLightingEvents<LightingType>.Instance.Subscribe(LightingTypeSelectedChange);
        }

        private void LightingTypeSelectedChange(LightingType lightingType)
        {
            // Any lighting type other than Keyboard or Exterior leaves the current panel in place.
            switch (lightingType)
            {
                case LightingType.Keyboard:
                    LightingSettingControl = keyboardLightingControl;
                    break;
                case LightingType.Exterior:
                    LightingSettingControl = chassisLightingControl;
                    break;
            }
        }

        #region IViewModelBase Members 

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The menu is published on every arrival, so the third-level menu shows this page's
            // entries again even after another page replaced them.
            EventAggregator.GetEvent<ThirdMenuChange>().Publish(TopNavMenuCollection);
        }
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Always returning true makes Prism reuse this view model instance for each navigation
            // to the view rather than create a new one.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Pairs with OnNavigatedTo: the menu is published on entry and replaced by null on
            // exit.
            EventAggregator.GetEvent<ThirdMenuChange>().Publish(null);
        }

        #endregion
        public UIElement LightingSettingControl
        {
            get { return _lightingSettingControl; }
            // SetProperty raises PropertyChanged only when the value differs, so choosing the
            // lighting type already shown causes no view update.
            set { SetProperty(ref _lightingSettingControl, value); }
        }

        public IMenuItem ModuleHeader
        {
            get { return moduleHeader; }
            set { SetProperty(ref moduleHeader, value); }
        }

        public ObservableCollection<IMenuItem> TopNavMenuCollection
        {
            get { return _topNavMenuCollection; }
            set { SetProperty(ref _topNavMenuCollection, value); }
        }

        public string ModeMenuLabel
        {
            get
            {
                return _modeMenuLabel;
            }
            set { SetProperty(ref _modeMenuLabel, value); }
        }

        public ObservableCollection<IMenuItem> ModeMenuCollection
        {
            get { return _modeMenuCollection; }
            set { SetProperty(ref _modeMenuCollection, value); }
        }
        private string _backgroundImage;
        public string BackgroundImage
        {
            get { return _backgroundImage; }
            set { SetProperty(ref _backgroundImage, value); }
        }
    }
}
