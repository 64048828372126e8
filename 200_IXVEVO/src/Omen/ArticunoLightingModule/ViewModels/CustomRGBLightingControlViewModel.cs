/*
 * Fan RGB lighting view model that overrides only the UI refresh, so its zone buttons, color
 * pickers and other behaviour come from the shared lighting base class. The refresh publishes the
 * CpuFan and FrontFan zones on the Articuno lighting event.
 */
using System.Collections.ObjectModel;
using IXVEVO.Omen.ArticunoLightingModule.Models;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Structs;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Events;
using IXVEVO.Omen.OrisaLightingModule.ViewModels;

namespace IXVEVO.Omen.ArticunoLightingModule.ViewModels
{
    /// <summary>
    /// ViewModel representing the detailed RGB lighting control for the fan. 
    /// Inherits from the LightingControlBaseViewModel.
    /// </summary>
    public class CustomRGBLightingControlViewModel : LightingControlBaseViewModel
    {
        /// <summary>
        /// Constructor for the CustomRGBLightingControlViewModel.
        /// </summary>
        /// <param name="model">The IArticunoLightingControlModel representing the model.</param>
        /// <param name="eventAggregator">The IEventAggregator representing the event aggregator.</param>
        public CustomRGBLightingControlViewModel(IArticunoLightingControlModel model, IEventAggregator eventAggregator)
            : base(model, eventAggregator)
        {
        }

        /// <summary>
        /// The argument is not read. Every call sends the same two-zone list with the current
        /// lighting type, a visible combo box, visible brightness control and the lighting tab
        /// change broadcaster.
        /// </summary>
        protected override void UpdateUIConfiguration(LightingChangedData obj)
        {
            ObservableCollection<IMenuItem> menuItems = new()
            {
                new MenuItem { MenuData = LightingZone.CpuFan.ToString(), MenuVisibility = true },
                new MenuItem { MenuData = LightingZone.FrontFan.ToString(), MenuVisibility = true }
            };

            ArticunoLightingEvent<LightingChangedData>.Instance.Publish(new LightingChangedData
            {
                UpdateUIConfiguration = true,
                ComboBoxItemSource = menuItems,
                LightingType = _lightingType,
                ComboBoxVisible = true,
                BrightnessVisible = true,
                Broadcaster = Broadcaster.LightingTabChanged
            });
        }
    }
}
