/*
 * Drives the daisy-chain lighting page by reusing the snowball chassis lighting view model,
 * swapping in its own model, light studio context and region names. On navigation it asks the
 * model for ARGB Gen2 devices. With none, it shows the loader and starts the device scan timer.
 * Otherwise it selects the first device and fills the preset region with the chassis control and
 * the feature region with the device list and copies of the lighting data. Leaving the page
 * empties both regions, drops the four event subscriptions and clears the easy-mode flag.
 */
using System.Collections.Generic;
using System.Linq;
using IXVEVO.Omen.ArticunoLightingModule.Models;
using IXVEVO.Omen.ArticunoLightingModule.Properties;
using IXVEVO.Omen.ArticunoLightingModule.ViewModels.Snowball;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Structs;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Events;
using Prism.Regions;

namespace IXVEVO.Omen.ArticunoLightingModule.ViewModels.DaisyChain
{
    public class DaisyChainLightingControlViewModel : SnowballLightingControlViewModel
    {
        public override bool IsArcane => false;
        public DaisyChainLightingControlViewModel(IRegionManager regionManager) : base(regionManager) { }
        protected override void CreateModel() => _model = new DaisyChainLightingControlModel();
        protected override void CreateLightStudioDataContext() => LightStudioDataContext = new OmenLightStudioDataContext("DaisyChain", BasicLightingCallback);
        protected override void RequestNavigateToChildRegion(LightingType lightingType)
        {
            MemoryControlVisibility = System.Windows.Visibility.Collapsed;
            SnowballLightingVisibility = System.Windows.Visibility.Visible;
            List<LightingDeviceDataContext> dataContexts = _model.GetArgbGen2Device();
            // With no devices the method returns before setting _selectedId or navigating any
            // region, so both regions keep whatever they showed.
            if (dataContexts.Count == 0)
            {
                this.LogInfo($"GetArgbGen2Device return empty");
                LoaderVisibility = System.Windows.Visibility.Visible;
                RunScanDeviceTimer();
                return;
            }
            LoaderVisibility = System.Windows.Visibility.Collapsed;
            // Only the first device is selected. For example, if devices 5 and 7 are returned,
            // _selectedId becomes 5 and device 5's custom data is sent when not in easy mode.
            _selectedId = dataContexts[0].DeviceID;
            // Easy mode keeps the chosen preset, and custom editing always opens the chassis
            // control in CUSTOM mode.
            ArgbGen2ChassisLightingMode lightingMode = IsEasyMode ? CurrentMode : ArgbGen2ChassisLightingMode.CUSTOM;
            _regionManager.RequestNavigate("DaisyChainPresetRegion", "SnowballChassisLightingControl", new NavigationParameters { { "LightingMode", lightingMode } });
            // Easy mode sends the preset data for _currentMode, otherwise the custom data stored
            // under the selected device ID. A missing key makes the dictionary indexer throw.
            SnowballLightingData data = IsEasyMode ? _lightingDataDictionary[_currentMode].Clone() as SnowballLightingData : _customlightingDataDictionary[_selectedId].Clone() as SnowballLightingData;
            // Each custom entry is cloned per key, so the feature region receives its own
            // dictionary rather than _customlightingDataDictionary itself.
            Dictionary<int, SnowballLightingData> customLightingDictionary = 
                _customlightingDataDictionary.ToDictionary(entry => entry.Key, entry => entry.Value.Clone() as SnowballLightingData);
            _regionManager.RequestNavigate("DaisyChainFeatureRegion", "DaisyChainLightingFeatureControl",
            new NavigationParameters { { "DeviceConfig", dataContexts }, { "LightingData", data }, { "CustomLightingData", customLightingDictionary }, { "IsEasyMode", IsEasyMode } });
        }
        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            _regionManager.RequestNavigate("DaisyChainPresetRegion", "EmptyPageControl");
            _regionManager.RequestNavigate("DaisyChainFeatureRegion", "EmptyPageControl");
            EventSubscribeHelper.Unsubscribe(ArgbGen2ChassisLightingModeEvent.Instance, PresetChanged);
            EventSubscribeHelper.Unsubscribe(SnowballLightingDataEvent<SnowballLightingData>.Instance, ReceivedLightingData);
            EventSubscribeHelper.Unsubscribe(SnowballLightingDataEvent<int>.Instance, ReceivedDeviceId);
            EventSubscribeHelper.Unsubscribe(SnowballLightingDataEvent<SnowballDeviceConfigData>.Instance, ReceivedDeviceConfigData);
            // Resetting the nullable flag means the easy-mode state is not carried into the next
            // visit.
            _isEasyMode = null;
        }
    }
}
