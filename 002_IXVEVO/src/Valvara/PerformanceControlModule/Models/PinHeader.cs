/*
 * PinHeader is a bindable item describing one fan header. IsSelected, Name and IsVisible go
 * through SetProperty, so bound views update when they change.
 */
using IXVEVO.Omen.Core.Common.PowerControl;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.UI.Common.Extensions;
using Prism.Mvvm;
using System.Windows;

namespace IXVEVO.Omen.PerformanceControlModule.Models
{
    public class PinHeader : BindableBase
    {
        private bool _isSelected;
        private string _name;
        private bool _isVisible;

        /// <summary>
        /// Type and Margin are plain auto-properties that raise no change notification, so changing
        /// them after binding does not refresh the view.
        /// </summary>
        public FanType Type { get; set; }

        public Thickness Margin { get; set; }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                SetProperty(ref _isSelected, value);
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                SetProperty(ref _name, value);
            }
        }

        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                SetProperty(ref _isVisible, value);
            }
        }
    }
}
