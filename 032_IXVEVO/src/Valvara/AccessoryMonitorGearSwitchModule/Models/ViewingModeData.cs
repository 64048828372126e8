/*
 * Bindable data for one viewing mode choice: the mode, its layout margins and second column width,
 * a click command, and a selection flag.
 */
using System.Windows;
using Prism.Commands;
using Prism.Mvvm;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.AccessoryMonitorGearSwitchModule.Models
{
    public class ViewingModeData : BindableBase
    {
        /// <summary>
        /// These auto-properties raise no change notification, so set them before the view binds;
        /// later changes are not seen by the UI.
        /// </summary>
        public ViewingModeTypes Mode { get; set; }
        public Thickness OuterMargin { get; set; }
        public Thickness InnerMargin { get; set; }

        public GridLength _secondColumnWidth;
        public GridLength SecondColumnWidth
        {
            get => _secondColumnWidth;
            set => SetProperty(ref _secondColumnWidth, value);
        }

        public DelegateCommand<object> MouseClickCommand { get; set; }

        private bool _isSelected;
        public bool IsSelected
        {
            get =>
                _isSelected;
            set =>
                SetProperty(ref _isSelected, value);
        }
    }
}
