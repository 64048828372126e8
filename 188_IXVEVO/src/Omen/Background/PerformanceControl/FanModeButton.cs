/*
 * A menu item for one performance mode, holding its mode value, display name, extra images, click
 * command and a hotkey-highlight flag whose setter goes through SetProperty, so bindings can
 * follow the highlight as it changes.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Mvvm;
using System.Windows.Input;

namespace IXVEVO.Omen.Background.PerformanceControl
{
    public class FanModeButton<PerformanceMode> : MenuItem
    {
        public PerformanceMode Mode { get; set; }

        public IMenuItem ModeName { get; set; }

        public IMenuItem SubMenuItem { get; set; }

        public IMenuItem ModeEnabled { get; set; }

        public string MenuImageHover { get; set; }

        public string MenuImageDisabled { get; set; }

        public ICommand ModeClick { get; set; }

        private bool _isHotkeySelected;
        public bool IsHotkeySelected
        {
            get => _isHotkeySelected;
            set => this.SetProperty(ref _isHotkeySelected, value);
        }
    }
}
