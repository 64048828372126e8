/*
 * Pairs one welcome image item with its collection of description items.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.OverclockingAMDModule.Models
{
    /// <summary>
    /// Plain holder with no change notification on either property.
    /// </summary>
    public class WelcomeContentMenuItem
    {
        public IMenuItem WelcomeImage { get; set; }

        public ObservableCollection<IMenuItem> WelcomeDescs { get; set; }
    }
}
