/*
 * Composes an overlay preview from three child view models: an FPS counter location, a crosshair
 * preview and a game timer. Each child is created once in the constructor and exposed as a
 * bindable property that notifies when replaced.
 */
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryDisplay;
using Prism.Mvvm;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class MonitorOverlayPreviewControlViewModel : BindableBase
    {
        /// <summary>
        /// The FPS location callback goes to the FPS counter child. crosshairCanMove, dimension and
        /// the crosshair callback go to the crosshair preview. The last two are optional and are
        /// passed on as null when omitted.
        /// </summary>
        public MonitorOverlayPreviewControlViewModel(FPSCounterLocationViewModel.FPSLocationChangeEvent fpsLocationChangeEvent, bool crosshairCanMove,
            CrosshairDimension dimension = null, CrosshairPreviewViewModel.CrosshairPositionChangeEvent crosshairPositionChangeEvent = null)
        {
            FPSCounterLocationControl = new FPSCounterLocationViewModel(fpsLocationChangeEvent);
            CrosshairPreviewControl = new CrosshairPreviewViewModel(crosshairCanMove, dimension, crosshairPositionChangeEvent);
            GameTimerControl = new GameTimerViewModel();
        }

        private CrosshairPreviewViewModel _crosshairPreviewControl;
        public CrosshairPreviewViewModel CrosshairPreviewControl { get => _crosshairPreviewControl; set => SetProperty(ref _crosshairPreviewControl, value); }

        private FPSCounterLocationViewModel _fPSCounterLocationControl;
        public FPSCounterLocationViewModel FPSCounterLocationControl { get => _fPSCounterLocationControl; set => SetProperty(ref _fPSCounterLocationControl, value); }

        private GameTimerViewModel _gameTimerControl;
        public GameTimerViewModel GameTimerControl { get => _gameTimerControl; set => SetProperty(ref _gameTimerControl, value); }
    }
}
