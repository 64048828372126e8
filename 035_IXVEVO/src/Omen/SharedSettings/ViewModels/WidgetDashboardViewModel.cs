/*
 * View model with only an empty parameterless constructor; it holds no state and exposes no
 * properties.
 */
using IXVEVO.Omen.SharedSettings.Enums;
using IXVEVO.Omen.SharedSettings.Models;
using IXVEVO.Omen.SharedSettings.Prism;
using IXVEVO.Omen.SharedSettings.Utilities;

namespace IXVEVO.Omen.SharedSettings.ViewModels
{
    internal class WidgetDashboardViewModel
    {
        public WidgetDashboardViewModel()
        {
        }
    }
}
