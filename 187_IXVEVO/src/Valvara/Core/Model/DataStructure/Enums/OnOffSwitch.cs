/*
 * OFF is 0 and ON is 1, so a default value is OFF; Off and On alias them.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.Enums
{
    public enum OnOffSwitch
    {
        OFF = 0,
        ON = 1,
        Off = OFF,
        On = ON
    }
}
