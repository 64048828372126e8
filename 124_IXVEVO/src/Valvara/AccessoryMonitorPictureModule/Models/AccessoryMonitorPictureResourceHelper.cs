/*
 * Supplies two static services to the picture module. The first is a style ResourceDictionary,
 * loaded from the module's XAML on first access and cached for the life of the process. The second
 * is a factory that picks the picture control model class for a display product. Several products
 * share one model class and differ only by the root name string passed to its constructor. Any
 * product without a case gets the plain base model with its default behaviour.
 */
using System;
using System.Windows;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Models
{
    public class AccessoryMonitorPictureResourceHelper
    {
        /// <summary>
        /// Shared cache across all callers; null until the property is first read.
        /// </summary>
        private static ResourceDictionary _resourceDictionary;
        public static ResourceDictionary ResourceDictionary
        {
            get
            {
                // Setting Source loads and parses the XAML, so only the first read pays that cost
                // and later reads return the same instance.
                if (_resourceDictionary == null)
                {
                    _resourceDictionary = new ResourceDictionary()
                    {
                        Source = new Uri("/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Styles/AccessoryMonitorPictureStyle.xaml", UriKind.Relative)
                    };
                }

                return _resourceDictionary;
            }
        }

        /// <summary>
        /// Returns object, so callers must cast to the interface they need. Every call builds a new
        /// model, whose constructor loads the product's picture code map again.
        /// </summary>
        public static object GetPictureControlModel(DisplayProductEnum displayProduct)
        {
            object model;
            switch (displayProduct)
            {
                case DisplayProductEnum.Kimura:
                    // Kimura and Turbulence use constructors that take no root name.
                    model = new KimuraPictureControlModel(displayProduct);
                    break;

                case DisplayProductEnum.Turbulence:
                    model = new TurbulencePictureControlModel(displayProduct);
                    break;

                case DisplayProductEnum.Jawa:
                    // The string is passed to the model as its rootName.
                    model = new JawaPictureControlModel("Jawa", displayProduct);
                    break;

                case DisplayProductEnum.Ewok:
                    model = new EwokPictureControlModel("Ewok", displayProduct);
                    break;

                case DisplayProductEnum.Cirrus:
                    model = new CirrusPictureControlModel("Cirrus", displayProduct);
                    break;

                case DisplayProductEnum.Rath:
                    model = new RathPictureControlModel("Rath", displayProduct);
                    break;
                case DisplayProductEnum.Hypno:
                    model = new HypnoPictureControlModel("Rath", displayProduct);
                    break;
                case DisplayProductEnum.Redd:
                    // All seven of these products share VillagerPictureControlModel, and each
                    // passes its own name.
                    model = new VillagerPictureControlModel("Redd", displayProduct);
                    break;
                case DisplayProductEnum.Nook:
                    model = new VillagerPictureControlModel("Nook", displayProduct);
                    break;
                case DisplayProductEnum.KKSlider:
                    model = new VillagerPictureControlModel("KKSlider", displayProduct);
                    break;
                case DisplayProductEnum.Gulliver:
                    model = new VillagerPictureControlModel("Gulliver", displayProduct);
                    break;
                case DisplayProductEnum.Isabelle:
                    model = new VillagerPictureControlModel("Isabelle", displayProduct);
                    break;
                case DisplayProductEnum.Blathers:
                    model = new VillagerPictureControlModel("Blathers", displayProduct);
                    break;
                case DisplayProductEnum.Resetti:
                    model = new VillagerPictureControlModel("Resetti", displayProduct);
                    break;
                case DisplayProductEnum.Jynx:
                    model = new JynxPictureControlModel("Jynx", displayProduct);
                    break;
                case DisplayProductEnum.Mew:
                    model = new MewPictureControlModel("Mew", displayProduct);
                    break;
				
                case DisplayProductEnum.Raiden:
                    // AllStarsPictureControlModel derives from MewPictureControlModel without
                    // changes, so these products get Mew behaviour under their own root names.
                    model = new AllStarsPictureControlModel("Raiden", displayProduct);
                    break;
                case DisplayProductEnum.Spyro:
                    model = new AllStarsPictureControlModel("Spyro", displayProduct);
                    break;
                case DisplayProductEnum.PaRappa:
                    model = new AllStarsPictureControlModel("PaRappa", displayProduct);
                    break;
                case DisplayProductEnum.Ratchet:
                    model = new AllStarsPictureControlModel("Ratchet", displayProduct);
                    break;
                case DisplayProductEnum.Clank:
                    model = new AllStarsPictureControlModel("Clank", displayProduct);
                    break;
                case DisplayProductEnum.Drake:
                    model = new AllStarsPictureControlModel("Drake", displayProduct);
                    break;
                case DisplayProductEnum.Crash:
                    model = new AllStarsPictureControlModel("Crash", displayProduct);
                    break;
                case DisplayProductEnum.Spike:
                    model = new AllStarsPictureControlModel("Spike", displayProduct);
                    break;
                case DisplayProductEnum.Sly:
                    model = new AllStarsPictureControlModel("Sly", displayProduct);
                    break;
                case DisplayProductEnum.MegaDrive:
                    // MegaDrive sits among the AllStars products but has its own model class.
                    model = new MegaDrivePictureControlModel("MegaDrive", displayProduct);
                    break;
                case DisplayProductEnum.Sackboy:
                    model = new AllStarsPictureControlModel("Sackboy", displayProduct);
                    break;
                default:
                    // Unlisted products fall back to the base model: VIVID as default, code
                    // 0xDC/0xDD writes, and NotSupportedException for enhance-level calls.
                    model = new AccessoryMonitorPictureBaseModel(displayProduct);
                    break;
            }

            return model;
        }
    }
}
