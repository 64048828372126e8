/*
 * Holds the module's fixed lookup data: the names of its view controls, tables that map a
 * summary-page state to localized text and to an icon, pack URIs for images, and a set of plain
 * string constants. The two text tables differ only in which resource strings they use, one for
 * clean-up results and one for tweak results; both use SummaryIconTable for icons. The tail of the
 * class lists string keys and values whose indentation suggests grouping, though to C# they are
 * all flat members of one static class.
 */
using System.Collections.Generic;

namespace IXVEVO.Omen.SystemOptimizerModule.Models
{
    public static class SystemOptimizerConsts
    {
        /// <summary>
        /// Control names of this module's views; readonly fixes only the reference, so the list
        /// contents can still be changed at run time.
        /// </summary>
        public static readonly List<string> ThisModuleViewTable = new List<string>()
        { "GameBoosterControl",
          "SystemCleanerControl",
          "OptimizerLauncherControl",
        };

        /// <summary>
        /// Static initializer: each resource string is read once, when the class is first used, in
        /// the UI culture current at that moment, so a later culture change does not refresh these
        /// values.
        /// </summary>
        public static Dictionary<SummaryPageState, string> SummaryDescriptionTable_Cleanup = new Dictionary<SummaryPageState, string>
        {
            { SummaryPageState.NONE, Properties.Resources.Text_NA },
            { SummaryPageState.PARENT_CLAEN_DONE, Properties.Resources.Text_Summary_Parent_Done },
            { SummaryPageState.PARENT_CLAEN_FAIL, Properties.Resources.Text_Summary_Parent_Fail },
            { SummaryPageState.ITEM_CLAEN_DONE, Properties.Resources.Text_Summary_Item_Done },
            { SummaryPageState.ITEM_CLAEN_FAIL, Properties.Resources.Text_Summary_Item_Fail }
        };

        /// <summary>
        /// Uses the same five keys as the clean-up table, mapped to the tweak wording, so a lookup
        /// by state works the same way on either table.
        /// </summary>
        public static Dictionary<SummaryPageState, string> SummaryDescriptionTable_Tweaks = new Dictionary<SummaryPageState, string>
        {
            { SummaryPageState.NONE, Properties.Resources.Text_NA },
            { SummaryPageState.PARENT_CLAEN_DONE, Properties.Resources.Text_Summary_Parent_Done_tweaks },
            { SummaryPageState.PARENT_CLAEN_FAIL, Properties.Resources.Text_Summary_Parent_Fail_tweaks },
            { SummaryPageState.ITEM_CLAEN_DONE, Properties.Resources.Text_Summary_Item_Done_tweaks },
            { SummaryPageState.ITEM_CLAEN_FAIL, Properties.Resources.Text_Summary_Item_Fail_tweaks }
        };

        /// <summary>
        /// Refers to the SummaryIcon_* constants declared further down; that works because const
        /// values are fixed at compile time, whatever their declaration order.
        /// </summary>
        public static Dictionary<SummaryPageState, string> SummaryIconTable = new Dictionary<SummaryPageState, string>
        {
            { SummaryPageState.NONE, "" },
            { SummaryPageState.PARENT_CLAEN_DONE, SummaryIcon_ParentDone },
            { SummaryPageState.PARENT_CLAEN_FAIL, SummaryIcon_ParentFail },
            { SummaryPageState.ITEM_CLAEN_DONE, SummaryIcon_ItemDone },
            { SummaryPageState.ITEM_CLAEN_FAIL, SummaryIcon_ItemFail }
        };

        public const string MicrosoftProductNameString = "Microsoft® Windows® Operating System";
        public const string GameBoosterUpdatePointerPipeString = "GameBoosterUpdatePointerDegree";
        public const string GameBoosterUpdateMemoryUsagePipeString = "GameBoosterUpdateMemoryUsagePipeString";
        public const string DefaultAppIconString = @"pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/general-apps-icon.png";
        public const string BeforeScanImg = @"pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/SystemCleanerImgs/Before Scan.png";
        /// <summary>
        /// Holds a {0} placeholder for a frame index: formatting 3 into it yields ".../Clean
        /// Button3.png", so the inserted number must match the frame file names exactly.
        /// </summary>
        public const string CleanButtonSequence = @"pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/SystemCleanerImgs/Clean Button{0}.png"; // for sequence creation
        public const string ScanButtonSequence = @"pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/SystemCleanerImgs/Scan Button{0}.png"; // for sequence creation
        public const string CompleteImage = @"pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/SystemCleanerImgs/Boosting.png";
        /// <summary>
        /// Same scheme for the boost animation: formatting 7 into it yields "boosted
        /// implementation_7.png".
        /// </summary>
        public const string BoostSequence = @"pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/BoostImgs/boosted implementation_{0}.png"; // for sequence creation

        /// <summary>
        /// Each option group has a pair of icons that differ only in the _check or _uncheck suffix,
        /// one for each state of the option.
        /// </summary>
        public const string IconCleanUpCheck = @"pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/icon_cleaner_cleanup_check.png";
        public const string IconCleanUpUncheck = @"pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/icon_cleaner_cleanup_uncheck.png";
        public const string IconTweaksCheck = @"pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/icon_cleaner_tweaks_check.png";
        public const string IconTweaksUncheck = @"pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/icon_cleaner_tweaks_uncheck.png";
        public const string IconDefragmentCheck = @"pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/icon_cleaner_defragment_check.png";
        public const string IconDefragmentUncheck = @"pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/icon_cleaner_defragment_uncheck.png";

