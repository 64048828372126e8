/*
 * Extends MenuItem with two settable layout values, a horizontal alignment and a margin, kept with
 * each menu entry.
 */
namespace IXVEVO.Omen.AccessoryHeadsetLightingModule.Models
{
    using IXVEVO.Omen.Core.UI.Common.Models;
    using System.Windows;

    internal class SpeedButtonMenuItem : MenuItem
    {
        public HorizontalAlignment MenuHorizontalAlignment
        {
            get; set;
        }
        public Thickness MenuMargin
        {
            get; set;
        }
    }
}
