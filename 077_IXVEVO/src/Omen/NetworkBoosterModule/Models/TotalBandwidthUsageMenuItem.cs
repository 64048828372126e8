/*
 * Menu item for the bandwidth pie chart. It overrides MenuDescription and adds MenuPieData, and
 * both go through SetProperty, so reassigning either notifies a bound view.
 */
using Prism.Mvvm;
using System.Collections.Generic;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.NetworkBoosterModule.Models
{
    public class TotalBandwidthUsageMenuItem : MenuItem
    {
        private string _menuDescription;
        public override string MenuDescription
        {
            get => _menuDescription;
            set
            {
                SetProperty(ref _menuDescription, value);
            }
        }

        private Dictionary<string, uint> _menuPieData;
        /// <summary>
        /// Notification fires only when a different dictionary is assigned; adding or changing
        /// entries in the current one raises nothing.
        /// </summary>
        public Dictionary<string, uint> MenuPieData
        {
            get => _menuPieData;
            set
            {
                SetProperty(ref _menuPieData, value);
            }
        }
    }
}
