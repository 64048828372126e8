using System;

namespace IXVEVO.Omen.Core.Common.HpseuSetting
{
    /// <summary>
    /// Second-display settings of the HPSEU stand-in. With no service to forward them to, each
    /// setting keeps the last value written here (null until then) and reports a change through
    /// its event, as the service does once it has applied a Set command. Requests are dropped.
    /// </summary>
    public static partial class HpseuSettingHelper
    {
        public static event EventHandler<bool?> DraxAppSwitchEnabledChanged;
        public static event EventHandler<bool?> DraxAppSwitchForManualMoveChanged;
        public static event EventHandler<uint?> DraxSecondDisplayBrightnessChanged;
        public static event EventHandler<bool?> DraxSecondDisplayTouchEnabledChanged;
        public static event EventHandler<bool?> DraxSecondDisplayTouchAutoDisableDuringD3dChanged;
        public static event EventHandler<bool?> DraxSecondDisplaySleeperEnabledChanged;

        /// <summary>
        /// Callers read the new timeout from DraxSecondDisplaySleeperTimeoutSecond; the event
        /// argument carries no value.
        /// </summary>
        public static event EventHandler<bool?> DraxSecondDisplaySleeperTimeoutSecondChanged;

        private static bool? _draxAppSwitchEnabled;
        public static bool? DraxAppSwitchEnabled
        {
            get => _draxAppSwitchEnabled;
            set => Set(ref _draxAppSwitchEnabled, value, DraxAppSwitchEnabledChanged, value);
        }

        private static bool? _draxAppSwitchForManualMove;
        public static bool? DraxAppSwitchForManualMove
        {
            get => _draxAppSwitchForManualMove;
            set => Set(ref _draxAppSwitchForManualMove, value, DraxAppSwitchForManualMoveChanged, value);
        }

        private static uint? _draxSecondDisplayBrightness;
        public static uint? DraxSecondDisplayBrightness
        {
            get => _draxSecondDisplayBrightness;
            set => Set(ref _draxSecondDisplayBrightness, value, DraxSecondDisplayBrightnessChanged, value);
        }

        private static bool? _draxSecondDisplayTouchEnabled;
        public static bool? DraxSecondDisplayTouchEnabled
        {
            get => _draxSecondDisplayTouchEnabled;
            set => Set(ref _draxSecondDisplayTouchEnabled, value, DraxSecondDisplayTouchEnabledChanged, value);
        }

        private static bool? _draxSecondDisplayTouchAutoDisableDuringD3d;
        public static bool? DraxSecondDisplayTouchAutoDisableDuringD3d
        {
            get => _draxSecondDisplayTouchAutoDisableDuringD3d;
            set => Set(ref _draxSecondDisplayTouchAutoDisableDuringD3d, value, DraxSecondDisplayTouchAutoDisableDuringD3dChanged, value);
        }

        private static bool? _draxSecondDisplaySleeperEnabled;
        public static bool? DraxSecondDisplaySleeperEnabled
        {
            get => _draxSecondDisplaySleeperEnabled;
            set => Set(ref _draxSecondDisplaySleeperEnabled, value, DraxSecondDisplaySleeperEnabledChanged, value);
        }

        private static uint? _draxSecondDisplaySleeperTimeoutSecond;
        public static uint? DraxSecondDisplaySleeperTimeoutSecond
        {
            get => _draxSecondDisplaySleeperTimeoutSecond;
            set => Set(ref _draxSecondDisplaySleeperTimeoutSecond, value, DraxSecondDisplaySleeperTimeoutSecondChanged, null);
        }

        /// <summary>
        /// Sends a request named after an HpseuSettingCommand member (e.g. "RequestShowDraxTutorial").
        /// Returns whether it was delivered: never, as no service is connected.
        /// </summary>
        public static bool SendToHpseu(string command)
        {
            return false;
        }

        private static void Set<T, TArg>(ref T field, T value, EventHandler<TArg> changed, TArg argument)
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            changed?.Invoke(null, argument);
        }
    }
}
