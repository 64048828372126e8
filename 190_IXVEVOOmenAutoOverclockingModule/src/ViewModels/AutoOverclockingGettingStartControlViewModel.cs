/*
 * Backs the overclocking getting-started screen: a header and a single "Let's get started" button.
 * The constructor builds both items and starts the view collapsed. Navigating to the view reads
 * the region manager from the navigation parameters and shows it, and navigating away hides it
 * again. Clicking the button marks the tutorial as visited, reports the click to the model, hides
 * this view and opens the tutorial in "EntireRegion". That last step uses the region manager
 * received on navigation, so the view must be navigated to before the button works.
 */
using IXVEVO.Omen.AutoOverclockingModule.Models;
using IXVEVO.Omen.Core.UI.Common.Controls;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System.Collections.ObjectModel;
using System.Windows;
using IXVEVO.Omen.Core.Common;

namespace IXVEVO.Omen.AutoOverclockingModule.ViewModels
{
    public class AutoOverclockingGettingStartControlViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// Not injected. It comes only from the "RegionManager" navigation parameter and is
        /// forwarded unchanged to the tutorial view.
        /// </summary>
        private IRegionManager _regionManager;

        public IMenuItem ModuleHeader
        {
            get => _moduleHeader;
            set => SetProperty(ref _moduleHeader, value);
        }

        public ObservableCollection<IMenuItem> CommonButtonCollection
        {
            get => _commonButtonCollection;
            set => SetProperty(ref _commonButtonCollection, value);
        }

        public Visibility GettingStartVisibility
        {
            get => _gettingStartVisibility;
            set => SetProperty(ref _gettingStartVisibility, value);
        }

        private IAutoOverclockingControlModel _aocModel;
        private IMenuItem _moduleHeader;
        private ObservableCollection<IMenuItem> _commonButtonCollection;
        private Visibility _gettingStartVisibility;

        /// <summary>
        /// Always true, so Prism keeps reusing the one instance and its command across visits.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            GettingStartVisibility = Visibility.Collapsed;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            var parameters = navigationContext.Parameters;
            // The `as` cast leaves this null if the parameter is missing or of another type.
            _regionManager = parameters["RegionManager"] as IRegionManager;
            GettingStartVisibility = Visibility.Visible;
        }

        private DelegateCommand<string> getStartCommand;

        public DelegateCommand<string> GetStartCommand => getStartCommand ?? (getStartCommand = new DelegateCommand<string>(OnGetStartClick));

        /// <summary>
        /// The string argument is ignored. Hiding this view before navigating keeps it from showing
        /// under the tutorial overlay.
        /// </summary>
        private void OnGetStartClick(string obj)
        {
            _aocModel.TutorialVisited = true;
            _aocModel.HPA_GetStartClicked();
            GettingStartVisibility = Visibility.Collapsed;
            var parameters = new NavigationParameters
            {
                {"RegionManager", _regionManager},
            };
            // The same region manager is passed on, so the tutorial receives it the same way this
            // view did.
            _regionManager.RequestNavigate("EntireRegion", "AutoOverclockingTutorialControl", parameters);
        }

        public IMenuItem GetModuleHeaderItem()
        {
            // The style is read from the application resources. `as Style` leaves it null when the
            // entry is not a Style.
            var result = new MenuItem
            {
                MenuName = Properties.Resources.Text_Overclocking,
                MenuStyle = System.Windows.Application.Current.Resources["TotalBandwidthUsageButtonStyle"] as Style,
            };
            return result;
        }
        private ObservableCollection<IMenuItem> GetCommonButtonCollection()
        {
            var result = new ObservableCollection<IMenuItem>
            {
                new MenuItem
                {
                    MenuName =Properties.Resources.Text_Lets_Get_Started,
                    MenuStyle = System.Windows.Application.Current.Resources["AutoOcTutorialButtonStyle"] as Style,
                    MenuCommand = GetStartCommand,
                    MenuData = IXVEVO.Omen.Core.UI.Common.Enums.CommonButtonAction.Default.ToString(),
                    MenuVisibility = true,
                    MenuEnabled = true,
                }
            };

            return result;
        }
        public AutoOverclockingGettingStartControlViewModel(IAutoOverclockingControlModel model)
        {
            // Assigned before the buttons are built, since the command handler depends on the
            // model.
            _aocModel = model;
            ModuleHeader = GetModuleHeaderItem();
            CommonButtonCollection = GetCommonButtonCollection();
            GettingStartVisibility = Visibility.Collapsed;
        }
    }
}
