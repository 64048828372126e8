namespace IXVEVO.Omen.ArticunoLightingModule.ViewModels
{
    using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Enums;

    /// <summary>
    /// Prism event that carries the preset (lighting mode) picked on the ARGB Gen2 chassis page, so
    /// the Snowball and daisy-chain lighting pages follow it.
    /// </summary>
    public class ArgbGen2ChassisLightingModeEvent : IXVEVO.Omen.Core.Common.Events.OmenPubSubEventBase<ArgbGen2ChassisLightingModeEvent, ArgbGen2ChassisLightingMode>
    {
    }
}
