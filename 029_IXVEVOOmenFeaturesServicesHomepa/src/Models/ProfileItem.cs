/*
 * Mutable public-field holder for one profile, returned by GetAutoOCProfile.
 */
namespace IXVEVO.Omen.Features.Services.Homepage.Module.Models
{
    public class ProfileItem
    {
        public bool _isActivate;
        public string _type;
        public double _coreMultiplier;
        public double _coreVoltageOffset;
    }
}
