/*
 * Prism module that decides, from the static DeviceModel settings, which lighting views fill which
 * named regions, and registers the two lighting models as singletons. Prism calls RegisterTypes
 * before OnInitialized, so the models exist before any view needs them. OnInitialized makes two
 * separate choices: one picks the main view for the feature region by device family, and the other
 * adds chassis views to the "ArticunoLightingModule" region. The memory lighting view is then
 * added to that region for every device.
 */
using IXVEVO.Omen.ArticunoLightingModule.Models;
using IXVEVO.Omen.ArticunoLightingModule.ViewModels;
using IXVEVO.Omen.MemoryLightingModule.Models;
using IXVEVO.Omen.OrisaLightingModule;
using IXVEVO.Omen.Core.UI.Common;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using IXVEVO.Omen.Core.Model.Device.Models;
using DeviceEnums = IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;

namespace IXVEVO.Omen.ArticunoLightingModule
{
    public class ArticunoLightingModule : IModule
    {
        /// <summary>
        /// Virtual so a subclass can supply the region manager some other way than resolving it
        /// from the container.
        /// </summary>
        public virtual IRegionManager GetRegionManager(IContainerProvider containerProvider)
        {
            return containerProvider.Resolve<IRegionManager>();
        }
        public void OnInitialized(IContainerProvider containerProvider)
        {
            IRegionManager regionManager = GetRegionManager(containerProvider);
            // The Snowball family fills several Snowball-specific regions. Regions that get two
            // registrations, such as the preset, feature and colour picker regions, hold both
            // views, often an empty page alongside the real control.
            if (DeviceModel.DeviceType == DeviceEnums.DeviceType.Snowball || DeviceModel.DeviceType == DeviceEnums.DeviceType.EtherSnowball)
            {
                regionManager.RegisterViewWithRegion(CommonRegionConsts.FeatureRegion, typeof(Views.Snowball.SnowballLightingControl));
                regionManager.RegisterViewWithRegion("ArticunoLightingModule", typeof(Views.Snowball.EmptyPageControl));
                regionManager.RegisterViewWithRegion("SnowballPresetRegion", typeof(Views.Snowball.EmptyPageControl));
                regionManager.RegisterViewWithRegion("SnowballFeatureRegion", typeof(Views.Snowball.LightingFeatureControl));
                regionManager.RegisterViewWithRegion("SnowballFeatureRegion", typeof(Views.Snowball.EmptyPageControl));
                regionManager.RegisterViewWithRegion("SnowballPresetRegion", typeof(Views.Snowball.SnowballChassisLightingControl));
                regionManager.RegisterViewWithRegion("SnowballFeatureColorPickerRegion", typeof(Views.Snowball.SnowballColorPickerControl));
                regionManager.RegisterViewWithRegion("SnowballFeatureColorPickerRegion", typeof(Views.Snowball.SnowballCustomColorPicker)); 
            }
            else if (DeviceModel.DeviceType == DeviceEnums.DeviceType.Snowflake || DeviceModel.DeviceType == DeviceEnums.DeviceType.EtherEsnowflake)
            {
                // The Snowflake family adds only its main view and one chassis view.
                regionManager.RegisterViewWithRegion(CommonRegionConsts.FeatureRegion, typeof(Views.Snowflake.SnowflakeLightingControl));
                regionManager.RegisterViewWithRegion("ArticunoLightingModule", typeof(Views.Snowflake.SnowflakeChassisLightingControl));
            }
            else
            {
                // Any device type not in the two families above gets the generic main lighting
                // view.
                regionManager.RegisterViewWithRegion(CommonRegionConsts.FeatureRegion, typeof(Views.ArticunoLightingControl));
            }
            // This chain is checked separately from the one above. The chassis-lighting flag is
            // tested first, so a device with that flag set gets the three generic chassis views
            // even if its type is Orisa, Lapras or Noctali. A device that matches no branch adds
            // no chassis view.
            if (DeviceModel.IsArticunoChassisLighting)
            {
                AddArticunoRegionManager(ref regionManager);
            }
            else if (DeviceModel.DeviceType == DeviceEnums.DeviceType.OrisaKeyboard ||
                    DeviceModel.DeviceType == DeviceEnums.DeviceType.OrisaChassis ||
                    DeviceModel.DeviceType == DeviceEnums.DeviceType.EtherOrisaKeyboard ||
                    DeviceModel.DeviceType == DeviceEnums.DeviceType.EtherOrisaChassis)
            {
				regionManager.RegisterViewWithRegion("ArticunoLightingModule", typeof(Views.Orisa.OrisaChassisLightingControl));
            }
            else if (DeviceModel.DeviceType == DeviceEnums.DeviceType.GenericRGB ||		
				DeviceModel.DeviceType == DeviceEnums.DeviceType.GenericARGB)
			{
				// Generic RGB and ARGB devices get the same three views as the chassis-lighting
				// flag branch.
				AddArticunoRegionManager(ref regionManager);
            }
            else if (DeviceModel.DeviceType == DeviceEnums.DeviceType.Lapras ||
                    DeviceModel.DeviceType == DeviceEnums.DeviceType.EtherLapras)
            {
                regionManager.RegisterViewWithRegion("ArticunoLightingModule", typeof(Views.Lapras.LaprasChassisLightingControl));
            }
            else if (DeviceModel.DeviceType == DeviceEnums.DeviceType.Noctali  ||
                DeviceModel.DeviceType == DeviceEnums.DeviceType.EtherNoctali)
            {
                regionManager.RegisterViewWithRegion("ArticunoLightingModule", typeof(Views.Noctali.NoctaliChassisLightingControl));
            }

            // Registered last, so it follows any chassis views already registered with the same
            // region.
            regionManager.RegisterViewWithRegion("ArticunoLightingModule", typeof(Views.MemoryLightingControl));
        }
        /// <summary>
        /// Registers the chassis, custom RGB and custom ARGB views together in the
        /// "ArticunoLightingModule" region. Both the chassis-lighting flag branch and the generic
        /// RGB/ARGB branch use it.
        /// </summary>
        private void AddArticunoRegionManager(ref IRegionManager regionManager)
        {
			regionManager.RegisterViewWithRegion("ArticunoLightingModule", typeof(Views.ChassisLightingControl));
			regionManager.RegisterViewWithRegion("ArticunoLightingModule", typeof(Views.CustomRGBLightingControl));
			regionManager.RegisterViewWithRegion("ArticunoLightingModule", typeof(Views.CustomARGBLightingControl));	
        }
        /// <summary>
        /// Singleton registration means every view model that resolves these interfaces shares one
        /// instance.
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<IArticunoLightingControlModel, ArticunoLightingControlModel>();
            containerRegistry.RegisterSingleton<IMemoryLightingModel, MemoryLightingModel>();
        }
    }
}
