/*
 * Reports UI activity for the Intelligent_OC module to the analytics service and mirrors a short
 * summary to the App Center logger. Each event gets a new GUID track ID. Three custom dimensions
 * are set on that ID before the event is tracked. Static maps turn navigation tabs, tutorial step
 * indices and preset types into screen paths or labels. CheckKeyExistToReturnValue reads those
 * maps so that a missing key gives a default value instead of throwing.
 */
using IXVEVO.Omen.AutoOverclockingModule.Enums;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Model.Device.Models;
using DeviceEnums = IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.AutoOverclockingModule.Models
{
    public class AnalyticsHelper
    {
        internal enum Screen
        {
            // Auto OC module: tab screens
            Intelligent_oc_cpu,
            Intelligent_oc_preset,
            Intelligent_oc_memory,
            // Auto OC module: pre-benchmark screens, tutorial
            Intelligent_oc_valueprop,
            Intelligent_oc_tutorial_1,
            Intelligent_oc_tutorial_2,
            Intelligent_oc_tutorial_3,
            // Auto OC module: benchmark and mode screens
            Intelligent_oc_no_benchmark,
            Intelligent_oc_imode_confirm_1,
            Intelligent_oc_imode_confirm_2,
            Intelligent_oc_imode_confirm_3,
            // Auto OC module: preset related popups
            Intelligent_oc_applypreset_confirm,
            Intelligent_oc_deletepreset_confirm,
            Intelligent_oc_switchmode_confirm,
        }

        internal enum GaAction
        {
            // Auto OC tutorial actions
            GetStartedClicked,
            ViewLater,
            Next,
            Finish,
            // Auto OC module actions
            RunBenchmark,
            ClicklLink,
            CancelBenchmark,
            Close,
            SwitchToImode,
            SwitchToDmode,
            SwitchToCmode,
            Cancel,
            Proceed,
            DiscardPreset,
            SavePreset,
            CancelApply,
            Apply,
            ApplyPreset,
            DeletePreset,
            // Auto OC module: Done buttons
            CloseDone,
            ApplyDone,
            DeleteDone,
            CancelDone,
            AllowDone
        }

        internal enum Label
        {
            Default,
            Intelligent,
            Custom,
            ApplyPreset,
            DeletePreset,
            SwitchMode
        }

        internal enum Category
        {
            // Auto OC tutorial
            Intelligent_OC_Tutorial,
            Intelligent_OC
        }

        /// <summary>
        /// Numeric value sent with every tracked event; the events count occurrences rather than
        /// measure anything.
        /// </summary>
        private const long _hpaDefaultEventValue = 1;

        public static string Cd19_ModuleName => "Intelligent_OC";
        public static string Cd82_Append_d_i_c => "d_i_c";
        public static string Cd82_Append_d_c => "d_c";

        private readonly int _cd19ModuleName = 19;
        private readonly int _cd46Platform = 46;
        private readonly int _cd82ModeAvaliability = 82;

        /// <summary>
        /// Computed once per instance by casting DeviceModel.ThisDevice to DeviceType. If that
        /// value is not a defined member, ToString gives the number instead of a name.
        /// </summary>
        private readonly string _platformName = ((DeviceEnums.DeviceType)DeviceModel.ThisDevice).ToString();

        /// <summary>
        /// Only the CPU, Memory and Preset tabs are mapped. Looking up any other key through
        /// CheckKeyExistToReturnValue returns null.
        /// </summary>
        internal static Dictionary<TopNavMenu, string> navTargetToScreenName = new()
        {
            { TopNavMenu.CPU, ScreenToString(Screen.Intelligent_oc_cpu) },
            { TopNavMenu.Memory, ScreenToString(Screen.Intelligent_oc_memory) },
            { TopNavMenu.Preset, ScreenToString(Screen.Intelligent_oc_preset) }
        };

        /// <summary>
        /// Keys are zero-based step indices, so step 0 is tutorial_1. Index 3, looked up through
        /// CheckKeyExistToReturnValue, gives default(Screen), which is Intelligent_oc_cpu.
        /// </summary>
        internal static Dictionary<int, Screen> _tutorialStepMap = new()
        {
            { 0, Screen.Intelligent_oc_tutorial_1 },
            { 1, Screen.Intelligent_oc_tutorial_2 },
            { 2, Screen.Intelligent_oc_tutorial_3 }
        };

        internal static Dictionary<AutoOverclockingPresetType, Label> _presetTypeToLabelMap = new()
        {
            { AutoOverclockingPresetType.Default, Label.Default },
            { AutoOverclockingPresetType.Custom, Label.Custom },
            { AutoOverclockingPresetType.Intelligent, Label.Intelligent }
        };

        /// <summary>
        /// Prefixes the enum name with a slash, so Screen.Intelligent_oc_cpu becomes
        /// "/Intelligent_oc_cpu".
        /// </summary>
        internal static string ScreenToString(Screen screen)
        {
            return "/" + screen.ToString();
        }

        /// <summary>
        /// Dimensions are keyed by trackID, so this must run with the same ID that the following
        /// TrackEvent uses. Dimension 82 is always sent as "d_i_c".
        /// </summary>
        internal void SetDimension(string trackID)
        {
            AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, _cd19ModuleName, Cd19_ModuleName);
            AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, _cd46Platform, _platformName);
            AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, _cd82ModeAvaliability, Cd82_Append_d_i_c);
        }

        /// <summary>
        /// The screen path becomes the event label. The App Center message carries only the track
        /// ID, category and action, not the screen.
        /// </summary>
        internal void ScreenSwitchEvent(Category category, GaAction gaAction, Screen screen)
        {
            string trackID = Guid.NewGuid().ToString();
            SetDimension(trackID);
            AnalyticsLocator.AnalyticsService.TrackEvent(trackID, category.ToString(), gaAction.ToString(), ScreenToString(screen), _hpaDefaultEventValue);
            VSAppCenterLogger
                .Instance
                .SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={category}, Action={gaAction}");
        }

        /// <summary>
        /// Same sequence as ScreenSwitchEvent, but the label is the Label enum name, for example
        /// "DeletePreset".
        /// </summary>
        internal void LabelTriggerEvent(Category category, GaAction gaAction, Label label)
        {
            string trackID = Guid.NewGuid().ToString();
            SetDimension(trackID);
            AnalyticsLocator.AnalyticsService.TrackEvent(trackID, category.ToString(), gaAction.ToString(), label.ToString(), _hpaDefaultEventValue);
            VSAppCenterLogger
                .Instance
                .SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={category}, Action={gaAction}");
        }

        /// <summary>
        /// Checks the key, then indexes, so a missing key returns default(TValue): null for
        /// strings, the first member for enums. A null key still throws from ContainsKey.
        /// </summary>
        internal static TValue CheckKeyExistToReturnValue<TKey, TValue>(Dictionary<TKey, TValue> aDictionary, TKey key)
        {
            if (aDictionary.ContainsKey(key))
            {
                return aDictionary[key];
            }
            return default(TValue);
        }
    }
}
