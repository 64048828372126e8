/*
 * Keeps the mouse macro on/off setting in two places: the attached mouse, reached through
 * McuMouseHelper, and a per-user registry value. Reads come only from the registry and default to
 * on when the value is absent. Writes go to the device first and block the caller until the async
 * open, set and close finish. The registry is updated only when the device reports success, so a
 * failed write leaves the stored flag unchanged.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2;
using Microsoft.Win32;
using System;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Model.Device.Models;

namespace IXVEVO.Omen.AccessoryMouseMacroModule.Models
{
    public interface IAccessoryMouseMacroControlModel
    {
        bool GetMacroEnableFlag();
        bool SetMacroEnableFlag(bool isEnable);
    }

    public class AccessoryMouseMacroControlModel : IAccessoryMouseMacroControlModel
    {
        static RegistryKey _rootKey;
        const string KeyOmenRootPath = @"SOFTWARE\IXVEVO\OMEN Ally";
        const string KeyMarcoPath = "AccMacros";
        const string KeyMarcoEnableFlag = "IsMacroEnable";
        /// <summary>
        /// Lazily creates or opens the AccMacros subkey under the current user's hive and caches
        /// the handle in a static shared by every instance; the parent key is disposed at once
        /// while the child stays open, and if the parent comes back null creation is tried again on
        /// the next access.
        /// </summary>
        static RegistryKey RootKey
        {
            get
            {
                if(_rootKey == null)
                {
                    using (var omenSwitchSubkey = Registry.CurrentUser.CreateSubKey(KeyOmenRootPath, true))
                    {
                        if (omenSwitchSubkey != null)
                        {
                            _rootKey = omenSwitchSubkey.CreateSubKey(KeyMarcoPath, true);
                        }
                    }
                }
                return _rootKey;
            }
        }
        public bool GetMacroEnableFlag()
        {
            var flagVal = RootKey.GetValue(KeyMarcoEnableFlag);
            if (flagVal == null)
            {
                return true;//always enable if found nothring in registry.
            }
            
            // SetValue stores a bool as the text True or False, which Boolean.Parse reads back;
            // any other text throws FormatException.
            return Boolean.Parse(flagVal.ToString());
        }

        /// <summary>
        /// Returns the key of the first mouse entry whose value is true, or null if there is none.
        /// </summary>
        HWID GetHWID()
        {
            foreach (var idPair in DeviceModel.AccessoryHWIDTable[Core.Model.Device.Models.AccessoryEnums.AccessoryType.Mouse])
            {
                if (idPair.Value)
                {
                    return idPair.Key;
                }
            }
            return null;
        }

        public bool SetMacroEnableFlag(bool isEnable)
        {
            var task = Task.Run(async () =>
            {
                int hid = -1;
                bool result = false;
                try
                {
                    var hwid = GetHWID();
                    if (hwid == null)
                    {
                        return false;
                    }

                    // PID and VID are hex strings parsed in base 16, so "1A2B" becomes 6699.
                    hid = await McuMouseHelper.OpenDevice(Convert.ToInt32(hwid.PID, 16), Convert.ToInt32(hwid.VID, 16), hwid.InterfaceString);
                    if(hid < 0)
                    {
                        return false;
                    }
                    result = await McuMouseHelper.SetMacroEnableFlag(hid, isEnable);
                }catch
                {
                }
                // Reached after success, failure or a swallowed exception, so an opened handle is
                // closed in every case.
                if (hid > 0)
                {
                    await McuMouseHelper.CloseDevice(hid);
                }
                
                return result;
            });

            // Blocks the calling thread until the device work completes.
            task.Wait();
            var ret = task.Result;
            if(ret)
            {
                RootKey.SetValue(KeyMarcoEnableFlag, isEnable);
            }
            
            return ret;
        }
    }
}
