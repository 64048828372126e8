using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Models
{
    /// <summary>
    /// The top-level item of a gear entry. For a recommended peripheral (not owned gear) it carries
    /// the recommendation; for owned gear and the GETGEAR placeholder that stays null.
    /// </summary>
    public class FirstLevelMenuItem : MenuItem
    {
        public PeripheralRecomendation PeripheralRecomendationInfo { get; set; }
    }
}
