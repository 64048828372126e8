/*
 * Contract for reading the saved fan mode and applying a new one.
 */
using IXVEVO.Omen.Core.Model.DataStructure.Modules.FanControl.Enums;

namespace IXVEVO.Omen.FanControlModule.Models
{
    public interface IFanControlModel
    {
        void SetFanMode(FanMode mode);
        FanMode GetFanMode();
    }
}
