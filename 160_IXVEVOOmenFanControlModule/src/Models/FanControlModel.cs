using System;
using System.Diagnostics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.FanControl.Enums;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;

namespace IXVEVO.Omen.FanControlModule.Models
{
    /// <summary>
    /// Sends the mode to the background service over a pipe, then saves it in the active profile.
    /// </summary>
    public class FanControlModel : IFanControlModel
    {
        private IStorage _profileStorage = ProfileFactory.CreateProfileStorage(FanControlConst.ModuleName, null);
        /// <summary>
        /// The pipe name ends with this session's id, so session 1 gives
        /// "IXVEVO.Omen.Background.FanControl1". Static, so all instances share one client.
        /// </summary>
        private static PipeClientV2 _pipeClient = new PipeClientV2("IXVEVO.Omen.Background.FanControl" + Process.GetCurrentProcess().SessionId, null);
        private const int RetryCount = 3;
        public FanMode GetFanMode()
        {
            // No saved value means Normal; an unknown name makes Enum.Parse throw.
            var mode = FanMode.Normal;
            var modeFromProfile = _profileStorage.GetValue(FanControlConst.FanMode) as string;
            if (!string.IsNullOrEmpty(modeFromProfile))
            {
                mode = (FanMode)Enum.Parse(typeof(FanMode), modeFromProfile);
            }
            return mode;
        }

        /// <summary>
        /// async void: callers return at the first await and get no result. The profile is written
        /// only after SendMsgAsync completes.
        /// </summary>
        public async void SetFanMode(FanMode mode)
        {
            PerseusRevMsg message = new PerseusRevMsg { SendParameter = mode };
            await ((PipeClient)_pipeClient).SendMsgAsync(message);
            _profileStorage.SetValue(FanControlConst.FanMode, mode.ToString());
        }      
    }
}
