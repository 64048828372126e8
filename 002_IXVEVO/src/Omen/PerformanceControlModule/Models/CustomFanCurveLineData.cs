/*
 * Holds one fan-curve line's tag, data and bounds as plain properties that raise no notification.
 * Only MenuAutomationId notifies bound views through SetProperty.
 */
namespace IXVEVO.Omen.PerformanceControlModule.Models
{
    public class CustomFanCurveLineData: Prism.Mvvm.BindableBase
    {
        #region Static

        public int LineTag { get; set; }

        public int LineData { get; set; }

        public double LowerBound { get; set; }

        public double UpperBound { get; set; }

        #endregion Static

        #region MenuAutomationId

        private string _menuAutomationId;

        public string MenuAutomationId
        {
            get => _menuAutomationId;
            set => SetProperty(ref _menuAutomationId, value);
        }

        #endregion MenuAutomationId

    }
}
