/*
 * Legend menu item: the MenuItem base plus an observable list of pie legend rows.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.NetworkBoosterModule.Models
{
    public class TotalBandwidthLegendMenuItem : MenuItem
    {
        public ObservableCollection<PieLegendItem> MenuPieLegend { get; set; }
    }
}
