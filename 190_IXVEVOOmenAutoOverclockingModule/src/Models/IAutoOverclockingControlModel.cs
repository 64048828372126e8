/*
 * Declares what the overclocking views can ask of their model. That covers running and cancelling
 * the benchmark, and keeping presets in a list and in the registry and applying them. It also
 * covers reading and tuning Intel OC controls and memory XMP settings, undervolting, and reporting
 * user actions through the HPA_ methods. Many calls return a bool, or fill an out flag, to report
 * success, so callers should check it before using any other result. The members that return Task
 * are asynchronous and must be awaited to obtain their values.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using IXVEVO.Omen.AutoOverclockingModule.Enums;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using IXVEVO.Omen.Core.Model.Device.Models;
using DeviceEnums = IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.AutoOverclockingModule.Models
{
    public interface IAutoOverclockingControlModel
    {
        /// <summary>
        /// The bool result tells the caller whether the start succeeded;
        /// CancelBenchmarkBackgroundWorker is the matching stop call.
        /// </summary>
        bool StartBenchmarkBackgroundWorker();
        void CancelBenchmarkBackgroundWorker();
        /// <summary>
        /// Observable, so bound charts update as BenchmarkResult items are added or removed without
        /// replacing the collection.
        /// </summary>
        ObservableCollection<BenchmarkResult> LineChartItems { get; }
        bool TutorialVisited { get; set; }
        bool IntelligentResult { get; set; }
        bool AddProfile(AutoOverclockingPreset profile);
        bool DeleteProfile(AutoOverclockingPreset profile);
        bool ApplyProfile(AutoOverclockingPreset profile);
        bool ApplyProfile_WithoutSaveToPreset(AutoOverclockingPreset profile);
        bool ApplyDefaultProfile();
        AutoOverclockingPreset[] GetProfiles();
        AutoOverclockingPreset GetCurrentProfile();
        AutoOverclockingPreset GetDefaultProfile();
        bool RenameProfile(AutoOverclockingPreset renameProfile);
        bool SetCurrentProfile(AutoOverclockingPreset currentProfile);
        /// <summary>
        /// isDefault is optional and is false when omitted.
        /// </summary>
        bool SetProfileToHardware(AutoOverclockingPreset profile, bool isDefault = false);
        /// <summary>
        /// Keyed by CONTROL_ID, so each control maps to at most one IntelOCControl.
        /// </summary>
        Dictionary<CONTROL_ID, IntelOCControl> DefauleFiles { get; }
        void ReadBenchmarkResultFromRegistry();
        /// <summary>
        /// C# requires xmpControl to be assigned before a normal return, even when the bool is
        /// false, so test the bool before trusting the control.
        /// </summary>
        bool GetMemoryServiceFromXTU(out IntelOCControl xmpControl);
        bool GetMemoryServiceFromWMI();
        void RecordLastOptimizedDate();
        void SetNewAutoOCProfile(bool isSavePreset, string presetName, AutoOverclockingPresetType pType, OcProfile selectData);
        string GetLastOptimizedDate();
        string GenerateTimestamp();
        void Tune(uint id, decimal value);
        AutoOverclockingPresetType CurrentOcMode { get; set; }
        /// <summary>
        /// The collection and isSuccess come back together; check isSuccess before using the
        /// collection.
        /// </summary>
        ObservableCollection<OcProfile> GetNewAutoOCData(out bool isSuccess);
        void HPA_NavigateToSubModule(TopNavMenu navTarget);
        void HPA_GetStartClicked();
        void HPA_TutorialViewLater(int currentStep);
        void HPA_TutorialNext(int currentStep);
        void HPA_TutorialFinish();
        void HPA_RunBenchmark();
        void HPA_StartTutorialManually();
        void GetNewAutoOCProfiles(ObservableCollection<ActiveCoreModel> newAutoOCProfiles, OcProfile ocProfile);
        void HPA_CancelBenchmark();
        void HPA_FirstRunBenchMark();
        void HPA_CloseFirstRunBenchMark();
        void HPA_SwitchToAnyMode(TrinityButtonEnum btnSelected);
        void HPA_ConfirmOCViewHit();
        void HPA_Proceed();
        void HPA_Cancel();
        void HPA_RunningOCViewHit();
        void HPA_CreatePresetViewHit();
        void HPA_SavePreset();
        void HPA_DiscardPreset();
        void HPA_CancelCustom();
        void HPA_ApplyCustom();
        void HPA_ApplyAPreset();
        void HPA_DeleteAPreset();
        void HPA_ApplyPresetDialogHit();
        void HPA_PresetApplyDone();
        void HPA_PresetCloseDone();
        void HPA_DeleteDialogHit();
        /// <summary>
        /// Looks up a string for this system from a platform table grouped by device type, given
        /// the device type and the system ID.
        /// </summary>
        string GetBIOSDownloadLink(Dictionary<DeviceEnums.DeviceType, List<PlatformInfo>> platformDict, DeviceEnums.DeviceType deviceType, string thisSystemID);
        void HPA_DeleteDone();
        void HPA_DeleteCancelDone();
        void HPA_SwitchModeHit();
        void HPA_SwitchAllowDone();
        void HPA_SwitchCancelDone();
        /// <summary>
        /// The event is tagged with trackID and carries category, action, label and an optional
        /// value that is 0 when omitted.
        /// </summary>
        void HPA_SetNewGAUIEvent(string trackID, string _eventCategory, string _eventAction, string _eventLabel, long _eventValue = 0);
        string GetRunningTimeForAutoOC();
        bool SetMemoryToWmi(XMPMode mode);
        int GetCurrentWmiXmpProfileIndex();
        List<int> GetXMPSpeeds();
        IntelOCControl GetControlValueFromOmenCapService(CONTROL_ID crlID);
        AutoOverclockingPreset ReadProfileFromRegistry(int index);
        /// <summary>
        /// The index selects the registry slot, matching ReadProfileFromRegistry(int index);
        /// writeActivatedOnly is false when omitted.
        /// </summary>
        bool WriteProfileToRegistry(AutoOverclockingPreset profile, int index, bool writeActivatedOnly = false);
        double GetStringToDouble(string doubleStr);
        bool CheckIsSupportIntelOCCPU(string thisSystemID, string[] processorNameParts);
        /// <summary>
        /// Called with no argument, this asks about the Undervolting view.
        /// </summary>
        XTUPlatformSupport IsIntelOCSupport(OCUVGUIView isUndervolting = OCUVGUIView.Undervolting);
        /// <summary>
        /// The Task-returning members below must be awaited to obtain the success flag, monitor
        /// availability, monitor values or core count.
        /// </summary>
        Task<bool> SetUndervoltingToHW(decimal setValue);
        void StartIntelOCMonitors();
        Task<bool> IntelOCIsMonitorAvailable(uint xtuMonitorID);
        Task<List<decimal>> IntelOCGetValue(uint xtuMonitorID);
        OCUVGUIView GetOCUVGUIView();
        Task<uint> GetCPUPCoreCount();
    }
}
