using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.FuryMemoryLighting.Structs;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;

namespace IXVEVO.Omen.MemoryLightingModule.Models
{
    public interface IMemoryLightingModel
    {
        bool IsSupportMemoryLighting { get; }
        bool IsDDR5 { get; }
        LightingMode GetLightingMode();
        LEDBrightnessLevel GetLEDBrightness();
        StaticModeData GetStaticData();
        AnimationModeData GetAnimationData();
        void SetLEDBrightness(LEDBrightnessLevel level);
        void SetStaticData(StaticModeData data);
        void SetAnimationData(LightingAnimationData data);
        void SetOffData();
    }
}
