/*
 * Backs the headset audio-lab screen in a WPF/Prism app. The constructor builds the bindable text,
 * tip, mask and button models once; after that, slider moves, toggle clicks and preset-list
 * actions become calls on the injected audio-lab control model. Equalizer edits set
 * _isEQDataChanged and enable Save, Save as and Discard. Closing the window or changing module
 * while that flag is set and the EQ switch reads "1" opens the "LeaveMask" prompt and records the
 * pending action in _navigateState, which OnLeaveMaskButtonClick later carries out or drops. The
 * model's DriverValue is a shared guard: handlers return early while it is DriverCallBack, and
 * profile-saved notices go out only when it is Default.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Enums;
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Interfaces;
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Properties;
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Structures;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.AudioDevice.Structs;
using IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;
using CommonResources = IXVEVO.Omen.Core.UI.Common.Properties.Resources;
using IXVEVO.Omen.AccessoryMonitorAudioModule.Enums;

namespace IXVEVO.Omen.AccessoryHeadsetAudioLabModule.ViewModels
{
    /// <summary>
    /// Abstract base view model that derived audio-lab views extend. It reads AudioPresetList,
    /// AudioBandsCollection, AudioLevelCollection and AudioFeatureCollection but never assigns
    /// them, so they must be set before any handler or lookup here runs. It also takes part in
    /// Prism navigation, in blocking window close and module changes, and in active-state tracking
    /// through the interfaces it implements.
    /// </summary>
    public abstract class BaseAudioLabViewModel : BindableBase, INavigationAware, IViewModelBase, IOmenWindowEventAware, IFeatureModuleAware, IActiveAware
    {
        #region variables and constructor

        /// <summary>
        /// Control model that receives every level, feature and preset change. Its DriverValue
        /// property is read and switched by several methods here to tell GUI-driven changes apart
        /// from driver callbacks.
        /// </summary>
        protected IAccessoryHeadsetAudioLabControlModel _audioLabModel;
        /// <summary>
        /// Holds the module's styles. Every style lookup in this class reads from it, so it must be
        /// loaded before InitializeBaseGUI runs. A key that is missing or holds no Style gives a
        /// null style.
        /// </summary>
        protected ResourceDictionary _localResourceDictionary;
        /// <summary>
        /// True while the equalizer has edits that are not yet saved or discarded. Together with
        /// the EQ switch it decides whether closing or navigating is held back by the leave prompt.
        /// </summary>
        protected bool _isEQDataChanged = false;
        /// <summary>
        /// Raised only around programmatic changes of AudioPresetList.OMENSelectedIndex, so code
        /// that reads it can tell those changes apart from user selections.
        /// </summary>
        protected bool _isCancelListboxSelect = false;

        /// <summary>
        /// Preset that was selected before a selection change. Cancel on the leave prompt uses it
        /// to restore the list's selection.
        /// </summary>
        protected OMENDataControlModel _previousSelectedData;
        /// <summary>
        /// Records which action is waiting on the leave prompt. OnLeaveMaskButtonClick switches on
        /// it and then resets it to None.
        /// </summary>
        protected NavigateState _navigateState = NavigateState.None;
        private readonly IAnalyticsService _analyticsService;

        /// <summary>
        /// Stores the dependencies, loads the module's style dictionary from its pack URI, and sets
        /// the background image and header. It then calls InitializeBaseGUI last, because that
        /// method reads styles from _localResourceDictionary.
        /// </summary>
        public BaseAudioLabViewModel(IAccessoryHeadsetAudioLabControlModel audioLabModel, IAnalyticsService analyticsService)
        {
            _analyticsService = analyticsService;
            _audioLabModel = audioLabModel;

            _localResourceDictionary = new ResourceDictionary()
            {
                Source = new Uri("pack://application:,,,/IXVEVO.Omen.AccessoryHeadsetAudioLabModule;component/Styles/AccessoryHeadsetAudioLabControlStyles.xaml",
                    UriKind.RelativeOrAbsolute)
            };

            BackgroundImage = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/valvara-control-bgd-dark.png";
            ModuleHeader = new MenuItem
            {
                MenuName = Resources.Text_OMEN_Audio_Lab,
                MenuStyle = Application.Current.Resources[@"StyleOCIntelTitle"] as Style,
            };

            InitializeBaseGUI();
        }

        /// <summary>
        /// Module name that derived classes supply. It is sent as custom dimension Cd19 on each
        /// common-button analytics event.
        /// </summary>
        protected abstract string GetGAModuleName();
        /// <summary>
        /// Analytics category that derived classes supply for the common-button events.
        /// </summary>
        protected abstract string GetGACategoryName();
        #endregion

        #region InitializeComponent
        //initialize texts
        public IMenuItem PowerBy { get; set; }
        public IMenuItem StringBass { get; set; }
        public IMenuItem StringMid { get; set; }
        public IMenuItem StringTreble { get; set; }
        public IMenuItem ActiveEQText { get; set; }
        public IMenuItem EQText { get; set; }
        public IMenuItem ButtonDiscardChange { get; set; }
        /// <summary>
        /// Header text models. Each is created in InitializeTexts with a style from the local
        /// dictionary.
        /// </summary>
        public AudioSliderModel HeadPhone { get; set; }

        /// <summary>
        /// The four overlay prompts built by InitializeMaskPages. Handlers find them by the
        /// MenuData of their MaskText, so those keys must stay unique.
        /// </summary>
        public ObservableCollection<MaskPageModel> MaskPageCollection { get; set; }

        //Control
        public TextBlockTipModel AudioLevel { get; set; }
        public TextBlockTipModel TextEqualizerPresets { get; set; }
        public TextBlockTipModel BandEqualizer { get; set; }

        public string CmediaLogo { get; set; }
        public string Separator { get; set; }

        /// <summary>
        /// Unit labels for the equalizer band area, filled once in InitializeBaseGUI.
        /// </summary>
        public EQBandBackgroundControl EQBandBackground { get; set; }
        public ObservableCollection<IMenuItem> CommonButtonCollection { get; set; }
        public ObservableCollection<AudioSliderModel> AudioLevelCollection { get; set; }
        public ObservableCollection<AudioSliderModel> AudioBandsCollection { get; set; }
        public ObservableCollection<AudioFeatureModel> AudioFeatureCollection { get; set; }
        public OMENDataListControlViewModel AudioPresetList { get; set; }
        /// <summary>
        /// The EQ on/off switch. Its middle slider's value text "1" or "0" is what
        /// IsBlockWindowClose and IsBlockModuleNavigate test.
        /// </summary>
        public AudioONOFFContorlModel EQONOFFControl { get; set; }
        public DelegateCommand<MouseButtonEventArgs> OnUserControlMouseDown { get; set; }
        #endregion

        #region Events
        /// <summary>
        /// Each command below is created on first access and then cached in its backing field, so
        /// every model bound to it shares one instance.
        /// </summary>
        private DelegateCommand<string> _onTipButtonClickEvent;
        private DelegateCommand<string> OnTipButtonClickEvent =>
            _onTipButtonClickEvent ?? (_onTipButtonClickEvent = new DelegateCommand<string>(OnTipButtonClick));

        /// <summary>
        /// The tip's "i" button and its close button both route here with the same enum name, so
        /// one handler toggles the tip open and shut.
        /// </summary>
        private void OnTipButtonClick(string obj)
        {
            ConfigureTipVisibility(obj);
        }

        private DelegateCommand<string> _onTipCloseClickEvent;
        private DelegateCommand<string> OnTipCloseClickEvent =>
            _onTipCloseClickEvent ?? (_onTipCloseClickEvent = new DelegateCommand<string>(OnTipCloseClick));

        private void OnTipCloseClick(string obj)
        {
            ConfigureTipVisibility(obj);
        }

        private DelegateCommand<string> _onDeleteMaskButtonClickEvent;
        private DelegateCommand<string> OnDeleteMaskButtonClickEvent =>
            _onDeleteMaskButtonClickEvent ?? (_onDeleteMaskButtonClickEvent = new DelegateCommand<string>(OnDeleteMaskButtonClick));

        /// <summary>
        /// Both Cancel and Continue on the delete prompt only hide it here. Derived classes can
        /// override this to act on the argument first.
        /// </summary>
        protected virtual void OnDeleteMaskButtonClick(string obj)
        {
            var maskPage = MaskPageCollection.FirstOrDefault(x => x.MaskText.MenuData.Equals(@"DeleteMask"));
            maskPage!.MaskText.MenuVisibility = false;
            return;
        }

        private DelegateCommand<string> _onLeaveMaskButtonClickEvent;
        private DelegateCommand<string> OnLeaveMaskButtonClickEvent =>
            _onLeaveMaskButtonClickEvent ?? (_onLeaveMaskButtonClickEvent = new DelegateCommand<string>(OnLeaveMaskButtonClick));

        /// <summary>
        /// The argument is the clicked button's MenuData, which is either Resources.Test_Continue
        /// or the cancel text. Continue carries out the action recorded in _navigateState. On
        /// Cancel, only a pending selection change needs undoing.
        /// </summary>
        protected virtual void OnLeaveMaskButtonClick(string obj)
        {
            if (obj.Equals(Resources.Test_Continue))
            {
                switch (_navigateState)
                {
                    case NavigateState.WindowsClosing:
                        // Closing the main window goes through IsBlockWindowClose again. The
                        // discard case below clears _isEQDataChanged first so the prompt is not
                        // raised twice, and this case clears it directly before closing.
                        _isEQDataChanged = false;
                        // Closing the main window lets the close request pass through
                        // IsBlockWindowClose again.
                        Application.Current.MainWindow.Close();
                        break;
                    case NavigateState.ModuleChange:
                        // Reverts the sliders to the stored active preset before resuming the held
                        // module navigation.
                        OnCommonButtonClick(Resources.Text_Discard_changes);
                        // The callback was stored by IsBlockModuleNavigate. It is cleared after
                        // use so a later prompt cannot resume a stale navigation.
                        _moduleNavigateCallBack.ContinueNavigation();
                        _moduleNavigateCallBack = null;
                        break;
                    case NavigateState.SelectionChange:
                        // After discarding, the selection is set to -1 and then back to the same
                        // index. This turns the reselection into a real change of value. The flag
                        // is true only during the step to -1, so code reading it can skip that
                        // step.
                        OnCommonButtonClick(Resources.Text_Discard_changes);
                        int index = AudioPresetList.OMENSelectedIndex;                  
                        _isCancelListboxSelect = true;
                        AudioPresetList.OMENSelectedIndex = -1;
                        _isCancelListboxSelect = false;
                        AudioPresetList.OMENSelectedIndex = index;
                        break;
                    case NavigateState.EditingData:
                        // Passing false sets _isEQDataChanged to true and asks the preset list to
                        // open the preset named by _selectedOMENDataKey for editing.
                        SetEditAudioData(false);
                        break;
                    case NavigateState.DuplicateData:
                        // Continue on a pending duplicate makes the copy right away; see
                        // SetDuplicateAudioData.
                        SetDuplicateAudioData();
                        break;
                    case NavigateState.DeleteData:
                        var maskPage = MaskPageCollection.FirstOrDefault(x => x.MaskText.MenuData.Equals(@"DeleteMask"));
                        // A pending delete does not happen here. Continue instead opens the delete
                        // confirmation prompt.
                        maskPage!.MaskText.MenuVisibility = true;
                        break;
                }
            }
            else if (_navigateState == NavigateState.SelectionChange)
            {
                // Cancel on a selection change moves the list back to the preset held in
                // _previousSelectedData, with the flag raised. If that preset is no longer in the
                // collection, IndexOf gives -1 and nothing is selected.
                _isCancelListboxSelect = true;             
                AudioPresetList.OMENSelectedIndex = AudioPresetList.OMENDataCollection.IndexOf(_previousSelectedData);
            }

            // Whatever the button and state, the leave prompt closes and no action stays pending.
            var maskLeavePage = MaskPageCollection.FirstOrDefault(x => x.MaskText.MenuData.Equals(@"LeaveMask"));
            maskLeavePage!.MaskText.MenuVisibility = false;
            _navigateState = NavigateState.None;
        }

        private DelegateCommand<string> _onDriverCheckMaskButtonClickEvent;
        private DelegateCommand<string> OnDriverCheckMaskButtonClickEvent =>
            _onDriverCheckMaskButtonClickEvent ?? (_onDriverCheckMaskButtonClickEvent = new DelegateCommand<string>(OnDriverCheckMaskButtonClick));

        /// <summary>
        /// Either button of the driver prompt opens the Windows Update page of the Settings app
        /// through the ms-settings URI scheme.
        /// </summary>
        protected virtual void OnDriverCheckMaskButtonClick(string obj)
        {
            Utility.LaunchUWPSettings(@"ms-settings", @"windowsupdate");
            return;
        }

        private DelegateCommand<string> _onSaveCurrentAsMaskButtonClickEvent;
        private DelegateCommand<string> OnSaveCurrentAsMaskButtonClickEvent =>
            _onSaveCurrentAsMaskButtonClickEvent ?? (_onSaveCurrentAsMaskButtonClickEvent = new DelegateCommand<string>(OnSaveCurrentAsMaskButtonClick));

        /// <summary>
        /// Save checks the typed name before copying the current slider values into a new preset.
        /// Cancel just closes the prompt.
        /// </summary>
        protected virtual void OnSaveCurrentAsMaskButtonClick(string obj)
        {
            var maskPage = MaskPageCollection.FirstOrDefault(x => x.MaskText.MenuData.Equals(@"SaveCurrentAsMask")); ;
            if (obj.Equals(Resources.Text_Save))
            {
                var newName = maskPage!.MaskInputText.MenuName;
                // An empty name, or one equal to an existing preset's EQName, shows the warning
                // and leaves the prompt open. The comparison is ordinal and case-sensitive, so
                // "Rock" blocks "Rock" but not "rock".
                if (string.IsNullOrEmpty(newName) ||
                    AudioPresetList.OMENDataCollection.Any(x => (x.DataObject as AudioEQModel)!.EQName.Equals(newName)))
                {
                    maskPage.MaskWarningText.MenuVisibility = true;
                    return;
                }

                maskPage.MaskText.MenuVisibility = false;
                // Looks up the base preset by the active name. The null-forgiving operator does
                // not guard against a missing match.
                var baseEQModel = AudioPresetList.GetOMENDataModelByName(ActiveEQText.MenuName)!;
                List<int> eqValueList = new List<int>();
                // Slider values are stored as text and parsed with int.Parse. For example "5",
                // "0", "-3" become [5, 0, -3]; text that is not a whole number throws
                // FormatException.
                eqValueList.AddRange(AudioBandsCollection.Select(x=>(x.AudioSlider as AudioSliderItem)!.SliderValue).ToList().Select(int.Parse).ToList());
                // The key passed to DuplicateOMENData is the MenuData of the second entry in the
                // base preset's DataHoverCollection, so that collection must hold at least two
                // entries.
                IOMENDataControlModel AddModel = AudioPresetList.DuplicateOMENData(baseEQModel.DataHoverCollection[1].MenuData, eqValueList, newName);
                // Saved with true as the first argument, unlike the false that
                // SetDuplicateAudioData passes.
                _audioLabModel.SaveSelectedPresetToRegistry(true, AddModel.DataObject as AudioEQModel);

                // Once saved, the edit state is cleared, the three buttons are disabled, name
                // editing ends and the profile notice goes out.
                _isEQDataChanged = false;
                SetAllCommonbuttonStatus(_isEQDataChanged);
                AudioPresetList.SetEditNameDisable();
                SetProfileNotifyEvent();
                return;
            }
            maskPage!.MaskText.MenuVisibility = false;
        }

        private DelegateCommand<string> _onCommonButtonClickEvent;
        internal DelegateCommand<string> OnCommonButtonClickEvent =>
            _onCommonButtonClickEvent ?? (_onCommonButtonClickEvent = new DelegateCommand<string>(OnCommonButtonClick));

        /// <summary>
        /// The argument is the button's MenuData: Save, Save as or Discard changes. The method does
        /// nothing if no preset in the list has the active preset's name.
        /// </summary>
        protected virtual void OnCommonButtonClick(string obj)
        {
            IOMENDataControlModel baseEQModel = AudioPresetList.GetOMENDataModelByName(ActiveEQText.MenuName)!;
            if (baseEQModel == null)
            {
                return;
            }

            AudioEQModel eqModel = baseEQModel.DataObject as AudioEQModel;
            string actionValue = string.Empty;
            if (obj.Equals(Resources.Text_Save))
            {
                List<int> eqValueList = new List<int>();
                eqValueList.AddRange(AudioBandsCollection.Select(x => (x.AudioSlider as AudioSliderItem)!.SliderValue).ToList().Select(int.Parse).ToList());
                //check is editing or new
                var editData = AudioPresetList.OMENDataCollection.FirstOrDefault(x => x.DataName.MenuEnabled == false);
                if (editData != null)
                {
                    eqModel = (AudioEQModel)editData.DataObject;
                    eqModel.EQName = editData.DataName.MenuName;
                }
                else
                {
                    eqModel.EQValues = eqValueList;
                    eqModel.EQName = baseEQModel.DataName.MenuName;
                }
                _audioLabModel.SaveSelectedPresetToRegistry(true, eqModel);
                AudioPresetList.SetEditNameDisable();
                SetProfileNotifyEvent();
                actionValue = GaConstants.ActionSaveClicked;
            }
            else if (obj.Equals(Resources.Text_Save_as))
            {
                var maskPage = MaskPageCollection.FirstOrDefault(x => x.MaskText.MenuData.Equals(@"SaveCurrentAsMask"));
                maskPage!.MaskWarningText.MenuVisibility = false;
                maskPage!.MaskText.MenuVisibility = true;
                // Proposes a name made of the active preset's name, a space, Resources.Text_USER
                // and " 01". For a preset named "Rock" it starts with "Rock ". The name is checked
                // when the prompt's Save is pressed.
                maskPage!.MaskInputText.MenuName = baseEQModel.DataName.MenuName + " " + Resources.Text_USER + " 01";
                actionValue = GaConstants.ActionSaveAsClicked;
            }
            else if (obj.Equals(Resources.Text_Discard_changes))
            {
                // Undoes a rename in progress by restoring the stored name, then moves every band
                // slider back to the active preset's stored values.
                var editData = AudioPresetList.OMENDataCollection.FirstOrDefault(x => x.DataName.MenuEnabled == false);
                if (editData != null)
                {
                    editData.DataName.MenuName = (editData.DataObject as AudioEQModel)!.EQName;
                }
                SetAudioBandsCollectionValue((eqModel));
                actionValue = GaConstants.ActionDiscardClicked; 
            }
            // Sends one analytics event per click, with the module name added as a custom
            // dimension for this call only.
            var customDimensionsForSingleCall = new CustomDimensionsForSingleCall(_analyticsService);
            customDimensionsForSingleCall.AddCustomDimensionToSingleCall(new CustomDimension(GaConstants.Cd19_ModuleName, GetGAModuleName(), false));
            CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(GetGACategoryName(), actionValue, GaConstants.LabelNA, 0, customDimensionsForSingleCall);
            // Save as only opens the prompt, so the edit state and enabled buttons stay until the
            // prompt's own Save succeeds.
            if (!obj.Equals(Resources.Text_Save_as))
            {
                _isEQDataChanged = false;
                SetAllCommonbuttonStatus(_isEQDataChanged);
            }
        }

        /// <summary>
        /// Key of the preset that edit and duplicate actions work on. SetEditAudioData and
        /// SetDuplicateAudioData pass it to the preset list.
        /// </summary>
        protected string _selectedOMENDataKey = string.Empty;
        /// <summary>
        /// Duplicates the preset chosen by _selectedOMENDataKey with its own values and an
        /// empty name. It is saved without becoming the one in use.
        /// </summary>
        protected void SetDuplicateAudioData()
        {
            var newEQModel = AudioPresetList.DuplicateOMENData(_selectedOMENDataKey,null, "");
            _audioLabModel.SaveSelectedPresetToRegistry(false, newEQModel.DataObject as AudioEQModel);
            // The copy is a new preset rather than an edit of the shown one, so the three buttons
            // are turned off.
            SetAllCommonbuttonStatus(false);
        }
        /// <summary>
        /// Passing false opens the chosen preset for editing and marks the data as changed; passing
        /// true does the reverse. The flag is always the inverse of the argument.
        /// </summary>
        protected void SetEditAudioData(bool disableEdit)
        {
            _isEQDataChanged = !disableEdit;
            AudioPresetList.EditOMENData(_selectedOMENDataKey, disableEdit);
        }

        /// <summary>
        /// Shows a stored preset on the band sliders. The call is skipped while DriverValue is
        /// DriverCallBack. From Default it switches to GUISetAll while the sliders change, so
        /// OnSliderValueChanged neither moves the state to GUISet nor back, and
        /// SetProfileNotifyEvent does not publish.
        /// </summary>
        protected void SetAudioBandsCollectionValue(AudioEQModel eqModel)
        {
            if (_audioLabModel.DriverValue == DriverValueStatus.DriverCallBack)
            {
                return;
            }

            if (_audioLabModel.DriverValue == DriverValueStatus.Default)
            {
                _audioLabModel.DriverValue = DriverValueStatus.GUISetAll;
            }

            ActiveEQText.MenuName = eqModel.EQName;
            // Band i takes value i. A preset with ten values fills sliders 0 to 9, and
            // AudioBandsCollection must hold at least as many items as EQValues.
            for (int i = 0; i < eqModel.EQValues.Count; i++)
            {
                var faderItem = AudioBandsCollection[i].AudioSlider as AudioSliderItem;
                var sliderValue = eqModel.EQValues[i].ToString();
                faderItem!.SliderValue = sliderValue;
            }
            AudioPresetList.SetEditNameDisable();
            // The guard goes back to Default only if it is still GUISetAll, so a state set by
            // someone else during the loop is left as it is.
            if (_audioLabModel.DriverValue == DriverValueStatus.GUISetAll)
            {
                _audioLabModel.DriverValue = DriverValueStatus.Default;
            }

        }
        private DelegateCommand<RoutedPropertyChangedEventArgs<double>> _onSliderValueChangedkEvent;
        protected DelegateCommand<RoutedPropertyChangedEventArgs<double>> OnSliderValueChangedkEvent =>
            _onSliderValueChangedkEvent ?? (_onSliderValueChangedkEvent = new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(OnSliderValueChanged));

        /// <summary>
        /// Runs for each bound slider move. It is ignored while the driver is pushing values, and
        /// slider models with an empty MenuName are ignored too. The three level sliders send the
        /// new double value as is. Any other name must parse as a TitleString, or Enum.Parse
        /// throws.
        /// </summary>
        protected virtual void OnSliderValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            if (_audioLabModel.DriverValue == DriverValueStatus.DriverCallBack)
            {
                return;
            }
            var fe = obj.Source as FrameworkElement;
            var sliderVM = fe!.DataContext as AudioSliderItem;
            if (string.IsNullOrEmpty(sliderVM!.MenuName))
            {
                return;
            }

            if (sliderVM.MenuName.Equals(Resources.Text_Headphone))
            {
                // Marks the change as GUI-made for the length of the call. A state other than
                // Default is left alone, and only GUISet is reset at the end.
                if (_audioLabModel.DriverValue == DriverValueStatus.Default)
                {
                    _audioLabModel.DriverValue = DriverValueStatus.GUISet;
                }
                _audioLabModel.SetAudioLevelValue(sliderVM.MenuName, obj.NewValue);
            }
            else if (sliderVM.MenuName.Equals(Resources.Text_Mic))
            {
                if (_audioLabModel.DriverValue == DriverValueStatus.Default)
                {
                    _audioLabModel.DriverValue = DriverValueStatus.GUISet;
                }
                _audioLabModel.SetAudioLevelValue(sliderVM.MenuName, obj.NewValue);
            }
            else if (sliderVM.MenuName.Equals(Resources.Text_Sidetone))
            {
                if (_audioLabModel.DriverValue == DriverValueStatus.Default)
                {
                    _audioLabModel.DriverValue = DriverValueStatus.GUISet;
                }
                _audioLabModel.SetAudioLevelValue(sliderVM.MenuName, obj.NewValue);
            }
            else
            {
                var titleString = (TitleString)Enum.Parse(typeof(TitleString), sliderVM.MenuName);

                // Every feature change except ENC publishes the profile-saved notice, before
                // DriverValue moves to GUISet.
                if (titleString != TitleString.ENC)
                {
                    SetProfileNotifyEvent();
                }

                if (_audioLabModel.DriverValue == DriverValueStatus.Default)
                {
                    _audioLabModel.DriverValue = DriverValueStatus.GUISet;
                }
                switch (titleString)
                {
                    case TitleString.Surround:
                    case TitleString.ENC:
                        var itemModel = AudioFeatureCollection.FirstOrDefault(x => x.FeatureName.TipItem.TipInfo.MenuData.Equals(sliderVM.MenuName));
                        itemModel!.FeatureImage.MenuVisibility = false;
                        // The feature counts as on only when the slider reads exactly 1. Its image
                        // is hidden first and shown again only in that case, and the model gets
                        // the same flag.
                        if (obj.NewValue == 1.0f)
                        {
                            itemModel.FeatureImage.MenuVisibility = true;
                        }

                        _audioLabModel.SetAudioFeatureEnable(titleString, itemModel.FeatureImage.MenuVisibility);
                        break;
                    case TitleString.EQ_ONOFF:
                        bool isActive = false;
                        if (obj.NewValue == 1.0f)
                        {
                            isActive = true;
                        }
                        _audioLabModel.SetAudioFeatureEnable(titleString, isActive);
                        break;
                }
            }

            if (_audioLabModel.DriverValue == DriverValueStatus.GUISet)
            {
                _audioLabModel.DriverValue = DriverValueStatus.Default;
            }
        }

        private DelegateCommand<string> _onAudioFeatureONOFFClickEvent;
        private DelegateCommand<string> OnAudioFeatureONOFFClickEvent =>
            _onAudioFeatureONOFFClickEvent ?? (_onAudioFeatureONOFFClickEvent = new DelegateCommand<string>(OnAudioFeatureONOFFClick));

        /// <summary>
        /// The argument has the form "Name,OnOffText", as built in GetONOFFControlModel. The ON
        /// text gives "1" and anything else gives "0". The name must parse as a TitleString.
        /// </summary>
        private void OnAudioFeatureONOFFClick(string obj)
        {
            var valueOnOff = @"0";
            var commandString = obj.Split(',');
            if (commandString[1].Equals(Resources.Text_ON))
            {
                valueOnOff = "1";
            }
            var titleString = (TitleString)Enum.Parse(typeof(TitleString), commandString[0]);
            if (titleString == TitleString.EQ_ONOFF)
            {
                // Sets the value text of the switch's slider rather than calling the model here.
                var test = EQONOFFControl.MiddleSlider as AudioSliderItem;
                test!.SliderValue = valueOnOff;
                return;
            }
            else
            {
                // Finds the feature whose tip button carries the same name and sets its switch
                // slider.
                var test = AudioFeatureCollection.FirstOrDefault(x => x.FeatureName.TipItem.TipButton.MenuData.Equals(commandString[0]))!.FeatureButtons.MiddleSlider as AudioSliderItem;
                test!.SliderValue = valueOnOff;
            }
        }
        #endregion

        #region GUI and Setting Method

        /// <summary>
        /// Builds the view models in dependency order. Texts come first, then the section titles
        /// with their tips, the band labels, the masks, the EQ switch and the three common buttons.
        /// Discard and the buttons from GetCommonBtnCollection start disabled until an edit enables
        /// them.
        /// </summary>
        private void InitializeBaseGUI()
        {
            InitializeTexts();

            // Audio Levels has no tip text and TitleString.None, so GetTextBlockTipModel hides its
            // tip.
            AudioLevel = GetTextBlockTipModel(Resources.Text_Audio_Levels,
                string.Empty, 
                TitleString.None,
                _localResourceDictionary[@"AudioBaseTextBlockStyle"] as Style);
            TextEqualizerPresets = GetTextBlockTipModel(Resources.Text_Equalizer_Presets, 
                Resources.Text_Tip_EQ_Presets, 
                TitleString.Equalizer_Presets,
                _localResourceDictionary[@"AudioTitleTextBlockStyle"] as Style);
            BandEqualizer = GetTextBlockTipModel(Resources.Text_10_Band_Equalizer,
                Resources.Text_Tip_10_Bands,
                TitleString.Band_Equalizer,
                _localResourceDictionary[@"AudioBaseTextBlockStyle"] as Style);

            CmediaLogo = @"/IXVEVO.Omen.AccessoryHeadsetAudioLabModule;component/Assets/img_xear_logo@3x.png";
            Separator = @"/IXVEVO.Omen.AccessoryHeadsetAudioLabModule;component/Assets/Separator@3x.png";
            EQBandBackground = new EQBandBackgroundControl
            {
                UnitTitle = new MenuItem { MenuName = @"Hz" },
                BackgrundImagePath = @"/IXVEVO.Omen.AccessoryHeadsetAudioLabModule;component/Assets/Hz@3x.png",
                TopUnit = new MenuItem { MenuName = @"dB" },
                BottomUnit = new MenuItem { MenuName = @"dB" },
                TopUnitValue = new MenuItem { MenuName = @"+20" },
                MiddleUnitValue = new MenuItem { MenuName = @"0" },
                BottomUnitValue = new MenuItem { MenuName = @"-20" },
            };

            MaskPageCollection = InitializeMaskPages();
            EQONOFFControl = GetONOFFControlModel(TitleString.EQ_ONOFF);

            ButtonDiscardChange = new MenuItem
            {
                MenuName = Resources.Text_Discard_changes,
                MenuStyle = _localResourceDictionary[@"AudioCommonButtonStyle"] as Style,
                MenuCommand = OnCommonButtonClickEvent,
                MenuData = Resources.Text_Discard_changes,
                MenuVisibility = true,
                MenuEnabled = false
            };
            CommonButtonCollection = GetCommonBtnCollection();
            OnUserControlMouseDown = new DelegateCommand<MouseButtonEventArgs>(OnUserControlMouseDownEvent);
        }

        /// <summary>
        /// A mouse-down anywhere on the control ends any rename in progress as if Return had been
        /// pressed, so the typed name is checked and saved.
        /// </summary>
        private void OnUserControlMouseDownEvent(MouseButtonEventArgs obj)
        {
            var editData = AudioPresetList.OMENDataCollection.FirstOrDefault(x => x.DataName.MenuEnabled == false);
            if (editData != null)
            {
                SetDataItemName(editData, Key.Return);
            }
        }

        /// <summary>
        /// Always ends name editing and clears _isEQDataChanged, even for keys it otherwise
        /// ignores. Return keeps the new name only if it is not empty and matches no preset's
        /// EQName. The check also covers the item itself, so keeping the old name, such as "Rock"
        /// to "Rock", just restores it and saves nothing.
        /// </summary>
        protected virtual void SetDataItemName(IOMENDataControlModel editData, Key inputKey)
        {
            AudioEQModel eqModel = editData.DataObject as AudioEQModel;
            _isEQDataChanged = false;
            editData.DataName.MenuEnabled = true;

            switch (inputKey)
            {
                case Key.Return:
                    if (string.IsNullOrEmpty(editData.DataName.MenuName) ||
                        AudioPresetList.OMENDataCollection.Any(x =>
                            (x.DataObject as AudioEQModel)!.EQName.Equals(editData.DataName.MenuName)))
                    {
                        editData.DataName.MenuName = eqModel.EQName;
                        return;
                    }
                    // If the renamed preset is the active one, the shown label follows the new
                    // name and the save passes true as the first argument.
                    var isActiveData = eqModel.EQName.Equals(ActiveEQText.MenuName);
                    if (isActiveData)
                    {
                        ActiveEQText.MenuName = editData.DataName.MenuName;
                    }
                    eqModel.EQName = editData.DataName.MenuName;
                    _audioLabModel.SaveSelectedPresetToRegistry(isActiveData, eqModel);
                    break;
                case Key.Escape:
                    // Escape puts back the stored name without saving.
                    editData.DataName.MenuName = eqModel.EQName;
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Publishes the profile-saved event only when DriverValue is Default, so nothing is sent
        /// during driver callbacks or while a GUI change holds GUISet or GUISetAll.
        /// </summary>
        protected void SetProfileNotifyEvent()
        {
            if (_audioLabModel.DriverValue == DriverValueStatus.Default)
            {
                OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
            }
        }
        /// <summary>
        /// Save as and Save share OnCommonButtonClickEvent. Their MenuData equals their label text,
        /// which is what OnCommonButtonClick compares.
        /// </summary>
        private ObservableCollection<IMenuItem> GetCommonBtnCollection()
        {
            var itemArray = new ObservableCollection<IMenuItem>
            {
                new MenuItem
                {
                    MenuName = Resources.Text_Save_as,
                    MenuStyle = _localResourceDictionary[@"AudioCommonButtonStyle"] as Style,
                    MenuCommand = OnCommonButtonClickEvent,
                    MenuData = Resources.Text_Save_as,
                    MenuVisibility = true,
                    MenuEnabled = false
                },
                new MenuItem
                {
                    MenuName = Resources.Text_Save,
                    MenuStyle = _localResourceDictionary[@"AudioCommonButtonStyle"] as Style,
                    MenuCommand = OnCommonButtonClickEvent,
                    MenuData = Resources.Text_Save,
                    MenuVisibility = true,
                    MenuEnabled = false
                }
            };
            return itemArray;
        }

        /// <summary>
        /// Turns Discard, Save as and Save on or off together.
        /// </summary>
        protected void SetAllCommonbuttonStatus(bool isEnable)
        {
            ButtonDiscardChange.MenuEnabled = isEnable;
            foreach (var item in CommonButtonCollection)
            {
                item.MenuEnabled = isEnable;
            }
        }

        /// <summary>
        /// The tip is hidden only when there is no tip text and the title is TitleString.None. The
        /// tip button and the tip info both carry the enum name as MenuData, which
        /// ConfigureTipVisibility parses back.
        /// </summary>
        protected TextBlockTipModel GetTextBlockTipModel(string titleText, string tipInfo, TitleString titleEnum, Style textStyle)
        {
            var isTipVisible = true;
            if (string.IsNullOrEmpty(tipInfo) && titleEnum == TitleString.None)
            {
                isTipVisible = false;
            }

            return new TextBlockTipModel
            {
                //TitleText
                TitleText = new MenuItem
                {
                    MenuName = titleText,
                    MenuStyle = textStyle
                },
                //Tip
                TipItem = new TipModel
                {
                    //Tip Visibility
                    TipViewItemVisibility = isTipVisible,

                    //Tip Button
                    TipButton = new MenuItem
                    {
                        MenuName = @"i",
                        MenuStyle = _localResourceDictionary[@"AudioInfoButton"] as Style,
                        MenuCommand = OnTipButtonClickEvent,
                        MenuData = titleEnum.ToString()
                    },

                    //Tip Info
                    TipInfo = new MenuItem
                    {
                        MenuName = tipInfo,
                        MenuStyle = _localResourceDictionary[@"AudioToolTipStyle"] as Style,
                        MenuCommand = OnTipCloseClickEvent,
                        MenuData = titleEnum.ToString(),
                        MenuImage = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/tooltip-close.png"
                    }
                },

                //Tooltip Texts
                TooltipVM = new TooltipControlViewModel(tipInfo)
            };
        }

        public string BackgroundImage { get; }
        public IMenuItem ModuleHeader { get; set; }
        public ObservableCollection<IMenuItem> TopNavMenuCollection { get; set; }
        public string ModeMenuLabel { get; set; }
        public ObservableCollection<IMenuItem> ModeMenuCollection { get; set; }

        /// <summary>
        /// Each mask is found elsewhere by its MaskText MenuData: "DeleteMask", "LeaveMask",
        /// "DriverCheckMask" or "SaveCurrentAsMask". Each button's MenuData is the text its handler
        /// compares against. Only the save mask shows an input box and a warning line.
        /// </summary>
        private ObservableCollection<MaskPageModel> InitializeMaskPages()
        {
            var itemList = new ObservableCollection<MaskPageModel>
            {
                new MaskPageModel()
                {
                    MaskText = new MenuItem()
                    {
                        MenuName = Resources.Text_ConfirmDelete,
                        MenuStyle = _localResourceDictionary[@"AudioMaskTextStyle"] as Style,
                        MenuData = @"DeleteMask",
                    },
                    MaskInputText = new MenuItem()
                    {
                        MenuVisibility = false
                    },
                    ConfirmButtonCollection = new ObservableCollection<IMenuItem>()
                    {
                        new MenuItem()
                        {
                            MenuName = CommonResources.Text_Cancel,
                            MenuStyle = _localResourceDictionary[@"AudioCommonButtonDarkStyle"] as Style,
                            MenuCommand = OnDeleteMaskButtonClickEvent,
                            MenuData = CommonResources.Text_Cancel,
                            MenuVisibility = true,
                            MenuEnabled = true
                        },
                        new MenuItem()
                        {
                            MenuName = Resources.Test_Continue,
                            MenuStyle = _localResourceDictionary[@"AudioCommonButtonStyle"] as Style,
                            MenuCommand = OnDeleteMaskButtonClickEvent,
                            MenuData = Resources.Test_Continue,
                            MenuVisibility = true,
                            MenuEnabled = true
                        }
                    },
                    MaskWarningText = new MenuItem()
                    {
                        MenuVisibility = false
                    }
                },
                new MaskPageModel()
                {
                    MaskText = new MenuItem()
                    {
                        MenuName = Resources.Text_ConfirmChange,
                        MenuStyle = _localResourceDictionary[@"AudioMaskTextStyle"] as Style,
                        MenuData = @"LeaveMask"
                    },
                    MaskInputText = new MenuItem()
                    {
                        MenuVisibility = false
                    },
                    ConfirmButtonCollection = new ObservableCollection<IMenuItem>()
                    {
                        new MenuItem()
                        {
                            MenuName = CommonResources.Text_Cancel,
                            MenuStyle = _localResourceDictionary[@"AudioCommonButtonDarkStyle"] as Style,
                            MenuCommand = OnLeaveMaskButtonClickEvent,
                            MenuData = CommonResources.Text_Cancel,
                            MenuVisibility = true,
                            MenuEnabled = true
                        },
                        new MenuItem()
                        {
                            MenuName = Resources.Test_Continue,
                            MenuStyle = _localResourceDictionary[@"AudioCommonButtonStyle"] as Style,
                            MenuCommand = OnLeaveMaskButtonClickEvent,
                            MenuData = Resources.Test_Continue,
                            MenuVisibility = true,
                            MenuEnabled = true
                        }
                    },
                    MaskWarningText = new MenuItem()
                    {
                        MenuVisibility = false
                    }
                },
                new MaskPageModel()
                {
                    MaskText = new MenuItem()
                    {
                        MenuName = Resources.Text_ConfirmDriver,
                        MenuStyle = _localResourceDictionary[@"AudioMaskTextStyle"] as Style,
                        MenuData = @"DriverCheckMask"
                    },
                    MaskInputText = new MenuItem()
                    {
                        MenuVisibility = false
                    },
                    ConfirmButtonCollection = new ObservableCollection<IMenuItem>()
                    {
                        
                        new MenuItem()
                        {
                            MenuName = Resources.Text_GoToUpdate,
                            MenuStyle = _localResourceDictionary[@"AudioCommonButtonStyle"] as Style,
                            MenuCommand = OnDriverCheckMaskButtonClickEvent,
                            MenuData = CommonResources.Text_Cancel,
                            MenuVisibility = true,
                            MenuEnabled = true
                        }
                    },
                    MaskWarningText = new MenuItem()
                    {
                        MenuVisibility = false
                    }
                },
                new MaskPageModel()
                {
                    MaskText = new MenuItem()
                    {
                        MenuName = Resources.Text_Save_Current_Preset_as,
                        MenuStyle = _localResourceDictionary[@"AudioMaskTextWithInputStyle"] as Style,
                        MenuData = @"SaveCurrentAsMask",
                        MenuEnabled = true
                    },
                    MaskInputText = new MenuItem()
                    {
                        MenuName = @"Input new Preset Name Here.",
                        MenuStyle = _localResourceDictionary[@"AudioMaskInputTextStyle"] as Style,
                        MenuData = @"SaveCurrentAsMask",
                        MenuVisibility = true
                    },
                    ConfirmButtonCollection = new ObservableCollection<IMenuItem>()
                    {
                        new MenuItem()
                        {
                            MenuName = CommonResources.Text_Cancel,
                            MenuStyle = _localResourceDictionary[@"AudioCommonButtonDarkStyle"] as Style,
                            MenuCommand = OnSaveCurrentAsMaskButtonClickEvent,
                            MenuData = CommonResources.Text_Cancel,
                            MenuVisibility = true,
                            MenuEnabled = true
                        },
                        new MenuItem()
                        {
                            MenuName = Resources.Text_Save,
                            MenuStyle = _localResourceDictionary[@"AudioCommonButtonStyle"] as Style,
                            MenuCommand = OnSaveCurrentAsMaskButtonClickEvent,
                            MenuData = Resources.Text_Save,
                            MenuVisibility = true,
                            MenuEnabled = true
                        }
                    },
                    MaskWarningText = new MenuItem()
                    {
                        MenuName = Resources.Text_PresetNameAlreadyExists,
                        MenuStyle = _localResourceDictionary[@"AudioMaskWarningStyle"] as Style,
                        MenuVisibility = false
                    }
                }
            };
            return itemList;
        }

        /// <summary>
        /// Creates the header labels. "Default" is the active preset name shown until
        /// SetAudioBandsCollectionValue or a rename replaces it.
        /// </summary>
        private void InitializeTexts()
        {
            PowerBy = new MenuItem
            {
                MenuName = @"Powered by C-Media Xear™",
                MenuStyle = _localResourceDictionary[@"AudioPowerByStyle"] as Style,
                
            };

            StringBass = new MenuItem
            {
                MenuName = Resources.Text_Bass,
                MenuStyle = _localResourceDictionary[@"SliderTopTextStyle"] as Style,
            };

            StringMid = new MenuItem
            {
                MenuName = Resources.Text_Mid,
                MenuStyle = _localResourceDictionary[@"SliderTopTextStyle"] as Style,
            };

            StringTreble = new MenuItem
            {
                MenuName = Resources.Text_Treble,
                MenuStyle = _localResourceDictionary[@"SliderTopTextStyle"] as Style,
            };

            //SelectedEQTextStyle
            ActiveEQText = new MenuItem
            {
                MenuName = @"Default",
                MenuStyle = _localResourceDictionary[@"SelectedEQTextStyle"] as Style,
            };

            EQText = new MenuItem
            {
                MenuName = Resources.Text_Active_preset,
                MenuStyle = _localResourceDictionary[@"SliderTopTextStyle"] as Style,
            };
        }
        
        /// <summary>
        /// Flips the tip of the title named by the argument. Feature and level tips are found by
        /// their tip button's MenuData. A name that is not a TitleString makes Enum.Parse throw,
        /// and names with no case change nothing.
        /// </summary>
        private void ConfigureTipVisibility(string obj)
        {
            var titleString = (TitleString)Enum.Parse(typeof(TitleString), obj);
            switch (titleString)
            {
                case TitleString.Audio_Level:
                    AudioLevel.TipItem.TipInfo.MenuVisibility = !AudioLevel.TipItem.TipInfo.MenuVisibility;
                    break;
                case TitleString.Band_Equalizer:
                    BandEqualizer.TipItem.TipInfo.MenuVisibility = !BandEqualizer.TipItem.TipInfo.MenuVisibility;
                    break;
                case TitleString.Equalizer_Presets:
                    TextEqualizerPresets.TipItem.TipInfo.MenuVisibility = !TextEqualizerPresets.TipItem.TipInfo.MenuVisibility;
                    break;
                case TitleString.Surround:
                case TitleString.ENC:
                    {
                        var test = AudioFeatureCollection.FirstOrDefault(x => x.FeatureName.TipItem.TipButton.MenuData.Equals(obj));
                        test!.FeatureName.TipItem.TipInfo.MenuVisibility = !test.FeatureName.TipItem.TipInfo.MenuVisibility;
                    }
                    break;
                case TitleString.Mic:
                case TitleString.Sidetone:
                    {
                        var test = AudioLevelCollection.FirstOrDefault(x => x.SliderTopText.TipItem.TipButton.MenuData.Equals(obj));
                        test!.SliderTopText.TipItem.TipInfo.MenuVisibility = !test.SliderTopText.TipItem.TipInfo.MenuVisibility;
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds an OFF/ON switch for one feature. Each button's MenuData is "Name,Label" for
        /// OnAudioFeatureONOFFClick. The middle slider is named after the feature, ranges over 0 to
        /// 1 and starts at 0; its moves reach OnSliderValueChanged.
        /// </summary>
        protected AudioONOFFContorlModel GetONOFFControlModel(TitleString enumTitle)
        {
            var featureItemModel = new AudioONOFFContorlModel
            {
                LeftButton = new MenuItem
                {
                    MenuName = Resources.Text_OFF,
                    MenuStyle = _localResourceDictionary[@"AudioFeatureOFFButtonStyle"] as Style,
                    MenuData = $"{enumTitle},{Resources.Text_OFF}",
                    MenuCommand = OnAudioFeatureONOFFClickEvent,
                },
                RightButton = new MenuItem
                {
                    MenuName = Resources.Text_ON,
                    MenuStyle = _localResourceDictionary[@"AudioFeatureONButtonStyle"] as Style,
                    MenuData = $"{enumTitle},{Resources.Text_ON}",
                    MenuCommand = OnAudioFeatureONOFFClickEvent
                },
                MiddleSlider = new AudioSliderItem
                {
                    MenuName = enumTitle.ToString(),
                    MenuStyle = _localResourceDictionary[@"CustomAudioSlider"] as Style,
                    MaxValue = 1.ToString(),
                    MinValue = 0f.ToString(),
                    SliderValue = 0.ToString(),
                    SliderValueChanged = OnSliderValueChangedkEvent
                }
            };

            return featureItemModel;
        }

        /// <summary>
        /// Moves the media position forward by one millisecond. A null element is ignored.
        /// </summary>
        protected void StartGifAnimation(MediaElement mediaGif)
        {
            if (mediaGif == null)
            {
                return;
            }
            mediaGif.Position = mediaGif.Position.Add(TimeSpan.FromMilliseconds(1));
        }
        #endregion

        #region Interface members

        /// <summary>
        /// Returning true lets Prism reuse this instance on each navigation to the view.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public virtual void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Each visit gets a new GUID, and the same id goes to both the view-tracking call and the
        /// logged UI event.
        /// </summary>
        public virtual void OnNavigatedTo(NavigationContext navigationContext) 
        {
            var trackId = Guid.NewGuid().ToString();
            ModuleAnalyticsBase.TrackViewWithTrackId(trackId, GaConstants.ScreenNameAudioLab);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + trackId + ", ViewData=" + GaConstants.ScreenNameAudioLab);
        }
        /// <summary>
        /// Blocks the window from closing only while there are unsaved edits and the EQ switch
        /// reads "1". In that case it records WindowsClosing and shows the leave prompt; a true
        /// return keeps the window open.
        /// </summary>
        public bool IsBlockWindowClose(OmenWindowCloseArgs args)
        {
            if (_isEQDataChanged && (EQONOFFControl.MiddleSlider as AudioSliderItem)!.SliderValue.Equals(@"1"))
            {
                _navigateState = NavigateState.WindowsClosing;
                var maskPage = MaskPageCollection.FirstOrDefault(x => x.MaskText.MenuData.Equals(@"LeaveMask"));
                maskPage!.MaskText.MenuVisibility = true;
                return true;
            }
            return false;
        }

        public void WindowStateChange(WindowState state)
        {
        }

        /// <summary>
        /// Same test as IsBlockWindowClose. When it blocks, it keeps the navigation parameter so
        /// OnLeaveMaskButtonClick can call ContinueNavigation once Continue is pressed.
        /// </summary>
        public bool IsBlockModuleNavigate(BlockModuleNavigationParameter _moduleNavigationParameter)
        {
            if (_isEQDataChanged && (EQONOFFControl.MiddleSlider as AudioSliderItem)!.SliderValue.Equals(@"1"))
            {
                _moduleNavigateCallBack = _moduleNavigationParameter;
                _navigateState = NavigateState.ModuleChange;
                var maskPage = MaskPageCollection.FirstOrDefault(x => x.MaskText.MenuData.Equals(@"LeaveMask"));
                maskPage!.MaskText.MenuVisibility = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Set only while a module change waits on the leave prompt, and cleared once the
        /// navigation resumes.
        /// </summary>
        private BlockModuleNavigationParameter _moduleNavigateCallBack;
        #endregion

        #region Base GUI Function Method
        /// <summary>
        /// Hides the tips of every feature, every level slider and the two equalizer titles.
        /// </summary>
        private void SetTipClose()
        {
            foreach (var item in AudioFeatureCollection)
            {
                item.FeatureName.TipItem.TipInfo.MenuVisibility = false;
            }

            foreach (var item in AudioLevelCollection)
            {
                item.SliderTopText.TipItem.TipInfo.MenuVisibility = false;
            }

            TextEqualizerPresets.TipItem.TipInfo.MenuVisibility = false;
            BandEqualizer.TipItem.TipInfo.MenuVisibility = false;
        }
        #endregion
        #region IActiveAware

        bool _isActive;

        /// <summary>
        /// Gets a value indicating whether the object is active. 
        /// </summary>
        /// <value><see langword="true" /> if the object is active; <see langword="false" /> if the object is inactive.</value>
        public bool IsActive
        {
            get => _isActive;
            // IsActiveChanged is raised only when the value actually changes; setting the same
            // value again raises nothing.
            set
            {
                if (_isActive != value)
                {
                    _isActive = value;
                    IsActiveChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Notifies that the value for <see cref="IsActive" /> property has changed.
        /// </summary>
        public event EventHandler IsActiveChanged;

        /// <summary>
        /// Returns false by default; derived classes can override it.
        /// </summary>
        public virtual bool SetDriverInitialize()
        {
            return false;
        }
        #endregion
    }
}