        public const string IconSystemCheck = @"pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/icon_booster_system_check.png";
        public const string IconSystemUncheck = @"pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/icon_booster_system_uncheck.png";
        public const string IconProcessCheck = @"pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/icon_booster_process_check.png";
        public const string IconProcessUncheck = @"pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/icon_booster_process_uncheck.png";
        public const string IconBasicServiceCheck = @"pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/icon_booster_basicservice_check.png";
        public const string IconBasicServiceUncheck = @"pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/icon_booster_basicservice_uncheck.png";
        public const string IconAdvancedServiceCheck = @"pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/icon_booster_advncedservice_check.png";
        public const string IconAdvancedServiceUncheck = @"pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/icon_booster_advncedservice_uncheck.png";

        /// <summary>
        /// One icon per non-NONE summary state, consumed through SummaryIconTable above.
        /// </summary>
        public const string SummaryIcon_ParentDone = @"pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/icon_parent_done.png";
        public const string SummaryIcon_ParentFail = @"pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/icon_parent_fail.png";
        public const string SummaryIcon_ItemDone = @"pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/icon_item_done.png";
        public const string SummaryIcon_ItemFail = @"pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/icon_item_fail.png";

        public const string Optimizer = "Optimizer";
        public const string BoostClicked = "BoostClicked";
        public const string BoosterAllEnabled = "BoosterAllEnabled";
        public const string BoosterAllDisabled = "BoosterAllDisabled";
        public const string BoosterSystemSelections = "BoosterSystemSelections";
        public const string BoosterProcessesSelections = "BoosterProcessesSelections";
        public const string BoosterWindowsServicesSelections = "BoosterWindowsServicesSelections";
        public const string BoosterAdvancedServicesSelections = "BoosterAdvancedServicesSelections";
        public const string CleanerSystemCleanUpSelections = "CleanerSystemCleanUpSelections";
        public const string CleanerSystemTweakSelections = "CleanerSystemTweakSelections";
        public const string CleanerDiskDefragSelections = "CleanerDiskDefragSelections";

        /// <summary>
        /// The literal two letters, separate from the localized Properties.Resources.Text_NA used
        /// in the summary tables.
        /// </summary>
        public const string NA = "NA";

        public const string Launcher = "/Optimizer.Launcher";

            /// <summary>
            /// Each value keeps its exact casing, so "/Optimizer.BoosterSystem" and
            /// "/boosterprocesses" differ in style, and ordinary string equality compares them
            /// case-sensitively.
            /// </summary>
            public const string BoosterSystem = "/Optimizer.BoosterSystem";
            public const string BoosterProcesses = "/boosterprocesses";
            public const string BoosterWindowsServices = "/boosterwindowsservices";
            public const string BoosterAdvancedServices = "/boosteradvancedservices";


            public const string Launch = "Launch";

        public const string Cleaner = "/Optimizer.Cleaner";

            public const string CleanerScanStart = "CleanerScanStart";

                /// <summary>
                /// Manual and Automatic sit indented under CleanerScanStart and CleanerScanCancel,
                /// but each is a single shared constant that is not tied to either key.
                /// </summary>
                public const string Manual = "Manual";

            public const string CleanerScanCancel = "CleanerScanCancel";

                public const string Automatic = "Automatic";

            public const string CleanerStart = "CleanerStart";
            public const string CleanerCancel = "CleanerCancel";
            public const string CleanerScanTabs = "CleanerScanTabs";

                /// <summary>
                /// These three parallel the three SystemCleanerCategory groups that
                /// SystemOptimizerModel.GetCurrentCleanerSetting sends, but no mapping between the
                /// two is defined here.
                /// </summary>
                public const string SystemCleanUp = "SystemCleanUp";
                public const string SystemTweaks = "SystemTweaks";
                public const string DiskDefragment = "DiskDefragment";

            public const string CleanerScheduler = "CleanerScheduler";

                /// <summary>
                /// Plain words, not booleans; they are compared and stored as strings.
                /// </summary>
                public const string On = "On";
                public const string Off = "Off";

            public const string CleanerSchedulerAuto = "CleanerSchedulerAuto";
            public const string CleanerSchedulerFrequency = "CleanerSchedulerFrequency";

                /// <summary>
                /// Weekly and Monthly are text values and are separate from the TriggerConfigure
                /// enum that the model stores as an integer.
                /// </summary>
                public const string Weekly = "Weekly";
                public const string Monthly = "Monthly";

            public const string CleanerScanResults = "CleanerScanResults";

        /// <summary>
        /// Each of the three Tutorial* values is identical to its constant name.
        /// </summary>
        public const string TutorialLauncherPageShowed = "TutorialLauncherPageShowed";
        public const string TutorialBoosterPageShowed = "TutorialBoosterPageShowed";
        public const string TutorialCleanerPageShowed = "TutorialCleanerPageShowed";

    }
}
