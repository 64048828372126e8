/*
 * Builds a deferred action that turns the crosshair off, sets its position, then turns it back on,
 * awaiting each model call in turn.
 */
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Regions;
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    public partial class AccessoryMonitorOverlayControlBaseViewModel : AccessoryMonitorBaseViewModel, INavigationAware
    {
        private Func<Task> CreateCrosshairPositionAction(int position_X, int position_Y)
        {
            // Nothing reaches the model until the returned delegate is invoked; the coordinates
            // are captured per call.
            return async () =>
            {
                await _model.SetCrosshairStatus(OnOffSwitch.Off);
                await _model.SetCrosshairPosition(position_X, position_Y);
                await _model.SetCrosshairStatus(OnOffSwitch.On);
            };
        }
    }
}
