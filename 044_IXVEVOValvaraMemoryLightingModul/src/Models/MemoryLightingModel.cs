using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.WMI;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.FuryMemoryLighting;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.FuryMemoryLighting.Const;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.FuryMemoryLighting.Structs;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Core.Model.Device.Models;
using Newtonsoft.Json;
using System.Diagnostics;
using System.Windows.Media;
using ProfileService = IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;

namespace IXVEVO.Omen.MemoryLightingModule.Models
{
    /// <summary>
    /// Memory lighting settings in the "MemoryLighting" profile storage, under the names the memory lighting background reads.
    /// Values not in storage keep the defaults of the base model. Each write tells the background to apply it.
    /// </summary>
    public class MemoryLightingModel : SettingDataModel, IMemoryLightingModel
    {
        private IStorage _storage = ProfileService.ProfileFactory.CreateProfileStorage(RegistryConst.ModuleName);
        private readonly BrushConverter _conv = new BrushConverter();
        private const int PipeConnectTimeout = 3000;
        private static PipeClientV2 pipeclient = new PipeClientV2(CommonStr.MemoryLightingStr + Process.GetCurrentProcess().SessionId, null, false);

        public bool IsSupportMemoryLighting => DeviceModel.IsKingstonFuryLightingSupport || DeviceModel.IsAdataLightingSupport;

        public bool IsDDR5 => OmenSMBiosHelper.MemoryInfo.Find(x => x.MemoryType == MemoryType.DDR5) != null;

        public override LightingMode GetLightingMode()
        {
            var value = _storage.GetValue(RegistryConst.ModeName);
            return value != null ? (LightingMode)(int)value : base.GetLightingMode();
        }

        public override LEDBrightnessLevel GetLEDBrightness()
        {
            var value = _storage.GetValue(RegistryConst.Brightness);
            return value != null ? (LEDBrightnessLevel)(int)value : base.GetLEDBrightness();
        }

        public override StaticModeData GetStaticData()
        {
            StaticModeData data = base.GetStaticData();
            if (_storage.GetValue(RegistryConst.StaticColor) is string color)
                data.Color = (SolidColorBrush)_conv.ConvertFromString(color);
            return data;
        }

        /// <summary>
        /// Default effects for the installed memory, the saved effect index, and each effect saved in the profile.
        /// </summary>
        public override AnimationModeData GetAnimationData()
        {
            AnimationModeData data = DeviceModel.IsAdataLightingSupport ? GetAnimationData("adata") : base.GetAnimationData();
            var effect = _storage.GetValue(RegistryConst.Effect);
            if (effect != null)
                data.Effect = (int)effect;
            foreach (var item in data.DefaultEffectList)
            {
                if (_storage.GetValue(RegistryConst.AniEffect + item.Effect) is string json && json.Length > 0)
                    data.EffectList[item.Effect] = JsonConvert.DeserializeObject<LightingAnimationData>(json);
            }
            return data;
        }

        public void SetLEDBrightness(LEDBrightnessLevel level)
        {
            _storage.SetValue(RegistryConst.Brightness, (int)level);
            ResetLighting();
        }

        public void SetStaticData(StaticModeData data)
        {
            _storage.SetValue(RegistryConst.ModeName, (int)LightingMode.Static);
            _storage.SetValue(RegistryConst.StaticColor, data.Color.ToString());
            ResetLighting();
        }

        public void SetAnimationData(LightingAnimationData data)
        {
            _storage.SetValue(RegistryConst.ModeName, (int)LightingMode.Animation);
            _storage.SetValue(RegistryConst.Effect, data.Effect);
            _storage.SetValue(RegistryConst.AniEffect + data.Effect, JsonConvert.SerializeObject(data));
            ResetLighting();
        }

        public void SetOffData()
        {
            _storage.SetValue(RegistryConst.ModeName, (int)LightingMode.Off);
            ResetLighting();
        }

        /// <summary>
        /// Asks the memory lighting background to apply the stored settings; a send that fails (background not running) is only logged by the client.
        /// </summary>
        private async void ResetLighting()
        {
            await pipeclient.SendMsgAsync(new PerseusRevMsg() { FuncType = (int)MemoryLightingPipeCommand.ResetLighting }, PipeConnectTimeout);
        }
    }
}
