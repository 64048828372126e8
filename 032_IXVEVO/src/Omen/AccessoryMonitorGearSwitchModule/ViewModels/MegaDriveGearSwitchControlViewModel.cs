/*
 * Builds the bindable state for a monitor gear switch screen: the viewing layouts (one full
 * screen, three side-by-side, and picture-in-picture), six port rows, a five-page tutorial, a
 * switch-input menu button, tooltips and three warning info bars. The constructor creates the
 * model first and then fills each collection from a factory method. Those factories read the
 * command properties, which create their DelegateCommand on first access, so every row and tile
 * holds the same command instance that the view binds to. Each public property writes through
 * SetProperty, so replacing a collection or selection notifies the bound view.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using IXVEVO.Omen.AccessoryMonitorGearSwitchModule.Models;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Commands;
using static IXVEVO.Omen.AccessoryMonitorGearSwitchModule.Properties.Resources;

namespace IXVEVO.Omen.AccessoryMonitorGearSwitchModule.ViewModels;

public partial class MegaDriveGearSwitchControlViewModel : BaseMainViewModel
{
    /// <summary>
    /// Equals the PortIndex of the first entry built in GetPortDataCollection, which is the only
    /// port wired to MousePortSwitchCheckedCommand.
    /// </summary>
    private const int MOUSE_PORT_INDEX = 1;
    /// <summary>
    /// Backing fields for the bindable properties below; each is written only through its
    /// property's SetProperty setter.
    /// </summary>
    private IMenuItem _switchInputButton;
    private ObservableCollection<ViewingModeData> _fullScreenCollection;
    private ObservableCollection<ViewingModeData> _pictureByPictureCollection;
    private ObservableCollection<ViewingModeData> _pictureInPictureCollection;
    private ObservableCollection<ScreenData> _screenDataCollection;
    private ViewingModeData _currentModeData;
    private bool _enhanceSliderVisible;
    private int _pictureInPictureSize;
    private string _sliderToolTip;
    /// <summary>
    /// Starts as Hidden, so the tutorial overlay is not shown when the screen first loads; in WPF,
    /// Hidden still reserves its layout space, unlike Collapsed.
    /// </summary>
    private Visibility _tutorialVisibility = Visibility.Hidden;
    private TooltipControlViewModel _fileTransferTooltipVM;
    private TooltipControlViewModel _mouseMovementTooltipVM;
    private PipTooltipControlViewModel _pipUnsupportedTooltipVM;
    private GearSwitchUiData _gearSwitchUiData;
    private ObservableCollection<PortData> _portDataCollection;
    private ObservableCollection<PaginationData> _paginationCollection;
    private PaginationData _paginationData;
    /// <summary>
    /// Left null until the matching public command property is first read, which then creates and
    /// caches the command with ??=.
    /// </summary>
    private DelegateCommand<string> _switchInputButtonClickCommand;
    private DelegateCommand<object> _viewingModeClickCommand;
    private DelegateCommand<object> _pictureInPictureSizeChangeCommand;
    private DelegateCommand<object> _lockClickCommand;
    private DelegateCommand<object> _portSwitchCheckedCommand;
    private DelegateCommand<object> _mousePortSwitchCheckedCommand;
    private DelegateCommand<object> _gearSwitchCheckedCommand;
    private DelegateCommand<object> _fileTransferCheckedCommand;
    private DelegateCommand<object> _mouseMovementCheckedCommand;
    private DelegateCommand<object> _isHotkeyEnableCommand;
    private DelegateCommand<object> _globalSwitchCheckedCommand;
    private DelegateCommand<object> _tutorialClickCommand;
    private DelegateCommand<object> _viewTutorialClickCommand;
    private DelegateCommand<object> _tutorialNextClickCommand;
    private DelegateCommand<object> _closeTutorialCommand;

    public IMenuItem SwitchInputButton
    {
        get => _switchInputButton;
        set => SetProperty(ref _switchInputButton, value);
    }
    public ObservableCollection<ViewingModeData> FullScreenCollection
    {
        get => _fullScreenCollection;
        set => SetProperty(ref _fullScreenCollection, value);
    }
    public ObservableCollection<ViewingModeData> PictureByPictureCollection
    {
        get => _pictureByPictureCollection;
        set => SetProperty(ref _pictureByPictureCollection, value);
    }
    public ObservableCollection<ViewingModeData> PictureInPictureCollection
    {
        get => _pictureInPictureCollection;
        set => SetProperty(ref _pictureInPictureCollection, value);
    }
    public ObservableCollection<ScreenData> ScreenDataCollection
    {
        get => _screenDataCollection;
        set => SetProperty(ref _screenDataCollection, value);
    }
    public ViewingModeData CurrentModeData
    {
        get => _currentModeData;
        set => SetProperty(ref _currentModeData, value);
    }
    public bool EnhanceSliderVisible
    {
        get => _enhanceSliderVisible;
        set => SetProperty(ref _enhanceSliderVisible, value);
    }
    public int PictureInPictureSize
    {
        get => _pictureInPictureSize;
        set => SetProperty(ref _pictureInPictureSize, value);
    }
    public string SliderToolTip
    {
        get => _sliderToolTip;
        set => SetProperty(ref _sliderToolTip, value);
    }
    public TooltipControlViewModel FileTransferTooltipVM
    {
        get => _fileTransferTooltipVM;
        set => SetProperty(ref _fileTransferTooltipVM, value);
    }
    public TooltipControlViewModel MouseMovementTooltipVM
    {
        get => _mouseMovementTooltipVM;
        set => SetProperty(ref _mouseMovementTooltipVM, value);
    }
    public PipTooltipControlViewModel PipUnsupportedTooltipVM
    {
        get => _pipUnsupportedTooltipVM;
        set => SetProperty(ref _pipUnsupportedTooltipVM, value);
    }
    public GearSwitchUiData GearSwitchUiData
    {
        get => _gearSwitchUiData;
        set => SetProperty(ref _gearSwitchUiData, value);
    }
    public ObservableCollection<PortData> PortDataCollection
    {
        get => _portDataCollection;
        set => SetProperty(ref _portDataCollection, value);
    }
    public ObservableCollection<PaginationData> PaginationCollection
    {
        get => _paginationCollection;
        set => SetProperty(ref _paginationCollection, value);
    }
    public PaginationData PaginationData
    {
        get => _paginationData;
        set => SetProperty(ref _paginationData, value);
    }
    public Visibility TutorialVisibility
    {
        get => _tutorialVisibility;
        set => SetProperty(ref _tutorialVisibility, value);
    }
    /// <summary>
    /// The gear switch state the monitor last accepted.
    /// </summary>
    public bool GearSwitchOnOffStatus
    {
        get => _gearSwitchOnOffStatus;
        set => SetProperty(ref _gearSwitchOnOffStatus, value);
    }
    /// <summary>
    /// Backing field for GearSwitchOnOffStatus; it defaults to false until something sets the
    /// property.
    /// </summary>
    private bool _gearSwitchOnOffStatus;
    /// <summary>
    /// Every layout of the three collections, in display order.
    /// </summary>
    private IEnumerable<ViewingModeData> ViewingModeList => FullScreenCollection.Concat(PictureByPictureCollection).Concat(PictureInPictureCollection);

    #region ViewModel - Warning InforBar Properties
    
    /// <summary>
    /// Created in InitUiControls rather than in field initializers, because their texts come from
    /// resource strings; none of them raises a change notification when replaced.
    /// </summary>
    public InforBarControlViewModel GearSwitchOffInforBar { get; set; }
    public InforBarWarningControlViewModel GearSwitchDisconnectedInforBar { get; set; }
    public InforBarWarningControlViewModel GearSwitchPipUnsupportedInforBar { get; set; }
    
    #endregion Properties

    #region ICommand ViewModels

    /// <summary>
    /// Each command is built on first read and then reused. The constructor reads these through the
    /// factory methods, so the port rows and viewing tiles share these exact instances. Replacing a
    /// backing field later would not update the copies already stored in those items.
    /// </summary>
    public DelegateCommand<string> SwitchInputButtonClickCommand => _switchInputButtonClickCommand ??= new(OnSwitchInputButtonClick);
    public DelegateCommand<object> ViewingModeClickCommand => _viewingModeClickCommand ??= new(OnViewingModeClick);
    public DelegateCommand<object> PictureInPictureSizeChangeCommand => _pictureInPictureSizeChangeCommand ??= new(OnPictureInPictureSizeChange);
    public DelegateCommand<object> LockClickCommand => _lockClickCommand ??= new(OnLockClickCommand);
    public DelegateCommand<object> PortSwitchCheckedCommand => _portSwitchCheckedCommand ??= new(OnPortSwitchCheckedCommand);
    public DelegateCommand<object> MousePortSwitchCheckedCommand => _mousePortSwitchCheckedCommand ??= new(OnMousePortSwitchCheckedCommand);
    public DelegateCommand<object> GearSwitchCheckedCommand => _gearSwitchCheckedCommand ??= new(OnGearSwitchCheckedCommand);
    public DelegateCommand<object> FileTransferCheckedCommand => _fileTransferCheckedCommand ??= new(OnFileTransferCheckedCommand);
    public DelegateCommand<object> MouseMovementCheckedCommand => _mouseMovementCheckedCommand ??= new(OnMouseMovementCheckedCommand);
    public DelegateCommand<object> IsHotkeyEnableCommand => _isHotkeyEnableCommand ??= new(OnIsHotkeyEnableCommand);
    public DelegateCommand<object> GlobalSwitchCheckedCommand => _globalSwitchCheckedCommand ??= new(OnGlobalSwitchCheckedCommand);
    public DelegateCommand<object> TutorialClickCommand => _tutorialClickCommand ??= new(OnTutorialClickCommand);
    public DelegateCommand<object> ViewTutorialClickCommand => _viewTutorialClickCommand ??= new(OnViewTutorialClickCommand);
    public DelegateCommand<object> TutorialNextClickCommand => _tutorialNextClickCommand ??= new(OnTutorialNextClickCommand);
    public DelegateCommand<object> CloseTutorialCommand => _closeTutorialCommand ??= new(OnCloseTutorialCommand);
    
    #endregion ViewModel

    /// <summary>
    /// Order matters here. The model is created before anything else, and the factories run before
    /// InitUiControls. PaginationData is picked only after PaginationCollection exists.
    /// FirstOrDefault returns the page-0 entry, which is the one page flagged IsCurrentPage.
    /// </summary>
    public MegaDriveGearSwitchControlViewModel()
    {
        _model = new MegaDriveGearSwitchControlModel(_displayProduct);
        // Two default screen entries, one per input shown in the layout previews.
        ScreenDataCollection = [new ScreenData(), new ScreenData()];
        SwitchInputButton = GetSwitchInputButton();
        FullScreenCollection = GetFullScreenCollection();
        PictureByPictureCollection = GetPictureByPictureCollection();
        PictureInPictureCollection = GetPictureInPictureCollection();
        PortDataCollection = GetPortDataCollection();
        PaginationCollection = GetPaginationCollection();
        // Would be null only if the tutorial collection were empty; the factory always returns
        // five pages.
        PaginationData = PaginationCollection.FirstOrDefault();
        InitUiControls();
    }

    /// <summary>
    /// Builds the tooltip view models and the three info bars, then a fresh GearSwitchUiData. Every
    /// info bar is created Visible here, so whether one appears depends on what the view and the
    /// rest of the class bind to or change afterwards.
    /// </summary>
    private void InitUiControls()
    {
        PipUnsupportedTooltipVM = new PipTooltipControlViewModel();
        FileTransferTooltipVM = new(Text_FileTransferTooltip);
        MouseMovementTooltipVM = new(Text_MouseMovementTooltip);
        // The only info bar built from the full InforBarControlViewModel. It uses the single-layer
        // style with a warning header, but hides its header image, header text and call-to-action
        // button, so only the warning text remains.
        GearSwitchOffInforBar = new InforBarControlViewModel
        {
            InforBarControlVisibility = Visibility.Visible,
            InforbarView = InforBarViewStyles.SingleLayer,
            HeaderBackgroundType = HeaderBackgroundTypes.Warning,
            WarningText = Text_GearSwitchOff,
            IsCTAButtonVisible = false,
            IsHeaderImageVisible = false,
            IsHeaderTextVisible = false
        };
        GearSwitchDisconnectedInforBar = new InforBarWarningControlViewModel
        {
            InforBarWarningControlVisibility = Visibility.Visible,
            WarningText = Text_GearSwitchDisconnected
        };
        // Joins two resource strings with a newline, so the warning always renders as two lines.
        GearSwitchPipUnsupportedInforBar = new InforBarWarningControlViewModel
        {
            InforBarWarningControlVisibility = Visibility.Visible,
            WarningText = $"{Text_WarningLayout1}\n{Text_WarningLayout2}"
        };
        GearSwitchUiData = new GearSwitchUiData();
    }
    /// <summary>
    /// Returns the five tutorial pages, numbered 0 to 4. PageNumber follows collection position, so
    /// a page's number is also its index in PaginationCollection.
    /// </summary>
    private ObservableCollection<PaginationData> GetPaginationCollection()
    {
        this.LogInfo($"{GetType().Name}, {nameof(GetPaginationCollection)}()");
        return new ObservableCollection<PaginationData>
        {
            new PaginationData
            {
                // Page 0 is the only page with zero left margin and IsCurrentPage true. Pages 1 to
                // 4 get a 6.3 left margin and start as not current. The button reads "Let's go" on
                // page 0, "Next" on pages 1 to 3 and "Finish" on page 4. Only pages 2 to 4 fill
                // Content2; the first two pages carry a single bullet.
                PageNumber = 0,
                Margin = new Thickness(0, 0, 0, 0),
                IsCurrentPage = true,
                Title = Text_WhatIsGearSwitch,
                ImageSource = "/IXVEVO.Omen.AccessoryMonitorGearSwitchModule;component/Assets/tutorialAnimation1.gif",
                Content1 = $" • {Text_WhatIsGearSwitchContent1}",
                ButtonText = Text_LetsGo
            },
            new PaginationData
            {
                PageNumber = 1,
                Margin = new Thickness(6.3, 0, 0, 0),
                IsCurrentPage = false,
                Title = Text_WhatIsGearSwitch,
                ImageSource = "/IXVEVO.Omen.AccessoryMonitorGearSwitchModule;component/Assets/tutorialAnimation2.gif",
                Content1 = $" • {Text_WhatIsGearSwitchContent2}",
                ButtonText = Text_Next
            },
            new PaginationData
            {
                PageNumber = 2,
                Margin = new Thickness(6.3, 0, 0, 0),
                IsCurrentPage = false,
                Title = Text_Step1,
                ImageSource = "/IXVEVO.Omen.AccessoryMonitorGearSwitchModule;component/Assets/tutorialStep1.png",
                Content1 = $" • {Text_Step1Content1}",
                Content2 = $" • {Text_Step1Content2}",
                ButtonText = Text_Next
            },
            new PaginationData
            {
                PageNumber = 3,
                Margin = new Thickness(6.3, 0, 0, 0),
                IsCurrentPage = false,
                Title = Text_Step2,
                ImageSource = "/IXVEVO.Omen.AccessoryMonitorGearSwitchModule;component/Assets/tutorialStep2.png",
                Content1 = $" • {Text_Step2Content1}",
                Content2 = $" • {Text_Step2Content2}",
                ButtonText = Text_Next
            },
            new PaginationData
            {
                PageNumber = 4,
                Margin = new Thickness(6.3, 0, 0, 0),
                IsCurrentPage = false,
                Title = Text_Step3,
                ImageSource = "/IXVEVO.Omen.AccessoryMonitorGearSwitchModule;component/Assets/tutorialStep3.png",
                Content1 = $" • {Text_Step3Content1}",
                Content2 = $" • {Text_Step3Content2}",
                ButtonText = Text_Finish
            }
        };
    }
    /// <summary>
    /// Returns six port rows with PortIndex 1 to 6. Every row shares LockClickCommand, and all
    /// start unlocked with hotkeys enabled.
    /// </summary>
    private ObservableCollection<PortData> GetPortDataCollection()
    {
        return new ObservableCollection<PortData>
        {
            new PortData
            {
                // PortIndex starts at 1 while the icon names start at 0, so PortIndex n shows
                // port(n-1).png. This first row is the mouse port: it shows its warning from the
                // start, routes toggles to MousePortSwitchCheckedCommand and has its own
                // non-mouse-device tooltip. It is the one row that does not set IsShowLock to
                // true.
                PortIndex = 1,
                PortIcon = "/IXVEVO.Omen.AccessoryMonitorGearSwitchModule;component/Assets/port0.png",
                DeviceName = Text_MousePortNoDeviceConnected,
                IsShowWarning = true,
                WarningText = Text_MousePort,
                IsLocked = false,
                IsHotKeyEnabled = true,
                LockMouseClickCommand = LockClickCommand,
                PortSwitchCheckedCommand = MousePortSwitchCheckedCommand,
                MouseDeviceWarningTooltipVM = new TooltipControlViewModel(Text_NonMouseDeviceWarningTooltip)
            },
            new PortData
            {
                PortIndex = 2,
                PortIcon = "/IXVEVO.Omen.AccessoryMonitorGearSwitchModule;component/Assets/port1.png",
                DeviceName = Text_NoDeviceConnected,
                IsShowWarning = false,
                WarningText = Text_MousePort,
                IsLocked = false,
                IsHotKeyEnabled = true,
                IsShowLock = true,
                LockMouseClickCommand = LockClickCommand,
                PortSwitchCheckedCommand = PortSwitchCheckedCommand
            },
            new PortData
            {
                PortIndex = 3,
                PortIcon = "/IXVEVO.Omen.AccessoryMonitorGearSwitchModule;component/Assets/port2.png",
                DeviceName = Text_NoDeviceConnected,
                IsShowWarning = false,
                IsShowPortWarning = false,
                IsLocked = false,
                IsHotKeyEnabled = true,
                IsShowLock = true,
                WarningText = Text_MousePort,
                LockMouseClickCommand = LockClickCommand,
                PortSwitchCheckedCommand = PortSwitchCheckedCommand
            },
            new PortData
            {
                PortIndex = 4,
                PortIcon = "/IXVEVO.Omen.AccessoryMonitorGearSwitchModule;component/Assets/port3.png",
                DeviceName = Text_NoDeviceConnected,
                IsShowWarning = false,
                WarningText = Text_MousePort,
                IsLocked = false,
                IsHotKeyEnabled = true,
                IsShowLock = true,
                LockMouseClickCommand = LockClickCommand,
                PortSwitchCheckedCommand = PortSwitchCheckedCommand
            },
            new PortData
            {
                PortIndex = 5,
                PortIcon = "/IXVEVO.Omen.AccessoryMonitorGearSwitchModule;component/Assets/port4.png",
                DeviceName = Text_DisplayAudio,
                IsShowWarning = false,
                WarningText = Text_MousePort,
                IsLocked = false,
                IsHotKeyEnabled = true,
                IsShowLock = true,
                LockMouseClickCommand = LockClickCommand,
                PortSwitchCheckedCommand = PortSwitchCheckedCommand
            },
            new PortData
            {
                PortIndex = 6,
                PortIcon = "/IXVEVO.Omen.AccessoryMonitorGearSwitchModule;component/Assets/port5.png",
                DeviceName = Text_DisplayLighting,
                IsShowWarning = false,
                WarningText = Text_MousePort,
                IsLocked = false,
                IsHotKeyEnabled = true,
                IsShowLock = true,
                LockMouseClickCommand = LockClickCommand,
                PortSwitchCheckedCommand = PortSwitchCheckedCommand
            }
        };
    }
    /// <summary>
    /// MenuData and MenuAutomationId both hold the literal "SwitchInputButton" from nameof. The
    /// command is typed for a string parameter, which fits MenuData being that string.
    /// </summary>
    private MenuItem GetSwitchInputButton()
    {
        return new MenuItem
        {
            MenuCommand = SwitchInputButtonClickCommand,
            MenuData = nameof(SwitchInputButton),
            MenuVisibility = true,
            MenuEnabled = true,
            AutomationPropertyName = Text_SwitchInputsButton,
            MenuAutomationId = nameof(SwitchInputButton)
        };
    }
    /// <summary>
    /// Full screen has a single Root tile with no margin, so its collection always holds exactly
    /// one item.
    /// </summary>
    private ObservableCollection<ViewingModeData> GetFullScreenCollection()
    {
        this.LogInfo($"{GetType().Name}, {nameof(GetFullScreenCollection)}()");
        return new ObservableCollection<ViewingModeData>
        {
            new ViewingModeData
            {
                // Root is the first item ViewingModeList yields, because this collection is
                // concatenated first.
                Mode = ViewingModeTypes.Root,
                OuterMargin = new Thickness(0, 0, 0, 0),
                MouseClickCommand = ViewingModeClickCommand
            }
        };
    }
    /// <summary>
    /// Three side-by-side tiles. The first has no outer margin and the other two are offset 16 to
    /// space them apart.
    /// </summary>
    private ObservableCollection<ViewingModeData> GetPictureByPictureCollection()
    {
        this.LogInfo($"{GetType().Name}, {nameof(GetPictureByPictureCollection)}()");
        return new ObservableCollection<ViewingModeData>()
        {
            new ViewingModeData
            {
                // SecondColumnWidth uses star sizing, so the second pane's weight is 1* here, 2*
                // for the small variant and 0.5* for the large one. InnerMargin varies per tile
                // (44, 30, 58) to position each preview inside its tile.
                Mode = ViewingModeTypes.PBP_1_1,
                OuterMargin = new Thickness(0, 0, 0, 0),
                InnerMargin = new Thickness(44, 0, 0, 0),
                SecondColumnWidth = new GridLength(1, GridUnitType.Star),
                MouseClickCommand = ViewingModeClickCommand
            },
            new ViewingModeData
            {
                Mode = ViewingModeTypes.PIP_PBP_Small,
                OuterMargin = new Thickness(16, 0, 0, 0),
                InnerMargin = new Thickness(30, 0, 0, 0),
                SecondColumnWidth = new GridLength(2, GridUnitType.Star),
                MouseClickCommand = ViewingModeClickCommand
            },
            new ViewingModeData
            {
                Mode = ViewingModeTypes.PIP_PBP_Large,
                OuterMargin = new Thickness(16, 0, 0, 0),
                InnerMargin = new Thickness(58, 0, 0, 0),
                SecondColumnWidth = new GridLength(0.5, GridUnitType.Star),
                MouseClickCommand = ViewingModeClickCommand
            }
        };
    }
}
