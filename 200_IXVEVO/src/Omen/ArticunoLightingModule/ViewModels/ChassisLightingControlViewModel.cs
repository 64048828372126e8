/*
 * Chassis lighting view model for two device variants. It picks the chassis picture, the chassis
 * control and the zone button styles from the device flags IsArti and IsArticuno, checking Arti
 * first each time, so if both flags were set the Arti assets would win. It builds two zone
 * buttons, Logo and InternalBar, on top of the shared lighting base class, which supplies the zone
 * click command, the zone item table, the lighting type and the wake/sleep state. When the base
 * asks for a UI refresh, it publishes a LightingChangedData on the Articuno lighting event that
 * lists the same two zones.
 */
using IXVEVO.Omen.ArticunoLightingModule.Models;
using IXVEVO.Omen.ArticunoLightingModule.Views;
using ArticunoLightingHelper = IXVEVO.Omen.Core.Model.Device.Models.ArticunoLightingHelper;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Structs;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.OrisaLightingModule.ViewModels;
using Prism.Events;
using System.Collections.ObjectModel;
using System.Windows;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Model.DataStructure.Enums.Lighting.McuChassis;
using Newtonsoft.Json;
using IXVEVO.Omen.Core.UI.Common;

namespace IXVEVO.Omen.ArticunoLightingModule.ViewModels
{
    /// <summary>
    /// ViewModel representing the lighting control for the chassis
    /// </summary>
    public class ChassisLightingControlViewModel : LightingControlBaseViewModel
    {
        private UIElement _chassisControl = new ArticunoChassisControl();
        private string _chassisImage = @"/IXVEVO.Omen.ArticunoLightingModule;component/Assets/Img_Articuno_Chassis.png";

        /// <summary>
        /// Gets or sets the chassis control UI element
        /// </summary>
        public UIElement ChassisControl
        {
            get
            {
                // Each read builds a fresh control when either device flag is set, replacing any
                // value stored through the setter. Only when both flags are false does the getter
                // return the stored value, which starts as an ArticunoChassisControl.
                if (ArticunoLightingHelper.IsArti)
                {
                    _chassisControl = new ArtiChassisControl();
                }
                else if (ArticunoLightingHelper.IsArticuno)
                {
                    _chassisControl = new ArticunoChassisControl();
                }

                return _chassisControl;
            }
            set { SetProperty(ref _chassisControl, value); }
        }

        /// <summary>
        /// Gets the logo zone item
        /// </summary>
        public LightingZoneItem LogoZoneItem => _lightingZoneItems[LightingZone.Logo];

        /// <summary>
        /// Gets the light bar zone item
        /// </summary>
        public LightingZoneItem LightBarZoneItem => _lightingZoneItems[LightingZone.InternalBar];

        /// <summary>
        /// Chassis image.
        /// </summary>
        public string ChassisImage
        {
            get
            {
                // Uses the same Arti-first choice as ChassisControl; with neither flag set, the
                // field keeps its initial Articuno image path.
                if (ArticunoLightingHelper.IsArti)
                {
                    _chassisImage = @"/IXVEVO.Omen.ArticunoLightingModule;component/Assets/Img_Arti_Chassis.png";
                }
                else if (ArticunoLightingHelper.IsArticuno)
                {
                    _chassisImage = @"/IXVEVO.Omen.ArticunoLightingModule;component/Assets/Img_Articuno_Chassis.png";
                }
                return _chassisImage;
            }
        }

        /// <summary>
        /// Initializes a new instance of the ChassisLightingControlViewModel class
        /// </summary>
        /// <param name="model">The lighting control model</param>
        /// <param name="eventAggregator">The event aggregator</param>
        public ChassisLightingControlViewModel(IArticunoLightingControlModel model, IEventAggregator eventAggregator)
            : base(model, eventAggregator)
        {
        }

        /// <summary>
        /// Retrieves the collection of zone buttons.
        /// </summary>
        /// <returns>The collection of zone buttons.</returns>
        protected override ObservableCollection<IMenuItem> GetZoneButtonCollection()
        {
            const string GROUPNAME = "zoneButton";
            // Articuno styles are used whenever the device is not Arti, including when neither
            // flag is set.
            string logoStyle = ArticunoLightingHelper.IsArti ? "ArtiLogoButtonStyle" : "ArticunoLogoButtonStyle";
            string lightBarStyle = ArticunoLightingHelper.IsArti ? "ArtiLightBarButtonStyle" : "ArticunoLightBarButtonStyle";
            // Each button's MenuData carries the zone enum name as text for the shared
            // ZoneButtonClickCommand. The common group name ties the two buttons together, and
            // only the Logo button starts checked.
            ObservableCollection<IMenuItem> zoneButtonCollection = new ObservableCollection<IMenuItem>
            {
                new MenuItem { MenuName = "1", MenuCommand = ZoneButtonClickCommand, MenuData = LightingZone.Logo.ToString(), MenuStyle = Models.ArticunoLightingHelper.ResourceDictionary[logoStyle] as Style, MenuEnabled = true, MenuGroupName = GROUPNAME, MenuChecked = true, MenuVisibility = true,MenuAutomationId= "LightingChassisZones1"  },
                new MenuItem { MenuName = "2", MenuCommand = ZoneButtonClickCommand, MenuData = LightingZone.InternalBar.ToString(),MenuStyle=Models.ArticunoLightingHelper.ResourceDictionary[lightBarStyle] as Style, MenuEnabled = true, MenuGroupName = GROUPNAME, MenuVisibility = true,MenuAutomationId= "LightingChassisZones2"},
            };
            return zoneButtonCollection;
        }


        /// <summary>
        /// The incoming data is not read. Every call republishes the fixed Logo and InternalBar
        /// zone list with the current lighting type and marks the message as a lighting tab change.
        /// </summary>
        protected override void UpdateUIConfiguration(LightingChangedData obj)
        {
            ObservableCollection<IMenuItem> menuItems = new()
            {
                new MenuItem { MenuData = LightingZone.Logo.ToString(), MenuVisibility = true },
                new MenuItem { MenuData = LightingZone.InternalBar.ToString(), MenuVisibility = true }
            };

            // The zone combo box is hidden only when _wakeSleepMode equals WakeSleepMode.None, and
            // brightness is shown in every case.
            ArticunoLightingEvent<LightingChangedData>.Instance.Publish(new LightingChangedData
            {
                UpdateUIConfiguration = true,
                ComboBoxItemSource = menuItems,
                LightingType = _lightingType,
                ComboBoxVisible = !(_wakeSleepMode == WakeSleepMode.None), //Awake only
                BrightnessVisible = true,
                Broadcaster = Broadcaster.LightingTabChanged
            });
        }
    }
}
