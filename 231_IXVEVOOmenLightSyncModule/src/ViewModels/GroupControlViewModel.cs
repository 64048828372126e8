/*
 * Builds the tile collection shown in the group region from the groups stored in the model. The
 * constructor reads the groups once and flattens every group into a single DeviceCollection, so
 * group boundaries are not kept. Each entry becomes a DeviceItem with an image and a size. System
 * devices always become a laptop tile, accessories are mapped by family, and accessories with no
 * mapping are dropped.
 */
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
using IXVEVO.Omen.LightSyncModule.Enums;
using IXVEVO.Omen.LightSyncModule.Models;
using IXVEVO.Omen.LightSyncModule.Properties;
using Prism.Mvvm;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.LightSyncModule.ViewModels
{
    public class GroupControlViewModel : BindableBase
    {

        #region Private Fields

        private ILightSyncControlModel _model;
        private ObservableCollection<DeviceItem> _deviceCollection;

        #endregion

        #region Public Properties

        /// <summary>
        /// Replacing the collection raises PropertyChanged; adding items relies on the collection's
        /// own change notifications.
        /// </summary>
        public ObservableCollection<DeviceItem> DeviceCollection
        {
            get { return _deviceCollection; }
            set { SetProperty(ref _deviceCollection, value); }
        }

        #endregion

        public GroupControlViewModel(ILightSyncControlModel model)
        {
            _model = model;
            DeviceCollection = new ObservableCollection<DeviceItem>();
            // UpdateGroups is called only here, so the collection reflects the groups that were
            // stored when this view model was built.
            UpdateGroups();
        }

        private void UpdateGroups()
        {
            var devices = _model.GetDeviceListOfGroup();
            foreach (var group in devices)
            {
                foreach (var device in group)
                {
                    // The model yields DeviceType for the host system and AccessoryType for
                    // accessories; any other object type is ignored.
                    if (device is DeviceType)
                        UpdateSystem((DeviceType)device);
                    else if (device is AccessoryType)
                        UpdateAccessory((AccessoryType)device);
                }
            }
        }

        private void UpdateAccessory(AccessoryType accessory)
        {
            DeviceItem item = new DeviceItem();
            // Several accessory variants share one tile. For example, Keyboard_4Zone and
            // Keyboard_5NKro both get the keyboard image and its 214 by 70 size.
            switch (accessory)
            {
                case AccessoryType.Monitor:
                case AccessoryType.Monitor_Gaming27:
                case AccessoryType.Monitor_Gaming32:
                    item.Type = ItemType.Monitor;
                    item.MenuImage = "/IXVEVO.Omen.LightSyncModule;component/Assets/img_monitor.png";
                    item.Width = 91.1;
                    item.Height = 80;
                    break;
                case AccessoryType.Keyboard:
                case AccessoryType.Keyboard_4Zone:
                case AccessoryType.Keyboard_5NKro:
                    item.Type = ItemType.Keyboard;
                    item.MenuImage = Const.DeviceProperty.Keyboard.Image;
                    item.Width = Const.DeviceProperty.Keyboard.Width;
                    item.Height = Const.DeviceProperty.Keyboard.Height;
                    break;
                case AccessoryType.MousePad:
                    item.Type = ItemType.MousePad;
                    item.MenuImage = "/IXVEVO.Omen.LightSyncModule;component/Assets/img_mousepad.png";
                    item.Width = 78.6;
                    item.Height = 80;
                    break;
                case AccessoryType.Mouse:
                case AccessoryType.Mouse_LiftOffDistance:
                case AccessoryType.Mouse_DangerZone:
                case AccessoryType.Mouse_WirelessDangerZone:
                case AccessoryType.Mouse_WirelessPollingRate:
                    item.Type = ItemType.Mouse;
                    item.MenuImage = "/IXVEVO.Omen.LightSyncModule;component/Assets/img_mouse.png";
                    item.Width = 64.7;
                    item.Height = 88;
                    break;
                // Both headset variants take their image and size from the shared
                // DeviceProperty.Headset constants.
                case AccessoryType.OMEN_Headset1:
                case AccessoryType.Headset_Gaming:
                    item.Type = ItemType.Headset;
                    item.MenuImage = Const.DeviceProperty.Headset.Image;
                    item.Width = Const.DeviceProperty.Headset.Width;
                    item.Height = Const.DeviceProperty.Headset.Height;
                    break;
                // Accessories with no tile mapping are marked Dummy, so the check below skips
                // them.
                default:
                    item.Type = ItemType.Dummy;
                    break;
            }
            if (item.Type != ItemType.Dummy)
                DeviceCollection.Add(item);
        }

        /// <summary>
        /// The DeviceType value is not read, so every system entry gives the same 96 by 69.8 laptop
        /// tile.
        /// </summary>
        private void UpdateSystem(DeviceType system)
        {
            DeviceItem item = new DeviceItem();
            item.Type = ItemType.Laptop;
            item.MenuImage = "/IXVEVO.Omen.LightSyncModule;component/Assets/img_laptop.png";
            item.Width = 96;
            item.Height = 69.8;
            DeviceCollection.Add(item);
        }
    }
}
