/*
 * Static helpers that map a DisplayProductEnum to product-specific data: a style
 * ResourceDictionary loaded on first use, the range of positions for the crosshair image, new
 * control model instances for the display, overlay and settings pages, and the default
 * configuration. The three factory methods return object, so callers cast the result to the model
 * type they need. Products that no case lists fall back to a Jawa or Hypno model.
 * GetCrosshairDimension combines a product's resolution with the crosshair picture size from
 * AccessoryMonitorDefaultConfigHelper.
 */
using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using System;
using System.Windows;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Models
{
    public class AccessoryMonitorDisplayHelper
    {
        /// <summary>
        /// Built on first access and reused afterwards; the relative pack URI points to the style
        /// XAML compiled into this module's assembly.
        /// </summary>
        static ResourceDictionary _resourceDictionary;

        public static ResourceDictionary ResourceDictionary
        {
            get
            {
                if (_resourceDictionary == null)
                {
                    _resourceDictionary = new ResourceDictionary { Source = new Uri("/IXVEVO.Omen.AccessoryMonitorDisplayModule;component/Styles/AccessoryMonitorDisplayStyle.xaml", UriKind.Relative) };
                }
                return _resourceDictionary;
            }
        }

        /// <summary>
        /// StartPoint is (0, 0), and EndPoint is the resolution minus the crosshair picture size on
        /// each axis. For example, a 1920x1080 resolution with a 32-pixel picture gives an EndPoint
        /// of (1888, 1048).
        /// </summary>
        public static Core.UI.Common.Models.AccessoryDisplay.CrosshairDimension GetCrosshairDimension(DisplayProductEnum displayProduct)
        {
            // A product that matches no case keeps the default Size of 0 by 0, which gives
            // Resolution (0, 0) and an EndPoint of minus the picture size on both axes.
            System.Drawing.Size resolution = default;

            int crosshairPictureSize = AccessoryMonitorDefaultConfigHelper.GetCrosshairPicturePixelSize(displayProduct);

            switch (displayProduct)
            {
                case DisplayProductEnum.Cirrus:
                case DisplayProductEnum.Rath:
                case DisplayProductEnum.Hypno:
                case DisplayProductEnum.VILLAGER:
                case DisplayProductEnum.GOCUPCAKE:
                case DisplayProductEnum.GOJIYU:
                case DisplayProductEnum.GOLETO:
                case DisplayProductEnum.COOLTOT:
                case DisplayProductEnum.GOSORA:
                case DisplayProductEnum.GOMARILL:
                case DisplayProductEnum.GONINETALES:
                case DisplayProductEnum.GOKACHIN:
                case DisplayProductEnum.GOROSKY:
                    resolution = MonitorResolution.FullHighDefinition;
                    break;
                case DisplayProductEnum.Jawa:
                case DisplayProductEnum.Ewok:
                case DisplayProductEnum.Jynx:
                case DisplayProductEnum.GOYORK:
                case DisplayProductEnum.GOMU:
                case DisplayProductEnum.GOBURNEING:
                case DisplayProductEnum.GOPANG:
                case DisplayProductEnum.GOBULBASAUR:
                    resolution = MonitorResolution.WideQuadHighDefinition;
                    break;
                case DisplayProductEnum.Mew:
                case DisplayProductEnum.GOCLEFAIRY:
                case DisplayProductEnum.GODzilla:
                    resolution = MonitorResolution.Resolution_4K;
                    break;
                case DisplayProductEnum.GORAPIDASH:
                    resolution = MonitorResolution.UltraWideQuadHighDefinition;
                    break;
            }

            return new Core.UI.Common.Models.AccessoryDisplay.CrosshairDimension()
            {
                Resolution = new Point(resolution.Width, resolution.Height),

                StartPoint = new Point(AccessoryMonitorDisplayConst.StartPointX, AccessoryMonitorDisplayConst.StartPointY),

                EndPoint = new Point(resolution.Width - crosshairPictureSize, resolution.Height - crosshairPictureSize) ,
            };

        }

        /// <summary>
        /// Each call creates a new instance. Only four products have their own display model, and
        /// every other product, including the overlay-only ones such as Hypno, gets a
        /// JawaDisplayControlModel.
        /// </summary>
        public static object GetDisplayControlModel(DisplayProductEnum displayProduct)
        {
            //Creating object as per request
            //Since displayProduct can passed as an input after module and display selection
            switch (displayProduct)
            {
                case DisplayProductEnum.Jawa:
                    return new JawaDisplayControlModel(displayProduct);
                case DisplayProductEnum.Ewok:
                    return new EwokDisplayControlModel(displayProduct);
                case DisplayProductEnum.Cirrus:
                    return new CirrusDisplayControlModel(displayProduct);
                case DisplayProductEnum.Rath:
                    return new RathDisplayControlModel(displayProduct);
                default:
                    return new JawaDisplayControlModel(displayProduct);
            }
        }

        /// <summary>
        /// Several products share one model class. Any product not listed, such as Jawa or Ewok,
        /// falls to the default and gets a HypnoOverlayControlModel.
        /// </summary>
        public static object GetOverlayControlModel(DisplayProductEnum displayProduct)
        {
            switch (displayProduct)
            {
                case DisplayProductEnum.Hypno:
                    return new HypnoOverlayControlModel(displayProduct);
                case DisplayProductEnum.VILLAGER:
                case DisplayProductEnum.GOCUPCAKE:
                case DisplayProductEnum.GOJIYU:
                case DisplayProductEnum.GOLETO:
                case DisplayProductEnum.COOLTOT:
                case DisplayProductEnum.GOSORA:
                case DisplayProductEnum.GOMARILL:
                    return new VillagerOverlayControlModel(displayProduct);
                case DisplayProductEnum.Jynx:
                    return new JynxOverlayControlModel(displayProduct);
                case DisplayProductEnum.Mew:
                    return new MewOverlayControlModel(displayProduct);
                case DisplayProductEnum.GONINETALES:
                case DisplayProductEnum.GOKACHIN:
                case DisplayProductEnum.GOYORK:
                case DisplayProductEnum.GOMU:
                case DisplayProductEnum.GOBURNEING:
                case DisplayProductEnum.GORAPIDASH:
                case DisplayProductEnum.GOROSKY:
                case DisplayProductEnum.GOPANG:
                case DisplayProductEnum.GOCLEFAIRY:
                case DisplayProductEnum.GOBULBASAUR:
                    return new AllStarsOverlayControlModel(displayProduct);
                case DisplayProductEnum.GODzilla:
                    return new MegaDriveOverlayControlModel(displayProduct);
                default:
                    return new HypnoOverlayControlModel(displayProduct);
            }
        }

        /// <summary>
        /// Its cases and defaults match GetOverlayControlModel one for one. Keeping the two
        /// switches in step gives a product its overlay and settings models from the same family.
        /// </summary>
        public static object GetSettingControlModel(DisplayProductEnum displayProduct)
        {
            switch (displayProduct)
            {
                case DisplayProductEnum.Hypno:
                    return new HypnoSettingControlModel(displayProduct);
                case DisplayProductEnum.VILLAGER:
                case DisplayProductEnum.GOCUPCAKE:
                case DisplayProductEnum.GOJIYU:
                case DisplayProductEnum.GOLETO:
                case DisplayProductEnum.COOLTOT:
                case DisplayProductEnum.GOSORA:
                case DisplayProductEnum.GOMARILL:
                    return new VillagerSettingControlModel(displayProduct);
                case DisplayProductEnum.Jynx:
                    return new JynxSettingControlModel(displayProduct);
                case DisplayProductEnum.Mew:
                    return new MewSettingControlModel(displayProduct);
                case DisplayProductEnum.GONINETALES:
                case DisplayProductEnum.GOKACHIN:
                case DisplayProductEnum.GOYORK:
                case DisplayProductEnum.GOMU:
                case DisplayProductEnum.GOBURNEING:
                case DisplayProductEnum.GORAPIDASH:
                case DisplayProductEnum.GOROSKY:
                case DisplayProductEnum.GOPANG:
                case DisplayProductEnum.GOCLEFAIRY:
                case DisplayProductEnum.GOBULBASAUR:
                    return new AllStarsSettingControlModel(displayProduct);
                case DisplayProductEnum.GODzilla:
                    return new MegaDriveSettingControlModel(displayProduct);
                default:
                    return new HypnoSettingControlModel(displayProduct);
            }
        }

        /// <summary>
        /// Returns whatever AccessoryMonitorDefaultConfigHelper provides for the product, with no
        /// extra handling here.
        /// </summary>
        public static DisplayDataInfo GetDefaultConfiguration(DisplayProductEnum displayProduct)
        {
            return AccessoryMonitorDefaultConfigHelper.DisplayDefaultConfiguration(displayProduct);
        }
    }
}
