/*
 * Holds the CustomDimensionNames enum, whose explicit values are the indices sent with custom
 * dimensions; it is nested in a class, so callers write SharedAnalyticsEnums.CustomDimensionNames.
 */
namespace IXVEVO.Omen.Core.Analytics.Infrastructure
{
    public class SharedAnalyticsEnums
    {
        public SharedAnalyticsEnums()
        {

        }


        /// <summary>
        /// The values are not contiguous, e.g. none lie between 6 and 19 or between 65 and 70, so
        /// each number is written out. Changing one changes the index that every caller sends,
        /// since callers convert the members to int for the index.
        /// </summary>
        public enum CustomDimensionNames
        {
            /// <summary>
            /// Analytics.Start sets index 3 to True, and indices 50 to 52 to NA or the app version.
            /// </summary>
            ProductReleaseFlag = 3,
            SystemID = 4,
            ModuleAvailabilityTag = 5,
            ModuleLoadedTag = 6,
            ModuleName = 19,
            LightingPhase = 25,
            LightingBrightness = 26,
            LightingDuration = 27,
            DelayType = 29,
            LightingMode = 31,
            LightingColorSequence = 32,
            KeyboardType = 33,
            TemplateOrEffectOption = 34,
            TemplateOrEffectType = 35,
            Treble = 36,
            NewKey = 37,
            ColorSequenceInTemplate = 38,
            SubModuleName = 39,
            Theme = 40,
            Speed = 41,
            Custom = 42,
            AdvancedColor = 43,
            Direction = 44,
            RippleSize = 45,
            PlatformNew = 46,
            SystemVitalsMetric = 47,
            Gradient = 48,
            EntryPoint = 49,
            CurrentTPMVersion = 50,
            CurrentIsenWebServiceVersion = 51,
            CurrentOCCGameStreamClientVersion = 52,
            OnImageOCCGameClientVersion = 53,
            OnImageOCCVersion = 54,
            UpdateFromVersion = 55,
            UpdateToVersion = 56,
            UpdateSource = 57,
            HostID = 58,
            ClientID = 59,
            PayloadSourceRole = 60,
            AutoSignIn = 61,
            ImmersiveMode = 62,
            GameWindowSize = 63,
            OverlayMenuDrag = 64,
            StreamExitMode = 65,
            FullScreenMode = 70,
            Function = 71,
            Mode = 72,
            Step = 73,
            NumberOfLoop = 74,
            DragUsed = 75, 
            CtrlUsed = 76,
            EventRole = 77,
            IsPrime = 80,
            MobalyticsVersion = 81,
            ModeAvaliabilityTag = 82,
            IsLoggedIn = 91,
            /// <summary>
            /// Analytics builds its requeue keys from these two members, with a cd prefix before
            /// each number.
            /// </summary>
            RequeueCount = 102,
            RequeueCause = 103,
        }

    }
}
