/*
 * Lighting control model for daisy-chained ARGB Gen2 devices, using the flow of its unshown base
 * class. It keeps settings in a "DaisyChainLighting" profile storage and a registry key, and talks
 * to the background process over a pair of named pipes. It reads custom lighting per device ID and
 * falls back to defaults, which also resets the stored custom data.
 */
namespace IXVEVO.Omen.ArticunoLightingModule.Models
{
    using System.Collections.Generic;
    using ProfileService = IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
    using System.Linq;
    using System.Diagnostics;
    using IXVEVO.Omen.Core.Common;
    using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Structs;
    using IXVEVO.Omen.Core.Common.PipeUtility;
    using IXVEVO.Omen.Core.Common.Storage;
    using IXVEVO.Omen.Features.Services.Profiles.Common;
    using System.IO;

    public class DaisyChainLightingControlModel : ArticunoLightingControlModel
    {
        /// <summary>
        /// Port bounds this model hands to the base class: 0 and 1.
        /// </summary>
        protected override int Min_Port => 0;

        protected override int Max_Port => 1;

        /// <summary>
        /// Pipe names end with the current session ID, so each Windows session gets its own pipe
        /// pair. The server is started with ReceiveMsg as its message handler before the client is
        /// created.
        /// </summary>
        protected override void InitializePipeAndStorage()
        {
            artiStorage = ProfileService.ProfileFactory.CreateProfileStorage("DaisyChainLighting", null);
            _globalStorage = new RegistryStorage("SOFTWARE\\IXVEVO\\OMEN Ally\\DaisyChainLighting");
            pipeserver = new PipeServerV2($"IXVEVO.Omen.Background.DaisyChainLightingUiStr{Process.GetCurrentProcess().SessionId}", ReceiveMsg, null, false, 3);
            pipeserver.StartServer();
            pipeclient = new PipeClientV2($"IXVEVO.Omen.Background.DaisyChainLightingBg{Process.GetCurrentProcess().SessionId}", null, false);
        }

        public override Dictionary<int, SnowballLightingData> GetSnowballCustomLighting(bool getDefaultData = false)
        {
            Dictionary<int, SnowballLightingData> dictionary = new Dictionary<int, SnowballLightingData>();

            var rootPath = "CustomLighting";
            // With no subkeys under CustomLighting, or when defaults are requested, this returns
            // defaults, and the stored custom data is reset as a side effect.
            if (artiStorage.GetSubKeyNames(rootPath).Length == 0 || getDefaultData)
            {
                return GetDefaultCustomLighting();
            }
            // Builds one entry per device, read from CustomLighting\<DeviceID>. Dictionary.Add
            // throws if two devices share an ID.
            var devices = GetArgbGen2Device().ToList();
            foreach (var device in devices)
            {
                var subPath = System.IO.Path.Combine(rootPath, device.DeviceID.ToString());
                dictionary.Add(device.DeviceID, GetSnowballLightingData(subPath));
            }

            return dictionary;
        }

        /// <summary>
        /// Returns a fresh SnowballLightingData(false) when the key has no "LightingData" value;
        /// otherwise it deserializes the stored string.
        /// </summary>
        public override SnowballLightingData GetSnowballLightingData(string keyName = "EasyMode")
        {
            var lightingData = new SnowballLightingData(false);
            object objCmd = artiStorage.GetValue(keyName, "LightingData");
            if (objCmd != null)
            {
                lightingData = DeserializeData<SnowballLightingData>(objCmd.ToString());
            }
            return lightingData;
        }
        protected override Dictionary<int, SnowballLightingData> GetDefaultCustomLighting()
        {
            var devices = GetArgbGen2Device().ToList();
            var dictionary = new Dictionary<int, SnowballLightingData>();
            foreach (var deviceState in devices)
            {
                dictionary.Add(deviceState.DeviceID, new SnowballLightingData(false));
            }

            // Clears the persisted custom data so storage matches the defaults just built.
            ResetCustomLightingData();

            return dictionary;
        }
    }
}
