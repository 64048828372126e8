/*
 * Runs a card-based macro tutorial. On navigation it fills an ordered list of tutorial user
 * controls chosen by the LaunchFrom parameter, then shows them one at a time through
 * TutorialContent. Mouse sources get seven cards, including a DPI adjust card, along with a device
 * image and a DPI slider style, template and margin; other sources get six keyboard cards. Next
 * advances the card and swaps the footer buttons. View Later and Finish navigate the FeatureRegion
 * back to the launch source with Tutorial set to true and then hide the tutorial.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.NavigationParameters;
using IXVEVO.Omen.Core.UI.Common.Views;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using Resources = IXVEVO.Omen.Core.UI.Common.Properties.Resources;
using Application = System.Windows.Application;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public sealed class MacroTutorialControlV3ViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// Fixed subtitle read from resources. It never changes, so no change notification is
        /// raised.
        /// </summary>
        public string SubTitle => Resources.Accessory_Tutorial_LearnHowToCreateMacro;

        private Visibility _tutorialVisibility = Visibility.Collapsed;

        public Visibility TutorialVisibility
        {
            get => _tutorialVisibility;
            set => SetProperty(ref _tutorialVisibility, value);
        }

        private UserControl _tutorialContent;

        public UserControl TutorialContent
        {
            get => _tutorialContent;
            set => SetProperty(ref _tutorialContent, value);
        }

        /// <summary>
        /// Cards for the current visit in display order. OnNavigatedTo clears and refills the list
        /// from the card instances below.
        /// </summary>
        private List<UserControl> _tutorialCardList = new List<UserControl>();

        /// <summary>
        /// Each card control is created once with the view model and reused on every visit.
        /// </summary>
        private MacroTutorialCreatorControl _macroCreatorTutorial = new MacroTutorialCreatorControl();
        private MacroTutorialKeystrokeControl _keystrokeTutorial = new MacroTutorialKeystrokeControl();
        private MacroTutorialMultiKeyControl _multikeyTutorial = new MacroTutorialMultiKeyControl();
        private MacroTutorialLauncherControl _launcherTutorial = new MacroTutorialLauncherControl();
        private MacroTutorialTextControl _textTutorial = new MacroTutorialTextControl();
        private MacroTutorialDPIAdjustControl _dpiAdjustTutorial = new MacroTutorialDPIAdjustControl();
        private MacroTutorialKeyboardFinishControl _kbFinish = new MacroTutorialKeyboardFinishControl();
        private MacroTutorialMouseFinishControl _mouseFinish = new MacroTutorialMouseFinishControl();

        /// <summary>
        /// Index into _tutorialCardList of the card on screen. It is -1 only until OnNavigatedTo
        /// calls OnNextClick to show card 0.
        /// </summary>
        private int _currentStep;
        private IRegionManager _regionManager;

        private ObservableCollection<IMenuItem> _stepIconCollection;

        public ObservableCollection<IMenuItem> StepIconCollection
        {
            get => _stepIconCollection;
            set => SetProperty(ref _stepIconCollection, value);
        }
        /// <summary>
        /// Creates one unchecked icon per card, so it must run after _tutorialCardList is filled; a
        /// mouse source, for example, gets seven icons.
        /// </summary>
        private ObservableCollection<IMenuItem> GetStepIconCollection()
        {
            var MenuItemCollection = new ObservableCollection<IMenuItem>();
            for (int i = 0; i < _tutorialCardList.Count; i++)
            {
                MenuItemCollection.Add(new MenuItem() { MenuGroupName = "accMacroTutorialStepBtn", MenuChecked = false });
            }
            return MenuItemCollection;
        }

        private ObservableCollection<IMenuItem> _commonButtonCollection;

        public ObservableCollection<IMenuItem> CommonButtonCollection
        {
            get
            {
                // Built lazily on first read. OnNextClick addresses the entries by position (0
                // View Later, 1 Next, 2 Finish), so their order must stay fixed. View Later and
                // Finish share FinishCommand, and neither command handler uses its string
                // argument.
                if (_commonButtonCollection == null)
                {
                    _commonButtonCollection = new ObservableCollection<IMenuItem>() {
                    new MenuItem
                    {
                        MenuName = Resources.Accessory_Tutorial_ViewLater,
                        MenuStyle = System.Windows.Application.Current.Resources["StyleRestoreDefault"] as Style,
                        MenuCommand = FinishCommand,
                        MenuData = KeyboardLightingConsts.CommonButtonActions.Restore.ToString(),
                        MenuVisibility = true,
                        MenuEnabled = true,
                    },
                    new MenuItem
                    {
                        MenuName = Resources.Accessory_Tutorial_Next,
                        MenuStyle = System.Windows.Application.Current.Resources["StyleIntelOCButton"] as Style,
                        MenuCommand = NextCommand,
                        MenuData = KeyboardLightingConsts.CommonButtonActions.Discard.ToString(),
                        MenuVisibility = true,
                        MenuEnabled = true,
                    },
                    new MenuItem
                    {
                        MenuName = Resources.Accessory_Tutorial_Finish,
                        MenuStyle = System.Windows.Application.Current.Resources["StyleIntelOCButton"] as Style,
                        MenuCommand = FinishCommand,
                        MenuData = KeyboardLightingConsts.CommonButtonActions.Apply.ToString(),
                        MenuVisibility = false,
                        MenuEnabled = true,
                    }
                };
                }
                return _commonButtonCollection;
            }
            set => SetProperty(ref _commonButtonCollection, value);
        }

        private DelegateCommand<string> _nextCommand;
        public DelegateCommand<string> NextCommand => _nextCommand ?? (_nextCommand = new DelegateCommand<string>(OnNextClick));

        void OnNextClick(string obj)
        {
            // The index is incremented before the bounds check, so calls past the last card only
            // move the index further and change nothing on screen.
            _currentStep += 1;
            if (_currentStep < _tutorialCardList.Count)
            {
                TutorialContent = _tutorialCardList[_currentStep];
                // Icons are only ever set checked here, never cleared, so every visited step stays
                // checked.
                StepIconCollection[_currentStep].MenuChecked = true;
                // For example, with seven mouse cards index 6 is the last: View Later and Next
                // hide and Finish shows. Any earlier index shows View Later and Next again, which
                // also restores the buttons when a visit restarts at card 0.
                var isFinish = _currentStep == _tutorialCardList.Count - 1;
                var vLater = CommonButtonCollection[0];
                var next = CommonButtonCollection[1];
                var finish = CommonButtonCollection[2];
                vLater.MenuVisibility = !isFinish;
                next.MenuVisibility = !isFinish;
                finish.MenuVisibility = isFinish;
            }

        }

        private DelegateCommand<string> _finishCommand;
        public DelegateCommand<string> FinishCommand => _finishCommand ?? (_finishCommand = new DelegateCommand<string>(OnFinishClick));

        void OnFinishClick(string obj)
        {
            var param = NavigationParametersFactory.CreateEmptyNavigationParameters();
            param.Add("Tutorial", true);
            // With no recorded launch source there is no view to return to, so the tutorial is
            // only hidden.
            if (_launchFrom != null)
            {
                _regionManager.RequestNavigate("FeatureRegion", _launchFrom, param);
            }
            TutorialVisibility = Visibility.Collapsed;
        }

        private string _keyName;

        public string KeyName
        {
            get => _keyName;
            set => SetProperty(ref _keyName, value);
        }

        private Visibility _keyboardVisible;

        /// <summary>
        /// Collapsed for the mouse card set and Visible for the keyboard set.
        /// </summary>
        public Visibility KeyboardVisible
        {
            get => _keyboardVisible;
            set
            {
                SetProperty(ref _keyboardVisible, value);
            }
        }

        private Style _dpiSliderStyle;

        public Style DpiSliderStyle
        {
            get => _dpiSliderStyle;
            set
            {
                SetProperty(ref _dpiSliderStyle, value);
            }
        }

        private ControlTemplate _dpiSliderText;

        public ControlTemplate DpiSliderText
        {
            get => _dpiSliderText;
            set
            {
                SetProperty(ref _dpiSliderText, value);
            }
        }

        /// <summary>
        /// Offset for the DPI tick labels, set per device in UpdateDPIAdjustLayout. The top value
        /// is always 360.
        /// </summary>
        private Thickness _dpiSliderTextsMargin;

        public Thickness DpiSliderTextsMargin
        {
            get => _dpiSliderTextsMargin;
            set => SetProperty(ref _dpiSliderTextsMargin, value);
        }

        private Visibility _dpiAdjustVisible;

        /// <summary>
        /// Visible only for mouse sources, matching the presence of the DPI adjust card in the
        /// list.
        /// </summary>
        public Visibility DPIAdjustVisible
        {
            get => _dpiAdjustVisible;
            set
            {
                SetProperty(ref _dpiAdjustVisible, value);
            }
        }

        private string _kbKeyName1;

        public string KBKeyName1
        {
            get => _kbKeyName1;
            set => SetProperty(ref _kbKeyName1, value);
        }

        private string _kbKeyName2;

        public string KBKeyName2
        {
            get => _kbKeyName2;
            set => SetProperty(ref _kbKeyName2, value);
        }

        private string _kbKeyName3;

        public string KBKeyName3
        {
            get => _kbKeyName3;
            set => SetProperty(ref _kbKeyName3, value);
        }

        private string _kbKeyName4;

        public string KBKeyName4
        {
            get => _kbKeyName4;
            set => SetProperty(ref _kbKeyName4, value);
        }

        private string _mouseButtonName;

        public string MouseButtonName
        {
            get => _mouseButtonName;
            set => SetProperty(ref _mouseButtonName, value);
        }

        private string _mouseImage;

        public string MouseImage
        {
            get => _mouseImage;
            set => SetProperty(ref _mouseImage, value);
        }

        /// <summary>
        /// LaunchFrom value from the last navigation that carried parameters. It selects the cards,
        /// key names and images, and names the view that OnFinishClick navigates back to.
        /// </summary>
        private string _launchFrom;
        public MacroTutorialControlV3ViewModel(IRegionManager regionManager)
        {
            _regionManager = regionManager;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            var navParameters = navigationContext.Parameters;

            // With empty parameters, the previous card list, launch source, names and icons are
            // kept, and only the position is reset below.
            if (!string.IsNullOrEmpty(navParameters.ToString()))
            {
                _launchFrom = (navParameters["LaunchFrom"])?.ToString();
                _tutorialCardList.Clear();
                switch (_launchFrom)
                {
                    // Mouse sources get seven cards, with the DPI adjust card fifth and the mouse
                    // finish card last.
                    case "AccessoryMouseMacroV2Control":
                    case "Daffy2MacroControl":
                    case "Drake2MacroControl":
                    case "JolteonMacroControl":
                        _tutorialCardList.Add(_macroCreatorTutorial);
                        _tutorialCardList.Add(_keystrokeTutorial);
                        _tutorialCardList.Add(_multikeyTutorial);
                        _tutorialCardList.Add(_launcherTutorial);
                        _tutorialCardList.Add(_dpiAdjustTutorial);
                        _tutorialCardList.Add(_textTutorial);
                        _tutorialCardList.Add(_mouseFinish);
                        
                        KeyboardVisible = Visibility.Collapsed;
                        DPIAdjustVisible = Visibility.Visible;

                        // All four mouse cases are keys in mouseImageDir, so an image is always
                        // found here.
                        if (mouseImageDir.TryGetValue(_launchFrom, out var mouseImgPath))
                        {
                            MouseImage = mouseImgPath;
                        }

                        UpdateDPIAdjustLayout();

                        break;
                    // Any other source, including a missing LaunchFrom, gets six keyboard cards
                    // and no DPI card.
                    default:
                        _tutorialCardList.Add(_macroCreatorTutorial);
                        _tutorialCardList.Add(_keystrokeTutorial);
                        _tutorialCardList.Add(_multikeyTutorial);
                        _tutorialCardList.Add(_launcherTutorial);
                        _tutorialCardList.Add(_textTutorial);
                        _tutorialCardList.Add(_kbFinish);
                        KeyboardVisible = Visibility.Visible;
                        DPIAdjustVisible = Visibility.Collapsed;
                        break;
                }
                
                // Both calls must follow the switch: the names depend on _launchFrom and the icon
                // count on the filled card list.
                InitialKeyButtonName();
                StepIconCollection = GetStepIconCollection();
            }            
            // Setting -1 and calling OnNextClick shows card 0, checks its icon and sets the
            // buttons through the same path Next uses. With an empty card list nothing is shown.
            _currentStep = -1;
            OnNextClick(null);
            TutorialVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Nothing is reset on leaving; the next OnNavigatedTo restarts the tutorial at card 0.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Returning true lets Prism reuse this instance for every navigation to the view, so card
        /// list and launch source persist and OnNavigatedTo rebuilds the state each time.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Picks the slider style and its label template from application resources by device, plus
        /// a left offset for the labels. A missing or mistyped resource yields null through the as
        /// cast. AccessoryMouseMacroV2Control falls into the default case.
        /// </summary>
        private void UpdateDPIAdjustLayout()
        {
            //Update DPIAdjust textblock
            switch (_launchFrom)
            {
                case "Daffy2MacroControl":
                case "JolteonMacroControl":
                    DpiSliderStyle = Application.Current.Resources["TutorialDpiSliderMax16K50StepStyle"] as Style;
                    DpiSliderText = Application.Current.Resources["DpiSliderMax16K50StepTextBlocks"] as ControlTemplate;
                    DpiSliderTextsMargin = new Thickness(81, 360, 0, 0);
                    break;
                case "Drake2MacroControl":
                    DpiSliderStyle = Application.Current.Resources["TutorialDpiSliderMax7_2K100StepStyle"] as Style;
                    DpiSliderText = Application.Current.Resources["DpiSliderMax7_2K100StepTextBlocks"] as ControlTemplate;
                    DpiSliderTextsMargin = new Thickness(78, 360, 0, 0);
                    break;
                default:
                    DpiSliderStyle = Application.Current.Resources["TutorialDpiSliderStyle"] as Style;
                    DpiSliderText = Application.Current.Resources["DpiSliderTextBlocks"] as ControlTemplate;
                    DpiSliderTextsMargin = new Thickness(-31, 360, 0, 0);
                    break;
            }
        }

        private void InitialKeyButtonName()
        {
            // KeyName defaults to the M1 text and is overridden only for WinstonMacroControl.
            KeyName = Resources.Text_M1;
            switch (_launchFrom)
            {
                // Winston keys use the P1 to P4 texts, and MouseButtonName is left as it was.
                case "WinstonMacroControl":
                    KBKeyName1 = Resources.Text_P1;
                    KBKeyName2 = Resources.Text_P2;
                    KBKeyName3 = Resources.Text_P3;
                    KBKeyName4 = Resources.Text_P4;
                    KeyName = Resources.Text_P1;
                    break;
                // Only the mouse button label is set here, so KBKeyName values from an earlier
                // visit are kept.
                case "AccessoryMouseMacroV2Control":
                    MouseButtonName = "M8";
                    break;
                // Covers Daffy2, Drake2, Jolteon and every keyboard source other than
                // WinstonMacroControl. It sets the M1 to M4 texts and the mouse button "M5".
                default:
                    KBKeyName1 = Resources.Text_M1;
                    KBKeyName2 = Resources.Text_M2;
                    KBKeyName3 = Resources.Text_M3;
                    KBKeyName4 = Resources.Text_M4;
                    MouseButtonName = "M5";
                    break;
            }

        }

        /// <summary>
        /// Per-device picture for the mouse card set, keyed by LaunchFrom value. It is read only in
        /// the mouse branch of OnNavigatedTo.
        /// </summary>
        static readonly Dictionary<string, string> mouseImageDir = new Dictionary<string, string> { { "AccessoryMouseMacroV2Control", "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/tutorialV3_McCree.png" },
            { "Daffy2MacroControl", "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/tutorialV3_Daffy2.png" },
            { "Drake2MacroControl", "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/tutorialV3_Drake.png" },
            { "JolteonMacroControl", "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/tutorialV3_Jolteon.png" }};
    }
}
