/*
 * Menu item model for one fan mode: holds the mode value, related menu items, hover and disabled
 * image paths, the click command and a disabled-state description.
 */
using Prism.Commands;

using IXVEVO.Omen.Core.UI.Common.Models;

namespace PerformanceControlPlugin.ViewModels
{
    public class FanModeButton<T> : IXVEVO.Omen.Core.UI.Common.Models.MenuItem
    {
        public T Mode { get; set; }
        public IMenuItem ModeName { get; set; }
        public IMenuItem SubMenuItem { get; set; }
        public IMenuItem ModeEnabled { get; set; }
        public string MenuImageHover { get; set; }
        public string MenuImageDisabled { get; set; }

        public DelegateCommand<object> ModeClick { get; set; }

        public string ModeDisabledDescription { get; set; }
    }
}
