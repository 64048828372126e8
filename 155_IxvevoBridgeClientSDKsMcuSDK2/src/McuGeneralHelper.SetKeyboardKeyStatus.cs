/*
 * Turns key-status toggles into a command for the keyboard at a handle index and reports whether
 * it ran. The device's manager builds the command and its IO object executes it. Any index that
 * isn't a keyboard returns false without sending anything.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs;
using System;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Data;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Enums;
using System.Collections.Generic;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure.Lighting;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure.Lighting;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2
{
    public static partial class McuGeneralHelper
    {
        /// <summary>
        /// set keyboard key status
        /// </summary>
        /// <param name="handleIndex"></param>
        /// <param name="keyboardStatus"></param>
        /// <returns></returns>
        public static async Task<bool> SetKeyboardKeyStatus(int handleIndex,
            Dictionary<KeyboardStatusType, CommonToggleEnum> keyboardStatus)
        {
            // The lookup may return null for an unknown index, which the check below handles.
            HardwareInfo hardwareInfo = HardwareCollection.Instance.GetHardware(handleIndex);            
            if(null != hardwareInfo && DeviceType.KEYBOARD == hardwareInfo.DeviceType)
            {
                // The command is typed dynamic, so the ExecuteCommand call below is bound at
                // runtime to the command's actual type.
                dynamic resultObj = hardwareInfo.Mgr.SetKeyboardKeyStatus(keyboardStatus);
                // The awaited result from the IO object is returned as is.
                return await hardwareInfo.IO.ExecuteCommand(resultObj);
            }
            else
                return false;
        }
    }
}
