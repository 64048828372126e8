// Stands in for the Intel XTU overclocking SDK's IntelOverclockingLibrary and its sub-libraries
// (namespace Intel.Overclocking.SDK). Plain stand-in: no XTU service answers, so nothing ever
// initializes, the processor reports no overclocking support and no counts, no version is read,
// no tuning control exists, proposals change nothing and monitors read 0.
using System;
using System.Collections.Generic;
using System.Linq;
using Intel.Overclocking.SDK.Profile;
using Intel.Overclocking.SDK.Tuning;

namespace Intel.Overclocking.SDK
{
    public class IntelOverclockingLibrary
    {
        public SystemInfoLibrary SystemInfoLib { get; } = new SystemInfoLibrary();
        public ProfileLibrary ProfileLib { get; } = new ProfileLibrary();
        public TuningLibrary TuningLib { get; } = new TuningLibrary();
        public MonitoringLibrary MonitoringLib { get; } = new MonitoringLibrary();

        public void Initialize()
        {
        }

        public bool InitializeCheck()
        {
            return false;
        }
    }

    public class SystemInfoLibrary
    {
        public ServiceInfo ServiceInfo { get; } = new ServiceInfo();
        public ProcessorInfo Processor { get; } = new ProcessorInfo();

        public void Initialize()
        {
        }

        public bool InitializeCheck()
        {
            return false;
        }
    }

    public class ServiceInfo
    {
        /// <summary>Null while no service answers.</summary>
        public string GetOverclockingClientVersion()
        {
            return null;
        }
    }

    public class ProcessorInfo
    {
        public bool IsOverclockSupported() => false;
        public uint GetPhysicalCpuCoreCount() => 0;
        public uint GetPhysicalCpuEfficientCoreCount() => 0;
        public uint GetLogicalCpuCoreCount() => 0;
        public string ProcessorFamily() => null;
        public string GetBrandString() => null;
    }

    /// <summary>Keeps the profiles added in this process; the service's own store is not reached.</summary>
    public class ProfileLibrary
    {
        private readonly List<XtuTuningProfile> _profiles = new List<XtuTuningProfile>();

        public void Initialize()
        {
        }

        public XtuTuningProfile GetDefaultProfile()
        {
            return new XtuTuningProfile();
        }

        public XtuTuningProfile GetProfile(string profileName)
        {
            return _profiles.FirstOrDefault(p => p.ProfileName == profileName);
        }

        public void AddProfile(XtuTuningProfile profile, object options)
        {
            _profiles.Add(profile);
        }

        public ImportState ImportProfile(string path, out string message)
        {
            message = "The XTU service is not available.";
            return ImportState.Failed;
        }
    }

    public class TuningLibrary
    {
        public event Action<List<ClientTuningProposalResult>, bool> ProposeChangeComplete;
        public event Action<ApplyChangeStatus> ApplyChangeComplete;

        public void Initialize()
        {
        }

        /// <summary>Null: the control does not exist without the service.</summary>
        public TuningControl GetControl(uint id)
        {
            return null;
        }

        /// <summary>No proposal is accepted, so the change set stays empty.</summary>
        public void ProposeChange(List<ClientTuningProposal> proposals, out bool requiresReboot, out List<ClientTuningProposalResult> delta)
        {
            requiresReboot = false;
            delta = new List<ClientTuningProposalResult>();
            ProposeChangeComplete?.Invoke(delta, requiresReboot);
        }

        public void ApplyChanges(bool makePermanent)
        {
            ApplyChangeComplete?.Invoke(ApplyChangeStatus.Failed);
        }

        public bool IsIntelSpeedOptimizerSupported() => false;

        public void UpdateSpeedOptimizerState(bool enabled)
        {
        }

        public List<ClientTuningProposal> GetSpeedOptimizerValues()
        {
            return new List<ClientTuningProposal>();
        }

        public void Restart()
        {
        }
    }

    public class MonitoringLibrary
    {
        public void Initialize()
        {
        }

        public decimal GetValue(uint id)
        {
            return 0m;
        }
    }
}

namespace Intel.Overclocking.SDK.Profile
{
    public enum ImportState
    {
        Success = 0,
        Failed = 1
    }

    public class XtuTuningProfile
    {
        public string ProfileId { get; set; }
        public string ProfileName { get; set; }
        public List<ProfileControl> Controls { get; } = new List<ProfileControl>();
    }

    public class ProfileControl
    {
        public string Id { get; set; }
        public List<ProfileControlValue> PossibleValues { get; } = new List<ProfileControlValue>();
    }

    public class ProfileControlValue
    {
        public decimal Value { get; set; }
    }
}

namespace Intel.Overclocking.SDK.Tuning
{
    public struct ClientTuningProposal
    {
        public uint Id { get; set; }
        public decimal Value { get; set; }
    }

    public struct ClientTuningProposalResult
    {
        public uint Id { get; set; }
        public decimal Value { get; set; }
        public bool RebootRequired { get; set; }
    }

    public enum ApplyChangeStatus
    {
        Success = 0,
        Failed = 1
    }

    public class TuningControl
    {
        public uint Id { get; set; }
        public decimal ActiveValue { get; set; }
        public decimal DefaultValue { get; set; }
    }
}
