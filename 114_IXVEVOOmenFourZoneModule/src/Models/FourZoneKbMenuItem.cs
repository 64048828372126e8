/*
 * Layout data for a keyboard menu item: image, style, size, margin and a border-background flag.
 * These auto-properties raise no change notifications despite deriving from BindableBase.
 */
using Prism.Mvvm;
using System.Windows;

namespace IXVEVO.Omen.FourZoneModule.Models
{
    public class FourZoneKbMenuItem : BindableBase
    {
        /// <summary>
        /// menu icon image
        /// </summary>
        public string MenuImage { get; set; }

        /// <summary>
        /// menu style
        /// </summary>
        public Style MenuStyle { get; set; }

        public double MenuWidth { get; set; }
        public double MenuHeight { get; set; }
        public Thickness MenuMargin { get; set; }

        public bool IsUseBorderBackground { get; set; }

    }
}
