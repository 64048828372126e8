/*
 * Receives fan-mode requests from other processes over a named pipe and applies the stored
 * profile's fan mode whenever the user unlocks or the profile changes. Both paths end in
 * SetFanMode, which maps the FanMode to a PerformanceMode and passes it to the HSA client. Initial
 * must run first, because it starts the pipe and subscribes to profile changes.
 */
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.FanControl.Enums;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using System;
using System.Diagnostics;

namespace IXVEVO.Omen.Background.FanControlBg
{
    public class Entry : BaseEntry
    {
        private IStorage _profileStorage = ProfileFactory.CreateProfileStorage("FanControl");
        private OmenHsaClient _omenHsaClient = new OmenHsaClient();

        private PipeServerV2 _pipeServer;

        public override bool Initial()
        {
            // The current process's session id is appended to the pipe name, so each user session
            // gets its own pipe.
            _pipeServer = new PipeServerV2("IXVEVO.Omen.Background.FanControl" + Process.GetCurrentProcess().SessionId, ReceiveMsg);
            _pipeServer.StartServer();

            _omenHsaClient.RemoveSystemDesignDataKey();

            ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);

            return base.Initial();
        }

        public void ReceiveMsg(object obj)
        {
            PerseusRevMsg message = (PerseusRevMsg)obj;
            this.LogInfo($"ReceiveMsg(): message.SendParameter = {message.SendParameter}");
            // Enum.Parse accepts a member name or a numeric string; an unknown name throws, while
            // an undefined number such as "7" parses and then falls through to Default in
            // SetFanMode.
            var fanMode = (FanMode)Enum.Parse(typeof(FanMode), message.SendParameter.ToString());
            SetFanMode(fanMode);
        }

        public override void UserUnlock()
        {
            ResetFanMode();
        }

        private void OnProfileChanged()
        {
            ResetFanMode();
        }

        public async void SetFanMode(FanMode mode)
        {
            PerformanceMode targetFanMode = PerformanceMode.Default;
            // Any mode without a case here keeps the Default performance mode.
            switch (mode)
            {
                case FanMode.Quiet:
                    targetFanMode = PerformanceMode.Cool;
                    break;
                case FanMode.Normal:
                    targetFanMode = PerformanceMode.Default;
                    break;
                case FanMode.Turbo:
                    targetFanMode = PerformanceMode.Extreme;
                    break;
            }
            await _omenHsaClient.SetFanModeAsync(targetFanMode);
        }

        private void ResetFanMode()
        {
            // A missing or empty stored value falls back to Normal, which maps to
            // PerformanceMode.Default.
            var fanMode = _profileStorage.GetValue(FanControlConst.FanMode) as string;
            FanMode fanModeValue = FanMode.Normal;
            if (!string.IsNullOrEmpty(fanMode))
            {
                fanModeValue = (FanMode)Enum.Parse(typeof(FanMode), fanMode);
            }
            SetFanMode(fanModeValue);
        }
    }
}
