/*
 * Backs the Lapras desktop chassis lighting page. Support for a CPU zone, meaning a CPU fan or a
 * liquid cooler, is read once per instance. That flag decides the chassis view, the glass chassis
 * images, the zone buttons and the zone combo box items. The chassis style is also captured once
 * per instance and, together with the flag, picks the chassis image path. UpdateUIConfiguration
 * publishes a LightingChangedData event so listeners rebuild the zone combo box and brightness
 * controls for the current lighting type.
 */
using System.Collections.ObjectModel;
using System.Windows;
using IXVEVO.Omen.ArticunoLightingModule.Models;
using IXVEVO.Omen.ArticunoLightingModule.Properties;
using IXVEVO.Omen.ArticunoLightingModule.Views.Lapras;
using IXVEVO.Omen.ArticunoLightingModule.Views.Lapras.Chassis;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.Device.Enums;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums.Lighting.McuChassis;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Structs;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.OrisaLightingModule.ViewModels;
using Prism.Events;
using PHAAS = IXVEVO.Omen.ArticunoLightingModule.Models.ArticunoLightingHelper;

namespace IXVEVO.Omen.ArticunoLightingModule.ViewModels.Lapras
{
    public class LaprasChassisLightingControlViewModel : LightingControlBaseViewModel
    {
        /// <summary>
        /// Field initializers run once per instance, so later changes to the helper flags are not
        /// seen until a new view model is created.
        /// </summary>
        private readonly bool _isCpuZoneSupported = OrisaLightingHelper.IsSupportCPUFan || OrisaLightingHelper.IsSupportLiquidCooler;
        private DesktopChassisStyle _chassisStyle = IXVEVO.Omen.Core.Model.Device.Models.ArticunoLightingHelper.Style;

        /// <summary>
        /// the control for chassis, a bindable and changable object
        /// going to reference Lapras chassis view
        /// </summary>
        public UIElement ChassisControl
        {
            // display the Cpu zone, we need modify the control block for cpu zone
            get
            {
                // Every read builds a fresh view and overwrites _chassisControl, so a value
                // assigned through the setter is replaced by the next read.
                if (_isCpuZoneSupported)
                {
                    _chassisControl = new SideView();
                }
                else
                {
                    _chassisControl = new PerspectiveView();
                }
                return _chassisControl;
            }
            set
            {
                SetProperty(ref _chassisControl, value);
            }
        }

        public LightingZoneItem LogoZoneItem => _lightingZoneItems[LightingZone.Logo];
        public LightingZoneItem CpuZoneItem => _lightingZoneItems[LightingZone.CpuFan];
        private UIElement _chassisControl = new PerspectiveView(); //give initial value to avoid NPE
        /// <summary>
        /// Only the CPU fan flag is checked here. A liquid cooler alone enables the CPU zone and
        /// the side view but leaves this element collapsed.
        /// </summary>
        public Visibility CpuFanVisibility => OrisaLightingHelper.IsSupportCPUFan ? Visibility.Visible : Visibility.Collapsed;

        private string _chassisImage = "/IXVEVO.Omen.ArticunoLightingModule;component/Assets/Lapras/Img_Perspective_Black_Metal.png"; //give initial value
        public string ChassisImage
        {
            get
            {
                // Only the glass styles depend on CPU zone support, while the metal styles always
                // use perspective images. A style outside these four cases keeps the previous
                // path, initially the black metal perspective image.
                switch (_chassisStyle)
                {
                    case DesktopChassisStyle.Black_Metal:
                        _chassisImage = "/IXVEVO.Omen.ArticunoLightingModule;component/Assets/Lapras/Img_Perspective_Black_Metal.png";
                        break;
                    case DesktopChassisStyle.Black_Glass:
                        if (_isCpuZoneSupported)
                        {
                            _chassisImage = "/IXVEVO.Omen.ArticunoLightingModule;component/Assets/Lapras/Img_Side_Black_Glass.png";
                        }
                        else
                        {
                            _chassisImage = "/IXVEVO.Omen.ArticunoLightingModule;component/Assets/Lapras/Img_Perspective_Black_Glass.png";
                        }
                        break;
                    case DesktopChassisStyle.White_Metal:
                        _chassisImage = "/IXVEVO.Omen.ArticunoLightingModule;component/Assets/Lapras/Img_Perspective_White_Metal.png";
                        break;
                    case DesktopChassisStyle.White_Glass:
                        if (_isCpuZoneSupported)
                        {
                            _chassisImage = "/IXVEVO.Omen.ArticunoLightingModule;component/Assets/Lapras/Img_Side_White_Glass.png";
                        }
                        else
                        {
                            _chassisImage = "/IXVEVO.Omen.ArticunoLightingModule;component/Assets/Lapras/Img_Perspective_White_Glass.png";
                        }
                        break;
                }
                return _chassisImage;
            }
        }
        public LaprasChassisLightingControlViewModel(IArticunoLightingControlModel model, IEventAggregator eventAggregator)
            : base(model, eventAggregator)
        {
        }
        protected override ObservableCollection<IMenuItem> GetZoneButtonCollection()
        {
            string groupName = "zoneButton";
            // With a CPU zone the logo button takes the logo style paired with a CPU button, and
            // otherwise the single-button style.
            string button = _isCpuZoneSupported ? "LaprasLogoButtonStyle" : "LaprasSingleButtonStyle";
            ObservableCollection<IMenuItem> collection = new()
            {
                new MenuItem
                {
                    // The logo button is the group's initially checked entry. The CPU button added
                    // below is left unchecked, so Logo starts as the selected zone.
                    MenuName = "1",
                    MenuCommand = ZoneButtonClickCommand,
                    MenuData = LightingZone.Logo.ToString(),
                    MenuStyle = PHAAS.ResourceDictionary[button] as Style,
                    MenuEnabled = true,
                    MenuGroupName = groupName,
                    MenuChecked = true,
                    MenuVisibility = true,
                }
            };
            if (_isCpuZoneSupported)
            {
                collection.Add(new MenuItem
                {
                    MenuName = "2",
                    MenuCommand = ZoneButtonClickCommand,
                    MenuData = LightingZone.CpuFan.ToString(),
                    MenuStyle = PHAAS.ResourceDictionary["LaprasCPUButtonStyle"] as Style,
                    MenuEnabled = true,
                    MenuGroupName = groupName,
                    MenuVisibility = true,
                });
            }
            return collection;
        }
        protected override void UpdateUIConfiguration(LightingChangedData obj)
        {
            // The combo box lists the same zones as the buttons, Logo first and CpuFan only when
            // supported.
            ObservableCollection<IMenuItem> comboBoxSource = new()
            {
                new MenuItem { MenuData = "Logo", MenuVisibility = true},
            };
            if (_isCpuZoneSupported)
            {
                comboBoxSource.Add(new MenuItem { MenuData = "CpuFan", MenuVisibility = true });
            }
            ArticunoLightingEvent<LightingChangedData>.Instance.Publish(new LightingChangedData
            {
                UpdateUIConfiguration = true,
                ComboBoxItemSource = comboBoxSource,
                LightingType = _lightingType,
                ComboBoxVisible = ((_wakeSleepMode != WakeSleepMode.None) && _isCpuZoneSupported),
                BrightnessVisible = true,
                Broadcaster = Broadcaster.MainWindow
            });
        }
    }

}
