/*
 * Sends stored-macro, reset-to-default and lighting commands to one connected device, which is
 * looked up by handle index in the shared HardwareCollection. Each method asks the hardware's Mgr
 * to build an IoObject command and hands it to the hardware's IO to execute. Each method returns
 * false without sending anything when no hardware matches the index. The lighting read returns a
 * false flag with a default setting when it fails.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure.Lighting;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs;
using System;
using System.Threading.Tasks;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2
{
    public static partial class McuGeneralHelper
    {
        /// <summary>
        /// The MacroKeyType value is narrowed to a byte before it is passed to the command builder.
        /// The result is whatever ExecuteCommand reports, with 2000 passed as its last argument.
        /// </summary>
        public async static Task<bool> StoreMacroToFlash(int handleIndex, MacroKeyType target)
        {
            var ret = false;
            var hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if(hardware != null)
            {
                IoObject com = hardware.Mgr.StoreMacroToFlash((byte)target);
                ret = await hardware.IO.ExecuteCommand(com, true, 2000);
            }
            return ret;
        }

        /// <summary>
        /// These three restore methods differ only in which Mgr builder they call. They take no
        /// arguments beyond the handle, so the reset's scope is fixed by the builder.
        /// </summary>
        public async static Task<bool> RestoreSettingToDefault(int handleIndex)
        {
            var ret = false;
            var hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if(hardware != null)
            {
                IoObject com = hardware.Mgr.RestoreSettingToDefault();
                ret = await hardware.IO.ExecuteCommand(com, true, 2000);
            }
            return ret;
        }

        public async static Task<bool> RestoreLightingToDefault(int handleIndex)
        {
            var ret = false;
            var hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if(hardware != null)
            {
                IoObject com = hardware.Mgr.RestoreLightingToDefault();
                ret = await hardware.IO.ExecuteCommand(com, true, 2000);
            }
            return ret;
        }

        public async static Task<bool> RestoreAllMacroToDefault(int handleIndex)
        {
            var ret = false;
            var hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if(hardware != null)
            {
                IoObject com = hardware.Mgr.RestoreAllMacroToDefault();
                ret = await hardware.IO.ExecuteCommand(com, true, 2000);
            }
            return ret;
        }

        /// <summary>
        /// Unlike the other senders in this class, this one sets CommandDelay to 100 on the built
        /// command before executing it.
        /// </summary>
        public async static Task<bool> RestoreMacroToDefault(int handleIndex, MacroKeyType macroIndex)
        {
            var ret = false;
            var hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if(hardware != null)
            {
                IoObject com = hardware.Mgr.RestoreMacroToDefault((byte)macroIndex);
                com.CommandDelay = 100;
                ret = await hardware.IO.ExecuteCommand(com, true, 2000);
            }
            return ret;
        }

        /// <summary>
        /// This overload builds the command from a LightingSetting. The next overload builds it
        /// from a LightingConfig, and both use the same target and execution call.
        /// </summary>
        public async static Task<bool> SetLightingEffect(int handleIndex, LightingSetting setting, LightingEffectTarget target)
        {
            var ret = false;
            var hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if(hardware != null)
            {
                IoObject com = hardware.Mgr.SetLightingEffect(setting, target);
                ret = await hardware.IO.ExecuteCommand(com, true, 2000);
            }
            return ret;
        }


        public async static Task<bool> SetLightingEffect(int handleIndex, LightingConfig config, LightingEffectTarget target)
        {
            var ret = false;
            var hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if(hardware != null)
            {
                IoObject com = hardware.Mgr.SetLightingEffect(config, target);
                ret = await hardware.IO.ExecuteCommand(com, true, 2000);
            }
            return ret;
        }

        /// <summary>
        /// Sends the request with false as the second argument instead of true, then reads the
        /// reply itself with ReadMCUData. It parses that reply through Mgr's byte-array
        /// GetLightingEffect overload.
        /// </summary>
        public async static Task<Tuple<bool, LightingSetting>> GetLightingEffect(int handleIndex, LightingEffectTarget target)
        {
            var ret = false;
            var hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            // The setting starts out as a fresh default object, so a missing device, a failed send
            // or a null reply all return (false, default setting), never null.
            var setting = new LightingSetting();
            if(hardware != null)
            {
                IoObject com = hardware.Mgr.GetLightingEffect(target);
                if(await hardware.IO.ExecuteCommand(com, false, 2000))
                {
                    byte[] resp = await hardware.IO.ReadMCUData(2000);
                    if(resp != null)
                    {
                        setting = hardware.Mgr.GetLightingEffect(resp);
                        ret = true;
                    }
                }
            }
            return Tuple.Create(ret, setting);
        }

        /// <summary>
        /// Passes the three per-key red, green and blue byte arrays unchanged to the Mgr builder.
        /// This method does not check their lengths.
        /// </summary>
        public async static Task<bool> SetKeyboardStaticLighting(int handleIndex, byte[] keyMapR, byte[] keyMapG, byte[] keyMapB)
        {
            var ret = false;
            var hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if(hardware != null)
            {
                IoObject com = hardware.Mgr.SetKeyboardStaticLighting(keyMapR, keyMapG, keyMapB);
                ret = await hardware.IO.ExecuteCommand(com, true, 2000);
            }
            return ret;
        }
    }
}
