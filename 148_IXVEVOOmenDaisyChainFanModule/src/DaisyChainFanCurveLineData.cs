/*
 * Describes one draggable line on a fan curve: an integer tag and value, a double range and a
 * command run when dragging ends.
 */
using Prism.Commands;
using Prism.Mvvm;
using System;


namespace IXVEVO.Omen.DaisyChainFanModule
{
    [Serializable]
    public class DaisyChainFanCurveLineData : BindableBase
    {
        private string _menuAutomationId;
        private DelegateCommand<object> _lineDataDragCompletedCommand;

        /// <summary>
        /// These four auto-properties raise no change notification, so a bound view sees a new
        /// value only when it rebinds.
        /// </summary>
        public int LineTag { get; set; }

        public int LineData { get; set; }

        public double LowerBound { get; set; }

        public double UpperBound { get; set; }

        public string MenuAutomationId
        {
            get => _menuAutomationId;
            set => SetProperty(ref _menuAutomationId, value);
        }

        public DelegateCommand<object> LineDataDragCompletedCommand
        {
            get => _lineDataDragCompletedCommand;
            set => SetProperty(ref _lineDataDragCompletedCommand, value);
        }
        public DaisyChainFanCurveLineData() : base()
        {
        }
    }
}
