/*
 * OFF is 0 and ON is 1.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.PowerOption.Enums
{
    public enum LightingControl
    {
        OFF,
        ON
    }
}
