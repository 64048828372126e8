/*
 * Base view model for the per-product accessory monitor pages. It works out which display product
 * the concrete view model serves from its runtime type name, then keeps the page's device
 * selection, HDR flag, warning dialogs and loading mask in step with the hardware. On first
 * navigation each instance starts a named pipe server, and the boolean messages it receives toggle
 * the loading mask and mark the end of a profile change. Device selection travels through one
 * published MonitorSelectionInfo event, filtered by product, so all view models of one product
 * share a single index and apply-to-all flag. All display work goes through the dynamic _model,
 * which a derived class supplies.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Monitor.Events;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.Model.Device.Models.Events;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Controls;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor;
using Prism;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using AccessoryType = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums.AccessoryType;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels;
/// <summary>
/// INavigationAware supplies the OnNavigatedTo, OnNavigatedFrom and IsNavigationTarget hooks.
/// IActiveAware lets the region set IsActive, which gates hot-plug UI updates, pipe messages and
/// profile subscriptions.
/// </summary>
public abstract class AccessoryMonitorBaseViewModel : BindableBase, INavigationAware, IActiveAware
{
    /// <summary>
    /// Declared dynamic, so every member used on it (GetHandleList, SetDisplayIndex, ApplyToAll,
    /// DeviceNotification, IsOSDOpen, power-mode calls, DisplayFirmwareUpdate) is bound only at run
    /// time. The derived class must assign it before navigation, hot-plug or selection events
    /// arrive; otherwise those calls fail at run time rather than at compile time.
    /// </summary>
    public dynamic _model;

    /// <summary>
    /// Set once in the constructor from GetProductName and read everywhere as the key for event
    /// filtering, profile storage names, display counts and analytics module names.
    /// </summary>
    protected DisplayProductEnum _displayProduct = DisplayProductEnum.None;

    /// <summary>
    /// Position in _model.GetHandleList() for the display currently selected. Each place that
    /// indexes the handle list checks it against the list's count first and logs when it is out of
    /// range.
    /// </summary>
    protected int _deviceIndex;
    /// <summary>
    /// True when the selected combo entry is named "All". While it is true, SetDisplayIndex is
    /// skipped, so the model keeps working on every display instead of one.
    /// </summary>
    protected bool _isAppliedToAll;
    protected IMenuItem _deviceSelectionComboBox;
    protected bool _deviceSelectionVisible;
    protected bool _deviceSelectionGapVisible = true;
    /// <summary>
    /// Decides, per product, whether the constructor hooks OnActiveChanged so that profile-change
    /// notifications are followed while the page is active. Every value GetProductName can return,
    /// including None, has an entry, so the constructor's indexer lookup finds a key for any
    /// derived type.
    /// </summary>
    protected readonly Dictionary<DisplayProductEnum, bool > ProfileSupportList = new Dictionary<DisplayProductEnum, bool >
    {
        //  Product should support OSD, if there is a Profile Component                   Support?
        { DisplayProductEnum.None,      false},  /* Template Example */
        { DisplayProductEnum.Template1, false},                                         /* 0 */
        { DisplayProductEnum.Template2, false},                                         /* 1 */
        { DisplayProductEnum.Template3, true },                                         /* 2 */
        { DisplayProductEnum.Template4, true },                                         /* 3 */
        { DisplayProductEnum.Template5, true },                                         /* 4 */
        { DisplayProductEnum.Template6, true },                                         /* 5 */
        { DisplayProductEnum.Template7, true },                                         /* 6 */
        { DisplayProductEnum.Template8, true },                                         /* 7 */
        { DisplayProductEnum.Template9, true },                                         /* 8 */
        { DisplayProductEnum.Template10,true },                                         /* 9 */
        { DisplayProductEnum.Template11,true },                                         /* 10 */
        { DisplayProductEnum.Template12,true },                                         /* 11 */
        { DisplayProductEnum.Template13,true },                                         /* 12 */
        { DisplayProductEnum.Template14,true },                                         /* 13 */
        { DisplayProductEnum.Template15,true },                                         /* 14 */
        { DisplayProductEnum.Template16,true },                                         /* 15 */
        { DisplayProductEnum.Template17,true },                                         /* 16 */
        { DisplayProductEnum.Template18,true },                                         /* 17 */
        { DisplayProductEnum.Template19,true },                                         /* 18 */
        { DisplayProductEnum.Template20,true },                                         /* 19 */
        { DisplayProductEnum.Template21,true },                                         /* 20 */
        { DisplayProductEnum.Template22,true },                                         /* 21 */
        { DisplayProductEnum.Template23,true },                                         /* 22 */
        { DisplayProductEnum.Template24,true },                                         /* 23 */
        { DisplayProductEnum.Template25,true },                                         /* 24 */
        { DisplayProductEnum.Template26,true },                                         /* 25 */
        { DisplayProductEnum.Template27,true },                                         /* 26 */
    };

    /// <summary>
    /// Raised only by the IsActive setter, and only when the value actually changes.
    /// </summary>
    public event EventHandler IsActiveChanged;

    private bool _isActive;
    private bool _maskVisible;
    private bool _addEmptySpace;
    /// <summary>
    /// Nullable on purpose: null means HDR has not been read yet. OnNavigatedTo queries the
    /// hardware only in that case, while selection changes and HDR events overwrite it directly.
    /// </summary>
    protected bool? _hdrEnable;

    /// <summary>
    /// Created lazily on the first OnNavigatedTo and reused for the life of the instance. Later
    /// navigations therefore never start a second server with the same name.
    /// </summary>
    protected PipeServerV2 _pipeServer;

    public OSDOpenWarningControlViewModel _osdOpenWarningDataContext;
    public OSDOpenWarningControlViewModel OSDOpenWarningDataContext
    {
        get { return _osdOpenWarningDataContext; }
        set { SetProperty(ref _osdOpenWarningDataContext, value); }
    }

    /// <summary>
    /// Dialog shown by CheckIsPerformanceModeEnabled; its button switches the model to performance
    /// power mode.
    /// </summary>
    public ConfirmDialogViewModelV2 PerformanceModeWarningDataContext { get; set; }

    /// <summary>
    /// Dialog with a button that only hides it and a link that opens a store page.
    /// </summary>
    public ConfirmDialogViewModelV2 VersionMismatchWarningDataContext { get; set; }


    /// <summary>
    /// Firmware update prompt built in the constructor by InitFWUpdateConfirmDialogVM.
    /// </summary>
    public ConfirmDialogControlViewModel FWUpdateConfirmDialogVM { get; set; }


    private DelegateCommand<object> _fwUpdateDialogButtonClickCommand;
    /// <summary>
    /// Created on first access. The left, right and close buttons of the firmware dialog all share
    /// this one command and are told apart by the string parameter they pass.
    /// </summary>
    public DelegateCommand<object> FWUpdateDialogButtonClickCommand => _fwUpdateDialogButtonClickCommand ?? (_fwUpdateDialogButtonClickCommand = new DelegateCommand<object>(FWUpdateConfirmDialogButtonClick));

    public AccessoryMonitorBaseViewModel()
    {
        // GetType() returns the runtime derived type even inside the base constructor, so the
        // product is resolved correctly here. This must run before the next line, which indexes
        // ProfileSupportList with the result.
        _displayProduct = GetProductName();

        // Only products flagged true follow profile changes. For the others, IsActive still
        // changes, but no profile subscription is ever made.
        if(ProfileSupportList[_displayProduct])
            IsActiveChanged += OnActiveChanged;
        // The warning's buttons call back into OSDOpenWarningButtonClick, which either hides the
        // warning or retries the action that was blocked.
        OSDOpenWarningDataContext = new OSDOpenWarningControlViewModel(OSDOpenWarningButtonClick);

        PerformanceModeWarningDataContext = new ConfirmDialogViewModelV2(
            Properties.Resources.Text_PerformanceMode_Title,
            Properties.Resources.Text_PerformanceMode_Content,
            Properties.Resources.Text_PerformanceMode_Button,
            OnPerformanceModeWarningButtonClick);

        VersionMismatchWarningDataContext = new ConfirmDialogViewModelV2(
            Properties.Resources.Text_VersionMismatch_Title,
            Properties.Resources.Text_VersionMismatch_Content,
            Properties.Resources.Text_VersionMismatch_Button,
            OnVersionMismatchWarningButtonClick,
            Properties.Resources.Text_VersionMismatch_Link,
            new DelegateCommand<string>(OnVersionMismatchWarningLinkClick));

        // Built here because it reads FWUpdateDialogButtonClickCommand, which creates the shared
        // command on first use.
        FWUpdateConfirmDialogVM = InitFWUpdateConfirmDialogVM();

        // Hot-plug notifications reach DeviceChanged whether or not the page is active. That
        // method decides for itself how much to do when inactive.
        OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(DeviceChanged);
        // The filter drops selection events published for other products. Sibling view models of
        // the same product, and this instance itself, receive each other's
        // SendMonitorSelectionInfo broadcasts and so share one selection.
        EventSubscribeHelper.Subscribe(OmenPubSubEventBase< MonitorSelectionEvent, MonitorSelectionInfo>.Instance, ReceivedMonitorSelectionEvent, ThreadOption.PublisherThread, false, info => info.Product == _displayProduct);
        // No filter here: the handler receives HDR state for all display handles and picks out the
        // one at _deviceIndex.
        EventSubscribeHelper.Subscribe(OmenPubSubEventBase<HDRStatusEvent, Dictionary<IntPtr, OnOffSwitch>>.Instance, ReceivedHDRStatusEvent);
    }

    public bool DeviceSelectionVisible
    {
        get => _deviceSelectionVisible;
        // The gap shows exactly when the selector is hidden, so the layout keeps the same vertical
        // spacing either way.
        set { SetProperty(ref _deviceSelectionVisible, value); DeviceSelectionGapVisible = !value; }
    }

    public bool DeviceSelectionGapVisible
    {
        get => _deviceSelectionGapVisible;
        set => SetProperty(ref _deviceSelectionGapVisible, value);
    }

    public IMenuItem DeviceSelectionComboBox
    {
        get => _deviceSelectionComboBox;
        set => SetProperty(ref _deviceSelectionComboBox, value);
    }
    public bool IsActive
    {
        get => _isActive;
        set
        {
            // The equality guard keeps repeated assignments of the same value from raising
            // IsActiveChanged, which would otherwise subscribe or unsubscribe profile changes
            // again.
            if (_isActive != value)
            {
                _isActive = value;
                IsActiveChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public bool MaskVisible
    {
        get => _maskVisible;
        set => SetProperty(ref _maskVisible, value);
    }

    public bool AddEmptySpace
    {
        get => _addEmptySpace;
        set => SetProperty(ref _addEmptySpace, value);
    }

    public virtual ObservableCollection<string> LightingModeAnalyticModeNames { get; set; } = new ObservableCollection<string>();

    /// <summary>
    /// Virtual so a derived page can react to HDR changes. SetProperty raises change notification
    /// only when the value differs.
    /// </summary>
    public virtual bool? HDREnable
    {
        get => _hdrEnable;
        set => SetProperty(ref _hdrEnable, value);
    }

    /// <summary>
    /// Execute on Navigating to this page.
    /// </summary>
    /// <param name="navigationContext"></param>
    public virtual void OnNavigatedTo(NavigationContext navigationContext)
    {
        // The null check makes server start-up happen once per instance, however many times the
        // page is navigated to.
        if (_pipeServer == null)
        {
            // The pipe name comes from the runtime type name through GetPipeString. Each derived
            // page therefore listens on its own pipe, and ReceiveMessage handles its incoming
            // messages.
            _pipeServer = new PipeServerV2(GetPipeString(GetType().Name), ReceiveMessage, null, false, 3);
            _pipeServer.StartServer();
        }

        // With more than one display of this product attached, the selector is rebuilt so its
        // items and selected index match the current count and _deviceIndex. The empty spacer is
        // dropped in that case.
        if (AccessoryDisplayHelper.Instance.IsDeviceDuplicate(_displayProduct))
        {
            DeviceSelectionComboBox = GetDisplaySelectionComboBox();
            DeviceSelectionVisible = true;
            AddEmptySpace = false;
        }
        else
        {
            DeviceSelectionVisible = false;
            AddEmptySpace = true;
        }

        // Guards the indexer below. If the handle list is empty or the saved index is past its end
        // (for example, index 1 with one handle left), the HDR read is skipped and the mismatch is
        // logged.
        if (_model.GetHandleList().Count > 0 && _deviceIndex < _model.GetHandleList().Count)
        {
            // Reads hardware only when nothing has been cached. Later updates come from
            // ReceivedHDRStatusEvent and DeviceSelectionChanged.
            if (!HDREnable.HasValue)
                HDREnable = AccessoryDisplayHelper.Instance.GetHDRStatus(_model.GetHandleList()[_deviceIndex]) == OnOffSwitch.On;
        }
        else
        {
            this.LogError($"_model.GetHandleList() out of range: " + $"GetHandleList().Count = {_model.GetHandleList().Count}, _deviceIndex = {_deviceIndex}");
        }
    }

    /// <summary>
    /// Used to do something when Navigated to this page My meet error ftom some view
    /// Retry action need to be defined in this method
    /// </summary>
    public virtual async Task DoRetryNavigatedTo()
    {
        // Base version completes at once. A derived page overrides it to repeat its navigation
        // work when the OSD warning's Navigate button is pressed.
        await Task.CompletedTask;
    }

    /// <summary>
    /// Indicates if this view can handle the requested navigation. Always set as true. Otherwise, the view will be destroyed always.
    /// </summary>
    /// <param name="navigationContext"></param>
    public virtual bool IsNavigationTarget(NavigationContext navigationContext)
    {
        // Returning true makes the region reuse this instance for later navigations, so the pipe
        // server and cached fields survive between visits.
        return true;
    }

    /// <summary>
    /// Execute on Navigating away from this page.
    /// </summary>
    /// <param name="navigationContext"></param>
    public virtual void OnNavigatedFrom(NavigationContext navigationContext)
    {
        // Hiding the selector also makes DeviceSelectionChanged return early, so selection events
        // raised while the page is being left are ignored.
        DeviceSelectionVisible = false;
        // Clears the mask and restores the normal cursor in case a pipe message left the page in
        // its loading state.
        LoadingStyleChange(false);
    }

    /// <summary>
    /// Define the product of this view model.
    /// Use in ViewModelLocator.
    /// ex. Ewok.
    /// </summary>
    public DisplayProductEnum GetProductName()
    {
        DisplayProductEnum product;
        // Matches on the runtime type name only, so renaming a derived class changes its product
        // to None, which also removes its profile support and selection filtering.
        switch (GetType().Name)
        {
            case "KimuraLightingControlViewModel":
            case "KimuraPictureControlViewModel":
            case "AccessoryDisplayPerformanceControlViewModel":
                product = DisplayProductEnum.Template1;
                break;
            case "TurbulenceLightingControlViewModel":
            case "TurbulencePictureControlViewModel":
            case "TurbulencePerformanceControlViewModel":
                product = DisplayProductEnum.Template2;
                break;
            case "JawaDisplayControlViewModel":
            case "JawaLightingControlViewModel":
            case "JawaPictureControlViewModel":
                product = DisplayProductEnum.Template3;
                break;
            case "EwokDisplayControlViewModel":
            case "EwokLightingControlViewModel":
            case "EwokPictureControlViewModel":
                product = DisplayProductEnum.Template4;
                break;
            case "CirrusPictureControlViewModel":
            case "CirrusDisplayControlViewModel":
                product = DisplayProductEnum.Template5;
                break;
            case "RathPictureControlViewModel":
            case "RathDisplayControlViewModel":
                product = DisplayProductEnum.Template6;
                break;
            case "HypnoPictureControlViewModel":
            case "HypnoSettingControlViewModel":
            case "HypnoOverlayControlViewModel":
                product = DisplayProductEnum.Template7;
                break;
            case "ReddPictureControlViewModel":
            case "ReddSettingControlViewModel":
            case "ReddOverlayControlViewModel":
                product = DisplayProductEnum.Template8;
                break;
            case "NookPictureControlViewModel":
            case "NookSettingControlViewModel":
            case "NookOverlayControlViewModel":
                product = DisplayProductEnum.Template9;
                break;
            case "KKSliderPictureControlViewModel":
            case "KKSliderSettingControlViewModel":
            case "KKSliderOverlayControlViewModel":
                product = DisplayProductEnum.Template10;
                break;
            case "GulliverPictureControlViewModel":
            case "GulliverSettingControlViewModel":
            case "GulliverOverlayControlViewModel":
                product = DisplayProductEnum.Template11;
                break;
            case "IsabellePictureControlViewModel":
            case "IsabelleSettingControlViewModel":
            case "IsabelleOverlayControlViewModel":
                product = DisplayProductEnum.Template12;
                break;
            case "BlathersPictureControlViewModel":
            case "BlathersSettingControlViewModel":
            case "BlathersOverlayControlViewModel":
                product = DisplayProductEnum.Template13;
                break;
            case "ResettiPictureControlViewModel":
            case "ResettiSettingControlViewModel":
            case "ResettiOverlayControlViewModel":
                product = DisplayProductEnum.Template14;
                break;
            case "JynxPictureControlViewModel":
            case "JynxSettingControlViewModel":
            case "JynxOverlayControlViewModel":
                product = DisplayProductEnum.Template15;
                break;
            case "MewPictureControlViewModel":
            case "MewLightingControlViewModel":
            case "MewSettingControlViewModel":
            case "MewOverlayControlViewModel":
                product = DisplayProductEnum.Template16;
                break;
            case "RaidenPictureControlViewModel":
            case "RaidenSettingControlViewModel":
            case "RaidenOverlayControlViewModel":
                product = DisplayProductEnum.Template17;
                break;
            case "SpyroPictureControlViewModel":
            case "SpyroSettingControlViewModel":
            case "SpyroOverlayControlViewModel":
                product = DisplayProductEnum.Template18;
                break;
            case "PaRappaPictureControlViewModel":
            case "PaRappaSettingControlViewModel":
            case "PaRappaOverlayControlViewModel":
                product = DisplayProductEnum.Template19;
                break;
            case "RatchetPictureControlViewModel":
            case "RatchetSettingControlViewModel":
            case "RatchetOverlayControlViewModel":
                product = DisplayProductEnum.Template20;
                break;
            case "ClankPictureControlViewModel":
            case "ClankSettingControlViewModel":
            case "ClankOverlayControlViewModel":
                product = DisplayProductEnum.Template21;
                break;
            case "DrakePictureControlViewModel":
            case "DrakeAudioControlViewModel":
            case "DrakeSettingControlViewModel":
            case "DrakeOverlayControlViewModel":
                product = DisplayProductEnum.Template22;
                break;
            case "CrashPictureControlViewModel":
            case "CrashLightingControlViewModel":
            case "CrashSettingControlViewModel":
            case "CrashOverlayControlViewModel":
            case "CrashAudioControlViewModel":
                product = DisplayProductEnum.Template23;
                break;
            case "SpikePictureControlViewModel":
            case "SpikeLightingControlViewModel":
            case "SpikeSettingControlViewModel":
            case "SpikeOverlayControlViewModel":
            case "SpikeAudioControlViewModel":
                product = DisplayProductEnum.Template24;
                break;
            case "SlyPictureControlViewModel":
            case "SlyLightingControlViewModel":
            case "SlySettingControlViewModel":
            case "SlyOverlayControlViewModel":
            case "SlyAudioControlViewModel":
                product = DisplayProductEnum.Template25;
                break;
            case "MegaDrivePictureControlViewModel":
            case "MegaDriveLightingControlViewModel":
            case "MegaDriveSettingControlViewModel":
            case "MegaDriveOverlayControlViewModel":
            case "MegaDriveAudioControlViewModel":
            case "MegaDriveGearSwitchControlViewModel":
                product = DisplayProductEnum.Template26;
                break;
            case "SackboyPictureControlViewModel":
            case "SackboySettingControlViewModel":
            case "SackboyOverlayControlViewModel":
                product = DisplayProductEnum.Template27;
                break;
            // None has an entry in ProfileSupportList set to false, so the constructor lookup
            // still succeeds for an unknown type.
            default:
                product = DisplayProductEnum.None;
                break;
        }

        return product;
    }

    /// <summary>
    /// Define the pipename of this view model.
    /// Use in ViewModelLocator and Display pipe connection.
    /// ex. IXVEVO.Omen.Background.Ewok.
    /// </summary>
    public string GetPipeString(string target)
    {
        var pipeName = string.Empty;
        // Maps a view model type name to a pipe name; GetPipeString(GetType().Name) is passed in
        // from OnNavigatedTo. Setting pages get a "Settings" suffix, so
        // "HypnoSettingControlViewModel" yields a name ending in "HypnoSettings".
        switch (target)
        {
            case "JawaDisplayControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.JawaDisplay";
                break;
            case "JawaLightingControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.JawaLighting";
                break;
            case "JawaPictureControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.JawaPicture";
                break;
            case "EwokDisplayControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.EwokDisplay";
                break;
            case "EwokLightingControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.EwokLighting";
                break;
            case "EwokPictureControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.EwokPicture";
                break;
            case "CirrusPictureControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.CirrusPicture";
                break;
            case "CirrusDisplayControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.CirrusDisplay";
                break;
            case "RathPictureControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.RathPicture";
                break;
            case "RathDisplayControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.RathDisplay";
                break;
            case "HypnoPictureControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.HypnoPicture";
                break;
            case "HypnoSettingControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.HypnoSettings";
                break;
            case "HypnoOverlayControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.HypnoOverlay";
                break;
            case "NookOverlayControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.NookOverlay";
                break;
            case "NookPictureControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.NookPicture";
                break;
            case "NookSettingControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.NookSettings";
                break;
            case "ReddOverlayControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.ReddOverlay";
                break;
            case "ReddPictureControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.ReddPicture";
                break;
            case "ReddSettingControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.ReddSettings";
                break;
            case "KKSliderOverlayControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.KKSliderOverlay";
                break;
            case "KKSliderPictureControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.KKSliderPicture";
                break;
            case "KKSliderSettingControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.KKSliderSettings";
                break;
            case "GulliverOverlayControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.GulliverOverlay";
                break;
            case "GulliverPictureControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.GulliverPicture";
                break;
            case "GulliverSettingControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.GulliverSettings";
                break;
            case "IsabelleOverlayControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.IsabelleOverlay";
                break;
            case "IsabellePictureControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.IsabellePicture";
                break;
            case "IsabelleSettingControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.IsabelleSettings";
                break;
            case "BlathersOverlayControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.BlathersOverlay";
                break;
            case "BlathersPictureControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.BlathersPicture";
                break;
            case "BlathersSettingControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.BlathersSettings";
                break;
            case "ResettiOverlayControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.ResettiOverlay";
                break;
            case "ResettiPictureControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.ResettiPicture";
                break;
            case "ResettiSettingControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.ResettiSettings";
                break;
            case "JynxOverlayControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.JynxOverlay";
                break;
            case "JynxPictureControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.JynxPicture";
                break;
            case "JynxSettingControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.JynxSettings";
                break;
            case "MewOverlayControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.MewOverlay";
                break;
            case "MewLightingControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.MewLighting";
                break;
            case "MewPictureControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.MewPicture";
                break;
            case "MewSettingControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.MewSettings";
                break;
            case "RaidenOverlayControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.RaidenOverlay";
                break;
            case "RaidenPictureControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.RaidenPicture";
                break;
            case "RaidenSettingControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.RaidenSettings";
                break;   
            case "SpyroOverlayControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.SpyroOverlay";
                break;
            case "SpyroPictureControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.SpyroPicture";
                break;
            case "SpyroSettingControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.SpyroSettings";
                break;
            case "PaRappaOverlayControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.PaRappaOverlay";
                break;
            case "PaRappaPictureControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.PaRappaPicture";
                break;
            case "PaRappaSettingControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.PaRappaSettings";
                break;
            case "RatchetOverlayControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.RatchetOverlay";
                break;
            case "RatchetPictureControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.RatchetPicture";
                break;
            case "RatchetSettingControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.RatchetSettings";
                break;
            case "ClankOverlayControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.ClankOverlay";
                break;
            case "ClankPictureControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.ClankPicture";
                break;
            case "ClankSettingControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.ClankSettings";
                break;
            case "DrakeOverlayControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.DrakeOverlay";
                break;
            case "DrakePictureControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.DrakePicture";
                break;
            case "DrakeSettingControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.DrakeSettings";
                break;
            case "DrakeAudioControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.DrakeAudio";
                break;
            case "CrashOverlayControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.CrashOverlay";
                break;
            case "CrashLightingControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.CrashLighting";
                break;
            case "CrashPictureControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.CrashPicture";
                break;
            case "CrashSettingControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.CrashSettings";
                break;
            case "CrashAudioControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.CrashAudio";
                break;
            case "SpikeOverlayControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.SpikeOverlay";
                break;
            case "SpikeLightingControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.SpikeLighting";
                break;
            case "SpikePictureControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.SpikePicture";
                break;
            case "SpikeSettingControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.SpikeSettings";
                break;
            case "SpikeAudioControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.SpikeAudio";
                break;
            case "SlyOverlayControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.SlyOverlay";
                break;
            case "SlyLightingControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.SlyLighting";
                break;
            case "SlyPictureControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.SlyPicture";
                break;
            case "SlySettingControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.SlySettings";
                break;
            case "SlyAudioControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.SlyAudio";
                break;
            case "MegaDriveOverlayControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.MegaDriveOverlay";
                break;
            case "MegaDriveLightingControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.MegaDriveLighting";
                break;
            case "MegaDrivePictureControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.MegaDrivePicture";
                break;
            case "MegaDriveSettingControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.MegaDriveSettings";
                break;
            case "MegaDriveAudioControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.MegaDriveAudio";
                break;
            case "SackboyOverlayControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.SackboyOverlay";
                break;
            case "SackboyPictureControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.SackboyPicture";
                break;
            case "SackboySettingControlViewModel":
                pipeName = $"IXVEVO.Omen.Background.SackboySettings";
                break;
        }

        // Stays string.Empty for any name without a case, including the types mapped to Template1
        // and Template2 in GetProductName.
        return pipeName;
    }

    /// <summary>
    /// Use to receive hot plug event.
    /// </summary>
    protected virtual void DeviceChanged(DeviceChangeEventObject obj)
    {
        // Returns AccessoryType.None when the product has no entry in the conversion table.
        var accessory = DisplayProductConvertAccessoryType(_displayProduct);

        // Hot-plug events for other hardware fall out here, and so does removal of this product's
        // last device, so nothing below runs without an attached accessory.
        if (!DeviceModel.Instance.IsAccessoryAttached(accessory))
        {
            return;
        }

        foreach (IntPtr item in _model.GetHandleList())
        {
            // Ensures one profile store per attached display, keyed by product name plus the
            // display's serial number. A newly plugged display thereby has storage before it can
            // be selected.
            MonitorStorageHelper.CreateProfileStorage(_displayProduct.ToString() + AccessoryDisplayHelper.Instance.GetSerialNumber(item));
        }

        // Any hot-plug resets to the first display, not applied to all, because the old index may
        // no longer refer to the same or any display.
        _deviceIndex = 0;
        _isAppliedToAll = false;

        // The model is pointed at display 0 even when the page is inactive, so it is consistent
        // whenever the page is next shown.
        _model.SetDisplayIndex(_deviceIndex);

        // The remaining work only changes visible UI, so inactive pages stop here and rely on
        // OnNavigatedTo to rebuild the selector later.
        if (!IsActive) return;

        if (AccessoryDisplayHelper.Instance.IsDeviceDuplicate(_displayProduct))
        {
            DeviceSelectionComboBox = GetDisplaySelectionComboBox();
            DeviceSelectionVisible = true;
            AddEmptySpace = false;
            // Only in the multi-display branch is the model told to refresh for the newly selected
            // display.
            _model.DeviceNotification();
        }
        else
        {
            DeviceSelectionVisible = false;
            AddEmptySpace = true;
        }
    }

    protected virtual void DeviceSelectionChanged(ComboBoxMenuItem obj)
    {
        // Ignores selection events while the selector is hidden, for example after OnNavigatedFrom
        // or when only one display is attached.
        if (!DeviceSelectionVisible)
        {
            return;
        }

        _deviceIndex = obj.MenuSelectedIndex;
        // Apply-to-all is chosen by the entry's display name, not by its position.
        _isAppliedToAll = obj.MenuSelectedItem.MenuName == "All";
        // ApplyToAll is set before SetDisplayIndex. When it is true, the model is left without a
        // single display index.
        _model.ApplyToAll(_isAppliedToAll);
        if (!_isAppliedToAll)
        {
            _model.SetDisplayIndex(_deviceIndex);
            _model.DeviceNotification();
            // Same bounds guard as in OnNavigatedTo: with three handles, index 2 reads HDR and
            // index 3 only logs.
            if (_model.GetHandleList().Count > 0 && _deviceIndex < _model.GetHandleList().Count)
            {
                HDREnable = AccessoryDisplayHelper.Instance.GetHDRStatus(_model.GetHandleList()[_deviceIndex]) == OnOffSwitch.On;
            }
            else
            {
                this.LogError($"_model.GetHandleList() out of range: " + $"GetHandleList().Count = {_model.GetHandleList().Count}, _deviceIndex = {_deviceIndex}");
            }
        }

        // Broadcasts the new selection so sibling view models of this product follow it. This
        // instance also receives its own broadcast and reapplies the same values.
        SendMonitorSelectionInfo();
    }

    public virtual async Task DoRetryDeviceSelectionChanged(ComboBoxMenuItem obj)
    {
        // Base version does nothing. It is the retry target when the OSD warning's DeviceSelection
        // button is pressed.
        await Task.CompletedTask;
    }

    /// <summary>
    /// Classifies a selection change using the state before it. Already applied to all gives
    /// ScenarioA whatever is picked; moving from a single display to "All" gives ScenarioB; moving
    /// to another single display gives ScenarioC.
    /// </summary>
    protected DeviceSelectionScenario GetSelectionScenario(string selectedDeviceName)
    {
        if (_isAppliedToAll)
        {
            return DeviceSelectionScenario.ScenarioA;
        }
        else if (selectedDeviceName == "All")
        {
            return DeviceSelectionScenario.ScenarioB;
        }
        else
        {
            return DeviceSelectionScenario.ScenarioC;
        }
    }

    protected void SendMonitorSelectionInfo()
    {
        // Carries the product so the filter in the constructor routes the event only to view
        // models of the same product.
        MonitorSelectionInfo info = new MonitorSelectionInfo()
        {
            Product = _displayProduct,
            Index = _deviceIndex,
            ApplyToAll = _isAppliedToAll
        };

        OmenPubSubEventBase< MonitorSelectionEvent, MonitorSelectionInfo>.Instance.Publish(info);
    }

    protected IMenuItem GetDisplaySelectionComboBox()
    {
        string productName = string.Empty;

        // Starts at _deviceIndex so the rebuilt selector shows the current choice. Its selection
        // command feeds DeviceSelectionChanged.
        ComboBoxMenuItem comboBoxMenuItem = new ComboBoxMenuItem()
        {
            MenuStyle = Application.Current.Resources["DisplayComboBoxStatusChangeStyle"] as Style,
            MenuItemContainerStyle = Application.Current.Resources["ComboBoxItemStyle1"] as Style,
            MenuSelectionChangedCommand = new DelegateCommand<ComboBoxMenuItem>(DeviceSelectionChanged),
            MenuEnabled = true,
            MenuItemsSource = new ObservableCollection<IMenuItem>(),
            MenuSelectedIndex = _deviceIndex,
        };

        // Products Template1 through Template6 swap in a different combo style; all others keep
        // the style set above.
        switch(_displayProduct)
        {
            case DisplayProductEnum.Template1:
            case DisplayProductEnum.Template2:
            case DisplayProductEnum.Template3:
            case DisplayProductEnum.Template4:
            case DisplayProductEnum.Template5:
            case DisplayProductEnum.Template6:
                comboBoxMenuItem.MenuStyle = Application.Current.Resources["ComboBoxStatusChangeStyle"] as Style;
                break;
        }

        // Adds one numbered entry per attached display of this product: a count of 2 yields
        // entries "1" and "2".
        for (int i = 0; i < AccessoryDisplayHelper.Instance.GetDisplayCount(_displayProduct); i++)
        {
            string displayName = (i + 1).ToString();
            if (!string.IsNullOrEmpty(productName))
            {
                displayName = productName + " " + displayName;
            }
            comboBoxMenuItem.MenuItemsSource.Add(new Models.MenuItem() { MenuName = displayName });
        }

        // Broadcasting while building the selector makes sibling view models of the product adopt
        // this instance's index and apply-to-all state.
        SendMonitorSelectionInfo();

        return comboBoxMenuItem;
    }

    /// <summary>
    /// Applies a selection from any view model of this product. It does not publish again, so the
    /// broadcast cannot loop. It also leaves the selector and HDREnable untouched.
    /// </summary>
    protected void ReceivedMonitorSelectionEvent(MonitorSelectionInfo monitorSelectionInfo)
    {
        _deviceIndex = monitorSelectionInfo.Index;
        _isAppliedToAll = monitorSelectionInfo.ApplyToAll;
            _model.ApplyToAll(_isAppliedToAll);
            // When applying to all, the display index stays as the model had it.
            if (!_isAppliedToAll)
                _model.SetDisplayIndex(_deviceIndex);
    }

    protected virtual void ReceivedHDRStatusEvent(Dictionary<IntPtr, OnOffSwitch> dictionary)
    {
        IntPtr handler;

        // Falls back to HDR off, with a log entry, when no valid handle is selected, so the toggle
        // never reflects a stale display.
        if (_model.GetHandleList().Count != 0 && _deviceIndex < _model.GetHandleList().Count)
        {
            handler = _model.GetHandleList()[_deviceIndex];
        }
        else
        {
            this.LogError($"_model.GetHandleList() out of range: " +
                          $"GetHandleList().Count = {_model.GetHandleList().Count}, _deviceIndex = {_deviceIndex}");
            HDREnable = false;
            return;
        }

        // The dictionary holds HDR state per display handle. A selected handle missing from it
        // counts as off.
        if (dictionary.ContainsKey(handler))
            HDREnable = dictionary[handler] == OnOffSwitch.On;
        else
            HDREnable = false;
    }

    /// <summary>
    /// Returns whether the on-screen display is open, so the caller can stop before changing
    /// settings. handle null is passed through to the model unchanged.
    /// </summary>
    public virtual bool CheckIsOSDOpen(IntPtr? handle = null, OSDOpenWarningType osdType = default)
    {
        // The warning type is set before the warning is made visible, so its buttons already know
        // which retry OSDOpenWarningButtonClick should run.
        OSDOpenWarningDataContext.SetOSDOpenWarningType(osdType);
        OSDOpenWarningDataContext.OSDOpenWarningVisible = _model.IsOSDOpen(handle);
        return OSDOpenWarningDataContext.OSDOpenWarningVisible;
    }

    /// <summary>
    /// Returns true when the warning is being shown, that is, when the model reports the power mode
    /// is not performance. The caller uses true as the signal to stop.
    /// </summary>
    public virtual bool CheckIsPerformanceModeEnabled(IntPtr? handle = null)
    {
        PerformanceModeWarningDataContext.IsShowConfirmDialog = !_model.GetPowerModeIsPerformance(handle);

        return PerformanceModeWarningDataContext.IsShowConfirmDialog;
    }

    /// <summary>
    /// Only hooked for products flagged in ProfileSupportList. Profile-change notifications are
    /// followed only while the page is active, and the subscription is removed again when it
    /// becomes inactive.
    /// </summary>
    protected virtual void OnActiveChanged(object sender, EventArgs e)
    {
        if (IsActive)
        {
            ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
        }
        else
        {
            ProfileManager.Instance.UnsubscribeProfileChanged(OnProfileChanged);
        }
    }

    /// <summary>
    /// Empty hook for derived pages, called by ProfileManager while the page is active.
    /// </summary>
    protected virtual void OnProfileChanged()
    {

    }

    /// <summary>
    /// Handles messages from this page's pipe. Messages arriving while the page is inactive are
    /// dropped, so a hidden page never shows the mask.
    /// </summary>
    protected virtual void ReceiveMessage(object msg)
    {
        if (!IsActive)
            return;

        // Only messages whose SendParameter reads as "true" or "false" are acted on. Any other
        // message type leaves the string null, TryParse fails, and the message is ignored.
        if (bool.TryParse((msg as PerseusRevMsg)?.SendParameter.ToString(), out var needBlock))
        {
            // false marks the end of the background work. The finish hook runs on the receiving
            // thread, before the mask is removed.
            if (!needBlock)
            {
                OnProfileChangedFinish();
            }
            // BeginInvoke moves the mask change to the UI thread without blocking the pipe thread.
            // true shows the mask and wait cursor; false removes them.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => LoadingStyleChange(needBlock)));
        }
    }

    /// <summary>
    /// Empty hook for derived pages, run when the pipe reports that blocking work has finished.
    /// </summary>
    protected virtual void OnProfileChangedFinish()
    {

    }
    protected virtual void LoadingStyleChange(bool isLoading)
    {
        // Showing the mask covers the page while the pipe reports work in progress.
        MaskVisible = isLoading;

        // Mouse.OverrideCursor must be set on the UI thread, so this call waits for the
        // dispatcher. Setting it to null restores the normal cursor.
        Application.Current.Dispatcher.Invoke(new Action(() => Mouse.OverrideCursor = isLoading ? Cursors.Wait : null));
    }

    protected void LaunchDisplaySettings()
    {
        // UseShellExecute lets the shell resolve the ms-settings URI and open the system display
        // settings page.
        Process.Start(new ProcessStartInfo("ms-settings:display") { UseShellExecute = true });
    }

    public AccessoryType DisplayProductConvertAccessoryType(DisplayProductEnum dP)
    {
        // None is returned for any product missing from the conversion table. DeviceChanged then
        // asks whether an accessory of type None is attached.
        var accessoryType = AccessoryType.None;

        if (AccessoryDisplayHelper.DisplayConvertAccessoryTypeTable.ContainsKey(dP))
        {
            accessoryType = AccessoryDisplayHelper.DisplayConvertAccessoryTypeTable[dP];
        }

        return accessoryType;
    }

    private async Task OSDOpenWarningButtonClick(object obj)
    {
        // obj is the button tag. If it does not parse, osdType holds the enum's default value and
        // is compared like any other value.
        Enum.TryParse(obj as string, out OSDOpenWarningType osdType);

        if (osdType == OSDOpenWarningType.Back)
        {
            // Back only hides the warning and leaves the blocked action undone.
            OSDOpenWarningDataContext.OSDOpenWarningVisible = false;
        }
        else if (osdType == OSDOpenWarningType.Navigate)
        {
            // Navigate and DeviceSelection rerun the action that CheckIsOSDOpen blocked, using the
            // matching retry hook.
            await DoRetryNavigatedTo();
        }
        else if (osdType == OSDOpenWarningType.DeviceSelection)
        {
            // The cast needs DeviceSelectionComboBox to be a ComboBoxMenuItem, which is what
            // GetDisplaySelectionComboBox produces.
            await DoRetryDeviceSelectionChanged((ComboBoxMenuItem)DeviceSelectionComboBox);
        }
    }

    private async Task OnPerformanceModeWarningButtonClick(object obj)
    {
        this.LogInfo("OnPerformanceModeWarningButtonClick()");

        // The dialog is hidden before the power-mode change is awaited, so it does not stay on
        // screen while the model works.
        PerformanceModeWarningDataContext.IsShowConfirmDialog = false;

        await _model.SetPowerModeToPerformance();
    }

    private Task OnVersionMismatchWarningButtonClick(object obj)
    {
        // The work is wrapped in Task.Run only to return a Task matching the dialog's callback
        // signature.
        return Task.Run(() =>
        {
            this.LogInfo("OnVersionMismatchWarningButtonClick()");

            VersionMismatchWarningDataContext.IsShowConfirmDialog = false;
        });
    }

    private void OnVersionMismatchWarningLinkClick(string obj)
    {
        try
        {
            // Opens a store page through the shell's URI handler. Failures to launch are caught
            // and logged rather than thrown to the UI.
            Process.Start(new ProcessStartInfo("ms-windows-store://pdp/?ProductId=9NQDW009T0T5") { UseShellExecute = true });
        }
        catch (System.Exception e)
        {
            this.LogError("Failed to stat OGH store page, Execption: " + e.Message);
        }
    }

    public virtual void SendCustomGAEvent(string gaString)
    {
        // A new GUID per event ties together the custom dimension, the tracked event and the
        // activity log line, so they can be matched afterwards.
        if (string.Empty != gaString)
        {
            var trackId = Guid.NewGuid().ToString();

            // The module name dimension is derived from _displayProduct, so events from every page
            // of one product share a module.
            AnalyticsLocator.AnalyticsService.SetCustomDimension(trackId, GaConstants.Cd19_ModuleName, AccessoryMonitorDefaultConfigHelper.GetGAModuleName(_displayProduct));
            AnalyticsLocator.AnalyticsService.TrackEvent(trackId, GaConstants.CategoryDisplay, gaString, GaConstants.LabelNA, 0);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackId}, Category=" + GaConstants.CategoryDisplay + ", Action=" + gaString);
        }
        else
        {
            this.LogError("gaString is empty!! - " + gaString);
        }
    }

    public virtual void SendTrackViewEvent(string viewName)
    {
        if (string.Empty != viewName)
        {
            var trackId = Guid.NewGuid().ToString();
            // The view track and the log line share one track id, as in SendCustomGAEvent.
            ModuleAnalyticsBase.TrackViewWithTrackId(trackId, viewName);

            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackId}, ViewData=" + viewName);
        }
        else
        {
            this.LogError("viewName is empty!! - " + viewName);
        }
    }

    private ConfirmDialogControlViewModel InitFWUpdateConfirmDialogVM()
    {
        ConfirmDialogControlViewModel GLConfirmDialogControlVM = new ConfirmDialogControlViewModel(); 
        GLConfirmDialogControlVM.TitleText = Properties.Resources.Text_UpdateAvailable;
        // Fixed width and zero padding for the two-button layout set below.
        GLConfirmDialogControlVM.ConfirmDialogWidth = 420;
        GLConfirmDialogControlVM.ButtonPadding = new Thickness(0, 0, 0, 0);
        GLConfirmDialogControlVM.IconImgPath = "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon_info_blue.png";
        GLConfirmDialogControlVM.LeftButtonText = Properties.Resources.Text_Download_Capital;
        GLConfirmDialogControlVM.RightButtonText = Properties.Resources.Text_Dismiss_Capital;
        // All three buttons use the same command. FWUpdateConfirmDialogButtonClick tells them
        // apart by the tag string each one passes.
        GLConfirmDialogControlVM.LeftButtonClickCommand = FWUpdateDialogButtonClickCommand;
        GLConfirmDialogControlVM.RightButtonClickCommand = FWUpdateDialogButtonClickCommand;
        GLConfirmDialogControlVM.CloseButtonClickCommand = FWUpdateDialogButtonClickCommand;
        GLConfirmDialogControlVM.Layout2Button = true;

        var confirmDialogContentCollection = new ObservableCollection<Models.MenuItem>();
        var contentItem = new Models.MenuItem();
        contentItem.MenuData = Properties.Resources.Text_Firmware_Update_Available_Msg;
        // Application.Current is null-checked here, so the style is simply null when no
        // application object exists.
        contentItem.MenuStyle = System.Windows.Application.Current?.Resources["ConfirmDialogContentTextBlockStyle"] as Style;
        confirmDialogContentCollection.Add(contentItem);
        GLConfirmDialogControlVM.ConfirmDialogContentCollection = confirmDialogContentCollection;

        return GLConfirmDialogControlVM;
    }

    private void FWUpdateConfirmDialogButtonClick(object obj)
    {
        string obTag = obj as string;
        this.LogInfo("FWUpdateConfirmDialogButtonClick start");
        // Any button, including close, hides the dialog first.
        FWUpdateConfirmDialogVM.IsShowConfirmDialog = false;

        // Only the left (download) button acts further, by comparing its tag with the enum name.
        if (obTag == ConfirmDialogButtonType.Left.ToString())
        {
            // The download address comes from the model's firmware update data. An empty address
            // is only logged, and the dialog stays hidden.
            if (!string.IsNullOrEmpty(_model.DisplayFirmwareUpdate.SoftPaqUrl))
            {
                // UseShellExecute hands the address to the shell, which opens it with the system's
                // default handler.
                Process.Start(new ProcessStartInfo(_model.DisplayFirmwareUpdate.SoftPaqUrl) { UseShellExecute = true });
            }
            else
            {
                this.LogWarn("SoftPaqUrl is empty");
            }
        }
    }
}
