/*
 * Generic menu item that carries a mode value of type T plus what a mode button needs: name,
 * sub-item and enabled items, hover and disabled images, a click command taking an object
 * parameter, and text explaining why the mode is disabled.
 */
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.PerformanceControlModule.ViewModels
{
    public class FanModeButton<T> : MenuItem
    {
        public T Mode { get; set; }

        public IMenuItem ModeName { get; set; }

        public IMenuItem SubMenuItem { get; set; }

        public IMenuItem ModeEnabled { get; set; }

        public string MenuImageHover
        {
            get;
            set;
        }

        public string MenuImageDisabled
        {
            get;
            set;
        }

        public Prism.Commands.DelegateCommand<object> ModeClick
        {
            get;
            set;
        }

        public string ModeDisabledDescription
        {
            get;
            set;
        }
    }
}
