using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Consts;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Commands;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2
{
    public static partial class McuGeneralHelper
    {
        #region  Common APIs
        /// <summary>
        /// Open device.
        /// </summary>
        /// <param name="pid">The device hid info pid</param>
        /// <param name="vid">The device hid info vid</param>
        /// <param name="interfaceString">The device hid interface compare string</param>
        /// <param name="serialNumber">The device hid info serial number</param>
        /// <returns>Handle index.</returns>
        public static async Task<int> OpenDevice(int pid, int vid, string interfaceString, string serialNumber="")
        {
            HardwareInfo deviceInfo = null;
            try
            {
                // The whole lookup-or-create runs under OpenDeviceMutex, so two concurrent opens
                // of the same identity cannot both miss the lookup and each add a hardware entry.
                HardwareCollection.OpenDeviceMutex.WaitOne();
                // An already registered device is returned without probing it again.
                deviceInfo = HardwareCollection.Instance.GetHardware(pid, vid, interfaceString, serialNumber);
                if (deviceInfo == null)
                {
                    // Waited for on this thread, because the mutex must be released by the thread
                    // that took it.
                    HardwareInfo newHardware = Task.Run(() => CreateGeneralHardware(new HIDIdentity
                    {
                        ProductId = (UInt16)pid,
                        VendorId = (UInt16)vid,
                        CompareString = interfaceString,
                        SerialNumber = serialNumber
                    })).GetAwaiter().GetResult();
                    if (newHardware != null)
                    {
                        // The collection's returned entry is used rather than newHardware itself,
                        // and its Index becomes the handle the other APIs take.
                        deviceInfo = HardwareCollection.Instance.AddSupportHardware(newHardware);
                    }
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                // Released in finally so a throwing probe cannot leave the mutex held and block
                // every later OpenDevice call.
                HardwareCollection.OpenDeviceMutex.ReleaseMutex();
            }
            // -1 is the only failure signal. It covers an unknown device, no reply, a thrown
            // exception and an unregistered handle alike, since the catch swallows everything.
            return deviceInfo != null ? deviceInfo.Index : -1;
        }
        /// <summary>
        /// Create a general hardware by querying the device info.
        /// </summary>
        /// <param name="identity">The device pid, vid, serial number and compare string</param>
        /// <returns>The device info.</returns>
        private static async Task<HardwareInfo> CreateGeneralHardware(HIDIdentity identity)
        {
            HardwareInfo newHardware = null;

            // The pipe transport is preferred. Direct HID is used only when the pipe client is not
            // connected at creation time, and the choice stays fixed for the life of this hardware
            // entry.
            BasicIO IO = ConfigIO(identity);

            IoObject dcObj = GeneralCommand.GetDeviceInfo();
            //set log report id
            if (identity.VendorId == 0x03f0 && identity.ProductId == 0x03b8 && identity.CompareString == "mi_02&col04")
            {
                // On this one pid, vid and interface match, the first byte of the first command is
                // overwritten before sending. Other devices send the command exactly as
                // GetDeviceInfo builds it.
                dcObj.CommandList[0].Raw[0] = 0x80;
            }
            try
            {
                // The device-info query gets a 10000 ms timeout, where later calls on an open
                // handle use 2000 ms, because this is the first exchange with a device that has
                // not yet answered.
                if (await IO.ExecuteCommand(dcObj, false, 10000))
                {
                    byte[] retData = await IO.ReadMCUData(1000);

                    if (retData == null)
                    {
                        return null;
                    }

                    DeviceInfo deviceInfo = GeneralCommand.GetDeviceInfo(retData);
                    if (deviceInfo != null)
                    {
                        DeviceType deviceType = (DeviceType)deviceInfo._deviceID[0];
                        // A device that reports DeviceType.UNKNOW from the first byte of _deviceID
                        // is not registered, and the caller gets null as if it had not answered.
                        if (deviceType != DeviceType.UNKNOW)
                        {
                            newHardware = new HardwareInfo(identity);
                            newHardware.Mgr = new GeneralCommandHelper();
                            newHardware.DeviceType = deviceType;
                            newHardware.IO = IO;

                            // Callbacks are attached only once the device is accepted, so events
                            // from a rejected probe reach no handler.
                            newHardware.IO.AutoReplyMsgHandler += new ReceiveMsg(HardwareEventHelper.AutoReplyCallback);
                            newHardware.IO.HardwareStatusChangeHandler += new ReceiveMsg(HardwareEventHelper.HardwareStatusCallback);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure during the probe yields null rather than a partly built entry.
                newHardware = null;
            }
            
            return newHardware;
        }
        /// <summary>
        /// Close device.
        /// </summary>
        /// <param name="handleIndex">Device index.</param>
        /// <returns></returns>
        public static async Task<bool> CloseDevice(int handleIndex)
        {
            // Nothing is released and the handle stays in the collection. The result is always
            // true.
            return true;
        }

        /// <summary>
        /// Configurate IO.
        /// </summary>
        /// <param name="Identity"></param>
        /// <returns></returns>
        private static BasicIO ConfigIO(HIDIdentity Identity)
        {
            BasicIO fmr_IO = new BasicIO_ForMailRoom(Identity, IOInfo);
            if (((BasicIO_ForMailRoom)fmr_IO).IsPipeClientConnected()) { return fmr_IO; }

            return new BasicIO_ForHidSDK(Identity, IOInfo);
        }

        #endregion

        #region Unified APIs
        /// <summary>
        /// Sample function to convert the received data to DeviceInfo and interaction.
        /// </summary>
        /// <param name="handleIndex">Device index.</param>
        /// <returns></returns>
        public static async Task<Tuple<bool, DeviceInfo>> GetDeviceInfo(int handleIndex)
        {
            bool ret = false;
            DeviceInfo result = null;
            // An unknown handle index, including -1 from a failed OpenDevice, yields (false, null)
            // with no device traffic.
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                IoObject ioObject = hardware.Mgr.GetDeviceInfo();
                // ret becomes true only when the command succeeds and a reply arrives. result may
                // still be null if the reply cannot be parsed, so check both tuple items.
                if (await hardware.IO.ExecuteCommand(
                ioObject,
                false,
                2000))
                {
                    byte[] retData = await hardware.IO.ReadMCUData(2000);
                    if (retData != null)
                    {
                        result = hardware.Mgr.GetDeviceInfo(retData);
                        ret = true;
                    }
                }
            }

            return Tuple.Create<bool, DeviceInfo>(ret, result);
        }

        /// <summary>
        /// Sample function to convert the device info and interaction for set into a IOObject.
        /// </summary>
        /// <param name="handleIndex">The index of the device.</param>
        /// <param name="deviceInfo">The device info to be setted.</param>
        /// <returns>Whether the operation succeeded.</returns>
        public static async Task<bool> SetDeviceSettings(int handleIndex, DeviceInfo deviceInfo)
        {
            bool result = false;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                IoObject ioObject = null;
                // Only mice get a settings command. For other device types ioObject stays null and
                // is still passed to ExecuteCommand.
                if(DeviceType.MOUSE == hardware.DeviceType)
                {
                    ioObject = hardware.Mgr.SetMouseSettings(deviceInfo);
                }
                // The true flag is passed on set and store commands, while the read commands pass
                // false and instead follow up with ReadMCUData.
                result = await hardware.IO.ExecuteCommand(
                ioObject,
                true,
                2000);
            }
            return result;
        }
        /// <summary>
        /// Sample function to convert the received data to BatteryInfo and interaction.
        /// </summary>
        /// <param name="handleIndex">Device index.</param>
        /// <returns></returns>
        public static async Task<Tuple<bool, BatteryInfo>> GetBatteryInfo(int handleIndex)
        {
            bool ret = false;
            BatteryInfo result = null;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                IoObject ioObject = hardware.Mgr.GetBatteryInfo();
                if (await hardware.IO.ExecuteCommand(
                ioObject,
                false,
                2000))
                {
                    byte[] retData = await hardware.IO.ReadMCUData(2000);
                    if (retData != null)
                    {
                        // As in GetDeviceInfo, ret reports a received reply, not a successful
                        // parse.
                        result = hardware.Mgr.GetBatteryInfo(retData);
                        ret = true;
                    }
                }
            }

            return Tuple.Create<bool, BatteryInfo>(ret, result);
        }

/// <summary>
        /// Sample function to convert the received data to WirelessInfo and interaction.
        /// </summary>
        /// <param name="handleIndex">Device index.</param>
        /// <returns></returns>
        public static async Task<Tuple<bool, WirelessInfo>> GetWirelessStatusInfo(int handleIndex)
        {
            bool ret = false;
            WirelessInfo result = null;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                IoObject ioObject = hardware.Mgr.GetWirelessStatusInfo();
                if (await hardware.IO.ExecuteCommand(
                ioObject,
                false,
                2000))
                {
                    byte[] retData = await hardware.IO.ReadMCUData(2000);
                    if (retData != null)
                    {
                        // As in GetDeviceInfo, ret reports a received reply, not a successful
                        // parse.
                        result = hardware.Mgr.GetWirelessStatusInfo(retData);
                        ret = true;
                    }
                }
            }

            return Tuple.Create<bool, WirelessInfo>(ret, result);
        }

        /// <summary>
        /// Sample function to convert the targets parameter and interaction into IOObject for command interaction.
        /// </summary>
        /// <param name="handleIndex">Device index.</param>
        /// <param name="targets">StoreToFlashBitmap</param>
        /// <returns></returns>
        public static async Task<bool> StoreSettingToFlash(int handleIndex, List<StoreToFlashBitmap> targets = null)
        {
            bool result = false;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                // targets defaults to null, and null is passed through to the manager unchanged.
                IoObject ioObject = hardware.Mgr.StoreSettingToFlash(targets);
                result = await hardware.IO.ExecuteCommand(
                 ioObject,
                true,
                2000);
            }
    
            return result;
        }

        /// <summary>
        /// Sample function to convert the lighting target parameter and interaction into IOObject for command interaction.
        /// </summary>
        /// <param name="handleIndex">Device index.</param>
        /// <param name="target">The lighting target to store</param>
        /// <returns></returns>
        public static async Task<bool> StoreLightingToFlash(int handleIndex, LightingEffectTarget target)
        {
            bool result = false;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                IoObject ioObject = hardware.Mgr.StoreLightingToFlash(target);
                result = await hardware.IO.ExecuteCommand(
                 ioObject,
                true, 
                2000);
            }
   
            return result;
        }
        #endregion
    }
}
