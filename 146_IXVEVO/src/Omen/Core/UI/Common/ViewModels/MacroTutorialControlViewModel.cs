/*
 * A Prism view model that runs a six-step macro tutorial and reports each step and button click to
 * analytics. Navigating to it resets CurrentStep to 0 and shows the tutorial. The Next command
 * then raises CurrentStep, and its setter does the work: it swaps the button set, checks a step
 * icon, switches the per-step panels and title, and tracks a view. Both View Later and Finish run
 * OnFinishClick, which hides the tutorial and sends FeatureRegion back to the view named by the
 * LaunchFrom parameter. KeyboardVisible, set from that parameter, picks keyboard or mouse names
 * for every analytics call.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.NavigationParameters;
using IXVEVO.Omen.Core.UI.Common.Properties;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class MacroTutorialControlViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// Number of tutorial steps; valid CurrentStep values are 0 to 5, matching the six step
        /// icons and six entries of TutorialTrackView. Any other value makes those indexers throw.
        /// </summary>
        private const int TotalStep = 6;
        /// <summary>
        /// These indices must match the order in which GetCommonButtonCollection adds the buttons:
        /// View Later, Next, Finish.
        /// </summary>
        private const int ViewLaterBtnIndex = 0;
        private const int NextBtnIndex = 1;
        private const int FinishBtnIndex = 2;

        private IRegionManager _regionManager;
        /// <summary>
        /// Holds the LaunchFrom view name from the last navigation that passed one; while it is
        /// null, OnFinishClick hides the tutorial without navigating.
        /// </summary>
        protected string navigationTarget;
        private readonly IAnalyticsService _analyticsService;
        private int _currentStep;
        private DelegateCommand<string> _nextCommand;
        private DelegateCommand<string> _finishCommand;
        private string _title;
        private ObservableCollection<IMenuItem> _stepIconCollection;

        private ObservableCollection<IMenuItem> _commonButtonCollection;

        private Visibility _tutorialVisibility = Visibility.Collapsed;
        private Visibility _keyboardVisible = Visibility.Collapsed;
        private Visibility _step1Visibility = Visibility.Collapsed;
        private Visibility _step2Visibility = Visibility.Collapsed;
        private Visibility _step3Visibility = Visibility.Collapsed;
        private Visibility _step4Visibility = Visibility.Collapsed;
        private Visibility _step5Visibility = Visibility.Collapsed;
        private Visibility _step6Visibility = Visibility.Collapsed;
        /// <summary>
        /// Event value passed with every analytics event sent by this class.
        /// </summary>
        private const int HpaDefaultEventValue = 1;

        /// <summary>
        /// Filled lazily by TutorialTrackView; read only through that property.
        /// </summary>
        private string[] _tutorialTrackView;
        /// <summary>
        /// GetStepIconCollection is virtual, so an override runs here before any derived
        /// constructor body. Building the buttons also reads NextCommand and FinishCommand, which
        /// creates both commands.
        /// </summary>
        public MacroTutorialControlViewModel(IRegionManager regionManager, IAnalyticsService analyticsService)
        {
            _regionManager = regionManager;
            _analyticsService = analyticsService;

            StepIconCollection = this.GetStepIconCollection();
            CommonButtonCollection = GetCommonButtonCollection();
        }

        /// <summary>
        /// The command parameter is unused. The click is tracked before the step is raised. From
        /// step 4 the raise to 5 hides Next, so the UI cannot push the step past 5.
        /// </summary>
        protected void OnNextClick(string obj)
        {
            HPA_NextClick(_analyticsService);
            CurrentStep++;
        }

        /// <summary>
        /// Handles both View Later and Finish. Analytics runs first, because HPA_FinishClick reads
        /// CurrentStep to tell the two buttons apart.
        /// </summary>
        protected void OnFinishClick(string obj)
        {
            HPA_FinishClick(_analyticsService);
            TutorialVisibility = Visibility.Collapsed;
            var navigationParameters = NavigationParametersFactory.CreateEmptyNavigationParameters();
            // The Tutorial flag tells the view being returned to that it comes from this tutorial.
            navigationParameters.Add("Tutorial", true);
            if (navigationTarget != null)
            {
                _regionManager.RequestNavigate("FeatureRegion", navigationTarget, navigationParameters);
            }
        }

        /// <summary>
        /// The setter has no equality check and raises no change notification for CurrentStep
        /// itself. Each assignment, even of the same value, reapplies the button set, the icon, the
        /// panels and the view tracking.
        /// </summary>
        public virtual int CurrentStep
        {
            get
            {
                return _currentStep;
            }
            set
            {
                _currentStep = value;
                // Step 5 is the last one: only Finish is shown there. Every other step shows View
                // Later and Next.
                if (CurrentStep == 5)
                {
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

                // The setter only ever sets icons to checked; none is cleared here.
                StepIconCollection[CurrentStep].MenuChecked = true;

                // Each case collapses only the panel of the step before it, so the panels stay
                // right only when the step rises by one. Going back to 0 relies on OnNavigatedFrom
                // having collapsed every panel. Steps 2 to 4 set no title and keep the one from
                // step 1.
                switch (CurrentStep)
                {
                    case 0:
                        Title = Resources.Accessory_Tutorial_LearnHowToCreateMacro;
                        Step1Visibility = Visibility.Visible;
                        break;
                    case 1:
                        Title = Resources.Accessory_Tutorial_ThereAreFourTypeMacro;
                        Step1Visibility = Visibility.Collapsed;
                        Step2Visibility = Visibility.Visible;
                        break;
                    case 2:
                        Step2Visibility = Visibility.Collapsed;
                        Step3Visibility = Visibility.Visible;
                        break;
                    case 3:
                        Step3Visibility = Visibility.Collapsed;
                        Step4Visibility = Visibility.Visible;
                        break;
                    case 4:
                        Step4Visibility = Visibility.Collapsed;
                        Step5Visibility = Visibility.Visible;
                        break;
                    case 5:
                        Title = Resources.Accessory_Tutorial_AssigningMacro;
                        Step5Visibility = Visibility.Collapsed;
                        Step6Visibility = Visibility.Visible;
                        break;
                    default:
                        break;
                }
                // For example, step 2 is reported as "/Tutorial_3".
                AccessoryMacroAnalytics.TrackMacroTutorialView(TutorialTrackView[CurrentStep]);
            }
        }

        /// <summary>
        /// Reads a button by its fixed index. If the collection is null or empty, it returns a new
        /// MenuItem that is in no collection, so changing it has no visible effect.
        /// </summary>
        protected MenuItem ViewLaterButton
        {
            get
            {
                return CommonButtonCollection != null && CommonButtonCollection.Count > 0
                    ? CommonButtonCollection[ViewLaterBtnIndex] as MenuItem
                    : new MenuItem();
            }
        }

        protected MenuItem NextButton
        {
            get
            {
                return CommonButtonCollection != null && CommonButtonCollection.Count > 0
                    ? CommonButtonCollection[NextBtnIndex] as MenuItem
                    : new MenuItem();
            }
        }

        protected MenuItem FinishButton
        {
            get
            {
                return CommonButtonCollection != null && CommonButtonCollection.Count > 0
                    ? CommonButtonCollection[FinishBtnIndex] as MenuItem
                    : new MenuItem();
            }
        }

        /// <summary>
        /// Created once on first read. The View Later and Finish buttons share the FinishCommand
        /// instance.
        /// </summary>
        public DelegateCommand<string> NextCommand
        {
            get
            {
                return this._nextCommand ?? (this._nextCommand = new DelegateCommand<string>(OnNextClick));
            }
        }

        public DelegateCommand<string> FinishCommand
        {
            get
            {
                return this._finishCommand ?? (this._finishCommand = new DelegateCommand<string>(OnFinishClick));
            }
        }
        
        /// <summary>
        /// Builds one unchecked icon per step, all in the same menu group; CurrentStep indexes this
        /// collection directly.
        /// </summary>
        protected virtual ObservableCollection<IMenuItem> GetStepIconCollection()
        {
            var stepIconCollection = new ObservableCollection<IMenuItem>();
            for(var i= 0; i < TotalStep; i++)
            {
                stepIconCollection.Add(new MenuItem()
                {
                    MenuGroupName = "accMacroTutorialStepBtn",
                    MenuChecked = false
                });
            }
            return stepIconCollection;
        }

        /// <summary>
        /// The order of the items sets ViewLaterBtnIndex, NextBtnIndex and FinishBtnIndex. Styles
        /// are looked up by key in Application.Current.Resources, so a running WPF Application is
        /// required, and a missing key gives a null style. The handlers here ignore MenuData.
        /// Finish starts hidden until step 5.
        /// </summary>
        protected ObservableCollection<IMenuItem> GetCommonButtonCollection()
        {
            return new ObservableCollection<IMenuItem>
            {
                new MenuItem()
                {
                    MenuName = Resources.Accessory_Tutorial_ViewLater,
                    MenuStyle = System.Windows.Application.Current.Resources[@"StyleRestoreDefault"] as Style,
                    MenuCommand = this.FinishCommand,
                    MenuData = KeyboardLightingConsts.CommonButtonActions.Restore.ToString(),
                    MenuVisibility = true,
                    MenuEnabled = true
                },
                new MenuItem()
                {
                    MenuName = Resources.Accessory_Tutorial_Next,
                    MenuStyle = System.Windows.Application.Current.Resources[@"StyleIntelOCButton"] as Style,
                    MenuCommand = this.NextCommand,
                    MenuData = KeyboardLightingConsts.CommonButtonActions.Discard.ToString(),
                    MenuVisibility = true,
                    MenuEnabled = true
                },
                new MenuItem()
                {
                    MenuName = Resources.Accessory_Tutorial_Finish,
                    MenuStyle = System.Windows.Application.Current.Resources[@"StyleIntelOCButton"] as Style,
                    MenuCommand = this.FinishCommand,
                    MenuData = KeyboardLightingConsts.CommonButtonActions.Apply.ToString(),
                    MenuVisibility = false,
                    MenuEnabled = true
                }
            };
        }

        /// <summary>
        /// Goes to Visible at the end of OnNavigatedTo and back to Collapsed on Finish, on View
        /// Later and on navigating away.
        /// </summary>
        public Visibility TutorialVisibility
        {
            get
            {
                return this._tutorialVisibility;
            }
            set
            {
                SetProperty(ref _tutorialVisibility, value);
            }

        }

        public string Title
        {
            get
            {
                return this._title;
            }
            set
            {
                SetProperty(ref _title, value);
            }

        }
        public ObservableCollection<IMenuItem> StepIconCollection
        {
            get
            {
                return this._stepIconCollection;
            }
            set
            {
                SetProperty(ref _stepIconCollection, value);
            }

        }
        public ObservableCollection<IMenuItem> CommonButtonCollection
        {
            get
            {
                return this._commonButtonCollection;
            }
            set
            {
                SetProperty(ref _commonButtonCollection, value);
            }

        }

        /// <summary>
        /// Visible only when the tutorial was opened from AccessoryKeyboardMacrosControl. It
        /// switches ModuleName, Category and FinishScreenView between the keyboard and mouse
        /// values.
        /// </summary>
        public Visibility KeyboardVisible
        {
            get
            {
                return this._keyboardVisible;
            }
            set
            {
                SetProperty(ref this._keyboardVisible, value);
            }
        }

        public Visibility Step1Visibility
        {
            get
            {
                return this._step1Visibility;
            }
            set
            {
                SetProperty(ref this._step1Visibility, value);
            }
        }

        public Visibility Step2Visibility
        {
            get
            {
                return this._step2Visibility;
            }
            set
            {
                SetProperty(ref this._step2Visibility, value);
            }
        }

        public Visibility Step3Visibility
        {
            get
            {
                return this._step3Visibility;
            }
            set
            {
                SetProperty(ref this._step3Visibility, value);
            }
        }

        public Visibility Step4Visibility
        {
            get
            {
                return this._step4Visibility;
            }
            set
            {
                SetProperty(ref this._step4Visibility, value);
            }
        }

        public Visibility Step5Visibility
        {
            get
            {
                return this._step5Visibility;
            }
            set
            {
                SetProperty(ref this._step5Visibility, value);
            }
        }

        public Visibility Step6Visibility
        {
            get
            {
                return this._step6Visibility;
            }
            set
            {
                SetProperty(ref this._step6Visibility, value);
            }
        }
        /// <summary>
        /// Returning true makes Prism reuse this instance for every navigation to the view, so
        /// fields such as navigationTarget carry over between visits.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Collapses every step panel so the step 0 setup in the next OnNavigatedTo starts clean.
        /// CurrentStep and the checked icons are not reset here.
        /// </summary>
        public virtual void OnNavigatedFrom(NavigationContext navigationContext)
        {
            TutorialVisibility = Visibility.Collapsed;
            Step1Visibility = Visibility.Collapsed;
            Step2Visibility = Visibility.Collapsed;
            Step3Visibility = Visibility.Collapsed;
            Step4Visibility = Visibility.Collapsed;
            Step5Visibility = Visibility.Collapsed;
            Step6Visibility = Visibility.Collapsed;
            
        }

        /// <summary>
        /// When the parameters' string form is empty, navigationTarget and KeyboardVisible keep
        /// their values from the earlier visit. For example, LaunchFrom set to
        /// "AccessoryKeyboardMacrosControl" makes KeyboardVisible Visible; any other value, or
        /// null, makes it Collapsed.
        /// </summary>
        public virtual void OnNavigatedTo(NavigationContext navigationContext)
        {
            var tempNavigationContext = navigationContext.Parameters;
            if (!string.IsNullOrEmpty(tempNavigationContext.ToString()))
            {
                navigationTarget = tempNavigationContext["LaunchFrom"]?.ToString();
                KeyboardVisible = navigationTarget == "AccessoryKeyboardMacrosControl" ? Visibility.Visible : Visibility.Collapsed;
            }
            // Step 0 is set up, with title, first panel, buttons and tracked view, before the
            // tutorial is shown.
            CurrentStep = 0;
            TutorialVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Value of the module-name custom dimension sent with both click events.
        /// </summary>
        private string ModuleName
        {
            get
            {
                return KeyboardVisible == Visibility.Visible
                    ? GaConstants.AccessoryKeyboardMacrosModuleName
                    : GaConstants.AccessoryMouseMacroModuleName;
            }
        }

        /// <summary>
        /// Event category for both click events.
        /// </summary>
        private string Category
        {
            get
            {
                return KeyboardVisible == Visibility.Visible
                    ? "Keyboard"
                    : "Mouse";
            }
        }

        /// <summary>
        /// Screen view tracked after a View Later or Finish click.
        /// </summary>
        private string FinishScreenView
        {
            get
            {
                return KeyboardVisible == Visibility.Visible
                    ? GaConstants.AccessoryKeyboardMacrosModuleNameView
                    : GaConstants.AccessoryMouseMacroModuleNameView;
            }
        }

        /// <summary>
        /// Built on first use; entry i is the view name reported for CurrentStep i.
        /// </summary>
        private string[] TutorialTrackView
        {
            get
            {
                if(_tutorialTrackView == null)
                {
                    _tutorialTrackView = new[]{"/Tutorial_1", 
                        "/Tutorial_2",
                        "/Tutorial_3",
                        "/Tutorial_4",
                        "/Tutorial_5",
                        "/Tutorial_6"};
                }

                return _tutorialTrackView;
            }
        }

        /// <summary>
        /// Sends a "NextClicked" event under the Keyboard or Mouse category. The label is
        /// CoreUiCommonAnalytics.EventLabelNa, and the module name is attached as a custom
        /// dimension for this call only.
        /// </summary>
        private void HPA_NextClick(IAnalyticsService analyticsService)
        {
            string eventLabel = CoreUiCommonAnalytics.EventLabelNa;
            var hpaCustomDimensions = new CustomDimensionsForSingleCall(analyticsService);
            hpaCustomDimensions.AddCustomDimensionToSingleCall(new CustomDimension(GaConstants.Cd19_ModuleName, ModuleName, false));
            CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(Category, "NextClicked", eventLabel, HpaDefaultEventValue, hpaCustomDimensions, false);
        }

        /// <summary>
        /// At step 5 only the Finish button is visible, so the event is "FinishClicked". At any
        /// other step the click came from View Later. A screen view with a new GUID as its track id
        /// is then recorded for the keyboard or mouse macros module.
        /// </summary>
        private void HPA_FinishClick(IAnalyticsService analyticsService)
        {
            string eventLabel = CoreUiCommonAnalytics.EventLabelNa;
            string buttonText = "ViewLaterClicked";
            if (CurrentStep == 5)
                buttonText = "FinishClicked";

            var hpaCustomDimensions = new CustomDimensionsForSingleCall(analyticsService);
            hpaCustomDimensions.AddCustomDimensionToSingleCall(new CustomDimension(GaConstants.Cd19_ModuleName, ModuleName, false));
            CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(Category, buttonText, eventLabel, HpaDefaultEventValue, hpaCustomDimensions, false);
            ModuleAnalyticsBase.TrackViewWithTrackId(Guid.NewGuid().ToString(), FinishScreenView);
        }
    }
}
