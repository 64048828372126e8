/*
 * Menu item adding an object-parameter command plus left and top position values.
 */
using Prism.Commands;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class LightingMenuItem : MenuItem
    {
        public DelegateCommand<object> MenuLightingCommand { get; set; }


        public double MenuLeft { get; set; }
        public double MenuTop { get; set; }
    }
}
