/*
 * Backs the chassis lighting panel: it builds the header, the three mode menu items, the localized
 * labels and one settings control per mode. Mode changes go through a static shared current mode
 * and the ChassisLightingEvents channels. A menu click parses the item's MenuData into a mode,
 * writes it out through ChassisLightingHelper and publishes it, and the constructor's subscription
 * routes that publish into ModeButtonClick. ModeButtonClick swaps the visible control and restores
 * that mode's brightness. RefreshLastSetting must run, via a published ChassisLightingDefaultData,
 * before Brightness is set, because it creates the per-mode brightness dictionary that the
 * Brightness setter writes into.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.PerseusLightingModule.Models;
using IXVEVO.Omen.PerseusLightingModule.Properties;
using IXVEVO.Omen.PerseusLightingModule.Views;
using Prism.Commands;
using Prism.Mvvm;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace IXVEVO.Omen.PerseusLightingModule.ViewModels
{
    public class PerseusLightingControlViewModel : BindableBase
    {
        private IMenuItem _moduleHeader;
        private string _modeMenuLabel;
        private ObservableCollection<IMenuItem> _modeMenuCollection;
        private IPerseusLightingModel _lightingModel;

        /// <summary>
        /// Holds whichever of the three controls in chassisLightingSettingControlList is currently
        /// shown; ModeButtonClick replaces it on each mode change.
        /// </summary>
        private UIElement _chassisLightingSettingControl;
        /// <summary>
        /// Created once in the constructor, so each mode's control instance is reused across every
        /// switch rather than rebuilt.
        /// </summary>
        private Dictionary<ChassisLightingConsts.ChassisModeSetting, UIElement> chassisLightingSettingControlList;
        /// <summary>
        /// Stays null until RefreshLastSetting runs, and then holds only the StaticColor and
        /// ColorLoop keys; the Brightness setter's indexer assignment adds any other mode that is
        /// current when it is set.
        /// </summary>
        private Dictionary<ChassisLightingConsts.ChassisModeSetting, ChassisLightingConsts.BrightnessSetting> chassisLightingBrightnessSettingList;

        #region Value Property
        private ChassisLightingConsts.BrightnessSetting _brightness;
        private string _brightnessMenuLabel;
        private string _dimMenuLabel;
        private string _brightMenuLabel;
        private bool _brightnessControlVisibility;

        private ChassisLightingConsts.DurationSetting _durations;
        private bool _durationControlVisibility;
        private string _durationMenuLabel;
        private string _shortMenuLabel;
        private string _mediumMenuLabel;
        private string _longMenuLabel;
        #endregion

        private string _backgroundImage;
        /// <summary>
        /// Static, so every instance of this view model reads and writes the same current mode.
        /// </summary>
        private static ChassisLightingConsts.ChassisModeSetting _currentChassisModeSetting;
        public const int HpaDefaultEventValue = 1;
        public UIElement ChassisLightingSettingControl
        {
            get => _chassisLightingSettingControl;
            set => SetProperty(ref _chassisLightingSettingControl, value);
        }

        public IMenuItem ModuleHeader
        {
            get => _moduleHeader;
            set => SetProperty(ref _moduleHeader, value);
        }
        public string ModeMenuLabel
        {
            get => _modeMenuLabel;
            set => SetProperty(ref _modeMenuLabel, value);
        }

        public ObservableCollection<IMenuItem> ModeMenuCollection
        {
            get => _modeMenuCollection;
            set => SetProperty(ref _modeMenuCollection, value);
        }


        public ChassisLightingConsts.BrightnessSetting Brightness
        {
            get => _brightness;
            // The order is: remember the value for the current mode, publish it, push it to the
            // model, then raise change notification. The first three steps run even when the value
            // equals the current one.
            set
            {
                chassisLightingBrightnessSettingList[CurrentChassisModeSetting] = value;
                ChassisLightingEvents<ChassisLightingConsts.BrightnessSetting>.Instance.Publish(value);
                _lightingModel.SetBrightness(CurrentChassisModeSetting, value);
                SetProperty(ref _brightness, value);
            }
        }
        public string BrightnessMenuLabel
        {
            get => _brightnessMenuLabel;
            set => SetProperty(ref _brightnessMenuLabel, value);
        }
        public string DimMenuLabel
        {
            get => _dimMenuLabel;
            set => SetProperty(ref _dimMenuLabel, value);
        }
        public string BrightMenuLabel
        {
            get => _brightMenuLabel;
            set => SetProperty(ref _brightMenuLabel, value);
        }
        public bool BrightnessControlVisibility
        {
            get => _brightnessControlVisibility;
            set => SetProperty(ref _brightnessControlVisibility, value);

        }

        public ChassisLightingConsts.DurationSetting Duration
        {
            get => _durations;
            // Only publishes the value; unlike Brightness it makes no call on the lighting model,
            // and it publishes even when the value is unchanged.
            set
            {
                ChassisLightingEvents<ChassisLightingConsts.DurationSetting>.Instance.Publish(value);
                SetProperty(ref _durations, value);
            }
        }


        public bool DurationControlVisibility
        {
            get => _durationControlVisibility;
            set => SetProperty(ref _durationControlVisibility, value);
        }
        public string DurationMenuLabel
        {
            get => _durationMenuLabel;
            set => SetProperty(ref _durationMenuLabel, value);
        }
        public string ShortMenuLabel
        {
            get => _shortMenuLabel;
            set => SetProperty(ref _shortMenuLabel, value);
        }
        public string MediumMenuLabel
        {
            get => _mediumMenuLabel;
            set => SetProperty(ref _mediumMenuLabel, value);
        }
        public string LongMenuLabel
        {
            get => _longMenuLabel;
            set => SetProperty(ref _longMenuLabel, value);
        }
        public string BackgroundImage
        {
            get => _backgroundImage;
            set => SetProperty(ref _backgroundImage, value);
        }

        /// <summary>
        /// Subscribes to the mode and default-data events after the labels and controls are built.
        /// ModeButtonClick and RefreshLastSetting both index collections created here, so an event
        /// arriving earlier would find them null.
        /// </summary>
        public PerseusLightingControlViewModel(IPerseusLightingModel perseusLightingModel)
        {
            _lightingModel = perseusLightingModel;
            BackgroundImage = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/valvara-control-bgd-dark.png";
            ModuleHeader = GetModuleHeader();
            ModeMenuLabel = Resources.Text_Mode;
            ModeMenuCollection = GetModeMenuCollection();
            BrightnessMenuLabel = GetBrightnessMenuLabel();
            BrightMenuLabel = GetBrightMenuLabel();
            DimMenuLabel = GetDimMenuLabel();
            DurationMenuLabel = GetDurationMenuLabel();
            ShortMenuLabel = GetShortMenuLabel();
            MediumMenuLabel = GetMediumMenuLabel();
            LongMenuLabel = GetLongMenuLabel();
            chassisLightingSettingControlList = GetChassisLightingSettingControlList();
            ChassisLightingEvents<ChassisLightingConsts.ChassisModeSetting>.Instance.Subscribe(ModeButtonClick);
            ChassisLightingEvents<ChassisLightingDefaultData>.Instance.Subscribe(RefreshLastSetting);
            ChassisLightingHelper.InitialColorSettings();

        }

        /// <summary>
        /// Restores the saved state in a fixed order: mode, the brightness dictionary, duration,
        /// menu check, analytics, and finally ModeButtonClick. That last step applies the restored
        /// brightness to the model for the restored mode.
        /// </summary>
        private void RefreshLastSetting(ChassisLightingDefaultData obj)
        {
            CurrentChassisModeSetting = (ChassisLightingConsts.ChassisModeSetting)obj.Mode;

            chassisLightingBrightnessSettingList = new Dictionary<ChassisLightingConsts.ChassisModeSetting, ChassisLightingConsts.BrightnessSetting>();
            chassisLightingBrightnessSettingList.Add(ChassisLightingConsts.ChassisModeSetting.StaticColor, ConvertBrightnessFromInt(obj.BrightnessStaticColorMode));
            chassisLightingBrightnessSettingList.Add(ChassisLightingConsts.ChassisModeSetting.ColorLoop, ConvertBrightnessFromInt(obj.BrightnessColorLoopMode));

            // Raw values 1, 3 and 6 map to Short, Medium and Long; any other value leaves Duration
            // as it was and publishes nothing.
            switch (obj.Duration)
            {
                case 1:
                    Duration = ChassisLightingConsts.DurationSetting.Short;
                    break;
                case 3:
                    Duration = ChassisLightingConsts.DurationSetting.Medium;
                    break;
                case 6:
                    Duration = ChassisLightingConsts.DurationSetting.Long;
                    break;

            }

            // Marks the first item whose MenuData equals the mode's enum name; it does not uncheck
            // the other items itself.
            foreach (IMenuItem menuItem in ModeMenuCollection)
            {
                if (menuItem.MenuData == CurrentChassisModeSetting.ToString())
                {
                    menuItem.MenuChecked = true;
                    break;
                }
            }

            HPA_ReadSavedLightingMode(obj);

            ModeButtonClick(CurrentChassisModeSetting);

        }

        /// <summary>
        /// 50 maps to Dim, while 100 and every other value map to Bright. For example, 75 or 0
        /// yields Bright.
        /// </summary>
        private ChassisLightingConsts.BrightnessSetting ConvertBrightnessFromInt(int brightnessInt)
        {
            var brightness = ChassisLightingConsts.BrightnessSetting.Dim;
            switch (brightnessInt)
            {
                case 50:
                    brightness = ChassisLightingConsts.BrightnessSetting.Dim; break;
                case 100:
                    brightness = ChassisLightingConsts.BrightnessSetting.Bright; break;
                default:
                    brightness = ChassisLightingConsts.BrightnessSetting.Bright;
                    break;
            }

            return brightness;
        }
        /// <summary>
        /// Throws KeyNotFoundException if the mode has no control in
        /// chassisLightingSettingControlList. Off hides both sliders and leaves Brightness
        /// untouched, which is why the brightness dictionary needs no Off entry.
        /// </summary>
        private void ModeButtonClick(ChassisLightingConsts.ChassisModeSetting obj)
        {
            ChassisLightingSettingControl = chassisLightingSettingControlList[obj];
            switch (obj)
            {
                case ChassisLightingConsts.ChassisModeSetting.StaticColor:
                    BrightnessControlVisibility = true;
                    DurationControlVisibility = false;
                    // Assigning through the property, rather than the field, re-publishes the
                    // stored brightness and re-sends it to the lighting model for this mode.
                    Brightness = chassisLightingBrightnessSettingList[obj];
                    break;
                case ChassisLightingConsts.ChassisModeSetting.ColorLoop:
                    BrightnessControlVisibility = true;
                    DurationControlVisibility = true;
                    Brightness = chassisLightingBrightnessSettingList[obj];
                    break;
                case ChassisLightingConsts.ChassisModeSetting.Off:
                    BrightnessControlVisibility = false;
                    DurationControlVisibility = false;
                    break;
            }
        }
        public IMenuItem GetModuleHeader()
        {
            IMenuItem temp = new MenuItem()
            {
                MenuName = Resources.Text_Lighting
            };
            return temp;
        }

        public ObservableCollection<IMenuItem> GetModeMenuCollection()
        {
            ObservableCollection<IMenuItem> temp = new ObservableCollection<IMenuItem>()
                {
                GetStaticColorMenuItem(),
                GetColorLoopMenuItem(),
                GetOffMenuItem()

            };
            return temp;
        }

        /// <summary>
        /// All three mode items share the group name "ChassisMode" and the ChassisModeMenuClick
        /// command. Each carries its mode's enum name in MenuData, and the command parses that name
        /// back into a mode.
        /// </summary>
        private IMenuItem GetOffMenuItem()
        {
            return new MenuItem()
            {
                MenuName = Resources.Text_Off,
                MenuCommand = new DelegateCommand<string>(ChassisModeMenuClick),
                MenuData = ChassisLightingConsts.ChassisModeSetting.Off.ToString(),
                MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                MenuChecked = false,
                MenuGroupName = "ChassisMode"
            };
        }

        private IMenuItem GetColorLoopMenuItem()
        {
            return new MenuItem()
            {
                MenuName = Resources.Text_ColorLoop,
                MenuCommand = new DelegateCommand<string>(ChassisModeMenuClick),
                MenuData = ChassisLightingConsts.ChassisModeSetting.ColorLoop.ToString(),
                MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                MenuChecked = false,
                MenuGroupName = "ChassisMode"
            };
        }

        private IMenuItem GetStaticColorMenuItem()
        {
            return new MenuItem()
            {
                MenuName = Resources.Text_StaticColor,
                MenuCommand = new DelegateCommand<string>(ChassisModeMenuClick),
                MenuData = ChassisLightingConsts.ChassisModeSetting.StaticColor.ToString(),
                MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                MenuChecked = false,
                MenuGroupName = "ChassisMode"
            };
        }

        /// <summary>
        /// Enum.Parse throws ArgumentException for a name that is not a ChassisModeSetting member.
        /// The mode is written through ChassisLightingHelper before it is published, and the
        /// publish reaches ModeButtonClick through the constructor's subscription.
        /// </summary>
        private void ChassisModeMenuClick(string obj)
        {
            CurrentChassisModeSetting = (ChassisLightingConsts.ChassisModeSetting)System.Enum.Parse(typeof(ChassisLightingConsts.ChassisModeSetting), obj);

            ChassisLightingHelper.WriteModeReg((int)CurrentChassisModeSetting);
            ChassisLightingEvents<ChassisLightingConsts.ChassisModeSetting>.Instance.Publish(CurrentChassisModeSetting);
        }


        public static ChassisLightingConsts.ChassisModeSetting CurrentChassisModeSetting
        {
            get => _currentChassisModeSetting;
            set => _currentChassisModeSetting = value;
        }

        /// <summary>
        /// Keys are the three modes that ModeButtonClick switches on; any mode added there also
        /// needs an entry here, or the lookup throws.
        /// </summary>
        public Dictionary<ChassisLightingConsts.ChassisModeSetting, UIElement> GetChassisLightingSettingControlList()
        {
            Dictionary<ChassisLightingConsts.ChassisModeSetting, UIElement> temp = new Dictionary<ChassisLightingConsts.ChassisModeSetting, UIElement>()
            {
                {ChassisLightingConsts.ChassisModeSetting.StaticColor, new ChassisStaticColorControl()},
                {ChassisLightingConsts.ChassisModeSetting.ColorLoop, new ChassisColorLoopControl()},
                {ChassisLightingConsts.ChassisModeSetting.Off, new ChassisOffControl()}
            };
            return temp;
        }
        public string GetBrightnessMenuLabel()
        {
            return Resources.Text_Brightness;
        }
        public string GetBrightMenuLabel()
        {
            return Resources.Text_Bright;
        }

        public string GetDimMenuLabel()
        {
            return Resources.Text_Dim;
        }

        public string GetDurationMenuLabel()
        {
            return Resources.Text_Duration;
        }
        public string GetShortMenuLabel()
        {
            return Resources.Text_Short;
        }
        public string GetMediumMenuLabel()
        {
            return Resources.Text_Medium;
        }
        public string GetLongMenuLabel()
        {
            return Resources.Text_Long;
        }

        /// <summary>
        /// Sends one analytics record for the restored mode, made of a custom dimension, an event
        /// and a log line, all sharing a freshly generated track id so they can be correlated.
        /// </summary>
        public void HPA_ReadSavedLightingMode(ChassisLightingDefaultData obj)
        {
            string[] modeName = new string[]
            {
                "Static Color",
                "Color Loop",
                "OFF",
                "NA"
            };
            string trackId;
            trackId = System.Guid.NewGuid().ToString();
            // The current mode's integer value indexes the four-entry name array, so it must be
            // between 0 and 3 or the lookup throws IndexOutOfRangeException.
            AnalyticsLocator.AnalyticsService.SetCustomDimension(trackId, 31, modeName[(int)CurrentChassisModeSetting], true);
            AnalyticsLocator.AnalyticsService.TrackEvent(trackId, "Launch", "ReadSavedLightingMode", "LightingPerseus", 1, true);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + trackId + ", Category=Launch, Action=ReadSavedLightingMode");

        }

    }
}
