/*
 * Contract the overclocking view model codes against. It exposes menu items and observable
 * collections for the title, welcome, tutorial, warning and restore screens. It also gives an
 * async initialization that reports an OverclockRunningState, and an async call that applies a
 * multiplier and voltage. Bounds and the current setting come back as TEMPVALUE pairs, past values
 * as bar-chart collections, and memory mode is read and written through the WMI-named methods.
 */
using IXVEVO.Omen.Core.Common.AMDSDK.Models;
using IXVEVO.Omen.Core.UI.Common.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace IXVEVO.Omen.OverclockingAMDModule.Models
{
    public interface IOverclockingAMDModel
    {
        string BackgroundImage { get; }

        ObservableCollection<MenuItem> GetTitleCollection();

        ObservableCollection<CPUInfoMenuItem> GetOCInfoCollection();

        ObservableCollection<IMenuItem> GetOCButtonCollection();

        ObservableCollection<SectionContentMenuItem> SectionItemsCollection { get; }

        IMenuItem CompleteTutorialItem { get; }

        IMenuItem TutorialVisible { get; }

        IMenuItem WarningVisible { get; }

        IMenuItem RestoreVisibile { get; }

        IMenuItem NewFeatureCommingItem { get; }

        ObservableCollection<IMenuItem> GetWelComeTitle { get; }

        ObservableCollection<WelcomeContentMenuItem> GetWelcomeContent { get; }

        ObservableCollection<IMenuItem> GetWelcomeButton { get; }

        ObservableCollection<IMenuItem> GetNewFeatureDescription { get; }

        IMenuItem TutorialImage { get; }

        ObservableCollection<IMenuItem> TutorialDescCollection { get; }

        IMenuItem TutorialStartItem { get; }

        IMenuItem TutorialExpertDescriptionItem { get; }

        IMenuItem TutorialSkipItem { get; }

        IMenuItem WaringMsgItem { get; }

        IMenuItem NoRemindMeAgainItem { get; }

        ObservableCollection<IMenuItem> WarningButtonCollection { get; }

        IMenuItem RestoreMsgItem { get; }

        ObservableCollection<IMenuItem> RestoreButtonCollection { get; }

        /// <summary>
        /// The returned state can be InitializeFailed (-1) as well as the normal, first-use and
        /// tutorial states.
        /// </summary>
        Task<OverclockRunningState> InitializeAsync();

        bool TrackingCPUInfo { get; set; }

        /// <summary>
        /// The multiplier is passed as a double here, while TEMPVALUE stores it as an int.
        /// </summary>
        Task<bool> DoOverclockAsync(double multiplier, double voltage);

        AMD_CPU_Type AMDCPUType { get; }

        /// <summary>
        /// The maximum, minimum and current values share the TEMPVALUE shape: an int multiplier
        /// plus a double voltage.
        /// </summary>
        TEMPVALUE MaximumOverclockingValue { get; }

        TEMPVALUE MinimumOverclockingValue { get; }

        TEMPVALUE CurrentOverclockingValue { get; }

        ObservableCollection<BarChartDATA> MultiplierHistory { get; }

        ObservableCollection<BarChartDATA> VoltageHistory { get; }

        /// <summary>
        /// Gives a bool result and two out values: a memory mode index and a list of speeds.
        /// </summary>
        bool GetMemoryInfoFromWMI(out int memModeIndex, out List<int> memSpeed);

        void SetMemoryModeToWmi(XMPMode mode);

        double SetupVoltageFormat(double voltage);

        void SetTopNavMenuButton(IMenuItem menuItem, bool v);
    }
}
