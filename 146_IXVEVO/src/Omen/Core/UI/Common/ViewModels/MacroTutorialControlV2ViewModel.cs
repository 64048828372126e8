/*
 * Steps a macro tutorial through a sequence of panels. Each assignment to CurrentStep sets which
 * panels are visible, the title, the tip position and which footer buttons show. OnNavigatedTo
 * reads the LaunchFrom parameter to choose the keyboard or mouse tour, which fixes the step count,
 * the step 7 device image and the macro key label. The step count must be set before the step
 * icons are rebuilt, and both before CurrentStep is reset to 0, because the setter indexes the
 * icons by step number.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.NavigationParameters;
using IXVEVO.Omen.Core.UI.Common.Properties;
using Prism.Regions;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class MacroTutorialControlV2ViewModel : MacroTutorialControlViewModel
    {
        private const int ViewLaterBtnIndex = 0;
        private const int NextBtnIndex = 1;
        private const int FinishBtnIndex = 2;
        private IRegionManager _regionManager;
        /// <summary>
        /// Step counts for the two tours. The last index is TotalStep - 1, so the keyboard tour
        /// ends at step 5 and the mouse tour at step 6.
        /// </summary>
        private const int TotalKeyboardStep = 6;
        private const int TotalMouseStep = 7;
        private int _currentStep;
        /// <summary>
        /// OnNavigatedTo replaces this with TotalKeyboardStep or TotalMouseStep before the icon
        /// collection is built.
        /// </summary>
        private int TotalStep = 8;

        private Visibility _dpiAdjustVisibility = Visibility.Collapsed;
        private Visibility _step7Visibility = Visibility.Collapsed;

        private const string _step7MouseImageMcCree = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/tutorial-07.png";
        private const string _step7MouseImageDaffy2 = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/tutorial-07-Daffy2.png";
        private const string _step7MouseImageDrake2 = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/tutorial-07-Drake2.png";
        private const string _step7MouseImageJolteon = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/tutorial-07-Daffy2.png";
        private string _step7MouseImage;
        private Thickness _tutorialTipsPos;
        private string _mKeyName;
        /// <summary>
        /// Launch sources that select the keyboard tour. Any other LaunchFrom value, including a
        /// missing one, selects the mouse tour.
        /// </summary>
        private List<string> _kbModuleList = new List<string>() { "WinstonMacroControl" };

        public MacroTutorialControlV2ViewModel(IRegionManager regionManager, IAnalyticsService analyticsService) : base(regionManager, analyticsService)
        {
            _regionManager = regionManager;
            // The buttons come from the inherited GetCommonButtonCollection. The CurrentStep
            // setter then toggles the Finish, View Later and Next entries.
            CommonButtonCollection = GetCommonButtonCollection();
        }       

        public override int CurrentStep
        {
            get { return _currentStep; }
            // Each assignment only collapses the previous step's panel and shows the current one,
            // so steps are expected to advance one at a time from 0. A jump would leave earlier
            // panels visible.
            set
            {
                _currentStep = value;
                // On the last step only Finish is shown. With the mouse tour (TotalStep 7) that is
                // step 6; with the keyboard tour (TotalStep 6) it is step 5.
                if (CurrentStep == (TotalStep - 1))
                {
                    //Show Finish Button
                    FinishButton.MenuVisibility = true;
                    ViewLaterButton.MenuVisibility = false;
                    NextButton.MenuVisibility = false;
                }
                else
                {
                    FinishButton.MenuVisibility = false;
                    ViewLaterButton.MenuVisibility = true;
                    NextButton.MenuVisibility = true;
                }
                
                // The step must be below the icon count, which is why StepIconCollection is
                // rebuilt whenever TotalStep changes. Icons are only ever checked here, so visited
                // steps stay checked.
                StepIconCollection[CurrentStep].MenuChecked = true;
                // Title for the macro-type steps: the five-type resource when the keyboard is
                // collapsed (mouse tour), otherwise the four-type one.
                string FourTypeMacro = (KeyboardVisible == Visibility.Collapsed) ? Resources.Accessory_Tutorial_ThereAreFiveTypeMacro : Resources.Accessory_Tutorial_ThereAreFourTypeMacro;
                switch (CurrentStep)
                {
                    case 0:
                        Title = Resources.Accessory_Tutorial_LearnHowToCreateButtonAssignment;
                        Step1Visibility = Visibility.Visible;
                        break;
                    case 1:
                        Title = FourTypeMacro;
                        Step1Visibility = Visibility.Collapsed;
                        Step2Visibility = Visibility.Visible;
                        break;
                    case 2:
                        Title = FourTypeMacro;
                        Step2Visibility = Visibility.Collapsed;
                        Step3Visibility = Visibility.Visible;
                        break;
                    case 3:
                        Title = FourTypeMacro;
                        Step3Visibility = Visibility.Collapsed;
                        Step4Visibility = Visibility.Visible;
                        break;
                    case 4:
                        Title = FourTypeMacro;
                        Step4Visibility = Visibility.Collapsed;
                        // The keyboard tour skips the Step5 panel and goes straight to Step6,
                        // while the mouse tour shows Step5.
                        if (KeyboardVisible == Visibility.Visible)
                            Step6Visibility = Visibility.Visible;
                        else
                            Step5Visibility = Visibility.Visible;
                        // Moves the tip overlay for this step. The margin is kept for later steps
                        // unless step 5 replaces it.
                        TutorialTipsPos = new Thickness(344, 0, 0, 304);
                        break;
                    case 5:
                        // For the keyboard this is the final step and shows the assigning-macro
                        // panel. For the mouse it shows the Step6 panel and shifts the tip right
                        // from 344 to 420.
                        if (KeyboardVisible == Visibility.Visible)
                        {
                            Title = Resources.Accessory_Tutorial_AssigningMacro;
                            Step6Visibility = Visibility.Collapsed;
                            Step7Visibility = Visibility.Visible;
                        }
                        else
                        {
                            Title = FourTypeMacro;
                            Step5Visibility = Visibility.Collapsed;
                            Step6Visibility = Visibility.Visible;
                            TutorialTipsPos = new Thickness(420, 0, 0, 304);
                        }
                        break;
                    case 6:
                        Title = Resources.Accessory_Tutorial_AssigningMacro;
                        if (KeyboardVisible == Visibility.Visible)
                        {
                            Step6Visibility = Visibility.Collapsed;
                            Step7Visibility = Visibility.Visible;
                        }
                        else
                        {
                            Step6Visibility = Visibility.Collapsed;
                            Step7Visibility = Visibility.Visible;
                        }
                        break;
                     
                }
                // The DPI adjust panel is shown only in the mouse tour.
                DpiAdjustVisibility = KeyboardVisible == Visibility.Collapsed ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public Visibility DpiAdjustVisibility
        {
            get
            {
                return _dpiAdjustVisibility;
            }
            set 
            {
                SetProperty(ref _dpiAdjustVisibility, value);
            }
        }

        /// <summary>
        /// Builds one unchecked icon per step, all with the same group name, sized by the current
        /// TotalStep.
        /// </summary>
        protected override ObservableCollection<IMenuItem> GetStepIconCollection()
        {
            var MenuItemCollection = new ObservableCollection<IMenuItem>();
            for (int i = 0; i < TotalStep; i++)
            {
                MenuItemCollection.Add(new MenuItem() { MenuGroupName = "accMacroTutorialStepBtn", MenuChecked = false });
            }
            return MenuItemCollection;
        }

        public Visibility Step7Visibility
        {
            get { return _step7Visibility; }
            set
            {
                SetProperty(ref _step7Visibility, value);
            }
        }

        public string Step7MouseImage
        {
            get { return _step7MouseImage; }
            set
            {
                SetProperty(ref _step7MouseImage, value);
            }
        }

        public Thickness TutorialTipsPos
        {
            get
            {
                return _tutorialTipsPos;
            }
            set
            {
                SetProperty(ref _tutorialTipsPos, value);
            }
        }

        /// <summary>
        /// Macro key label used by the tutorial text: "M5" for the Daffy2, Drake2 and Jolteon
        /// sources, "M8" for any other.
        /// </summary>
        public string MKeyName
        {
            get
            {
                return _mKeyName;
            }
            set
            {
                SetProperty(ref _mKeyName, value);
            }
        }

        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            base.OnNavigatedFrom(navigationContext);
            // Collapses the last two panels on leaving, in addition to whatever the base class
            // resets, so a later visit does not open with them still shown.
            Step6Visibility = Visibility.Collapsed;
            Step7Visibility = Visibility.Collapsed;
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            var navParameters = navigationContext.Parameters;

            // With empty parameters, the previous launch target, tour, image and key label are
            // kept, and only the step state below is reset.
            if (!string.IsNullOrEmpty(navParameters.ToString()))
            {
                navigationTarget = (navParameters["LaunchFrom"])?.ToString();
                // For example, "WinstonMacroControl" gives Visible, while "Daffy2MacroControl" or
                // a missing value gives Collapsed.
                KeyboardVisible = _kbModuleList.Any((x) => x.Equals(navigationTarget)) ? Visibility.Visible : Visibility.Collapsed;
                // Chooses the step 7 device image and the key label. Unmatched sources, keyboard
                // ones included, get the McCree image and "M8".
                switch (navigationTarget)
                {
                    case "Daffy2MacroControl":
                        Step7MouseImage = _step7MouseImageDaffy2;
                        MKeyName = "M5";
                        break;
                    case "Drake2MacroControl":
                        Step7MouseImage = _step7MouseImageDrake2;      
                        MKeyName = "M5";
                        break;
                    case "JolteonMacroControl":
                        Step7MouseImage = _step7MouseImageDaffy2;
                        MKeyName = "M5";
                        break;
                    default:
                        Step7MouseImage = _step7MouseImageMcCree;
                        MKeyName = "M8";
                        break;
                }

            }
            // Order matters here: TotalStep first, then the icons sized from it, then CurrentStep
            // = 0, whose setter indexes those icons.
            TotalStep = KeyboardVisible == Visibility.Visible ? TotalKeyboardStep : TotalMouseStep;
            StepIconCollection = GetStepIconCollection();
            CurrentStep = 0;
            TutorialVisibility = Visibility.Visible;
        }
    }
}
